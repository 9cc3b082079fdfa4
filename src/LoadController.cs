/*
 * Drives a loading screen. A coroutine advances a step counter at a fixed interval and starts
 * loading the target scene in the background at a chosen step, with activation held back. It
 * releases activation after the last step. OnGUI shows the real progress and can push the counter
 * ahead, never back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadController : MonoBehaviour {
    public static LoadController s_instance;

    public float m_maxTime;
    public int m_loadMaxStep;
    public int m_loadBeginStep;

    private float m_stepTime;
    private int m_currentStep;
    private int m_stepPencet;
    private string m_loadLevelName;
    private AsyncOperation m_loadAsync;
    private string m_progressLabel;
    private bool m_isBeginLoad;

    void Awake() {
        s_instance = this;
    }

    void OnDestroy() {
        s_instance = null;
    }

	void Start () {
        m_loadLevelName = GameControl.GetInstance().LoadSceneName;
        if(!string.IsNullOrEmpty(m_loadLevelName)) {
            SetLoadLevel(m_maxTime);
        } else {
        }
	}

    void OnGUI() {
        if(m_loadAsync != null) {
            if(m_isBeginLoad && !m_loadAsync.isDone) {
                m_progressLabel = "progress:" + m_loadAsync.progress*100 + "%";
                // Converts progress to a step count, capped at the maximum; for example, progress
                // 0.45 at 10 percent per step gives step 4.
                int currentStepTemp = Mathf.Min((int)(m_loadAsync.progress*100) / m_stepPencet, m_loadMaxStep);
                if(m_currentStep < currentStepTemp)
                    m_currentStep = currentStepTemp;

                GUILayout.Label(m_progressLabel);
                GUILayout.Label("" + m_currentStep);
            }
        }
    }

	void Update () {
	}

    /// <summary>
    /// Splits loading into m_loadMaxStep steps; for example, 10 steps over an m_maxTime of 2 gives
    /// 10 percent and 0.2 seconds per step.
    /// </summary>
    void SetLoadLevel(float maxTime) {
        m_stepPencet = 100 / m_loadMaxStep;
        m_stepTime = maxTime / m_loadMaxStep * 1.0f;


        StartLoadNewScene();
    }

    void StartLoadNewScene() {
        StartCoroutine("CountTime");
    }
        
    IEnumerator WaitLoadNewScene() {
        m_isBeginLoad = true;
        m_loadAsync = Application.LoadLevelAsync(m_loadLevelName);
        m_loadAsync.allowSceneActivation = false;

        yield return m_loadAsync;
    }

    /// <summary>
    /// Restarts itself once per step; the scene activates only on the tick after the counter has
    /// reached the maximum.
    /// </summary>
    IEnumerator CountTime() {                 
        yield return new WaitForSeconds(m_stepTime);

        if(m_currentStep < m_loadMaxStep) {
            ++m_currentStep;

            if(m_currentStep == m_loadBeginStep) {
                StartCoroutine("WaitLoadNewScene");
            }

            StartCoroutine("CountTime");
        } else {
            m_loadAsync.allowSceneActivation = true;
        }
    }
}
