/*
 * Player control tuning values plus a ghost visualizer id. The constructor sets the type tag to
 * player_control_data, and CreateController builds a PlayerController. Asset gathering appends
 * ghost_visualizer_id after the base ids, and only when it is set.
 */
using UnityEngine;
using System.Collections.Generic;
namespace LorroVia
{
	public class PlayerControlData : ControlClass
	{
		public string ghost_visualizer_id;
		public float screen_pos_y_min;
		public float screen_pos_y_max;
		public float sensitive;
		public float trace_speed;
		public float trace_gradient;
		public float tilt_force_abs_min;
		public float tilt_force_abs_max;
		public float tilt_force_attn_time;
		public float tilt_force_fix_frame;
		public float new_tilt_force_limit_hurdle;
		public float center_to_side_step_min;
		public float center_to_side_step_max;
		public float side_to_center_step_max;

		public PlayerControlData()
		{
			type = "player_control_data";
		}

		public override void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			base.GetAssetIds(result, entitys);
			if(!string.IsNullOrEmpty(ghost_visualizer_id))
			{
				result.Add(ghost_visualizer_id);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new PlayerController(v);
		}
	}
}
