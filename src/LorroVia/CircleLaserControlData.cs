/*
 * Circular laser settings: speed, lifetime, start and end cycle, fade-in and fade-out times, run
 * by CircleLaserController.
 */
namespace LorroVia
{
	public class CircleLaserControlData : ControlClass
	{
		public float speed;

		public float life_time;

		public float start_cycle;

		public float end_cycle;

		public float start_fade_time;

		public float end_fade_time;

		public override EntityController CreateController(EntityData v)
		{
			return new CircleLaserController(v);
		}
	}
}
