/*
 * Loot target data: an amount defaulting to 1 and a type string.
 */
using UnityEngine;

namespace LorroVia
{
	    public class LooteeData
    {
		public int amount = 1;
		public string type;
        public LooteeData() { }
    }

}
