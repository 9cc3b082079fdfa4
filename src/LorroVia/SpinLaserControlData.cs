/*
 * Spin laser settings naming lower and upper laser templates, with a cycle and an amplitude. Asset
 * gathering adds the base ids, then the lower laser's assets, then the upper's. All three share
 * one visited set, so an entity already visited is skipped.
 */
using System.Collections.Generic;
using UnityEngine;
namespace LorroVia
{
	public class SpinLaserControlData : ControlClass
	{
		public string lower_laser_template_id;
		public string upper_laser_template_id;
		public float laser_cycle;
		public float laser_amplitude;
		public SpinLaserControlData()
		{
		}
		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			// Each template id is looked up only when the data supplies it.
			if (!string.IsNullOrEmpty(lower_laser_template_id))
				XMLStaticData.GetEntity(lower_laser_template_id).GetAssetIds(result, callStack);
			if (!string.IsNullOrEmpty(upper_laser_template_id))
				XMLStaticData.GetEntity(upper_laser_template_id).GetAssetIds(result, callStack);
		}
		public override EntityController CreateController(EntityData v)
		{
			return new SpinLaserController(v);
		}
	}
}
