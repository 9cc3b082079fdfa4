/*
 * Switches between spawn patterns by remaining health and enables spawners on a timetable. Each
 * Update picks the active pattern and restarts its clock on a change or after respawn_duration. It
 * then enables at most one spawner per frame once that entry's respawn_time has passed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	public class PatternChangeByHpRateModuleData : ModuleDataBase
	{
        public List<PatternData> pattern_list;

		public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
		}
		public override void Update (ModuleController controller, float deltaTime)
		{
            float deltaT = Time.time - controller.startTime;
            // Health as a percentage, e.g. hp 300 of max 1000 gives 30.
            float percent = (controller.parent.hp / controller.parent.GetMaxHp()) * 100f;

            // The first pattern whose hp_rate is at or below the percent wins. With thresholds 70,
            // 30, 0 and 50% health, index 1 is chosen. If none matches, index 0 is used.
            int patternIndex = 0;
            for(int i = 0; i < pattern_list.Count; i ++)
            {
                PatternData p = pattern_list[i];
                if (percent >= p.hp_rate)
                {
                    patternIndex = i;
                    break;
                }
            }
            if(patternIndex != controller.patternIndex)
            {
                controller.patternSpawnIndex = 0;
                controller.patternStartTime = Time.time;
            }
            controller.patternIndex = patternIndex;
            PatternData data = pattern_list[controller.patternIndex];

            float deltaTime2 = Time.time - controller.patternStartTime;
            if (deltaTime2 > data.respawn_duration)
            {
                controller.patternSpawnIndex = 0;
                controller.patternStartTime = Time.time;
            }

            if (controller.patternSpawnIndex < data.spawns.Count)
            {
                PatternSpawnData spawnData = data.spawns[controller.patternSpawnIndex];
                if (deltaTime2 > spawnData.respawn_time)
                {
                    controller.parent.spawners[spawnData.index].SetEnabled(true);
                    controller.patternSpawnIndex++;
                }
            }
		}
	}
}
