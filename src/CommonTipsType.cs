/*
 * Tip popup kinds, numbered from 0 in declared order.
 */
using UnityEngine;


public enum CommonTipsType
{
	HeroTips = 0,
	EquipTips,
	GoodsTips,
	PassiveSkillTips,
	LethalSkillTips,
	Text
}
