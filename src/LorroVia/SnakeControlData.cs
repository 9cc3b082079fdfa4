/*
 * Snake control data: speed and search settings, child_count defaulting to 5, child_inv_time
 * defaulting to 1.0, and an entity_ids list. Asset gathering walks the listed entities after the
 * base ids, and CreateController builds a SnakeController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	public class SnakeControlData:ControlClass
	{
		public float init_speed;
		public float max_speed;
		public float min_speed;
		public float turn_speed;
		public float search_angle;
		public float search_min_distance;
		public int max_grade_to_compare;
		public float search_angle_offset;
		public bool rotate_to_search_target_when_init;
		public bool clear_attack_times;
		public string entity_ids;
		public int child_count = 5;
		public float child_inv_time = 1.0f;

		public float search_max_distance = -1;
		public float search_life_time = -1;

		public SnakeControlData()
		{
		}

		public override void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			base.GetAssetIds(result, entitys);
			if(!string.IsNullOrEmpty(entity_ids))
			{
				// Ids are split on commas and used exactly as split. Each entity's assets are
				// gathered with the shared visited set.
				string[] ids = entity_ids.Split(',');
				foreach(string entityId in ids)
				{
					XMLStaticData.GetEntity(entityId).GetAssetIds(result, entitys);
				}
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new SnakeController(v);
		}
	}
}
