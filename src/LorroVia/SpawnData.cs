/*
 * Describes an entity's spawners. SpawnerData holds one spawner's template id with placement,
 * timing, count and attachment options, and SpawnersData groups them. Asset collection looks up
 * each spawner's template entity through XMLStaticData. That entity adds its own asset ids, and
 * the callStack set is passed along.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	public class SpawnerData
	{
		public string spawn_template_id;
		public bool use_entity_pos= true;
		public string bone;
		public float delay_after;
		public float delay_after_var;
        public float pos_x;
		public float pos_y;
        public bool sync_y_with_master = true;
        public float rot;
		public bool use_entity_rot= true;
        public bool sync_rot_with_master = true;
		public bool disable_entrance;
		public float spin_angle;
		public float spin_angle_var;
		public bool use_entity_spin_angle= true;
		public bool inherit_visual_slave = false;
        public int repeat_count;
        public float delay_before;
        public float delay_before_var;
        /// <summary>
        /// One entity per spawn unless set otherwise.
        /// </summary>
        public int generate_count_per_spawn = 1;
        public bool attach_to_maker;
        public bool use_entity_pos_x;
        public bool use_entity_speed;
        public float pos_x_var;
        public float pos_y_var;
        public string count_species;
        public float rot_var;
        public float spawn_angle;
        public bool use_root_pos;
        public bool attach_to_player;
        public int min_hp = -1;
        public int max_hp = -1;
        public int species_count_limit_on_stage = -1;
        public float life_time = 0;
        public bool attach_to_last_attack_entity;
        public bool use_random_offset_by_collidee;
        public bool use_random_offset_by_collider;
        public bool destroy_entity_when_disable;
        public bool use_maker_render = false;
        public bool sync_scale_with_master = true;
        public virtual void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			// Null or empty template ids, and ids that XMLStaticData does not resolve, add
			// nothing.
			if (!string.IsNullOrEmpty(spawn_template_id) )
			{
				EntityData data = XMLStaticData.GetEntity(spawn_template_id);
				if (data != null){
					data.GetAssetIds(result, callStack);
				}
			}
		}
	}
	
	public class SpawnersData
	{
		public bool auto_spawn = true;
		public List<SpawnerData> children;
		
		/// <summary>
		/// Collects asset ids for each child spawner, in list order, into the shared result list.
		/// </summary>
		public virtual void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			foreach(SpawnerData data in children)
			{
				data.GetAssetIds(result, callStack);
			}
		}
	}
}
