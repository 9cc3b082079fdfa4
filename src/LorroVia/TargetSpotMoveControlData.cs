/*
 * Spot position, target entity, speed, acceleration, search angle and lifetime settings. The
 * constructor tags the type as target_spot_move_control. Asset gathering adds the target entity's
 * assets after the base ids when target_entity_id is set. CreateController builds a
 * TargetSpotMoveController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	public class TargetSpotMoveControlData : ControlClass
	{
		public float spot_pos_x;
		public float spot_pos_y;
		public string target_entity_id;
		public float move_time;
		public bool destroyed_on_arrived;
		public bool rotation_lock;
		public float init_speed;
		public float max_speed;
		public float min_speed;
		public float acceleration;
		public float searchAngle;
		public float life_time;
		public string rotation_type = "to_move";
		public TargetSpotMoveControlData()
		{
			type = "target_spot_move_control";
		}
		public override void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			base.GetAssetIds(result, entitys);
			if(!string.IsNullOrEmpty(target_entity_id))
			{
				XMLStaticData.GetEntity(target_entity_id).GetAssetIds(result, entitys);
			}
		}
		public override EntityController CreateController(EntityData v)
		{
			return new TargetSpotMoveController(v);
		}
	}
}
