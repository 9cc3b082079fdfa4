/*
 * Flying sword settings: lifetime, search cycle range, aim and slash timing, slash angle and
 * distances, smoothing and a trail template, tagged "flying_sword". Without an override it gets a
 * plain EntityController.
 */
namespace LorroVia
{
	public class FlyingSwordControlData : ControlClass
	{
		public float life_time;

		public float search_cycle_min;

		public float search_cycle_max;

		public float aim_duration;

		public float slash_duration;

		public float slash_angle;

		public float slash_half_dist;

		public float slash_random_dist;

		public float smooth_speed;

		public float smooth_gradient;

		public string trail_entity_template_id;

		public FlyingSwordControlData()
		{
			type = "flying_sword";
		}
	}
}
