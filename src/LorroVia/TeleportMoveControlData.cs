/*
 * Teleport move settings: a PatternData list, a start sequence name, timing values, an HP percent
 * on teleport start and a first idle pattern. CreateController is inherited.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	public class TeleportMoveControlData : ControlClass
	{
		public List<PatternData> pattern_group;
		public string teleport_start_sequence_name;
		public float min_teleport_time;
		public int hp_percent_on_teleport_start;
		public float teleport_move_duration;
		public string first_idle_pattern_template_id;
		public float first_idle_pattern_interval;
		public TeleportMoveControlData()
		{
		}
	}
}
