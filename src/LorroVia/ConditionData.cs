/*
 * A condition tree node that decides whether an entity passes a trigger. Check asks
 * IsActionLimitType whether the node only reacts to one action; if so a mismatching action fails
 * at once, otherwise CheckByType evaluates it, and not_condition inverts the result last. "or" and
 * "and" nodes recurse through children with short-circuiting, while leaf types read entity state,
 * game state or the event arguments in objects. Comparisons go through CheckCondition, which
 * compares strings for equality and floats for ordering.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	public class ConditionData
	{
		public int phase = -1;

		public string target = "self";

		public string id;

		public string type;

		public bool not_condition;

		public bool isChildConditionOr;

		public List<ConditionData> children;

		public string check_type;

		public string oper;

		public string hp;

		public string expression;

		public string rhs;

		public string count;

		public string state;

		public int life;

		public string species;

		public float pos_x;

		public float pos_y_inv;

		public float range;

		public float elapsed_time;

		public float distance;

		public float damage;

		public int character_base_id;

		public string name;

		public string register_target_id;

		public bool ignore_destroyed_check;

		public string battle_type;

		public float pos_y_inv_var;

		public int gold_level;

		public int water_card_no;

		public int group;

		public int magic_stone_no;

		public bool attach_to_player;

		public string card_type;

		public int index = -1;

		public bool only_children;

		private static Dictionary<string, int> valueMapA;

		private static Dictionary<string, int> valueMapB;

		private static Dictionary<string, int> valueMapC;

		/// <summary>
		/// Listed types are state checks evaluated on any action; every other type, including
		/// unknown ones, passes only when the incoming action equals the type.
		/// </summary>
		public static bool IsActionLimitType(string type)
		{
			if (type == "or" || type == "and" || type == "pos_x_approach" || type == "pos_y_approach" || type == "time_elapsed" || type == "character_base" || type == "hp_expr" || type == "phase_expr" || type == "play_gauge_expr" || type == "count_entity_species" || type == "compare" || type == "battle_type_check" || type == "stage_clear" || type == "pos_x_distance" || type == "target_position_distance" || type == "card_grade_expr" || type == "card_star_expr")
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Searches a whole "or"/"and" subtree, so a composite reports an action if any leaf has
		/// that type.
		/// </summary>
		public bool HasAction(string action)
		{
			if (type == "or" || type == "and")
			{
				for (int i = 0; i < children.Count; i++)
				{
					if (children[i].HasAction(action))
					{
						return true;
					}
				}
				return false;
			}
			return type == action;
		}

		/// <summary>
		/// Negation comes after the action gate, so a negated action-limited node returns true for
		/// every other action.
		/// </summary>
		public bool Check(EntityController entity, string action, object[] objects = null)
		{
			bool result = true;
			if (IsActionLimitType(type) && action != type)
			{
				result = false;
			}
			else
			{
				result = CheckByType(entity, action, objects);
			}
			if (not_condition)
			{
				result = !result;
			}
			return result;
		}

		/// <summary>
		/// The shape of objects depends on the action: for example a single int for "spawn",
		/// "phase_end" and "life_change", and a name plus an EntityController for "custom_event".
		/// </summary>
		private bool CheckByType(EntityController entity, string action, object[] objects = null)
		{
			switch (type)
			{
			case "or":
			{
				// Returns on the first child that passes; an empty list fails.
				for (int k = 0; k < children.Count; k++)
				{
					if (children[k].Check(entity, action, objects))
					{
						return true;
					}
				}
				return false;
			}
			case "and":
			{
				// Returns on the first child that fails; an empty list passes.
				for (int j = 0; j < children.Count; j++)
				{
					if (!children[j].Check(entity, action, objects))
					{
						return false;
					}
				}
				return true;
			}
			case "damaged":
				// damage is a fraction of max hp: with damage 0.1 and profile hp 1000, the last
				// hit must deal at least 100.
				return entity.lastdamaged >= damage * entity.entityProfile.hp;
			case "more_than_damaged":
				// Same threshold, compared with the running total of damage taken instead of the
				// last hit.
				return entity.damaged >= damage * entity.entityProfile.hp;
			case "custom_event":
			{
				// Matches only when objects holds exactly the event name and the sending
				// EntityController; register_target_id narrows the sender by id and only_children
				// further requires the sender's IsChild to accept this entity.
				if (type == action && objects != null && 2 == objects.Length && objects[0].ToString() == name)
				{
					EntityController entityController = objects[1] as EntityController;
					if (register_target_id != null && entityController.info.id != register_target_id)
					{
						return false;
					}
					if (only_children && !entityController.IsChild(entity))
					{
						return false;
					}
					return true;
				}
				return false;
			}
			case "pos_x_approach":
			{
				// When oldPosition equals deltaPosition the previous position is rebuilt as
				// position minus deltaPosition instead of being read from oldPosition.
				Vector3 vector5 = (Vector3)((entity.oldPosition.Equals(entity.deltaPosition) ? (entity.position - entity.deltaPosition) : entity.oldPosition));
				Vector3 vector6 = entity.position;
				// True when the move crosses the band's left edge going right; with pos_x 300 and
				// range 100 the edge is 250, so going from 240 to 260 passes.
				if (pos_x - range / 2f >= vector5.x && pos_x - range / 2f <= vector6.x)
				{
					return true;
				}
				// The mirror case: crossing the right edge, here 350, while moving left.
				if (pos_x + range / 2f <= vector5.x && pos_x + range / 2f >= vector6.x)
				{
					return true;
				}
				return false;
			}
			case "pos_y_approach":
			{
				Vector3 vector3 = (Vector3)((entity.oldPosition.Equals(entity.deltaPosition) ? (entity.position - entity.deltaPosition) : entity.oldPosition));
				Vector3 vector4 = entity.position;
				// The two factors change sign when y passes standardHeight minus pos_y_inv, so a
				// product of zero or less means the step reached or crossed that line.
				return (pos_y_inv - Game.standardHeight + vector3.y) * (pos_y_inv - Game.standardHeight + vector4.y) <= 0f;
			}
			case "time_elapsed":
				return entity.GetLifeTime() >= elapsed_time;
			case "character_base":
				if (!(entity is PlayerController))
				{
					return false;
				}
				return (entity as PlayerController).GetCharacterBaseId() == character_base_id;
			case "hp_expr":
				// hp names a variable resolved to a fraction of max hp: "0.5" with profile hp 2000
				// gives 1000, and oper "<" then passes while hp is under 1000. A value float.Parse
				// cannot read throws.
				return CheckCondition(oper, entity.hp.ToString(), (float.Parse(entity.GetVarValue(hp)) * entity.entityProfile.hp).ToString());
			case "phase_expr":
				// The right side is a variable name resolved through the entity, so the threshold
				// can be data-driven.
				return CheckCondition(oper, Game.instance.GetPhase().ToString(), entity.GetVarValue(rhs));
			case "play_gauge_expr":
				return CheckCondition(oper, Game.instance.GetPlayGauge().ToString(), entity.GetVarValue(rhs));
			case "count_entity_species":
				return CheckCondition(oper, Game.instance.GetSpeciesCount(species).ToString(), entity.GetVarValue(count));
			case "compare":
				// expression has the form "left oper right", evaluated on the entity picked by
				// target and id.
				return CheckCondition(entity.GetSpecEntity(target, id), expression);
			case "battle_type_check":
				return battle_type == CONSTANT.GetStringFormBattleType(Game.instance.battleType);
			case "stage_clear":
				return Game.instance.isStageClear;
			case "get_gold":
			{
				if (objects != null && 1 == objects.Length)
				{
					// Passes when the single argument, converted to int, equals gold_level.
					return Convert.ToInt32(objects[0]) == gold_level;
				}
				return false;
			}
			case "pos_x_distance":
			{
				EntityController specEntity = entity.GetSpecEntity(target, id);
				// A missing target counts as distance 0, so an oper such as "<" then passes.
				float v2 = ((specEntity != null) ? Mathf.Abs(specEntity.position.x - entity.position.x) : 0f);
				return CheckCondition(oper, v2.ToString(), distance.ToString());
			}
			case "spawn":
				// index -1 accepts any spawn; otherwise the first argument must equal index.
				if (index != -1)
				{
					return Convert.ToInt32(objects[0]) == index;
				}
				return true;
			case "attack":
				// No check_type accepts every attack; objects[1] is read as a first-hit flag and
				// objects[0] as the attacked entity, and any other check_type fails.
				if (string.IsNullOrEmpty(check_type))
				{
					return true;
				}
				if (check_type == "first_attack_on_target" && (bool)objects[1])
				{
					return true;
				}
				return check_type == "target_survived" && !(objects[0] as EntityController).isDie;
			case "phase_end":
				// phase -1 accepts the end of any phase.
				if (phase == -1)
				{
					return true;
				}
				return phase == (int)objects[0];
			case "card_grade_expr":
				return CheckCondition(oper, Game.instance.GetPetProfile(card_type).grade.ToString(), rhs.ToString());
			case "card_star_expr":
				return CheckCondition(oper, Game.instance.GetPetProfile(card_type).star.ToString(), rhs.ToString());
			case "life_change":
				// life -1 accepts every change; otherwise the first argument must equal life.
				if (life != -1)
				{
					return life == (int)objects[0];
				}
				return true;
			// Types without a case pass here, so after the gate in Check an action-limited type
			// with no case passes whenever its action arrives.
			default:
				return true;
			}
		}

		/// <summary>
		/// str must split on single spaces into exactly three parts, such as "a &gt;= b"; both
		/// operands are resolved through GetVarValue. Any other count is logged and fails.
		/// </summary>
		public bool CheckCondition(EntityController entity, string str)
		{
			string[] array = str.Split(' ');
			if (array.Length != 3)
			{
				Debug.Log(str + "表达式错误！");
				return false;
			}
			return CheckCondition(array[1], entity.GetVarValue(array[0]), entity.GetVarValue(array[2]));
		}

		/// <summary>
		/// "==" and "!=" compare text, so "1" and "1.0" differ; the ordering operators parse both
		/// sides as floats, and an unknown mode fails.
		/// </summary>
		public bool CheckCondition(string mode, string leftValue, string rightValue)
		{
			switch (mode)
			{
			case "==":
				return leftValue == rightValue;
			case "!=":
				return leftValue != rightValue;
			case "<":
				return GetFloatValue(leftValue) < GetFloatValue(rightValue);
			case "<=":
				return GetFloatValue(leftValue) <= GetFloatValue(rightValue);
			case ">":
				return GetFloatValue(leftValue) > GetFloatValue(rightValue);
			case ">=":
				return GetFloatValue(leftValue) >= GetFloatValue(rightValue);
			default:
				return false;
			}
		}

		/// <summary>
		/// A failed parse leaves 0, so unreadable operands compare as zero.
		/// </summary>
		public float GetFloatValue(string v)
		{
			float result;
			float.TryParse(v, out result);
			return result;
		}
	}
}
