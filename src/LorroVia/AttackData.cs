/*
 * Plain attack settings for an entity, covering hp, damage and intervals, burn, freezing and
 * boundary checks. It has no logic, so every field starts at zero, false or null.
 */
using UnityEngine;

namespace LorroVia
{
	public class AttackData
	{
		public int hp;

		public float percent_damage_resist;

		public float destroy_delay;

		public bool inherit_hp_from_maker;

		public bool apply_monster_hp_rate;
		public float duration;
		public float damage;
		public float percent_damage;
		public float damage_interval;
		public bool destroyed_on_attack;
		public bool damaged_on_attack;
		public bool is_stealth;
		public bool boundary_check_disable;
		public float boundary_check_start_delay;
		public float burn_time;
		public int burn_damage;
		public float freezing_time;
		public string rotation_type;
		public bool grouped_by_maker;
		public float global_damage_interval;
		public bool sync_hp_with_skill_fixed_damage;
	}
}
