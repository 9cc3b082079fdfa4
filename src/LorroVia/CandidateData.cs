/*
 * A spawner candidate naming an entity template, with the condition defaulting to "random" and the
 * weight to 100. GetAssetIds gathers asset ids only when a template is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	public class CandidateData :SpawnerData
	{

		public string template_id;

		public string condition = "random";

		public float weight = 100f;

		public void GetAssetIds (List<string> result, HashSet<EntityData> entitys)
		{
			if (!string.IsNullOrEmpty (template_id))
				XMLStaticData.GetEntity (template_id).GetAssetIds (result, entitys);
		}
	}
}
