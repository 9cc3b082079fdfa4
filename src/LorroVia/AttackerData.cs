/*
 * Plain settings for an entity that deals damage. Monster level bounds default to the full int
 * range, kill-level bounds start at min int.MaxValue and max int.MinValue, freeze multipliers at
 * 0.5, and damage interval and repel time at 0.1.
 */
using UnityEngine;

namespace LorroVia
{
	public class AttackerData
	{
		public float damage_interval = 0.1f;

		public int min_monster_level = int.MinValue;

		public int max_monster_level = int.MaxValue;

		public int min_kill_monster_level = int.MaxValue;

		public int max_kill_monster_level = int.MinValue;
		public float damage;
		public float percent_damage;
		public bool destroyed_on_attack;
		public bool damaged_on_attack;
		public float burn_time;
		public float burn_damage;
		public float freezing_time;
		public float freezing_multiplier = 0.5f;
		public float freezing_self_time;
		public float freezing_self_multiplier = 0.5f;
		public float repel_distance;
		public float repel_time = 0.1f;
		public string rotation_type;
		public bool grouped_by_maker;
		public float global_damage_interval;
		public bool sync_hp_with_skill_fixed_damage;
		public ShakeData shake;
	}
}
