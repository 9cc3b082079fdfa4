/*
 * Knock-back settings: nested entrance data, speed, distance and duration, a bottom y limit and an
 * attack interval with its pattern template.
 */
namespace LorroVia
{
	public class KnockBackControlData : ControlClass
	{
		public EntranceControlData entrance_control_data;

		public float speed;

		public float knock_back_distance;

		public float knock_back_duration_time;

		public float pos_y_limit_bottom;

		public float attack_interval;

		public string attack_pattern_template_id;
	}
}
