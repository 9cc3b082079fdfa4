/*
 * Plain settings for an entity that can take damage. hp is kept as a string, every resist
 * multiplier defaults to 1, and apply_monster_hp_rate defaults to true.
 */
namespace LorroVia
{
	public class AttackeeData
	{
		public string hp;

		public float destroy_delay;

		public bool inherit_hp_from_maker;

		public bool inherit_lifetime_from_maker;

		public bool extend_hp_from_maker;
		public float duration;
		public bool is_stealth;
		public float percent_damage_resist = 1f;
		public float fire_percent_damage_resist = 1f;
		public float water_percent_damage_resist = 1f;
		public float wind_percent_damage_resist = 1f;
		public float dark_percent_damage_resist = 1f;
		public float normal_percent_damage_resist = 1f;
		public bool apply_monster_hp_rate = true;
	}
}
