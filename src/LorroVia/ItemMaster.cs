/*
 * Weighted drop tables: each DropItemData is one entry, and DropItemGroupData draws from a list of
 * them. GetRandoms calls GetRandom count times. GetRandom adds each eligible entry's probability
 * plus its pet bonus to a running sum until one dropRandom draw falls below it. Eligibility
 * depends on dead_drop, battle type and boss_drop against the current Game state. Entries with
 * repeat off are removed after being drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace LorroVia
{
    public class DropItemData
    {
		/// <summary>
		/// elementals, elementalExs and elementalTypes list fire, water, wind and dark in the same
		/// order. GetProbabilityInc relies on this, mapping an elementalTypes index to the same
		/// pets index.
		/// </summary>
		public static string[] elementals = new string[4] { "drop_elemental_fire", "drop_elemental_water", "drop_elemental_wind", "drop_elemental_dark" };

		public static string[] elementalExs = new string[4] { "drop_elemental_fire_ex_selector", "drop_elemental_water_ex_selector", "drop_elemental_wind_ex_selector", "drop_elemental_dark_ex_selector" };
		
        public static string[] elementalTypes = new string[4] { "fire", "water", "wind", "dark" };

        public static string[] goldIDs = new string[3] { "drop_item_gold_lv1", "drop_item_gold_lv2", "drop_item_gold_lv3" };
        public static string[] scoreIDs = new string[3] { "drop_item_score_lv1", "drop_item_score_lv2", "drop_item_score_lv3" };

        public static int[] GOLD_PRICE = { 1, 8, 25 };
        public static int[] SCORE_PRICE = { 10, 50, 250 };

        /// <summary>
        /// Width of this entry's slice in GetRandom's cumulative sum, compared with a NextDouble
        /// draw in [0, 1).
        /// </summary>
        public float probability; //確率
        public string drop_item_entity_template_id;
        public bool is_elemental = false;
        public string elemental_type;
        public bool is_ex_elemental = false;
        public bool dead_drop = false;
        public bool boss_drop = true;
        public bool repeat = true;
        public string battle_type;
		public string type;
        private HashSet<CONSTANT.BATTLE_TYPE> battleTypeSet;
		
		
		public int num = 1;
		public int num_var = 0;
		public bool server_drop_box = false;
		
		public bool CheckBattleType(CONSTANT.BATTLE_TYPE battleType)
		{
			// Parsed only once, so edits to battle_type after the set exists are ignored; empty
			// pieces between commas are skipped.
			if(battleTypeSet == null && !string.IsNullOrEmpty(battle_type))
			{
				battleTypeSet = new HashSet<CONSTANT.BATTLE_TYPE>();
				string[] battleTypes = this.battle_type.Split(',');
				foreach(string item in battleTypes)
				{
					if(!string.IsNullOrEmpty(item))
					{
						CONSTANT.BATTLE_TYPE battle_type = CONSTANT.GetBattleTypeByString(item);
						battleTypeSet.Add(battle_type);
					}
				}
			}
			
			// An unset battle_type leaves the set null and accepts every battle type. A
			// battle_type made only of commas yields an empty set that accepts none.
			return battleTypeSet == null || 
			battleTypeSet.Contains(battleType);
		}

        /// <summary>
        /// Plain elemental checks run before ex ones. The position of elemental_type in
        /// elementalTypes picks the pet, and the result is 0 when nothing matches or that pet index
        /// does not exist. Example: "wind" with is_elemental and three pets returns
        /// pets[2].dropChanceInc.
        /// </summary>
        public float GetProbabilityInc()
        {
            if ((elemental_type == elementalTypes[0] && Game.instance.profile.pets.Length > 0) && is_elemental)
            {
                return Game.instance.profile.pets[0].dropChanceInc;
            }
            else if ((elemental_type == elementalTypes[1] && Game.instance.profile.pets.Length > 1) && is_elemental)
            {
                return Game.instance.profile.pets[1].dropChanceInc;
            }
            else if ((elemental_type == elementalTypes[2] && Game.instance.profile.pets.Length > 2) && is_elemental)
            {
                return Game.instance.profile.pets[2].dropChanceInc;
            }
            else if ((elemental_type == elementalTypes[3] && Game.instance.profile.pets.Length > 3) && is_elemental)
            {
                return Game.instance.profile.pets[3].dropChanceInc;
            }
            else if ((elemental_type == elementalTypes[0] && Game.instance.profile.pets.Length > 0) && is_ex_elemental)
            {
                return Game.instance.profile.pets[0].dropChanceIncEx;
            }
            else if ((elemental_type == elementalTypes[1] && Game.instance.profile.pets.Length > 1) && is_ex_elemental)
            {
                return Game.instance.profile.pets[1].dropChanceIncEx;
            }
            else if ((elemental_type == elementalTypes[2] && Game.instance.profile.pets.Length > 2) && is_ex_elemental)
            {
                return Game.instance.profile.pets[2].dropChanceIncEx;
            }
            else if ((elemental_type == elementalTypes[3] && Game.instance.profile.pets.Length > 3) && is_ex_elemental)
            {
                return Game.instance.profile.pets[3].dropChanceIncEx;
            }
            return 0.0f;
        }

        public EntityData GetEntity()
        {
            // This type ignores drop_item_entity_template_id. A draw below about 0.0667, roughly
            // one in fifteen, picks a random ex selector, and any other draw picks a plain
            // elemental. Next(0, 4) yields an index from 0 to 3, and both draws advance
            // dropRandom.
            if (type == "elemental_select_system")
            {
                double rnd = Game.instance.dropRandom.NextDouble();
                if (rnd < 0.06666667014360428)
                {
                    return XMLStaticData.GetEntity(elementalExs[Game.instance.dropRandom.Next(0, 4)]);
                }
                else
                {
                    return XMLStaticData.GetEntity(elementals[Game.instance.dropRandom.Next(0, 4)]);
                }
            }
			if(string.IsNullOrEmpty(drop_item_entity_template_id))
			{
				return null;
			}
            return XMLStaticData.GetEntity(drop_item_entity_template_id);
        }

        /// <summary>
        /// index must be 0 to 3. Small balls get the base id, while large ones add _ex and
        /// optionally _g5. Example: GetBallid(false, 1, true) gives drop_elemental_water_ex_g5.
        /// </summary>
        static public string GetBallid(bool isSmall, int index, bool isAddLevel)
        {
            string result = elementals[index];
            if (!isSmall)
            {
                result += "_ex";
                if (isAddLevel)
                {
                    result += "_g5";
                }
            }
            return result;
        }
    }

    public class DropItemGroupData
    {
        public string id;
        public List<DropItemData> drop_item;
		public int count=1;
        public DropItemGroupData() { }

        public List<DropItemData> GetRandoms()
        {
            List<DropItemData> result = new List<DropItemData>();
			// Works on a copy, so removing non-repeat entries leaves drop_item intact for later
			// calls.
			List<DropItemData> dpi= new List<DropItemData>(drop_item);
			float prevProbability = 0;
			for(int i=0; i<count;++i)
			{
				DropItemData random =  GetRandom(dpi,prevProbability);
				if(random != null)
				{
					if(!random.repeat)
					{
						dpi.Remove(random);
						// The removed entry's width is added to the starting offset. Remaining
						// entries keep their widths but shift up, and draws below the offset
						// return null. Example: with A 0.2, B 0.3 and C 0.5, drawing and removing
						// A makes the next draw give B for [0.2, 0.5), C for [0.5, 1.0) and null
						// below 0.2.
						prevProbability += random.probability + random.GetProbabilityInc();
					}
					int num =random.num;
					if(random.num_var > 0)
					{
						// Next(num_var) returns 0 to num_var-1, so num 1 with num_var 3 adds 1 to
						// 3 copies of the same reference.
						num += Game.instance.dropRandom.Next(random.num_var);
					}
					for(int j=0; j<num; ++j)
					{
						result.Add(random);
					}
				}
			}
            return result;
        }

        private DropItemData GetRandom(List<DropItemData> drop_item, float prevProbability =0)
        {
            double rnd = Game.instance.dropRandom.NextDouble();
            List<DropItemData> lst = new List<DropItemData>();
            foreach (DropItemData item in drop_item)
            {
                // dead_drop entries are eligible only while the plane is a ghost in a DOUBLE
                // battle; all other entries are eligible only when that is not the case.
                if (item.dead_drop == (Game.instance.plane.isGhost && Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE) &&
                    item.CheckBattleType(Game.instance.battleType))
				{
					bool addItem = true;
					// Once bossStartTime is above zero, entries with boss_drop off are skipped and
					// add no width to the sum.
					if(Game.instance.bossStartTime > 0 && 
						!item.boss_drop)
					{
						addItem = false;
					}
					
					if(addItem)
					{
						prevProbability += (item.probability + item.GetProbabilityInc());
						if (rnd<prevProbability)
						{
							return item;
						}
					}
                }
            }
            return null;
        }

        public void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
        {
            foreach (DropItemData item in drop_item)
            {
				if(!string.IsNullOrEmpty(item.drop_item_entity_template_id))
				{
					EntityData entity = XMLStaticData.GetEntity(item.drop_item_entity_template_id);
					entity.GetAssetIds(result , entitys);
				}
                
            }
        }
    }
}
