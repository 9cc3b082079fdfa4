/*
 * Per-element template ids with a default, a delay and a power-up flag, tagged "lynia_weapon"; it
 * gets a plain EntityController.
 */
namespace LorroVia
{
	public class LyniaWeaponControlData : ControlClass
	{
		public string fire_template_id;

		public string water_template_id;

		public string light_template_id;

		public string default_template_id;

		public float delay_before;

		public bool power_up;

		public LyniaWeaponControlData()
		{
			type = "lynia_weapon";
		}
	}
}
