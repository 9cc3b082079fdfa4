/*
 * Settings for a jumping cat: jump distance range, jump and active durations, attack count, an
 * initial delay, and templates for left- and right-facing visuals, a scratch and spawned cats with
 * their count. Asset collection appends the module assets, then the assets of each of the four
 * templates in that order, skipping any id that is null or empty; the entity is run by a
 * CatController.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class CatControlData : ControlClass
	{
		public float hor_jump_dist_min;

		public float hor_jump_dist_max;

		public float ver_jump_dist_max;

		public float jump_duration;

		public float active_duration;

		public float attack_count;

		public string leftward_visualize_template_id;

		public string rightward_visualize_template_id;

		public string scratch_template_id;

		public float initial_delay;

		public string spawn_cat_template_id;

		public float spawn_cat_count;

		/// <summary>
		/// Every template lookup shares the callStack set, so one template reached from several
		/// fields is handled by the same visited set.
		/// </summary>
		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			if (!string.IsNullOrEmpty(leftward_visualize_template_id))
			{
				XMLStaticData.GetEntity(leftward_visualize_template_id).GetAssetIds(result, callStack);
			}
			if (!string.IsNullOrEmpty(rightward_visualize_template_id))
			{
				XMLStaticData.GetEntity(rightward_visualize_template_id).GetAssetIds(result, callStack);
			}
			if (!string.IsNullOrEmpty(scratch_template_id))
			{
				XMLStaticData.GetEntity(scratch_template_id).GetAssetIds(result, callStack);
			}
			if (!string.IsNullOrEmpty(spawn_cat_template_id))
			{
				XMLStaticData.GetEntity(spawn_cat_template_id).GetAssetIds(result, callStack);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new CatController(v);
		}
	}
}
