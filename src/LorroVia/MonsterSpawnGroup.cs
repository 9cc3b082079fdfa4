/*
 * Data shapes for enemy spawning and patterns. MonsterData describes one monster placement and
 * builds its controller. MonsterSpawnGroup groups monsters with a progress window, weight, cost,
 * and bonus and condition lists. PatternData and PatternSpawnData list timed spawner activations
 * read by PatternChangeByHpRateModuleData.
 */
using UnityEngine;
using System.Collections.Generic;
namespace LorroVia
{
	/// <summary>
	/// Per-monster spawn settings; hp_degree and atk_degree start at 1.
	/// </summary>
	public class MonsterData:ControlClass
	{
		public string entity_template_id;
		public float spawn_time;
		public float spawn_pos_y_inv;
		public float spawn_pos_y_var;
		public float spawn_pos_x;
		public float spawn_pos_x_var;
		public float spawn_rot;
		public float spin_angle;
		public float spin_angle_var;
		public string ability;
		public float hp_degree = 1;
		public float atk_degree = 1;
		/// <summary>
		/// Builds a MonsterController from the given entity data.
		/// </summary>
		public override EntityController CreateController (EntityData v)
		{
			return new MonsterController (v);
		}
	}
	public class MonsterSpawnGroup
	{
		public int id;
		public int phase;
		public int priority;
		public int cost;
		public float progress_min;
		public float progress_max;
		public float weight = 100;
		public float progress_occupation;
		public float progress_for_next_spawn;
		public float progress_occupation_multiplier_on_spawn;
		public bool is_hurdle;
		public float delay_progress;
		public float delayMaxProgress;
        public bool is_boss_end = true;

        public string category;
		public List<MonsterData> monster_list;
        public List<killBonusData> kill_bonus_list;
        public List<ExtraCondData> extra_cond_list;

		/// <summary>
		/// Weight starts at 100, and the constructor creates the three lists empty, not null.
		/// </summary>
		public MonsterSpawnGroup ()
		{
			monster_list = new List<MonsterData> ();
            kill_bonus_list = new List<killBonusData>();
            extra_cond_list = new List<ExtraCondData>();
		}
	}

	public class PatternData
	{
		public string type;
		public float pos_x;
		public float pos_y;
		public string template_id;
		public float interval;
		public float time;
		public float enable_probability;
		public int pattern_spawner_index;
		public int max_pos_x_diff;
        /// <summary>
        /// hp_rate is a health-percent threshold. respawn_duration is how long before the spawns
        /// list restarts from its first entry.
        /// </summary>
        public int hp_rate;
        public float respawn_duration;
        public List<PatternSpawnData> spawns;
	}

    public class PatternSpawnData
    {
        public int index;
        public bool use_random_respawn;
        public float respawn_time;
    }

	public class PatternGroupListData
	{
		public bool self_exclusive;
		public List<PatternData> pattern_group;
		
	}

	class PlaceControlData
	{
	}
}
