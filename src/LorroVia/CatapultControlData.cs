/*
 * Catapult timing settings with preset defaults (variance 2, time ratio 1 to 3.6, speed 1), used
 * by CatapultController.
 */
namespace LorroVia
{
	public class CatapultControlData : ControlClass
	{
		public float dynamic_var = 2f;

		public float min_time_ratio = 1f;

		public float max_time_ratio = 3.6f;

		public float dynamic_speed = 1f;

		public override EntityController CreateController(EntityData v)
		{
			return new CatapultController(v);
		}
	}
}
