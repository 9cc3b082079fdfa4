/*
 * Builds static game configuration from an XML document that has already been turned into nested
 * Hashtables. In those tables each node holds its tag in "_name", its child nodes in an ArrayList
 * under "_children", and its attributes as the other keys. AddData walks the root's top-level
 * nodes and fills three shared static stores: entity templates by id, drop item groups by id, and
 * a list of monster spawn groups. Entity templates go through ChangeData, which picks a typed
 * object by tag, fills its scalar fields through CopyDataFromHashtable, and recurses into children
 * to attach sub-objects. GetEntity and FindBossTemplateIdByPhase read these stores, so they see
 * only data loaded by earlier AddData calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Reflection;

//静态数据
namespace LorroVia
{
    public class XMLStaticData
    {
        public static bool xmlLoaded = false;
        public static bool asynXmlLoaded = false;
        /// <summary>
        /// Each parsed monster_spawn_group node is appended here in document order. Nothing in this
        /// class removes or deduplicates entries, so loading the same data twice doubles the
        /// groups.
        /// </summary>
        public static List<MonsterSpawnGroup> monsterGroup = new List<MonsterSpawnGroup>();
        /// <summary>
        /// Entity templates keyed by their id attribute. The first template loaded for an id is
        /// kept; later ones with the same id are only logged.
        /// </summary>
        public static Dictionary<string, EntityData> entitys = new Dictionary<string, EntityData>();
        /// <summary>
        /// Drop item groups keyed by id. Unlike entitys, a later group with the same id replaces
        /// the earlier one.
        /// </summary>
        public static Dictionary<string, DropItemGroupData> dropItems = new Dictionary<string, DropItemGroupData>();

        static Dictionary<string, int> la;
        static Dictionary<string, int> lb;
        static Dictionary<string, int> le;
        static Dictionary<string, int> lf;
        static Dictionary<string, int> lg;
        public XMLStaticData()
        {
        }

        /// <summary>
        /// Category that a spawn group must carry to be treated as a boss group by
        /// FindBossTemplateIdByPhase.
        /// </summary>
        private static readonly string BOSS_CATEGORY = "champion";
        /// <summary>
        /// Collects asset ids for each listed entity id by calling that template's GetAssetIds,
        /// passing result and the set through unchanged. Every id must already be in entitys:
        /// GetEntity returns null for an unknown id, and the call on its result has no null check,
        /// so an unknown id throws NullReferenceException.
        /// </summary>
        public static void GetEntityAssetIds(IEnumerable<string> list, List<string> result, HashSet<EntityData> entitys)
        {
            foreach (string entityID in list)
            {
                XMLStaticData.GetEntity(entityID).GetAssetIds(result, entitys);
            }
        }
        /// <summary>
        /// Returns the loaded template for assetId, or null when assetId is null or no template
        /// with that id was loaded. Only the unknown-id case writes a log message.
        /// </summary>
        public static EntityData GetEntity(string assetId)
        {
            if (assetId == null)
            {
                return null;
            }
            if (entitys.ContainsKey(assetId))
            {
                return entitys[assetId];
            }
            UnityEngine.Debug.Log(assetId + " No Find!");
            return null;
        }

        /// <summary>
        /// Loads one parsed XML root into the static stores by dispatching each direct child on its
        /// tag. Unlisted tags are skipped, and so are the elemental_list and background_list tags.
        /// The root must have a "_children" list and each child a "_name". The stores are never
        /// cleared here, so data accumulates across calls.
        /// </summary>
        public static void AddData(Hashtable root)
        {
            ArrayList nodes = root["_children"] as ArrayList;
            for (int i = 0; i < nodes.Count; i++)
            {
                Hashtable ht = nodes[i] as Hashtable;
                switch (ht["_name"].ToString())
                {
                    case "entity_template_list":
                        // Only direct children tagged entity_template are taken; other children of
                        // the list are ignored.
                        ArrayList enities = SelectNodes(ht, "entity_template");
                        for (int t = 0; t < enities.Count; t++)
                        {
                            // ChangeData returns an EntityData for the entity_template tag with
                            // its nested nodes already attached, so en is not null here.
                            EntityData en = ChangeData(enities[t] as Hashtable) as EntityData;
                            // A duplicate id keeps the first template. For example, two templates
                            // with id "a" leave the first in entitys and log once for the second.
                            if (entitys.ContainsKey(en.id))
                            {
                                UnityEngine.Debug.Log(en.id + " ID重复");
                            }
                            else
                            {
                                entitys[en.id] = en;
                            }
                        }
                        break;
                    case "monster_spawn_group":
                        CreateMonsterGroup(ht);
                        break;
                    // The tag is matched exactly as spelled here, so the XML must use this same
                    // spelling for drop groups to load.
                    case "drop_item_gruop":
                        CreateDropItemGroup(ht);
                        break;
                    case "elemental_list":
                        break;
                    case "background_list":
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one drop item group from its node. The id attribute is required, while count is
        /// optional and keeps the DropItemGroupData default when absent. Each direct drop_item
        /// child becomes one DropItemData, in document order.
        /// </summary>
        private static void CreateDropItemGroup(Hashtable v)
        {
            DropItemGroupData data = new DropItemGroupData();
            // A missing id key yields null, and ToString on it throws NullReferenceException, so
            // every drop group must carry an id.
            data.id = v["id"].ToString();
            if (v["count"] != null)
            {
                // int.Parse throws FormatException for a count that is not a whole number, such as
                // "2.5".
                data.count = int.Parse(v["count"].ToString());
            }
            data.drop_item = new List<DropItemData>();
            // Only direct drop_item children are read, and each is filled from its own attributes
            // only; nested nodes inside them are not read.
            ArrayList bonus = SelectNodes(v, "drop_item");
            foreach (Hashtable bh in bonus)
            {
                DropItemData kd = new DropItemData();
                CopyDataFromHashtable(bh, kd);
                data.drop_item.Add(kd);
            }
            // Indexer assignment, so a repeated id overwrites the earlier group where
            // Dictionary.Add would throw.
            dropItems[data.id] = data;
        }
        /// <summary>
        /// 创建怪物群
        /// </summary>
        /// <param name="v"></param>
        public static void CreateMonsterGroup(Hashtable v)
        {
            // The group node's attributes are copied onto matching public fields first. Each child
            // list is then expanded: monster_list, kill_bonus_list and extra_cond_list items are
            // converted to their item type and appended to the group's list of the same name. Any
            // other child tag is ignored.
            MonsterSpawnGroup group = new MonsterSpawnGroup();
            CopyDataFromHashtable(v, group);
            ArrayList tempArr = v["_children"] as ArrayList;
            // Every child must be a Hashtable with a "_name"; the foreach cast throws
            // InvalidCastException for any other element type.
            foreach (Hashtable item in tempArr)
            {
                switch (item["_name"].ToString())
                {
                    // Each monster is copied by attributes only. The group's monster_list filled
                    // here is the list FindBossTemplateIdByPhase checks for exactly one entry.
                    case "monster_list":
                        ArrayList mons = SelectNodes(item, "monster");
                        foreach (Hashtable mh in mons)
                        {
                            MonsterData m = new MonsterData();
                            CopyDataFromHashtable(mh, m);
                            group.monster_list.Add(m);
                        }
                        break;
                    case "kill_bonus_list":
                        ArrayList bonus = SelectNodes(item, "kill_bonus");
                        foreach (Hashtable bh in bonus)
                        {
                            killBonusData kd = new killBonusData();
                            CopyDataFromHashtable(bh, kd);
                            group.kill_bonus_list.Add(kd);
                        }
                        break;
                    case "extra_cond_list":
                        ArrayList extraConds = SelectNodes(item, "extra_cond");
                        foreach (Hashtable bh in extraConds)
                        {
                            ExtraCondData kd = new ExtraCondData();
                            CopyDataFromHashtable(bh, kd);
                            group.extra_cond_list.Add(kd);
                        }
                        break;
                }
            }
            // The group is appended even if it has no monsters or conditions. Only the count
            // checks in FindBossTemplateIdByPhase filter such groups out later.
            monsterGroup.Add(group);
        }

        /// <summary>
        /// 创建trigger列表
        /// </summary>
        /// <param name="v"></param>
        public static List<TriggerData> createTriggerList(ArrayList v)
        {
            // Converts trigger nodes into TriggerData objects in document order. Attributes go
            // onto the trigger first, then each child is read by tag. Condition nodes become leaf
            // ConditionData entries, action nodes are handed to ActionData.SetData, and or/and
            // nodes become one composite ConditionData holding their nested nodes. Other child
            // tags are skipped.
            List<TriggerData> Data = new List<TriggerData>();
            foreach (Hashtable t in v)
            {
                // The trigger is added to the result before its children are read; its condition
                // and action lists are then filled in place on the same object.
                TriggerData d = (CopyDataFromHashtable(t, new TriggerData()) as TriggerData);
                Data.Add(d);
                ArrayList tempArr = t["_children"] as ArrayList;
                foreach (Hashtable item in tempArr)
                {
                    switch (item["_name"].ToString())
                    {
                        // A condition child's attributes become one leaf ConditionData, appended
                        // in document order alongside any composite entries.
                        case "condition":
                            ConditionData c = new ConditionData();
                            CopyDataFromHashtable(item, c);
                            d.conditions.Add(c);
                            break;
                        // Action nodes skip the attribute copy used for conditions; the whole node
                        // is passed to ActionData.SetData instead.
                        case "action":
                            ActionData a = new ActionData();
                            a.SetData(item);
                            d.actions.Add(a);
                            break;
                        // Nesting is read one level deep: each child of an or/and node is copied
                        // by attributes only. For example, an and node holding a condition and an
                        // or yields one "and" entry with two children, and the second child has
                        // none of the or's inner nodes.
                        case "or":
                        case "and":
                            c = new ConditionData();
                            // The tag becomes the composite's type. The or/and node's own
                            // attributes are not copied onto it.
                            c.type = item["_name"].ToString();
                            c.children = new List<ConditionData>();
                            d.conditions.Add(c);
                            foreach (Hashtable subt in item["_children"] as ArrayList)
                            {
                                ConditionData cd = new ConditionData();
                                CopyDataFromHashtable(subt, cd);
                                c.children.Add(cd);
                            }
                            break;
                    }
                }
            }
            return Data;
        }

        /// <summary>
        /// Converts one node into a typed data object chosen by its tag, or returns null for a tag
        /// with no case. Most tags create an object and copy its attributes. List tags gather
        /// converted children of one item tag, and a few tags read extra child nodes by hand. After
        /// the switch, the children of a recognised node are converted recursively and attached, so
        /// one call builds a template's whole subtree.
        /// </summary>
        public static object ChangeData(Hashtable v)
        {
            object result = null;
            // The tag is compared exactly. An unlisted tag leaves result null, so neither the
            // object nor any of its children are built.
            switch (v["_name"].ToString())
            {
                case "entity_template":
                    // Only the template's own attributes are copied here; its child nodes are
                    // attached by the recursive pass after the switch.
                    result = CopyDataFromHashtable(v, new EntityData());
                    break;
                case "spawner_list":
                    SpawnersData spawners = new SpawnersData();
                    // auto_spawn is read with GetBoolValue, so a missing or unparseable value
                    // gives false rather than an exception.
                    spawners.auto_spawn = GetBoolValue(v, "auto_spawn");
                    spawners.children = new List<SpawnerData>();
                    // Each spawner child is copied only by its attributes; nodes nested inside a
                    // spawner are not read.
                    foreach (Hashtable item in SelectNodes(v, "spawner"))
                    {
                        SpawnerData spawner = new SpawnerData();
                        CopyDataFromHashtable(item, spawner);
                        spawners.children.Add(spawner);
                    }
                    result = spawners;
                    break;
                case "candidate_list":
                    List<CandidateData> candidates = new List<CandidateData>();
                    foreach (Hashtable item in SelectNodes(v, "candidate"))
                    {
                        CandidateData candle = new CandidateData();
                        CopyDataFromHashtable(item, candle);
                        candidates.Add(candle);
                    }
                    result = candidates;
                    break;
                case "parts":
                    List<EntityPartData> parts = new List<EntityPartData>();
                    foreach (Hashtable item in SelectNodes(v, "part"))
                    {
                        EntityPartData part = new EntityPartData();
                        CopyDataFromHashtable(item, part);
                        parts.Add(part);
                    }
                    result = parts;
                    break;
                // Gas and wing entries reuse EntityPartData. The recursive pass then stores the
                // list in the parent's field named after the list's tag, such as gas_list, if that
                // field exists.
                case "gas_list":
                    List<EntityPartData> gass = new List<EntityPartData>();
                    foreach (Hashtable item in SelectNodes(v, "gas"))
                    {
                        EntityPartData gas = new EntityPartData();
                        CopyDataFromHashtable(item, gas);
                        gass.Add(gas);
                    }
                    result = gass;
                    break;
                case "wings_list":
                    List<EntityPartData> wings = new List<EntityPartData>();
                    foreach (Hashtable item in SelectNodes(v, "wing"))
                    {
                        EntityPartData wing = new EntityPartData();
                        CopyDataFromHashtable(item, wing);
                        wings.Add(wing);
                    }
                    result = wings;
                    break;
                case "preload_list":
                    List<EntityPreLoadData> preloads = new List<EntityPreLoadData>();
                    foreach (Hashtable item in SelectNodes(v, "preload"))
                    {
                        EntityPreLoadData preload = new EntityPreLoadData();
                        CopyDataFromHashtable(item, preload);
                        preloads.Add(preload);
                    }
                    result = preloads;
                    break;
                case "map_change_list":
                    List<EntityMapChangeData> preloads2 = new List<EntityMapChangeData>();
                    foreach (Hashtable item in SelectNodes(v, "map"))
                    {
                        EntityMapChangeData preload = new EntityMapChangeData();
                        CopyDataFromHashtable(item, preload);
                        preloads2.Add(preload);
                    }
                    result = preloads2;
                    break;
                case "sounds":
                    List<EntitySoundData> sounds = new List<EntitySoundData>();
                    foreach (Hashtable item in SelectNodes(v, "sound"))
                    {
                        EntitySoundData sound = new EntitySoundData();
                        CopyDataFromHashtable(item, sound);
                        sounds.Add(sound);
                    }
                    result = sounds;
                    break;
                // Both tags build the same ColliderData type. The recursive pass still tells them
                // apart by tag, setting the parent field named collidee or collider when it stores
                // the object by field name.
                case "collidee":
                case "collider":
                    result = CopyDataFromHashtable(v, new ColliderData());
                    break;
                case "circle_collision_data":
                    result = CopyDataFromHashtable(v, new CircleCollisionData());
                    break;
                case "box_collision_data":
                    result = CopyDataFromHashtable(v, new BoxCollisionData());
                    break;
                case "ring_collision_data":
                    result = CopyDataFromHashtable(v, new RingCollisionData());
                    break;
                case "polygon_collision_data":
                    result = CopyDataFromHashtable(v, new PolygonCollisionData());
                    break;
                case "item_drop":
                    result = CopyDataFromHashtable(v, new ItemDropData());
                    break;
                // Only the direct trigger children are converted. The resulting List<TriggerData>
                // is neither a control nor a module, so it lands in a parent field named
                // trigger_list if one exists.
                case "trigger_list":
                    result = createTriggerList(SelectNodes(v, "trigger"));
                    break;
                case "attackee":
                    result = CopyDataFromHashtable(v, new AttackeeData());
                    break;
                case "attacker":
                    result = CopyDataFromHashtable(v, new AttackerData());
                    break;
                case "lootee":
                    result = CopyDataFromHashtable(v, new LooteeData());
                    break;
                case "looter":
                    result = CopyDataFromHashtable(v, new LooterData());
                    break;
                case "ability_list":
                    List<AbilityData> abilitis = new List<AbilityData>();
                    foreach (Hashtable item in SelectNodes(v, "ability"))
                    {
                        AbilityData ability = new AbilityData();
                        CopyDataFromHashtable(item, ability);
                        abilitis.Add(ability);
                    }
                    result = abilitis;
                    break;
                case "player_control_data":
                    result = CopyDataFromHashtable(v, new PlayerControlData());
                    break;
                case "drop_item_control_data":
                    result = CopyDataFromHashtable(v, new DropItemControlData());
                    break;
                case "projectile_control_data":
                    result = CopyDataFromHashtable(v, new ProjectileControlData());
                    break;
                case "tracking_monster_control_data":
                    result = CopyDataFromHashtable(v, new TrackingMonsterControlData());
                    break;
                case "assault_bee_control_data":
                    result = CopyDataFromHashtable(v, new AssaultBeeControlData());
                    break;
                case "basic_weapon_control_data":
                    result = CopyDataFromHashtable(v, new BasicWeaponControlData());
                    break;
                case "smooth_curve_control_data":
                    result = CopyDataFromHashtable(v, new SmoothCurveControlData());
                    break;
                case "wizard_scale_control_data":
                    result = CopyDataFromHashtable(v, new WizardScaleControlData());
                    break;
                case "wizard_invisible_control_data":
                    result = CopyDataFromHashtable(v, new WizardInvisibleControlData());
                    break;
                case "wizard_looter_control_data":
                    result = CopyDataFromHashtable(v, new WizardLooterControlData());
                    break;
                case "wizard_painter_control_data":
                    result = CopyDataFromHashtable(v, new WizardPainterControlData());
                    break;

                case "entrance_module":
                    result = CopyDataFromHashtable(v, new EntranceModuleData());
                    break;
                case "weave":
                    result = CopyDataFromHashtable(v, new WeaveData());
                    break;
                case "prepare":
                    result = CopyDataFromHashtable(v, new PrepareData());
                    break;
                case "assault":
                    result = CopyDataFromHashtable(v, new AssaultData());
                    break;
                case "shake":
                    result = CopyDataFromHashtable(v, new ShakeData());
                    break;
                // Attributes go onto the control object first. Each direct change child is then
                // added as a ChangeControlData, in document order.
                case "bouncing_circle_control_data":
                    BouncingCircleControlData bcc = CopyDataFromHashtable(v, new BouncingCircleControlData()) as BouncingCircleControlData;
                    // changes is created here, so it is an empty list rather than null when the
                    // node has no change children.
                    bcc.changes = new List<ChangeControlData>();
                    foreach (Hashtable item in SelectNodes(v, "change"))
                    {
                        bcc.changes.Add(CopyDataFromHashtable(item, new ChangeControlData()) as ChangeControlData);
                    }
                    result = bcc;
                    break;
                case "drop_item_magician_control_data":
                    result = CopyDataFromHashtable(v, new DropItemMagicianControlData());
                    break;
                case "plane_control_data":
                    result = CopyDataFromHashtable(v, new PlaneControlData());
                    break;
                case "entity_selector_control_data":
                    result = CopyDataFromHashtable(v, new EntitySelectorControlData());
                    break;
                case "flying_scull_control_data":
                    result = CopyDataFromHashtable(v, new FlyingScullControlData());
                    break;
                case "horizontal_placer_control_data":
                    result = CopyDataFromHashtable(v, new HorizontalPlacerControlData());
                    break;
                case "meteor_caller_control_data":
                    result = CopyDataFromHashtable(v, new MeteorCallerControlData());
                    break;
                case "twisting_monster_control_data":
                    result = CopyDataFromHashtable(v, new TwistingMonsterControlData());
                    break;
                case "hp_gauge_control_data":
                    result = CopyDataFromHashtable(v, new HpGaugeControlData());
                    break;
                case "hp_gauge":
                    result = CopyDataFromHashtable(v, new HpGaugeData());
                    break;
                case "instant_spawn_control_data":
                    result = CopyDataFromHashtable(v, new InstantSpawnControlData());
                    break;
                case "laser_control_data":
                    result = CopyDataFromHashtable(v, new LaserControlData());
                    break;
                case "circle_laser_control_data":
                    result = CopyDataFromHashtable(v, new CircleLaserControlData());
                    break;
                case "meteor_control_data":
                    result = CopyDataFromHashtable(v, new MeteorCallerControlData());
                    break;
                case "lightning_control_data":
                    result = CopyDataFromHashtable(v, new LightningControlData());
                    break;
                case "queen_bee_control_data":
                    result = CopyDataFromHashtable(v, new QueenBeeControlData());
                    break;
                case "spector_control_data":
                    result = CopyDataFromHashtable(v, new SpectorControlData());
                    break;
                case "puffer_control_data":
                    result = CopyDataFromHashtable(v, new PufferControlData());
                    break;
                case "steady_encloser_control_data":
                    result = CopyDataFromHashtable(v, new SteadyEncloserControlData());
                    break;
                case "vertical_placer_control_data":
                    result = CopyDataFromHashtable(v, new VerticalPlacerControlData());
                    break;
                case "monster_group_kill_bonus_data":
                    result = CopyDataFromHashtable(v, new MonsterGroupKillBonusControlData());
                    break;
                case "siren_control_data":
                    result = CopyDataFromHashtable(v, new SirenControlData());
                    break;
                case "puffer_bubble_control_data":
                    result = CopyDataFromHashtable(v, new PufferBubbleControlData());
                    break;
                case "bat_idle_control_data":
                    result = CopyDataFromHashtable(v, new BatIdleControlData());
                    break;
                case "bat_return_control_data":
                    result = CopyDataFromHashtable(v, new BatReturnControlData());
                    break;
                case "elder_control_data":
                    result = CopyDataFromHashtable(v, new ElderControlData());
                    break;
                case "treant_control_data":
                    result = CopyDataFromHashtable(v, new TreantControlData());
                    break;
                case "parabolic_place_control_data":
                    result = CopyDataFromHashtable(v, new ParabolicPlaceControlData());
                    break;
                case "sliding_wall_control_data":
                    result = CopyDataFromHashtable(v, new SlidingWallControlData());
                    break;
                case "baby_dragon_control_data":
                    result = CopyDataFromHashtable(v, new BabyDragonControlData());
                    break;
				case "dragon_control_data":
					result = CopyDataFromHashtable(v, new DragonControlData());
				break;
                case "baby_succubus_control_data":
                    result = CopyDataFromHashtable(v, new BabySuccubusControlData());
                    break;
                case "satellite_control_data":
                    result = CopyDataFromHashtable(v, new SatelliteControlData());
                    break;
                case "teleport_move_control_data":
                    result = CopyDataFromHashtable(v, new TeleportMoveControlData());
                    break;
				// Both tags produce the same flat List<PatternData>, with each pattern copied by
				// attributes only. The pattern_change_by_hp_rate_module case below also reads each
				// pattern's spawn children.
				case "pattern_list":
				case "pattern_group":
					List<PatternData> patternsDatas = new List<PatternData>();
					foreach (Hashtable item in SelectNodes(v, "pattern"))
                    {
                        (patternsDatas as List<PatternData>).Add(CopyDataFromHashtable(item, new PatternData()) as PatternData);
                    }
					result = patternsDatas;
						break;
				case "dragon_boss_control_data":
					result = CopyDataFromHashtable(v, new DragonBossControlData());
				break;
				case "variable_side_move_data":
					result = CopyDataFromHashtable(v, new VariableSideMoveData());
				break;
				case "wave_scale_module":
					result = CopyDataFromHashtable(v, new WaveScaleModuleData());
				break;
				case "wave_color_module":
					result = CopyDataFromHashtable(v, new WaveColorModuleData());
				break;
				case "appear_scale_module":
					result = CopyDataFromHashtable(v, new AppearScaleModuleData());
                    break;
                case "circular_floating_module":
                    result = CopyDataFromHashtable(v, new CircularFloatingModuleData());
                    break;
                // This module is built from its nested pattern and spawn nodes; the module node's
                // own attributes are not copied onto it.
                case "pattern_change_by_hp_rate_module":
					PatternChangeByHpRateModuleData patternChange = new PatternChangeByHpRateModuleData();
					patternChange.pattern_list = new List<PatternData>();
					foreach (Hashtable item in SelectNodes(v, "pattern"))
					{
						var pattern = CopyDataFromHashtable(item, new PatternData()) as PatternData;
						// spawns is replaced with a new list before filling, so each pattern holds
						// exactly its own spawn children, or none.
						pattern.spawns = new List<PatternSpawnData>();
						foreach (Hashtable s in SelectNodes(item, "spawn"))
						{
							PatternSpawnData spawn = CopyDataFromHashtable(s, new PatternSpawnData()) as PatternSpawnData;
							pattern.spawns.Add(spawn);
						}
						patternChange.pattern_list.Add(pattern);
					}
					result = patternChange;
				break;
                case "revolve_module":
                    result = CopyDataFromHashtable(v, new RevolveModuleData());
                    break;
                case "tilt_module":
                    result = CopyDataFromHashtable(v, new TiltModuleData());
                    break;
                case "caret_move_module":
                    result = CopyDataFromHashtable(v, new CaretMoveModuleData());
                    break;
                case "pattern_group_list":
                    result = CopyDataFromHashtable(v, new PatternGroupListData());
                    break;
                case "knock_back_control_data":
                    result = CopyDataFromHashtable(v, new KnockBackControlData());
                    break;
                case "entrance_control_data":
                    result = CopyDataFromHashtable(v, new EntranceControlData());
                    break;
                case "queen_bee_boss_control_data":
                    result = CopyDataFromHashtable(v, new QueenBeeBossControlData());
                    break;
                case "dragon_chain_lightning_control_data":
                    result = CopyDataFromHashtable(v, new DragonChainLightningControlData());
                    break;
                case "caret_move_control_data":
                    result = CopyDataFromHashtable(v, new CaretMoveControlData());
                    break;
                case "hiding_control_data":
                    result = CopyDataFromHashtable(v, new HidingControlData());
                    break;
				case "follow_module":
					result = CopyDataFromHashtable(v, new FollowModuleData());
					break;
				case "dragon_lightning_control_data":
					result = CopyDataFromHashtable(v, new DragonLightningControlData());
					break;
				case "boomerang_control_data":
                    result = CopyDataFromHashtable(v, new BoomerangControlData());
                    break;
                case "time_limited_control_data":
                    result = CopyDataFromHashtable(v, new TimeLimitedControlData());
                    break;
                case "bounced_target_control_data":
                    result = CopyDataFromHashtable(v, new BouncedTargetControlData());
                    break;
                case "lynia_weapon_data":
                    result = CopyDataFromHashtable(v, new LyniaWeaponControlData());
                    break;
                case "spawn_target_position_control_data":
                    result = CopyDataFromHashtable(v, new SpawnTargetPositionControlData());
                    break;
                case "mini_golem_group_data":
                    result = CopyDataFromHashtable(v, new MiniGolemGroupData());
                    break;
                case "mini_golem_data":
                    result = CopyDataFromHashtable(v, new MiniGolemControlData());
                    break;
                case "mini_golem_link_data":
                    result = CopyDataFromHashtable(v, new MiniGolemLinkDataControlData());
                    break;
                case "follow_target_control_data":
                    result = CopyDataFromHashtable(v, new FollowTargetControlData());
                    break;
                case "horizontal_tracker_data":
                    result = CopyDataFromHashtable(v, new HorizontalTrackerControlData());
                    break;
                case "incubus_control_data":
                    result = CopyDataFromHashtable(v, new IncubusControlData());
                    break;
                case "phoenix_champion_control_data":
                    result = CopyDataFromHashtable(v, new PhoenixChampionControlData());
                    break;
                case "mandragora_control_data":
                    result = CopyDataFromHashtable(v, new MandragoraControlData());
                    break;
                case "bouncing_proj_control_data":
                    result = CopyDataFromHashtable(v, new BouncingProjControlData());
                    break;
                case "drop_remon_control_data":
                    result = CopyDataFromHashtable(v, new DropRemonControlData());
                    break;
                case "penut_tree_control_data":
                    result = CopyDataFromHashtable(v, new PenutTreeControlData());
                    break;
                case "as1_control_data":
                    result = CopyDataFromHashtable(v, new As1ControlData());
                    break;
                case "dynamic_force_control_data":
                    result = CopyDataFromHashtable(v, new DynamicForceControlData());
                    break;
                case "simple_card_skill_control_data":
                    result = CopyDataFromHashtable(v, new SimpleSpawnCardSkillControlData());
                    break;
                case "phoenix_control_data":
                    result = CopyDataFromHashtable(v, new PhoenixControlData());
                    break;
                case "combo_attack_control_data":
                    // combos starts as a new empty list and gets one ComboData per direct combo
                    // child, in document order.
                    ComboAttackControlData cacd = CopyDataFromHashtable(v, new ComboAttackControlData()) as ComboAttackControlData;
                    cacd.combos = new List<ComboData>();
                    foreach (Hashtable item in SelectNodes(v, "combo"))
                    {
                        ComboData bonus = CopyDataFromHashtable(item, new ComboData()) as ComboData;
                        cacd.combos.Add(bonus);
                    }
                    result = cacd;
                    break;
                case "target_spot_move_control_data":
                    result = CopyDataFromHashtable(v, new TargetSpotMoveControlData());
                    break;
                case "call_lightning_control_data":
                    result = CopyDataFromHashtable(v, new CallLightningSkillControlData());
                    (result as CallLightningSkillControlData).call_lightning_template = SelectSingleNode(v, "call_lightning_template")["id"].ToString();
                    (result as CallLightningSkillControlData).flash_template = SelectSingleNode(v, "flash_template")["id"].ToString();
                    (result as CallLightningSkillControlData).nova_template = SelectSingleNode(v, "nova_template")["id"].ToString();
                    break;
                case "chain_lightning_control_data":
                    ChainLightningControlData cacdsk = CopyDataFromHashtable(v, new ChainLightningControlData()) as ChainLightningControlData;
                    cacdsk.list = new List<LightningData>();
                    foreach (Hashtable item in SelectNodes(v, "lightning_template"))
                    {
                        LightningData tempLD = new LightningData();
                        // lightning_height is parsed with the invariant culture, so "1.5" reads as
                        // 1.5 on any device locale. Both attributes are required, since ToString
                        // on a missing one throws. Each lightning_template child gives one entry,
                        // in document order.
                        tempLD.lightning_height = float.Parse(item["lightning_height"].ToString(), CultureInfo.InvariantCulture);
                        tempLD.id = (item["id"].ToString());
                        cacdsk.list.Add(tempLD);
                    }
                    result = cacdsk;
                    break;
                case "spin_laser_control_data":
                    result = CopyDataFromHashtable(v, new SpinLaserControlData());
                    break;
                case "fin_funnel_control_data":
                    result = CopyDataFromHashtable(v, new FinFunnelControlData());
                    break;
                case "electronic_mine_control_data":
                    result = CopyDataFromHashtable(v, new ElectronicMineControlData());
                    break;
                case "hawk_control_data":
                    result = CopyDataFromHashtable(v, new HawkControlData());
                    break;
                case "flying_sword_control_data":
                    result = CopyDataFromHashtable(v, new FlyingSwordControlData());
                    break;
                case "sonic_boom_control_data":
                    result = CopyDataFromHashtable(v, new SonicBoomControlData());
                    var sonic_boom_effect = SelectSingleNode(v, "sonic_boom_effect");
                    // The effect node is optional. When it is absent, sonic_boom_template_id keeps
                    // whatever the attribute copy or the type's default left in it.
                    if (sonic_boom_effect != null)
                    {
                        (result as SonicBoomControlData).sonic_boom_template_id = sonic_boom_effect["spawn_template_id"].ToString();
                    }
                    break;
                case "cat_control_data":
                    result = CopyDataFromHashtable(v, new CatControlData());
                    break;
                case "cloud_control_data":
                    result = CopyDataFromHashtable(v, new CloudControlData());
                    break;
                case "raven_weapon_control_data":
                    result = CopyDataFromHashtable(v, new RavenWeaponControlData());
                    break;
                case "freeze":
                    result = CopyDataFromHashtable(v, new FreezeData());
                    break;
                case "burn":
                    result = CopyDataFromHashtable(v, new BurnData());
                    break;
                case "repel":
                    result = CopyDataFromHashtable(v, new RepelData());
                    break;
                // A bare ControlClass is built for this tag, so under an entity template the
                // recursive pass stores it as the template's controlInfo.
                case "empty_control_data":
                    result = CopyDataFromHashtable(v, new ControlClass());
                    break;
                case "magnet_buff_control_data":
                    result = CopyDataFromHashtable(v, new MagnetBuffControlData());
                    break;
                case "shield_buff_control_data":
                    result = CopyDataFromHashtable(v, new ShieldBuffControlData());
                    break;
                case "dash_buff_control_data":
                    result = CopyDataFromHashtable(v, new DashBuffControlData());
                    break;
                case "background_control_data":
                    result = CopyDataFromHashtable(v, new BackgroundControlData());
                    break;
                case "power_buff_control_data":
                    result = CopyDataFromHashtable(v, new PowerBuffControlData());
                    break;
                case "sine_x_control_data":
                    result = CopyDataFromHashtable(v, new SineXControlData());
                    break;
                case "catapult_control_data":
                    result = CopyDataFromHashtable(v, new CatapultControlData());
                    break;
                case "team_leader_control_data":
                    result = CopyDataFromHashtable(v, new TeamLeaderControlData());
                    break;
                case "pic_group_control_data":
                    result = CopyDataFromHashtable(v, new PicGroupControlData());
                    break;
                case "thunder_spirit_control_data":
                    result = CopyDataFromHashtable(v, new ThunderSpiritControlData());
                    break;
                case "snake_control_data":
                    result = CopyDataFromHashtable(v, new SnakeControlData());
                    break;
                case "broken_line_laser_control_data":
                    result = CopyDataFromHashtable(v, new BrokenLineControlData());
                    break;
            }
            // The recursive pass runs only for recognised nodes with at least one child.
            // "_children" must be present, because its Count is read without a check.
            if (result != null && (v["_children"] as ArrayList).Count > 0)
            {
                foreach (Hashtable vv in v["_children"] as ArrayList)
                {
                    // Children already used by the switch, such as spawner, pattern or change
                    // items, have no case of their own. ChangeData returns null for them, so they
                    // are skipped here instead of being attached twice.
                    object re = ChangeData(vv);
                    if (re != null)
                    {
                        // Attachment rules are tried in order, and this first one puts a control
                        // object into an entity's controlInfo. A later control child of the same
                        // entity replaces an earlier one.
                        if (re is ControlClass && result is EntityData)
                        {
                            (result as EntityData).controlInfo = re as ControlClass;
                        }
                        else if (re is ModuleDataBase && result is ControlClass)
                        {
                            // module_list is created only when the first module child arrives, so
                            // a control without module children keeps whatever value its type
                            // gives it.
                            if ((result as ControlClass).module_list == null)
                                (result as ControlClass).module_list = new List<ModuleDataBase>();
                            (result as ControlClass).module_list.Add(re as ModuleDataBase);
                        }
                        else
                        {
                            // Any other pairing falls back to reflection: the public field whose
                            // name equals the child's tag receives the object. For example, a
                            // parts child of an entity_template returns a List<EntityPartData>,
                            // which is neither a ControlClass nor a ModuleDataBase, so it goes to
                            // the template's parts field if EntityData declares one.
                            Type t = result.GetType();
                            FieldInfo f = t.GetField(vv["_name"].ToString());
                            // A child whose tag matches no field is dropped without notice.
                            // FieldInfo.SetValue throws ArgumentException when the field's type
                            // cannot hold the object.
                            if (f != null)
                            {
                                f.SetValue(result, re);
                            }
                        }
                    }
                }
            }
            // Null for an unrecognised tag, which the recursive pass and callers treat as nothing
            // to attach.
            return result;
        }

        #region 从row或node中拷贝属性数据
        /// <summary>
        /// Copies a node's attributes onto same-named public fields of data, converting each value
        /// by the field's type. Returns the same object, so callers can create and fill it in one
        /// expression. Only int, bool, float and string fields are set; attributes without a
        /// matching field, or whose field has another type, are ignored.
        /// </summary>
        public static object CopyDataFromHashtable(Hashtable v, object data)
        {
            Type type = data.GetType();
            foreach (DictionaryEntry iter in v)
            {
                // Skips attributes whose value is null or empty, which leaves the field at its
                // current value. Also skips keys whose first character is an underscore, which
                // excludes the node's own _name and _children entries.
                if (string.IsNullOrEmpty(iter.Value + string.Empty) || iter.Key.ToString().IndexOf("_", 0, 1) > -1)
                {
                    continue;
                }
                string name = iter.Key.ToString();
                // The attribute operator is stored in a field named oper, since operator is a C#
                // keyword and cannot be used as a plain field name.
                FieldInfo f = type.GetField(name == "operator" ? "oper" : name);
                if (f == null)
                {
                    continue;
                }
                // The type is matched by its full name, so a nullable int or an enum field matches
                // no case and is left unset.
                switch (f.FieldType.ToString())
                {
                    case "System.Int32":
                        // int.Parse uses the current culture and throws FormatException for a
                        // value like "3.0".
                        f.SetValue(data, int.Parse(iter.Value.ToString()));
                        break;
                    case "System.Boolean":
                        // bool.Parse accepts only true or false, in any letter case and with
                        // surrounding white space; "1" or "yes" throws FormatException.
                        f.SetValue(data, bool.Parse(iter.Value.ToString()));
                        break;
                    case "System.Single":
                        // Each ".f" in the text is replaced with ".0", so a value written as "1.f"
                        // becomes "1.0" and parses as 1.
                        string change = iter.Value.ToString().Replace(".f", ".0");
                        if (change == string.Empty)
                        {
                            change = "0.0";
                        }
                        // InvariantCulture keeps the dot as the decimal separator on every locale,
                        // so "0.25" gives 0.25 even where a comma is the local separator.
                        f.SetValue(data, float.Parse(change, CultureInfo.InvariantCulture));
                    break;
                    case "System.String":
                        // Strings are stored exactly as given, with no trimming or conversion.
                        f.SetValue(data, iter.Value.ToString());
                        break;
                }
            }
            return data;
        }

        #endregion

        #region get_xml_data
        /// <summary>
        /// 读取布尔值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool GetBoolValue(Hashtable node, string field)
        {
            // Returns false when the key is absent or its value is not true or false in some
            // letter case. TryParse leaves result false on failure, so bad text raises no
            // exception.
            bool result = false;
            if (node.ContainsKey(field))
            {
                bool.TryParse(node[field].ToString(), out result);
            }
            return result;
        }
        /// <summary>
        /// XML查找多个节点
        /// </summary>
        /// <param name="v"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private static ArrayList SelectNodes(Hashtable v, string p)
        {
            // Returns the direct children whose tag equals p exactly and case-sensitively, in
            // document order. Returns an empty list when none match; grandchildren are not
            // searched.
            ArrayList result = new ArrayList();
            ArrayList tempArr = v["_children"] as ArrayList;
            for (int i = 0; i < tempArr.Count; i++)
            {
                Hashtable item = tempArr[i] as Hashtable;
                if (item["_name"].ToString() == p)
                {
                    result.Add(item);
                }
            }
            return result;
        }
        /// <summary>
        /// 查找XML单个节点
        /// </summary>
        /// <param name="v"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private static Hashtable SelectSingleNode(Hashtable v, string p)
        {
            // Returns the first direct child tagged p, or null when none matches, so callers that
            // index the result must be sure the tag exists.
            ArrayList tempArr = v["_children"] as ArrayList;
            for (int i = 0; i < tempArr.Count; i++)
            {
                Hashtable item = tempArr[i] as Hashtable;
                if (item["_name"].ToString() == p)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion

        #region 获取BOSS
        private static List<MonsterSpawnGroup> GetGroupByPhase(int phase, string category)
        {
            // Linear scan over all loaded groups, keeping those whose phase matches and whose
            // category string is equal by ordinal, case-sensitive comparison.
            List<MonsterSpawnGroup> ret = new List<MonsterSpawnGroup>();
            foreach (MonsterSpawnGroup spawnGroup in monsterGroup)
            {
                if (spawnGroup.phase == phase && spawnGroup.category == category)
                {
                    ret.Add(spawnGroup);
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取特定阶段Boss的templateId
        /// </summary>
        /// <param name="phase"></param>
        /// <returns></returns>
        public static string FindBossTemplateIdByPhase(int phase)
        {
            // A boss template id is returned only when the phase has exactly one champion group
            // and that group lists exactly one monster. For example, a phase with two champion
            // groups, or one group with three monsters, returns null, as does a phase with no
            // champion group.
            List<MonsterSpawnGroup> groups = XMLStaticData.GetGroupByPhase(phase, BOSS_CATEGORY);
            if (groups != null && groups.Count == 1)
            {
                MonsterSpawnGroup group = groups[0];
                List<MonsterData> monsterList = group.monster_list;
                if (monsterList != null && monsterList.Count == 1)
                {
                    MonsterData monsterData = monsterList[0];
                    return monsterData.entity_template_id;
                }
            }
            return null;
        }
        #endregion
    }
}
