/*
 * Laser settings covering charge and active time, targeting, per-edge bounce counts, wave shape
 * and radius limits, run by a LaserController. Radius limits start at 100 and 300, targets at 5,
 * wave fragments at 20 and minimum spacing at 50.
 */
namespace LorroVia
{
	public class LaserControlData : ControlClass
	{
		/// <summary>
		/// This field hides ControlClass.type: code that reaches the object through a ControlClass
		/// reference reads the inherited field, not this one.
		/// </summary>
		public string type;

		public float charge_time;

		public float active_time;

		public bool attach_to_maker;

		public float turn_speed;

		public float search_angle;

		public float player_move_angle;

		public float max_reach_distance;

		public float laser_speed;

		public float max_radius = 300f;

		public int max_target = 5;

		public int left_bouncing_count;

		public int right_bouncing_count;

		public int bottom_bouncing_count;

		public int top_bouncing_count;

		public float wave_amplitude;

		public float wave_cycle;

		public float wave_amplitude_speed;

		public float wave_offest_speed;

		public bool stop_on_attack;

		public float wave_frag_num = 20f;

		public float min_radius = 100f;

		public float pos_min_distace = 50f;

		public float offset_y;

		public override EntityController CreateController(EntityData v)
		{
			return new LaserController(v);
		}
	}
}
