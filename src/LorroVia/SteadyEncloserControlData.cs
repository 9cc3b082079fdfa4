/*
 * Stop and approach phase durations, a stiff state with speed multiplier, y speed, an angle limit
 * and a spin string; CreateController builds a SteadyEncloserController.
 */
using UnityEngine;

namespace LorroVia
{
	public class SteadyEncloserControlData : ControlClass
	{
		public float stop_phase_duration;
		public float approach_phase_duration;
		public float stiff_duration;
		public float speed_y;
		public float angle_max;
		public float speed_multiplier_on_stiff;
		public string spin;

		public SteadyEncloserControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new SteadyEncloserController(v);
		}
	}
}
