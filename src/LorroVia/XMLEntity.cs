/// <summary>
/// XML Entity定義クラス
/// </summary>

using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// XMLから読み込んだ情報
    /// </summary>
    public class EntityData
    {
        //XMLから直接読み込む
        public string id;
        /// <summary>
        /// Raw category text; the Category property converts it to the enum on first read.
        /// </summary>
        public string category;
        /// <summary>
        /// Read only by GetController, to log a message when controlInfo is null and this names
        /// something other than empty_control.
        /// </summary>
        public string control_class;
        /// <summary>
        /// Converts category once and caches the result in m_category; later edits to category are
        /// not reflected.
        /// </summary>
        public CONSTANT.CATEGORY Category
        {
            get
            {
                if (m_category == CONSTANT.CATEGORY.NOT_INITED)
                {
                    m_category = CONSTANT.GetEnmuFromCategoryStr(category);
                }
                return m_category;
            }
        }

        public bool flipToTop;
        public ShakeData shake;
        public AttackeeData attackee;
        public AttackerData attacker;
        public ColliderData collider;
        public ColliderData collidee;
        public bool shadow_able;
        public SpawnersData spawner_list;
        public List<TriggerData> trigger_list;
        public List<AbilityData> ability_list;
        public List<EntityPartData> parts;
        public List<EntitySoundData> sounds;
        public List<EntityPartData> gas_list;
        public List<EntityPartData> wings_list;
		public List<EntityPreLoadData> preload_list;
		public List<EntityMapChangeData> map_change_list;
		public string player_buff_type;
		public string src_id;
        //ビジュアライザーXMLのID
        public string visualizer_id;
        //左右反転
        public bool flip_x;
        //上下反転
        public bool flip_y;
        public string rotation_type = "to_move";
        public float scale = 1;
        public float scale_x = 1;
        public float scale_y = 1;
        public int z_order = 0;
        public int z_order_new = 25000;
        public float z_order_change_time = 0;
        public bool sort_x = false;
        public bool sort_y = false;
        public string attack_type;
        public int grade;
        public int score;
        public string species;

        //サーバー側で1点化されているデータ
        public float life_time;
        public float die_time;
        public int monster_level;

        //テストでサウンドChunk
        public string sound_res_id;

        //親が消えたら消える
        public bool disappear_with_parent;
        //親が消えたら破壊
        public bool destroy_with_parent;
        public bool destroy_with_phase;
        public string change_layer;
        //バウンダリーチェック機能
        public bool boundary_check_disable;
        public float boundary_check_start_delay;
        public float boundary_size;
        //カプチャー表示用
        public bool is_on_land;
        public int shadow_type;
        public string drop_pos;
        public ItemDropData item_drop;
        public LooterData looter;
        public LooteeData lootee;
        public HpGaugeData hp_gauge;
		public FreezeData freeze;
		public RepelData repel;
		public BurnData burn;
        // コントローラー
        public ControlClass controlInfo;
        /// <summary>
        /// NOT_INITED marks that category has not yet been converted.
        /// </summary>
        private CONSTANT.CATEGORY m_category = CONSTANT.CATEGORY.NOT_INITED;

        public EntityData() { }

		/// <summary>
		/// Walks this entity and everything it references, appending asset ids to result. entitys
		/// is the visited set, and this entity is added before any recursion. A reference cycle
		/// back to it therefore returns at once, so each entity is walked at most once per set.
		/// result itself is not deduplicated: two entities sharing a visualizer add it twice. The
		/// order is visualizer, sound_res_id pieces, HP gauge entity, control data, spawners, part,
		/// gas and wing effects, preloads, sounds, triggers, then abilities.
		/// </summary>
		public void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
        {
			if(entitys.Contains(this))
			{
				return;
			}
			entitys.Add(this);
            if (!string.IsNullOrEmpty(this.visualizer_id))
            {
                result.Add(this.visualizer_id);
            }
            if (!string.IsNullOrEmpty(this.sound_res_id))
            {
                // Each comma-separated piece is added exactly as split, spaces included.
                result.AddRange(this.sound_res_id.Split(','));
			}
			// The gauge template is itself an entity, so its assets are gathered recursively with
			// the same visited set.
			if(hp_gauge != null && !string.IsNullOrEmpty(hp_gauge.hp_gauge_template_id))
			{
				EntityData entity = XMLStaticData.GetEntity(hp_gauge.hp_gauge_template_id);
				entity.GetAssetIds(result , entitys);
			}
			if(controlInfo != null)
			{
				controlInfo.GetAssetIds(result, entitys);
			}
			
			if(this.spawner_list != null)
			{
				this.spawner_list.GetAssetIds(result, entitys);
			}
            // Effect, load and sound ids from these lists are added with no empty check, unlike
            // visualizer_id.
            if (this.parts != null)
            {
                foreach (EntityPartData data in parts)
                {
                    result.Add(data.effect_id);
                }
            }
            if (this.gas_list != null)
            {
                foreach (EntityPartData data in gas_list)
                {
                    result.Add(data.effect_id);
                }
            }
            if (this.wings_list != null)
            {
                foreach (EntityPartData data in this.wings_list)
                {
                    result.Add(data.effect_id);
                }
            }
			
			if(this.preload_list != null)
            {
                foreach (EntityPreLoadData data in this.preload_list)
                {
                    result.Add(data.load_id);
                }
            }

            if (this.sounds != null)
            {
                foreach (EntitySoundData data in this.sounds)
                {
                    result.Add(data.sound_id);
                }
            }
			
			if(this.trigger_list != null)
			{
				foreach (TriggerData data in this.trigger_list)
				{
					data.GetAssetIds(result, entitys);
				}
			}
			if(this.ability_list != null)
			{
				foreach (AbilityData data in this.ability_list)
				{
					data.GetAssetIds(result, entitys);
				}
			}
		}
        /// <summary>
        /// ゲームスタート前にpoolを事前に作っておく。
        /// </summary>
        /// <returns></returns>
        public EntityController CreateController()
        {
			// Pools are keyed by entity id in Game.instance.poolController, so entities sharing an
			// id share one stack. A pooled controller is popped last-in first-out, flagged
			// isFromPool and Reset before reuse. Otherwise a new one comes from GetController and
			// is given the stack as storeInPool.
			EntityController controller;
			Dictionary<string, Stack<EntityController>> poolControllers;
			Stack<EntityController> stack;
			poolControllers = Game.instance.poolController;
            // The first request for an id creates its empty stack, so the lookup below always
            // finds an entry.
            if (!poolControllers.ContainsKey(this.id))
            {
				poolControllers[this.id] = new Stack<EntityController>();
            }
			stack = poolControllers[this.id];
            if (stack.Count > 0)
            {
				controller = stack.Pop();
				controller.isFromPool = true;
				controller.Reset();
			
            }
            else
            {
                controller = this.GetController();
                if (controller != null)
                {
					controller.storeInPool = stack;
                }
            }
            return controller;
        }
        /// コントローラを生成
        public EntityController GetController()
        {
            // Without controlInfo, a plain EntityController is returned. Otherwise controlInfo's
            // override chooses the type, for example SnakeControlData yields a SnakeController.
            if (this.controlInfo == null)
            {
                if (!string.IsNullOrEmpty(control_class)&&(control_class!="empty_control"))
                {
                    Debug.Log(this.control_class + " No Find!");
                }
                return new EntityController(this);
            }
            return this.controlInfo.CreateController(this);
        }
    }
	/// <summary>
	/// EntityData.GetAssetIds adds load_id to the asset list; load_num is not read there.
	/// </summary>
	public class EntityPreLoadData
    {
		public string load_id;
		public int load_num;
	}
	
	/// <summary>
	/// Pairs a map type with a prefab index.
	/// </summary>
	public class EntityMapChangeData
	{
		public string map_type;
		public int prefab_index;
	}
	
	/// <summary>
	/// A type, count and species triple.
	/// </summary>
	public class ExtraCondData
	{
		public string type;
		public int count;
		public string species;
	}
	
	/// <summary>
	/// Has no fields; EntityData holds one in its freeze field.
	/// </summary>
	public class FreezeData
	{
	}

	/// <summary>
	/// hp_gauge_template_id names an entity whose assets EntityData.GetAssetIds gathers.
	/// </summary>
	public class HpGaugeData
	{
		public string hp_gauge_template_id;
		public float pos_x;
		public float pos_y;
	}

	public class ItemDropData
	{
		public string drop_item_group_id;

		/// <summary>
		/// Indexes XMLStaticData.dropItems directly by drop_item_group_id, with no fallback for an
		/// unknown id.
		/// </summary>
		public DropItemGroupData GetItemGroup()
		{
			return XMLStaticData.dropItems[drop_item_group_id];
		}
	}
	
}
