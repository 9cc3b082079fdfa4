/*
 * Reads the jsonData text resource, parses it as a JSON array and passes each entry to
 * XMLStaticData, replacing the monster group, drop item and entity data loaded before. Setting
 * xmlLoaded last marks the data as complete.
 */
using System.Collections;
using Spark;
using UnityEngine;

namespace LorroVia
{
    public class JsonDataLoader
    {
        public JsonDataLoader()
        {
        }
        public void Init()
        {
            Load(Resources.Load("jsonData").ToString());
        }

        public void Load(string v)
        {
            XMLStaticData.monsterGroup.Clear();
            XMLStaticData.dropItems.Clear();
            XMLStaticData.entitys.Clear();
            ArrayList list = JSON.Parse(v) as ArrayList;
            for (int i = 0; i < list.Count; i++)
            {
                XMLStaticData.AddData(list[i] as Hashtable);
            }
            XMLStaticData.xmlLoaded = true;
        }
    }
}
