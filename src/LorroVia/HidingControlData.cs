/*
 * Settings holding nested follow module data, a spawn template, a species name and increase and
 * decrease height settings; it gets a plain EntityController.
 */
namespace LorroVia
{
	public class HidingControlData : ControlClass
	{
		public FollowModuleData follow_module;

		public string spawn_template_id;

		public string species_name;

		public float decrease_variation;

		public float decrease_pos_y_inv;

		public float increase_variation;

		public float increase_pos_y_inv;
	}
}
