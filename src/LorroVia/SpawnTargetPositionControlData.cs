/*
 * Settings tagged spawn_target_position_control that hold a template id; controller creation and
 * asset gathering are inherited.
 */
using UnityEngine;

namespace LorroVia
{
	public class SpawnTargetPositionControlData : ControlClass
	{
		public float max_grade_to_compare;
		public float distance_rate_from_target_to_window;
		public float search_angle_;
		public string template_id;
		public SpawnTargetPositionControlData()
		{
			type = "spawn_target_position_control";
		}
	}
}
