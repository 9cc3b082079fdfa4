/*
 * Inspector-tunable settings for an AI-controlled player: move speed, minimum y distance,
 * skill-use time range, difficulty level, and a single follow mode.
 */
using UnityEngine;

public class PlayerControllAIData : MonoBehaviour
{
    public float m_moveSpeed = 1000f;
    public float m_minDistanceY = 100f;
    public float m_useSkillMinTime = 3f;
    public float m_useSkillMaxTime = 6f;
    public LEVEL m_aiLevel = LEVEL.SIMPLE;
    public MODE m_mode = MODE.FOLLOW;
    public enum LEVEL
    {
        SIMPLE,
        NOMAL,
        HARD
    }
    public enum MODE
    {
        FOLLOW,
    }
}
