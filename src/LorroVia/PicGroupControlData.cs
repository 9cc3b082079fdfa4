/*
 * Control data that builds a PicGroupController. For asset gathering it adds the base ids first,
 * then the assets of the optional entity_id entity (walked recursively), then the optional pic_id.
 * entity_size_x and entity_size_y default to 10.
 */
using LorroVia;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	public class PicGroupControlData : ControlClass
	{
		public string entity_id;
		public string pic_id;
		public float entity_size_x = 10;
		public float entity_size_y = 10;

		public PicGroupControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new PicGroupController(v);
		}

		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			if( !string.IsNullOrEmpty(entity_id))
			{
				EntityData entityData = XMLStaticData.GetEntity(entity_id);
				entityData.GetAssetIds(result, callStack);
			}
			if( !string.IsNullOrEmpty(pic_id))
			{
				result.Add(pic_id);
			}
		}
	}
}
