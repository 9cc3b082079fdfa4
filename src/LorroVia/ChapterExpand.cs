/*
 * Holds the per-group overrides for one phase, keyed by group id, which Chapter uses to retime
 * groups and to scale the hit points, attack and abilities of spawned monsters.
 */
using UnityEngine;

using System.Collections.Generic;

namespace LorroVia
{
	public class ChapterExpand
	{
		public int phase;//本组属性适用于原始关卡
		private Dictionary<int,ChapterExpandData> dic;
		public float timeLimit;
		public int level;
		public int fightPower;
		
		public ChapterExpand()
		{
			dic = new Dictionary<int, ChapterExpandData>();
		}
		
		public void AddData(int id, float min, float hpDegree, float atkDegree, string ability)
		{
			ChapterExpandData data = new ChapterExpandData();
			data.id = id;
			data.progressMin = min;
			data.hpDegree = hpDegree;
			data.atkDegree = atkDegree;
			data.ability = ability;
			// Dictionary.Add throws ArgumentException if an id is added twice.
			dic.Add(data.id, data);
		}

		public ChapterExpandData GetData(int id)
		{
			if (dic.ContainsKey (id)) 
				return dic[id];

			else
				return null;
		}
	}

	public class ChapterExpandData
	{
		public int id;
		public float progressMin;
		public float hpDegree;
		public float atkDegree;
		public string ability;
	}
}
