/*
 * Lightning-skill settings naming three templates and a default y position. Asset collection
 * covers the base modules and then the assets of the call-lightning template; the entity is run by
 * a CallLightningSkillController.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class CallLightningSkillControlData : ControlClass
	{
		public string call_lightning_template;

		public string flash_template;

		public string nova_template;

		public float default_pos_y;

		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			// A null or empty template id adds nothing to the result.
			if (!string.IsNullOrEmpty(call_lightning_template))
			{
				XMLStaticData.GetEntity(call_lightning_template).GetAssetIds(result, callStack);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new CallLightningSkillController(v);
		}
	}
}
