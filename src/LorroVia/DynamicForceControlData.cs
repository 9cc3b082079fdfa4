/*
 * Force timing, starting angle with variance and acceleration, tagged "dynamic_force"; it gets a
 * plain EntityController.
 */
namespace LorroVia
{
	public class DynamicForceControlData : ControlClass
	{
		public float delay_force_active_time;

		public float active_force_duration;

		public float dynamic_init_force_angle;

		public float dynamic_init_force_angle_var;

		public float dynamic_force_acceleration;

		public DynamicForceControlData()
		{
			type = "dynamic_force";
		}
	}
}
