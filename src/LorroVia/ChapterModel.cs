/*
 * Tracks one monster spawn group while it plays: the latest spawn time among its monsters, the
 * controllers spawned for it, and which monster entries have spawned. Start clears this per-run
 * state. isDead reports when every tracked controller is gone or dead. Replace swaps a controller
 * in place, and getBonusData checks whether a death completes a kill-bonus group.
 */
using System;
using LorroVia;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{

	public class ChapterModel
	{
		public MonsterSpawnGroup info;

		public float maxSpawnTime;

		public float lastProgress = -1;

		public HashSet<MonsterData> spawned;

		public List<EntityController> curControllers;

		public ChapterModel (MonsterSpawnGroup v)
		{
			info = v;
			// Overrides the -1 field initializer, so a fresh chapter starts below any real
			// progress value.
			lastProgress = float.MinValue;
			curControllers = new List<EntityController> ();
			spawned = new HashSet<MonsterData> ();
			maxSpawnTime = 0;
			for (int i = 0; i < v.monster_list.Count; i++) {
				maxSpawnTime = Mathf.Max (v.monster_list [i].spawn_time, maxSpawnTime);
			}
		}

		public void GetAssetIds (List<string> result,HashSet<EntityData> entitys)
		{
			foreach (MonsterData data in info.monster_list) {
				if (XMLStaticData.entitys.ContainsKey (data.entity_template_id))
					XMLStaticData.GetEntity (data.entity_template_id).GetAssetIds (result,entitys);
			}
		}

		public void Start (float progress)
		{
			lastProgress = progress;
			curControllers.Clear ();
			spawned.Clear ();

		}

		public bool isDead {
			get {
				for (int i = 0; i < curControllers.Count; i++) {
					// Null entries count as dead, and an empty list reports the chapter as dead.
					if (curControllers [i] != null && !curControllers [i].isDie) {
						return false;
					}
				}
				return true;
			}
		}

		public void AddController (EntityController v)
		{
			curControllers.Add (v);
		}

		public bool Replace (EntityController oldEntity, EntityController newEntity)
		{
			if (!curControllers.Contains (oldEntity)) {
				return false;
			}
			// Only the first occurrence is swapped, keeping its index so kill-bonus indices still
			// point at the same slot.
			curControllers [curControllers.IndexOf (oldEntity)] = newEntity;
			newEntity.chapter = oldEntity.chapter;
			newEntity.chapterIndex = oldEntity.chapterIndex;
			oldEntity.chapter = null;
			return true;
		}
		public EntityData getBonusData (EntityController deadEntity)
		{
			if (!curControllers.Contains (deadEntity)) {
				return null;
			}
			int controllerIndex = curControllers.IndexOf (deadEntity);
			for (int i = 0; i < info.kill_bonus_list.Count; i++) {
				killBonusData bonusData = info.kill_bonus_list [i];
				// monster_indices lists positions in curControllers, such as "0,1". Only the first
				// entry that lists the dead controller's index counts. It grants its bonus when
				// every listed slot is null, out of range or destroyed, including the dead
				// entity's own slot; otherwise the result is null.
				string[] monsterIndices = bonusData.monster_indices.Split (',');
				if (Array.IndexOf<string> (monsterIndices, controllerIndex.ToString ()) == -1)
					continue;
				for (int j = 0; j < monsterIndices.Length; j++) {
					int index = int.Parse (monsterIndices [j]);
					EntityController controller = index < curControllers.Count ? curControllers [index] : null;
					if (controller != null && !controller.isDestory)
						return null;
				}
				return XMLStaticData.GetEntity (bonusData.bonus_template_id);
			}
			return null;
		}
	}
}
