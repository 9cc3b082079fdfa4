/*
 * Data for kill bonuses and triggers. A trigger holds condition and action lists, created empty by
 * its constructor, plus repeat and initial-off flags. Asset collection goes through each action in
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
    public class killBonusData
    {
        public string monster_indices;
        public string bonus_template_id;
    }

	public class TriggerData
	{
		public bool initial_off;
		public List<ConditionData> conditions;
		public List<ActionData> actions;
		public float repeated_cooltime;
		public bool repeated;

		public TriggerData()
		{
			conditions = new List<ConditionData>();
			actions = new List<ActionData>();
		}
		public virtual void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			foreach(ActionData action in actions)
			{
				action.GetAssetIds(result, entitys);
			}
		}
	}

}
