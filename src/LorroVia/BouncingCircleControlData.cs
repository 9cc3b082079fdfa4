/*
 * Settings for a circle that moves with acceleration and bounces off the screen edges: radius,
 * speeds, per-edge bounce counts, damage-triggered stop and change thresholds, lifetime, a list of
 * staged changes and catch settings. Asset collection adds a bottom-bounce sound id and the assets
 * of a bouncing entity template; a BouncingCircleController runs it.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class BouncingCircleControlData : ControlClass
	{
		public float radius;

		public float init_speed;

		public float acceleration_x;

		public float acceleration_y;

		public float rotation_speed;

		public float margin_x;

		public float margin_y;

		/// <summary>
		/// -1 is the starting value, set apart from the zero default the per-edge counts below get.
		/// </summary>
		public int bouncing_count = -1;

		public int left_bouncing_count;

		public int right_bouncing_count;

		public int bottom_bouncing_count;

		public string bottom_bouncing_sound_res_id;

		public string bouncing_entity_id;

		public float top_bouncing_count;

		public float damage_to_stop;

		public float stop_duration;

		public float stop_cooltime;

		public float damage_to_change;

		public float radius_add_speed;

		public float life_time;

		public bool boundary_check_disable;

		/// <summary>
		/// Ordered ChangeControlData entries, each holding a y acceleration, a sequence name and a
		/// bottom-bounce count.
		/// </summary>
		public List<ChangeControlData> changes;

		public float catch_distance = 50f;

		public int catch_times;

		/// <summary>
		/// The sound id is added as-is because it is itself an asset, while the entity id is
		/// resolved to an entity whose own assets are gathered; either is skipped when null or
		/// empty.
		/// </summary>
		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			if (!string.IsNullOrEmpty(bottom_bouncing_sound_res_id))
			{
				result.Add(bottom_bouncing_sound_res_id);
			}
			if (!string.IsNullOrEmpty(bouncing_entity_id))
			{
				XMLStaticData.GetEntity(bouncing_entity_id).GetAssetIds(result, callStack);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new BouncingCircleController(v);
		}
	}
}
