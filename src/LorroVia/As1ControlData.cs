/*
 * Tuning numbers for the "as1" control type, which the constructor stamps into type; with no
 * CreateController override, entities get a plain EntityController.
 */
namespace LorroVia
{
	public class As1ControlData : ControlClass
	{
		public float prepare_select_duration;

		public float prepare_rush_duration;

		public float rush_distance;

		public float rush_none_shield_distance;

		public float rush_speed;

		public float return_speed;

		public float laser_pos_y;

		public float laser_pos_y_var;

		public As1ControlData()
		{
			type = "as1";
		}
	}
}
