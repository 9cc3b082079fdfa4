/*
 * A time value and a rotation type, tagged time_limited_control; CreateController builds a
 * TimeLimitController.
 */
using UnityEngine;

namespace LorroVia
{
	public class TimeLimitedControlData : ControlClass
	{
		public float time;
		public string rotation_type = "to_move";

		public TimeLimitedControlData()
		{
			type = "time_limited_control";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new TimeLimitController(v);
		}
	}
}
