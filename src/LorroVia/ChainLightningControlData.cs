/*
 * Chain-lightning settings: cascade count, search cone and distance band, interval, target filters
 * and a list of lightning variants chosen by height.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class ChainLightningControlData : ControlClass
	{
		public int lightning_cascading_count;

		public float search_angle;

		public float min_distance;

		public float max_distance;

		public bool maker_check;

		public bool only_valid_target;

		public float interval;

		public List<LightningData> list;

		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			// The list must be non-null here; a null list makes foreach throw.
			foreach (LightningData item in list)
			{
				XMLStaticData.GetEntity(item.id).GetAssetIds(result, callStack);
			}
		}

		/// <summary>
		/// Returns the first entry whose lightning_height is at least height, so entries should be
		/// in rising height order; above every threshold it falls back to the last entry. With
		/// thresholds 100 and 200, height 150 picks the second and 250 also picks the second. An
		/// empty list throws.
		/// </summary>
		public LightningData GetLightningData(float height)
		{
			foreach (LightningData item in list)
			{
				if (height <= item.lightning_height)
				{
					return item;
				}
			}
			return list[list.Count - 1];
		}

		public override EntityController CreateController(EntityData v)
		{
			return new ChainLightningController(v);
		}
	}
}
