/*
 * Holds one scripted action: a type string, a delay, and every other attribute as string key/value
 * pairs. SetData fills these from a hashtable and must run first, because it creates valueObject,
 * which the getters read. Run switches on type and applies the action to a target entity, reading
 * typed parameters through the Get*Value helpers. When a parent entity is passed, those helpers
 * pass each raw string through parent.GetVarValue before parsing. GetAssetIds walks the same
 * attributes to collect asset ids for spawn and sound actions.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using LorroVia;
using System.Collections.Generic;
using DG.Tweening;

namespace LorroVia
{
	public class ActionData
	{
		/// <summary>
		/// Selects the branch in both Run and GetAssetIds; it is set only from the "type" attribute
		/// in SetData.
		/// </summary>
		public string type;
		/// <summary>
		/// Parsed from the "delay" attribute; nothing in this class reads it.
		/// </summary>
		public float delay;

		/// <summary>
		/// Every attribute except type, delay and keys starting with an underscore; it stays null
		/// until SetData runs.
		/// </summary>
		public Dictionary<string, string> valueObject;
		/// <summary>
		/// For spawn_entity, recurses into the spawned template so its assets also land in result;
		/// for play_sound, appends the comma-separated ids, so "a,b" adds "a" and "b". Values are
		/// read raw, since no parent is passed, and other types add nothing.
		/// </summary>
		public virtual void GetAssetIds (List<string> result, HashSet<EntityData> entitys)
		{
			switch (type) {
			case "spawn_entity":
				string entity_id = GetValue ("spawn_template_id");
				if (!string.IsNullOrEmpty (entity_id)) {
						XMLStaticData.GetEntity (entity_id).GetAssetIds (result,entitys);
				}
				break;
			case "play_sound":
				entity_id = GetValue ("sound_res_id");	
				if (!string.IsNullOrEmpty (entity_id)) {
					result.AddRange (entity_id.Split (','));
				}
				break;
			}
		}

		public bool ContainValue (string key)
		{
			return valueObject.ContainsKey (key);
		}

		/// <summary>
		/// Returns defaultValue only when the key is absent; a present but empty value comes back
		/// as it is. With a parent, the stored string is passed through parent.GetVarValue first.
		/// </summary>
		public string GetValue (string key, EntityController parent = null, string defaultValue = null)
		{
			if (!valueObject.ContainsKey (key)) {
				return defaultValue;
			}
			string result = valueObject [key];
			if (parent != null)
				result = parent.GetVarValue (result);
			
			return result;
		}

		/// <summary>
		/// The default applies only to a missing key; a present value that fails to parse yields 0,
		/// because TryParse zeroes result. Invariant culture with thousands allowed, so "1,500.5"
		/// gives 1500.5.
		/// </summary>
		public float GetFloatValue (string key, EntityController parent = null, float defaultValue = 0)
		{
			if (!valueObject.ContainsKey (key)) {
				return defaultValue;
			}
			float result;
			float.TryParse (GetValue (key, parent), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
			return result;
		}

		/// <summary>
		/// Uses int.TryParse with the current culture and integer style, so "12.5" fails and gives
		/// 0, not defaultValue.
		/// </summary>
		public int GetIntValue (string key, EntityController parent = null, int defaultValue = 0)
		{
			if (!valueObject.ContainsKey (key)) {
				return defaultValue;
			}
			int result;
			int.TryParse (GetValue (key, parent), out result);
			return result;
		}

		/// <summary>
		/// bool.TryParse accepts only "true" or "false" in any case; "1" or "yes" gives false even
		/// when defaultValue is true.
		/// </summary>
		public bool GetBoolValue (string key, EntityController parent = null, bool defaultValue = false)
		{
			if (!valueObject.ContainsKey (key)) {
				return defaultValue;
			}
			bool result;
			bool.TryParse (GetValue (key, parent), out result);
			return result;
		}

		/// <summary>
		/// Each call replaces valueObject with a fresh dictionary, while type and delay keep their
		/// earlier values if the new table lacks those keys.
		/// </summary>
		public void SetData (Hashtable v)
		{
			valueObject = new Dictionary<string, string> ();
			foreach (DictionaryEntry de in v) {
				string key = de.Key.ToString ();
				//不读取节点属性
				if (key.IndexOf ("_", 0, 1) > -1)
					continue;
				// Unlike the getters, delay uses float.Parse, which throws on malformed text
				// instead of falling back.
				if (key == "type")
					type = de.Value.ToString ();
				else if (key == "delay")
					delay = float.Parse (de.Value.ToString (), CultureInfo.InvariantCulture);
				else
					valueObject.Add (key, de.Value.ToString ());			
			}
		}

		/// <summary>
		/// Resolves the target kind and id, both variable-substituted, and lets
		/// parent.GetSpecEntity pick the entity. The target kind falls back to "self" unless the
		/// caller passes another default; move_to passes null.
		/// </summary>
		public EntityController GetEntity (EntityController parent, string targetName = "target", string idName = "id", string defaultTarget = "self")
		{
			string target = GetValue (targetName, parent, defaultTarget);
			string id = GetValue (idName, parent);
			return parent.GetSpecEntity (target, id);
		}

		/// <summary>
		/// Returns without effect when the target is null or IsReciveTriggerAction is false. That
		/// check also gates game-wide actions such as play_bgm, which never touch the target.
		/// Unknown types are only logged.
		/// </summary>
		public void Run (EntityController parent, EntityController targetEntity)
		{
			if (targetEntity == null) {
				return;
			}
			if(!targetEntity.IsReciveTriggerAction())
				return;
			switch (type) {
			case "activate_all_spawner":
				if(!targetEntity.isDestory)
					targetEntity.SetSpawnersEnabled (true);
				break;
			case "activate_spawner":
				if(!targetEntity.isDestory)
				{
					// spawner_index is a comma list, so "0,2" enables spawners 0 and 2.
					// Out-of-range indices are skipped, but int.Parse throws on a non-numeric
					// entry.
					string[] paras = GetValue ("spawner_index", parent).Split (',');
					int spawnerIdx = -1;
					for (int i = 0; i < paras.Length; i++) {
						spawnerIdx = int.Parse (paras [i]);
						if (spawnerIdx < 0 || spawnerIdx >= targetEntity.spawners.Count) {
							continue;
						}
						targetEntity.spawners [spawnerIdx].SetEnabled (true);
					}
				}
				break;
			case "deactivate_spawner":
				if(!targetEntity.isDestory)
				{
					// Each listed index goes straight to the spawners indexer, so every entry must
					// be a valid position.
					string[] paras = GetValue ("spawner_index", parent).Split (',');
					for (int i = 0; i < paras.Length; i++) {
						targetEntity.spawners [int.Parse (paras [i])].SetEnabled (false);
					}
				}
				break;
			case "activate_module":
				if(!targetEntity.isDestory)
				{
					string[] paras = GetValue ("module_index", parent).Split (',');
					for (int i = 0; i < paras.Length; i++) {
						// Each listed index must be a valid position in modules.
						targetEntity.modules [int.Parse (paras [i])].enabled = true;
					}
				}
				break;
			case "deactivate_module":
				if(!targetEntity.isDestory)
				{
					string[] paras = GetValue ("module_index", parent).Split (',');
					for (int i = 0; i < paras.Length; i++) {
						// Null module slots are skipped, but the index must still be in range.
						if (targetEntity.modules [int.Parse (paras [i])] != null) {
							targetEntity.modules [int.Parse (paras [i])].enabled =
								false;
						}
					}
				}
				break;
			case "set_spawner_delay":
				if(!targetEntity.isDestory)
					targetEntity.spawners [GetIntValue ("spawner_index", parent)].time =  -GetFloatValue ("time", parent);
				break;
			case "destroy":
			case "destroy_self":
				// Both destroy types go through Die(true), whereas "disappear" below calls Destroy
				// directly.
				targetEntity.Die (true);
				break;
			case "disappear":
				targetEntity.Destroy ();
				break;
			case "spawn_entity":
				// Spawns relative to targetEntity. use_entity_pos, use_entity_rot,
				// use_entity_spin_angle and the three sync flags default to true, and
				// generate_count_per_spawn defaults to 1; every other flag defaults to false and
				// every number to 0.
				SpawnerController.Spawn (
					targetEntity,
					null,
					0,
					GetValue ("spawn_template_id", parent),
					GetValue ("bone", parent),
					GetBoolValue ("use_root_pos", parent),
					GetBoolValue ("use_entity_pos", parent, true),
					GetBoolValue ("use_entity_pos_x", parent, false),
					GetBoolValue ("use_entity_rot", parent, true),
					GetBoolValue ("use_entity_spin_angle", parent, true),
					GetBoolValue ("use_entity_speed", parent, false),
					GetFloatValue ("pos_x", parent),
					GetFloatValue ("pos_x_var", parent),
					GetFloatValue ("pos_y", parent),
					GetFloatValue ("pos_y_var", parent),
					GetFloatValue ("rot", parent),
					GetFloatValue ("rot_var", parent),
					GetFloatValue ("spin_angle", parent),
					GetFloatValue ("spin_angle_var", parent),
					GetBoolValue ("attach_to_player", parent),
					GetBoolValue ("attach_to_maker", parent),
					GetBoolValue ("attach_to_last_attack_entity", parent),
					GetBoolValue ("use_random_offset_by_collidee", parent),
					GetBoolValue ("use_random_offset_by_collider", parent),
					GetIntValue ("generate_count_per_spawn", parent, 1),
					GetFloatValue ("spawn_angle", parent),
					GetBoolValue ("disable_entrance", parent),
					GetBoolValue ("sync_y_with_master", parent, true),
					GetBoolValue ("sync_rot_with_master", parent, true),
					GetBoolValue ("sync_scale_with_master", parent, true),
					GetBoolValue ("use_maker_render", parent)
				);
				break;
			case "set_attackee_active_state":
				targetEntity.attackeeEnabled = GetBoolValue ("attackee_active_state", parent);
				break;
			case "set_attacker_active_state":
				targetEntity.attackerEnabled = GetBoolValue ("attacker_active_state", parent);
				break;
			
			case "play_sound":
				// volume defaults to 1, priority to 128, use3d to true and cooldown to 0; the isEx
				// flag comes from the target itself.
				targetEntity.PlaySound (GetValue ("sound_res_id", parent), GetBoolValue ("loop", parent), GetFloatValue ("volume", parent, 1f), GetIntValue ("priority", parent, 128), GetBoolValue ("use3d", parent, true), targetEntity.isEx,GetFloatValue ("cooldown", parent, 0f));
				break;
			case "play_bgm":
				// Plays through Util, so the target only has to pass the entry checks in Run.
				Util.PlayBGM (GetValue ("sound_res_id", parent), GetBoolValue ("loop", parent), GetFloatValue ("volume", parent, 1f), GetIntValue ("priority", parent, 128),GetFloatValue ("tween", parent, 0f),GetFloatValue ("loopStartTime", parent, 0f));
				break;
			
			case "stop_sound":
				targetEntity.StopSound (GetValue ("sound_res_id", parent));
				break;
			case "stop_bgm":
				Util.StopBGM ();
				break;
			case "stop_all_sounds":
				targetEntity.StopAllSounds ();
				break;
			
			// Animation
			case "set_default_idle":
				targetEntity.default_idle = GetValue ("name", parent);
				break;
			case "reserved_sequence":
				// Queues the sequence with AddAnimation. reserved_idle then queues default_idle,
				// looping and with no tween, on the same layer.
				targetEntity.AddAnimation (GetIntValue ("layer", parent), GetValue ("sequence_name", parent), GetBoolValue ("loop", parent), GetFloatValue ("tween_duration", parent));
				if (GetBoolValue ("reserved_idle", parent))
					targetEntity.AddAnimation (GetIntValue ("layer", parent), targetEntity.default_idle, true, 0);
				break;
			case "play_sequence":
				// With only_override_idle set, a non-idle target keeps its current animation and
				// nothing is queued.
				if (GetBoolValue ("only_override_idle", parent) && !targetEntity.IsIdle ()) {
					break;
				}
				// Unlike reserved_sequence, this replaces the current animation with SetAnimation
				// rather than queuing it.
				targetEntity.SetAnimation (GetIntValue ("layer", parent), GetValue ("sequence_name", parent), GetBoolValue ("loop", parent), GetFloatValue ("tween_duration", parent));
				if (GetBoolValue ("reserved_idle", parent))
					targetEntity.AddAnimation (GetIntValue ("layer", parent), targetEntity.default_idle, true, 0);
				break;
			case "play_visual_slave_sequence":
				Game.instance.PlayVisualSlaveSequence (GetValue ("sequence_name", parent));
				break;
			// Triggers
			case "reset_trigger":
				// trigger_index defaults to 0 when the attribute is missing.
				targetEntity.triggers [GetIntValue ("trigger_index", parent)].Reset ();
				break;
			case "ceasefire":
				targetEntity.ceasefire = true;
				break;
			case "cancel_ceasefire":
				targetEntity.ceasefire = false;
				break;
			case "invincible":
				targetEntity.invincible = true;
				break;
			case "cancel_invincible":
				targetEntity.invincible = false;
				break;
			
			case "set_play_gauge_visible_state":
				targetEntity.SetPlayGaugeVisible (GetBoolValue ("play_gauge_visible_state", parent));
				break;
			case "set_player_visible_state":
				targetEntity.SetRenderVisible (GetBoolValue ("visible_state", parent));
				break;
			case "set_basic_weapon_fire_state":
				(targetEntity.GetRoot () as PlayerController).SetWeaponEnabled2 (GetBoolValue ("fire_state", parent));
				break;
			case "refill_play_gauge":
				//只有PlayerController会继承该方法
				break;
			case "show_tuto_popup_ui":
				break;
			case "end_tutorial":
				break;
			case "set_caption":
				GetValue ("tag_no", parent);
				GetValue ("caption_id", parent);
				break;
				
			case "attach_to_player":
			{
				// Attaches the target to the parent's root entity.
				targetEntity.AttachTo (parent.GetRoot (), true);
				break;
			}
			
			case "set_rate_of_damage_taken_by_skill":
			{
				// Only resistances named in the action are overwritten; the others keep their
				// current values.
				if (valueObject.ContainsKey ("fire"))
					targetEntity.fireRes = GetFloatValue ("fire", parent, 0);
				if (valueObject.ContainsKey ("water"))
					targetEntity.waterRes = GetFloatValue ("water", parent, 0);
				if (valueObject.ContainsKey ("light"))
					targetEntity.lightRes = GetFloatValue ("light", parent, 0);
				break;
			}
			
			case "broadcast_custom_event":
			{
				// Without a "target" attribute the event goes game-wide, with parent as its
				// source. With one, only targetEntity runs its "custom_event" trigger, receiving
				// the name and parent.
				if (!ContainValue ("target"))
					Game.instance.BroadcatCustomEvent (GetValue ("name", parent), parent);
				else
					targetEntity.DoTrigger ("custom_event", new object[] {
						GetValue ("name", parent),
						parent
					});
				break;
			}
			
			case "variable":
			{
				// The expression is evaluated by DoVariableAction against targetEntity's
				// variables, or against the game's when "global" is true.
				DoVariableAction (targetEntity, GetValue ("value", parent), GetBoolValue ("global", parent));
				break;
			}
			
			case "set_scale":
				targetEntity.SetScale (new Vector2 (GetFloatValue ("x", parent), GetFloatValue ("y", parent)));
				break;
			case "set_rotation":
				targetEntity.angle = GetFloatValue ("rot", parent);
				break;
			case "set_speed":
				targetEntity.speed = GetFloatValue ("value", parent);
				break;
			case "set_acceleration":
				targetEntity.acceleration = GetFloatValue ("value", parent);
				break;
			case "set_force":
				// Builds the force vector from an angle and a magnitude.
				targetEntity.force_acceleration = EntityController.GetAngleVector (
					GetFloatValue ("force_angle", parent),
					GetFloatValue ("force_acceleration", parent)
				);
				break;
			case "set_spinAngle":
				targetEntity.spinAngle = GetFloatValue ("value", parent);
				break;
			case "set_sync_rot_with_master":
				targetEntity.sync_rot_with_master = GetBoolValue ("sync_state", parent);
				break;
			case "set_sync_scale_with_master":
				targetEntity.sync_scale_with_master = GetBoolValue ("sync_state", parent);
				break;
			case "slow_motion":
				// Defaults: time multiplier 0.1, wait 0.25, ramp-up 0.3, hold 1 and ramp-down
				// 0.45.
				SlowRender.Begin (GetFloatValue ("d_time_multiplier", parent, 0.1f), GetFloatValue ("waiting_time", parent, 0.25f), GetFloatValue ("increase_time", parent, 0.3f), GetFloatValue ("maintain_time", parent, 1f), GetFloatValue ("decrease_time", parent, 0.45f));
				break;
			case "dark_motion":
				DarkRender.Begin(GetFloatValue ("multiplier", parent, 0.3f),
					GetFloatValue ("waiting_time", parent, 0.25f),
					GetFloatValue ("increase_time", parent, 0.3f),
					GetFloatValue ("maintain_time", parent, 1f),
					GetFloatValue ("decrease_time", parent, 0.45f),GetFloatValue ("sound_volume", parent, 1f),GetFloatValue ("music_volume", parent, 0.3f));
				break;
			case "random_spawn_gold":
				int level = 1;
				float max = 0;
				
				// Picks a gold level by cumulative weights lv1 to lv5 against r in [0,1). For
				// example, lv1 0.5 and lv2 0.3 with r 0.6 fails 0.5 and passes 0.8, giving level
				// 2. If r exceeds the sum of all five weights, level stays 1.
				float r = (float)parent.random.NextDouble ();
				float lv1 = GetFloatValue ("lv1", parent);
				float lv2 = GetFloatValue ("lv2", parent);
				float lv3 = GetFloatValue ("lv3", parent);
				float lv4 = GetFloatValue ("lv4", parent);
				float lv5 = GetFloatValue ("lv5", parent);
				if (r <= (max += lv1))
					level = 1;
				else if (r <= (max += lv2))
					level = 2;
				else if (r <= (max += lv3))
					level = 3;
				else if (r <= (max += lv4))
					level = 4;
				else if (r <= (max += lv5))
					level = 5;
				targetEntity.GenerateGold (1, level,1);
                break;
			case "spawn_score":
				// Passes score and lv1_score_cnt, each 0 when missing, plus a fixed 1.
				targetEntity.GenerateExp (
					GetIntValue ("score", parent),
					GetIntValue ("lv1_score_cnt", parent),
					1                
				);
				break;
			
			case "spawn_gold":
				targetEntity.GenerateGold (
					GetIntValue ("gold", parent),
					GetIntValue ("lv1_gold_cnt", parent),1
				);
				break;
			
			case "spawn_item":
				// drop_item_group_id must be a key of XMLStaticData.dropItems, or the indexer
				// throws.
				targetEntity.SpawnDropItem (XMLStaticData.dropItems [GetValue ("drop_item_group_id", parent)]);
				break;
			
			case "make_player_invincible":
				// Stores an absolute end time, so at Time.time 10 with invincible_time 3 it
				// becomes 13.
				Game.instance.invincibleTime = Time.time + GetFloatValue ("invincible_time", parent);
				break;
			case "erase_attacked_entity_id":
				targetEntity.lastAttackTimes.Clear ();
				break;
			case "create_hole":
			{
				// Adds a new HoleRender on every call. It loads the mask texture by id and packs
				// offest_x, offest_y, scale_x and scale_y into the vector's x, y, z and w.
				HoleRender hole = targetEntity.render.gameObject.AddComponent<HoleRender> ();
				hole.maskTex = GameAssetManager.Load (GetValue ("mask", parent)) as Texture2D;
				hole.maskParams = new Vector4 (GetFloatValue ("offest_x", parent), GetFloatValue ("offest_y", parent), GetFloatValue ("scale_x", parent), GetFloatValue ("scale_y", parent));
				break;
			}
			
			case "destroy_hole":
			{
				// GetComponent finds only one HoleRender, so repeated create_hole calls need as
				// many destroy_hole calls.
				HoleRender hole = targetEntity.render.gameObject.GetComponent<HoleRender> ();
				if (hole != null) {
					GameObject.Destroy (hole);
				}
				break;
			}
			case "color":
				// Each missing channel defaults to the current color, so an action with only a=0
				// fades alpha and leaves rgb unchanged.
				targetEntity.TweenColor (new Color (GetFloatValue ("r", parent, targetEntity.color.r), GetFloatValue ("g", parent, targetEntity.color.g), GetFloatValue ("b", parent, targetEntity.color.b), GetFloatValue ("a", parent, targetEntity.color.a)), GetFloatValue ("time", parent));
				break;
			
			case "set_ik_follow":
				
				// name is a comma list; each listed name follows a random player.
				string name = GetValue ("name", parent);
				string[] names = name.Split (',');
				targetEntity.SetIKFollow (names, Game.instance.GetRandomPlayer ());
				break;
			
			case "move_to":
				
				// No default target kind is passed, so the end entity comes only from end_target
				// and end_id. Duration is time plus time_var times a random value in [0,1), so
				// time 1 and time_var 0.5 give 1 to 1.5.
				EntityController endEntity = GetEntity (parent, "end_target", "end_id", null);
				if (endEntity != null) {
					targetEntity.MoveTo (endEntity, GetValue ("end_bone", parent), GetFloatValue ("time", parent) + GetFloatValue ("time_var", parent) * (float)parent.random.NextDouble (), GetBoolValue ("destroy_on_arrival", parent), GetBoolValue ("smooth_end", parent), GetBoolValue ("change_angle", parent));
				} else {
					// endEntity is null on this branch, so the ternary always yields zero and the
					// move goes to the absolute point (x, y).
					Vector2 offset = endEntity != null ? endEntity.finalPosition : Vector2.zero;
					offset += new Vector2 (GetFloatValue ("x", parent), GetFloatValue ("y", parent));
					targetEntity.MoveTo (offset, GetFloatValue ("time", parent) + GetFloatValue ("time_var", parent) * (float)parent.random.NextDouble (), GetBoolValue ("destroy_on_arrival", parent), GetBoolValue ("smooth_end", parent), GetBoolValue ("change_angle", parent));
				}
				break;
			
			case "angle_to":
				// The final angle is angle plus a random share of angle_var; spin_to below uses
				// the same formula.
				targetEntity.AngleTo (GetFloatValue ("angle", parent) + GetFloatValue ("angle_var", parent) * (float)parent.random.NextDouble (), GetFloatValue ("time", parent), GetBoolValue ("smooth_end", parent));
				break;
			
			case "spin_to":
				targetEntity.SpinTo (GetFloatValue ("angle", parent) + GetFloatValue ("angle_var", parent) * (float)parent.random.NextDouble (), GetFloatValue ("time", parent), GetBoolValue ("smooth_end", parent));
				break;
			
			case "scale_to":
				// Each scale axis defaults to 1 rather than 0.
				targetEntity.ScaleTo (new Vector2 (GetFloatValue ("x", parent, 1), GetFloatValue ("y", parent, 1)), GetFloatValue ("time", parent), GetBoolValue ("smooth_end", parent));
				break;
			
			case "heal":
				targetEntity.AddHealth (GetFloatValue ("value", parent));
				break;
			
			case "hot":
				targetEntity.AddHot (GetFloatValue ("value", parent), GetFloatValue ("time", parent), GetFloatValue ("inv", parent, 0.5f), parent);
				break;
			case "damage_with_lose_hp":
				// Damage equals the parent's missing health, not the target's: max hp 100 and hp
				// 30 hurt the target for 70.
				targetEntity.Hurt (null, (parent.GetMaxHp () - parent.hp), true);
				break;
			case "dot":
				// Burn uses the same parameters as "hot", with the tick interval defaulting to
				// 0.5.
				targetEntity.AddBurn (GetFloatValue ("value", parent), GetFloatValue ("time", parent), GetFloatValue ("inv", parent, 0.5f), parent);
				break;
			case "set_target":
				// Reads both values raw, with no variable substitution, and resolves them relative
				// to targetEntity.
				targetEntity.targetEntity = targetEntity.GetSpecEntity (GetValue ("target_type", null), GetValue ("entity_id", null));
				break;
			case "scale_by_target":
				// Changes the parent, not the target, and reads the value without substitution.
				parent.scaleByTarget = GetBoolValue ("value_bool", null, false);
				break;
			/** 抖动效果 */
			case "camera_shake":
				// Shakes the viewport rect rather than the transform. The rect is captured once,
				// and each tween step writes base plus offset, so the rect returns to its start
				// values when the offset ends at zero.
				Camera cam = Game.instance.mainCamera;
                Rect baseRect = cam.rect;
                DOTween.Shake(() => Vector3.zero,
					(p) => 
					{
						cam.rect = new Rect(baseRect.x + p.x,baseRect.y + p.y,baseRect.width,baseRect.height);
					},
					GetFloatValue ("duration", null),
					new Vector3(GetFloatValue ("shake_x", null), GetFloatValue ("shake_y", null), 0f), 
					GetIntValue ("vibrato", null));
                break;
			case "set_shadow_bone":
				// Acts on the parent. If shadow_target resolves to the parent itself,
				// linkShadowRender is set to null rather than to the parent's own render.
				EntityController target = GetEntity (parent, "shadow_target", "shadow_id");
				if (target != null) {
					parent.render.linkShadowRender = (target != parent) ? target.render : null;
					parent.render.shadowBone = GetValue ("shadow_bone", parent);
				}
				break;
			case "stop_all_actions":
				targetEntity.StopAllActions ();
				break;
			case "stop_all_tweens":
				targetEntity.StopAllTweens ();
				break;
			//强化大招伤害
			case "add_attack":
				(parent.GetRoot () as PlayerController).AddDamage (GetFloatValue ("value", parent));
				break;
			//修改hp值
			case "add_max_health":
				(parent.GetRoot () as PlayerController).AddMaxHealth (GetFloatValue ("value", parent));
				break;
			//修改z字型往返poi点中心点偏移
			case "set_caret_center_x_offest":
				// Acts on the parent's modules: each one driven by CaretMoveModuleData gets the
				// new offset and at once recomputes its next target.
				foreach (ModuleController module in parent.modules)
				{
					if(module.data is CaretMoveModuleData)
					{
						module.sideMoveCenterOffest = GetFloatValue("value",parent);
						(module.data as CaretMoveModuleData).FindNextTarget(module);
					}
				}
				break;
			//逐渐改变地图滚动速度
			case "change_offsetMuit":
				float toValue = GetFloatValue("offsetMuit",parent);
				float costTime = GetFloatValue("time",parent);
				SetMapOffsetMultSpeed(toValue,costTime);
				break;
			//逐渐改变场景灰度
			case "reset_shadow_gray":
				float toShadowGray = GetFloatValue("shadow_gray",parent);
				float costShadowGrayTime = GetFloatValue("time",parent);
				SetShadowGray(toShadowGray,costShadowGrayTime);
			break;
			default:
				Debug.Log ("Action " + type + " No Find!");
				break;
			}
		}
		//变量值的赋值和+-*/一类算法的实现
		private void DoVariableAction (EntityController parent, string value, bool gloabl)
		{
			// Parses "name = operand op operand ..." split on single spaces, evaluating strictly
			// left to right with no precedence, so "hp = 10 + 5 * 2" yields 30. A name with no
			// other tokens stores an empty string. The parent parameter is the entity Run acted
			// on.
			string[] parts = value.Split (' ');
			string objectName = null;
			string op = string.Empty;
			System.Object objValue = string.Empty;
			for (int i = 0; i < parts.Length; i++) {
				string item = parts [i];
				if (i == 0) {
					objectName = item;
				} else {
					if (i == 1 && item != "=") {
						Debug.Log (value + " Wrong!");
						return;
					}
					// Even positions are operands and odd positions are operators. Index 1 stores
					// "=" as op, so the first operand falls to the default branch, which assigns
					// it.
					if (i % 2 == 0) {
						System.Object many = null;
						// An operand is looked up first in the entity's variables, then in the
						// game's, and otherwise is taken as a literal.
						if (parent.varObject.ContainsKey (item)) {
							many = parent.varObject [item];
						} else if (Game.instance.varObject.ContainsKey (item)) {
							many = Game.instance.varObject [item];
						} else {
							many = item;
						}
						switch (op) {
						case "+":
							objValue = (float)objValue + (many is string ? float.Parse (many as string, CultureInfo.InvariantCulture) : (float)many);
							break;
						case "-":
							objValue = (float)objValue - (many is string ? float.Parse (many as string, CultureInfo.InvariantCulture) : (float)many);
							break;
						case "*":
							objValue = (float)objValue * (many is string ? float.Parse (many as string, CultureInfo.InvariantCulture) : (float)many);
							break;
						case "/":
							objValue = (float)objValue / (many is string ? float.Parse (many as string, CultureInfo.InvariantCulture) : (float)many);
							break;
						case "~":
							// Picks a random value between the current result and the operand, so
							// "x = 2 ~ 6" gives a value in [2, 6).
							objValue = (float)((float)objValue + parent.random.NextDouble () * ((many is string ? float.Parse (many as string, CultureInfo.InvariantCulture) : (float)many) - (float)objValue));
							break;
						default:
							// A quoted literal such as 'boss' is stored as the string boss; any
							// other literal must parse as a float.
							if (many is string && (many as string).StartsWith ("'") &&  (many as string).EndsWith ("'")) {
								objValue = ((many as string).Substring (1, (many as string).Length - 2));
							} else {
								objValue = many is string ? float.Parse (many as string, CultureInfo.InvariantCulture) : (float)many;
							}
							break;
						}
					} else {
						op = parts [i];
					}
				}
			}
			// The result is stored under objectName, overwriting any earlier value.
			if (gloabl)
				Game.instance.varObject [objectName] = objValue;
			else
				parent.varObject [objectName] = objValue;
		}

		/// <summary>
		/// The speed change is skipped when there is no background, but the log line is written
		/// either way.
		/// </summary>
		private void SetMapOffsetMultSpeed(float value, float time){
			if(Game.instance.background != null)
				Game.instance.background.StartChangeSpeed(value,time);
			Debug.Log("change map speed : " + value + " cost time : " + time);
		}

		//场景灰度
		private void SetShadowGray(float value, float time){
			if(Game.instance.background != null)
				Game.instance.background.SetShadow(value,time);
			Debug.Log("change bg gray : " + value + " cost time : " + time);
		}
	}
}
