using System.Collections.Generic;
using UnityEngine;
namespace LorroVia
{
	/// <summary>
	/// Settings for a spinning laser that uses a lower and an upper laser template.
	/// </summary>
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
			// Both template ids are looked up without an empty check, so the data must supply
			// both.
			XMLStaticData.GetEntity(lower_laser_template_id).GetAssetIds(result, callStack);
			XMLStaticData.GetEntity(upper_laser_template_id).GetAssetIds(result, callStack);
		}
		public override EntityController CreateController(EntityData v)
		{
			return new SpinLaserController(v);
		}
	}
}
