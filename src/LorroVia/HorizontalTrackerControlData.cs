/*
 * Horizontal tracking settings: speed, a flag for targets directly below, optional smoothing and a
 * grade cap, tagged "incubus_control_data" and run by HorizontalTrackerController.
 */
namespace LorroVia
{
	public class HorizontalTrackerControlData : ControlClass
	{
		public float speed;

		public bool except_under_target;

		public bool smooth;

		public float smooth_speed;

		public float smooth_gradient;

		public int max_grade_to_compare;

		public HorizontalTrackerControlData()
		{
			type = "incubus_control_data";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new HorizontalTrackerController(v);
		}
	}
}
