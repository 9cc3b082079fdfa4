/*
 * Team leader settings for summoning, moving, replenishing and assaulting, each with its own
 * animation name. Asset gathering walks the member and assault entities after the base ids, each
 * only when its id is set. CreateController builds a TeamLeaderController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	public class TeamLeaderControlData : ControlClass
	{
		public float delay_before;
		public string member_entity_id;
		public string assault_entity_id;
		/// <summary>
		/// center defaults to 375, 667; the assault center below defaults to the same x and 800 for
		/// y.
		/// </summary>
		public float center_x = 375;
		public float center_y = 667;
		/// <summary>
		/// Counts default to 2 by 3 groups with group_inv 400 and 300, and 3 by 2 members with
		/// member_inv 100. The assault layout defaults to 6 by 2 with 100 for both
		/// assault_member_inv values.
		/// </summary>
		public int group_num_x = 2;
		public int group_num_y = 3;
		public float group_inv_x = 400;
		public float group_inv_y = 300;
		public int member_num_x = 3;
		public int member_num_y = 2;
		public float member_inv_x = 100;
		public float member_inv_y = 100;
		public float move_time = 1;
		public float move_delay_after = 3;
		public float summon_time = 1;
		public float animation_wait_time;
		public int replenish_step;
		public float replenish_time = 1;
		public float assault_center_x = 375;
		public float assault_center_y = 800;
		public int assault_member_num_x = 6;
		public int assault_member_num_y = 2;
		public float assault_member_inv_x = 100;
		public float assault_member_inv_y = 100;
		public float assault_assemble_time = 1;
		public float assault_delay_before;
		public string boss_move_animation_name;
		public float assault_weight;
		public string boss_assault_animation_name;
		public float assault_delay_after = 3;
		public string boss_summon_animation_name;

		public TeamLeaderControlData()
		{
		}

		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			if(!string.IsNullOrEmpty(member_entity_id))
			{
				XMLStaticData.GetEntity(member_entity_id).GetAssetIds(result, callStack);
			}
			if(!string.IsNullOrEmpty(assault_entity_id))
			{
				XMLStaticData.GetEntity(assault_entity_id).GetAssetIds(result, callStack);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new TeamLeaderController(v);
		}
	}
}
