/*
 * Settings for a projectile that bounces between targets: speeds, search angle, turn and spin
 * rates, bounce count, screen-bounce options and a template spawned along the way. Asset
 * collection adds that template's assets to the module assets, and a BouncedTargetController runs
 * the entity.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class BouncedTargetControlData : ControlClass
	{
		public float init_speed;

		public float max_speed;

		public float search_angle;

		public float turn_speed;

		public float max_bounced_count;

		public string rotation_type;

		public float spin_speed;

		public int max_grade_to_compare;

		public string spawn_template_id;

		public bool first_search_all;

		public bool allow_bounced_screen;

		public float bounced_screen_var_angle;

		public bool clear_attack_times;

		/// <summary>
		/// Starts at -1 instead of 0, so a configured zero stays distinguishable from an unset
		/// value.
		/// </summary>
		public float distance_rate_from_target_to_window = -1f;

		/// <summary>
		/// Starts at -1 like the field above, for the same reason.
		/// </summary>
		public float max_distance_to_target = -1f;

		public override void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			base.GetAssetIds(result, entitys);
			// A missing spawn template adds nothing; otherwise its whole asset tree is appended,
			// sharing the visited set with the caller.
			if (!string.IsNullOrEmpty(spawn_template_id))
			{
				XMLStaticData.GetEntity(spawn_template_id).GetAssetIds(result, entitys);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new BouncedTargetController(v);
		}
	}
}
