/*
 * Magician settings: magic type, cooldown and start time, effect, spell, helper and spawn
 * templates, a stop height range and one stop flag per element, run by a
 * DropItemMagicianController.
 */
namespace LorroVia
{
	public class DropItemMagicianControlData : ControlClass
	{
		public string magic_type;

		public float magic_cool_time;

		public string effect_template_id;

		public float magic_start_time;

		public float dwindling_scale;

		public string spell_template_id;

		public string stopper_helper_template_id;

		public float min_stop_pos_y;

		public float max_stop_pos_y;

		public bool stop_fire_elemental;

		public bool stop_water_elemental;

		public bool stop_light_elemental;

		public string spawn_template_id;

		public override EntityController CreateController(EntityData v)
		{
			return new DropItemMagicianController(v);
		}
	}
}
