/*
 * Boomerang flight settings for a BoomerangController; catch_distance starts at 50 and catch_times
 * at 0 unless data overrides them.
 */
namespace LorroVia
{
	public class BoomerangControlData : ControlClass
	{
		public float init_speed;

		public float turn_speed;

		public float delay_time;

		public float freeze_time_on_attack;

		public float catch_distance = 50f;

		public int catch_times;

		public override EntityController CreateController(EntityData v)
		{
			return new BoomerangController(v);
		}
	}
}
