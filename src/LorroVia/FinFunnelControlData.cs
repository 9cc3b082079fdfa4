/*
 * Fin funnel timing, turn speeds and an inner and outer radius, tagged "fin_funnel" and run by a
 * FinFunnelController.
 */
namespace LorroVia
{
	public class FinFunnelControlData : ControlClass
	{
		public float entry_delay;

		public float moving_sec;

		public float idle_turn_speed;

		public float fire_turn_sec;

		public float inner_radius;

		public float outer_radius;

		public float fire_after_delay;

		public float life_time;

		public FinFunnelControlData()
		{
			type = "fin_funnel";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new FinFunnelController(v);
		}
	}
}
