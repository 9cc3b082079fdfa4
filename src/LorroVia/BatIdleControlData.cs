/*
 * Settings for a bat's idle behaviour: idle and invincibility timings, animation sequence names
 * and two linked entity templates. Preloading walks the base modules first, then each linked
 * template, and the entity is driven by a BatIdleController.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class BatIdleControlData : ControlClass
	{
		public float idle_duration;

		public float invincible_duration;

		public float invincible_start_damage_rate;

		public string dive_template_id;

		public string invincible_sequence;

		public string switch_fx_template_id;

		public string dive_preventing_species;

		public string normal_sequence = "idle";

		public override void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			base.GetAssetIds(result, entitys);
			// Empty or null ids are skipped; a non-empty id is looked up with
			// XMLStaticData.GetEntity and its assets are gathered recursively into the same result
			// list and visited set.
			if (!string.IsNullOrEmpty(dive_template_id))
			{
				XMLStaticData.GetEntity(dive_template_id).GetAssetIds(result, entitys);
			}
			if (!string.IsNullOrEmpty(switch_fx_template_id))
			{
				XMLStaticData.GetEntity(switch_fx_template_id).GetAssetIds(result, entitys);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new BatIdleController(v);
		}
	}
}
