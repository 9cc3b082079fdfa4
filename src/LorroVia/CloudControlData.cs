/*
 * Cloud settings: lifetime, size flag, x spacing, speed, disappear delay, transform options and
 * unlimited spawning, consumed by a CloudController.
 */
namespace LorroVia
{
	public class CloudControlData : ControlClass
	{
		public float life_time;

		public bool big_cloud;

		public float x_pos_gap;

		public float speed;

		public float disappear_delay_time;

		public bool transform_disable;

		public float min_transform_time;

		public bool unlimited_spawn;

		public override EntityController CreateController(EntityData v)
		{
			return new CloudController(v);
		}
	}
}
