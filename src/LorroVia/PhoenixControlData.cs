/*
 * Phoenix flight settings: speeds and acceleration, scaling from min_scale (starting at 1) to
 * max_scale over scale_time, optional collision scaling, and slowdown on attack with a limit.
 * Tagged "phoenix" and run by PhoenixController.
 */
namespace LorroVia
{
	public class PhoenixControlData : ControlClass
	{
		public float min_scale = 1f;

		public float init_speed;

		public float max_speed;

		public float acceleration;

		public float max_scale;

		public float scale_time;

		public bool scale_collision;

		public float slow_down_on_attack;

		public float slow_down_limit;

		public PhoenixControlData()
		{
			type = "phoenix";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new PhoenixController(v);
		}
	}
}
