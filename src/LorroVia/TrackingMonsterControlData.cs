/*
 * Tracking monster settings: drop distance, angle limit, y speed, stiff multiplier and duration,
 * pass_heignt, pass speed increase and a stiff-off flag. CreateController builds a
 * TrackingMonsterController.
 */
using UnityEngine;

namespace LorroVia
{
	public class TrackingMonsterControlData : ControlClass
	{
		public float drop_distance;
		public float angle_max;
		public float speed_y;
		public float speed_multiplier_on_stiff;
		public float stiff_duration;
		public float pass_heignt;
		public float pass_increase_speed;
		public bool stiff_off_in_passing;
		public TrackingMonsterControlData()
		{
		}
		public override EntityController CreateController(EntityData v)
		{
			return new TrackingMonsterController(v);
		}
	}
}
