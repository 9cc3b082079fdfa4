/*
 * Runs the monster spawn schedule of one phase. SetPhase builds one ChapterModel for each
 * configured group of that phase, which a ChapterExpand can filter and retime, and gives each
 * group category a budget of 100. Start then activates the chapter. Each Update picks groups whose
 * progress window is open and whose category can pay their cost, orders them by a weighted random
 * sort, and starts those still affordable. It then spawns each started group's monsters as
 * progress passes their spawn times, and refunds the cost once a finished group's occupation span
 * has passed. Progress advances with time unless a boss is entering or progress is stopped, and a
 * starting hurdle group can begin a boss warning that pauses scheduling.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Spine.Unity;
using System.Collections;

namespace LorroVia
{
	public class Chapter
	{
		/// <summary>
		/// Time.time when the boss warning began, or -1 when none is running; while it is set,
		/// Update only pushes monsters sideways.
		/// </summary>
		public float burdleShowStartTime = -1;
		public float bossTimeLimit = 30; // 超时关闭boss

		/// <summary>
		/// All groups of the current phase; _chapter holds the started groups still tracked, and
		/// _randomGroup is per-update scratch for candidates.
		/// </summary>
		private List<ChapterModel> _groups;
		
		private List<ChapterModel> _chapter;

		private List<ChapterModel> _randomGroup;

		// The configured progress_min of each shared group an expand has changed.
		private static Dictionary<MonsterSpawnGroup, float> _progressMinOriginal = new Dictionary<MonsterSpawnGroup, float>();

		/// <summary>
		/// Progress at which the boss warning started, read by GetLeftBossTime.
		/// </summary>
		public float bossProgress;
		public float progress;
		public float distance;
		public bool active;
		public bool isFinish;
		public int phase; // 现在关卡
		public ChapterExpand expand;
		/// <summary>
		/// Remaining budget per group category; a group subtracts its cost when started and returns
		/// it when removed.
		/// </summary>
		protected Dictionary<string, int> dicRes;

		public bool m_isStopProcess; // 是否停止阶段进度

		public Chapter()
		{
			_groups = new List<ChapterModel>();
			_chapter = new List<ChapterModel>();
			_randomGroup = new List<ChapterModel>();
			dicRes = new Dictionary<string, int>();
		}

		public bool IsBurdleShow()
		{
			return burdleShowStartTime >= 0;
		}

		public void Update()
		{
			if (!active)
			{
				return;
			}

			if (IsBurdleShow())
			{
				UpdateBurdleShow();
				return;
			}
			else
			{
				CheckGroup();
			}

			// CheckGroup may have just started the boss warning, in which case the rest of this
			// frame is skipped.
			if (IsBurdleShow()) // checkGroup后开启
			{
				return;
			}

			Game.instance.DebugLogTime();
			UpdateChapter();
			Game.instance.DebugLogTime();
			UpdateDispatch();
			Game.instance.DebugLogTime();

			// While a boss is entering, bossStartTime follows the current game time and both
			// progress and distance stand still.
			if (CheckBossEntance())
			{
				Game.instance.bossStartTime = Game.instance.time;
			}
			else
			{
				if (!m_isStopProcess)
				{
					progress += UnityEngine.Time.deltaTime * Game.instance.dashChapterSpeed;
				}

				// distance grows only when no hurdle group is tracked, e.g. dashChapterSpeed 2
				// over a 0.5 s frame adds 1 to progress and 200 to distance.
				if (!HasBoss() && !m_isStopProcess)
					distance += UnityEngine.Time.deltaTime * Game.instance.dashChapterSpeed * 200f;
			}
		}

		public void Start()
		{
			progress = 0;
			active = true;
			isFinish = false;

			// Endless battles skip the preload of hurdle monsters.
			if (Game.instance.battleType != CONSTANT.BATTLE_TYPE.ENDLESS)
			{
				ProGrounpPreLoadData();
			}

			// A phase with no groups is never activated.
			if (_groups.Count == 0)
			{
				active = false;
			}
		}

		public void Stop()
		{
			active = false;
		}

		public bool HasPhase(int v)
		{
			List<MonsterSpawnGroup> datas = XMLStaticData.monsterGroup;
			for (int i = 0; i < datas.Count; i++)
			{
				if (datas[i].phase == v)
					return true;
			}
			return false;
		}

		public float GetLeftBossTime()
		{
			// E.g. limit 30, boss started at progress 100 and progress now 112 give 18; the result
			// is held between 0 and the limit.
			return Mathf.Clamp(bossTimeLimit - (progress - bossProgress), 0, bossTimeLimit);
		}

		public bool CheckBossEntance()
		{
			for (int i = _chapter.Count - 1; i >= 0; i--)
			{
				if (_chapter[i].info.is_hurdle)
				{
					List<EntityController> monsters = _chapter[i].curControllers;
					for (int j = 0; j < monsters.Count; j++)
					{
						if (monsters[j].isEntrance) return true;
					}
				}
			}
			return false;
		}

		public bool HasBoss()
		{
			for (int i = _chapter.Count - 1; i >= 0; i--)
			{
				if (_chapter[i].info.is_hurdle)
				{
					return true;
				}
			}
			return false;
		}

		public void Clear()
		{
			dicRes.Clear();
			_groups.Clear();
			_chapter.Clear();
			_randomGroup.Clear();
		}

		public void SetPhase(int v)
		{
			// Clear also resets the category budgets, so every group in the new phase starts from
			// a full pool.
			Clear();

			phase = v;

			// 修正非隐藏关卡进行隐藏关卡使用的expand
			if (expand != null && expand.phase != phase)
			{
				expand = null;
			}

			CreateGroup();
			progress = 0;
			Debug.Log("Phase " + phase + " MonsterGroups.Count:" + _groups.Count);
		}

		/// <summary>
		/// 根据Phase创建波次组
		/// </summary>
		public void CreateGroup()
		{
			List<MonsterSpawnGroup> tempData = new List<MonsterSpawnGroup>();
			List<MonsterSpawnGroup> monsterGroup = XMLStaticData.monsterGroup;
			for (int i = 0; i < monsterGroup.Count; i++)
			{
				// Phase 0 never yields groups.
				if (monsterGroup[i].phase == phase && phase != 0)
				{
					float original;
					// Restores any progress_min that an earlier expand overwrote on the shared
					// static group data before deciding how to use it this time.
					if (_progressMinOriginal.TryGetValue(monsterGroup[i], out original))
						monsterGroup[i].progress_min = original;
					if (expand == null)
					{
						tempData.Add(monsterGroup[i]);
					}
					else
					{
						// With an expand, groups with id 0 are kept as they are; other groups are
						// kept only if the expand has an entry for them, which also supplies their
						// progress_min.
						if (monsterGroup[i].id != 0)
						{
							if (expand.GetData(monsterGroup[i].id) != null)
							{
								// The configured value is saved only the first time, so later
								// expands still restore the original.
								if (!_progressMinOriginal.ContainsKey(monsterGroup[i]))
									_progressMinOriginal[monsterGroup[i]] = monsterGroup[i].progress_min;
								monsterGroup[i].progress_min = expand.GetData(monsterGroup[i].id).progressMin;
								tempData.Add(monsterGroup[i]);
							}
						}
						else
						{
							tempData.Add(monsterGroup[i]);
						}
					}
				}
			}

			for (int i = 0; i < tempData.Count; i++)
			{
				_groups.Add(new ChapterModel(tempData[i]));
				if (!dicRes.ContainsKey(tempData[i].category))
				{
					// Each category starts with 100, whatever its groups cost.
					dicRes[tempData[i].category] = 100;
				}
			}
		}

		/// <summary>
		/// 初始化时处理怪物预加载
		/// </summary>
		private void ProGrounpPreLoadData()
		{
			for (int i = 0; i < _groups.Count; i++)
			{
				ChapterModel model = _groups[i];
				MonsterSpawnGroup group = model.info;
				if (group.is_hurdle) // 关卡怪物
				{
					for (int j = 0; j < group.monster_list.Count; j++)
					{
						MonsterData monster = group.monster_list[j];
						EntityData entityData = XMLStaticData.GetEntity(monster.entity_template_id);
						// Only entities with a preload list are built hidden and then destroyed at
						// once, so their objects are created when the chapter starts.
						if (entityData.preload_list != null)
						{
							EntityController entity = entityData.CreateController();
							entity.CreateRandom(null);
							entity.CreateObj(true);
							entity.SetVisible(false);
							entity.Destroy();
						}
					}
				}
			
			}
			
			

		}

		public void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			foreach (ChapterModel model in _groups)
			{
				model.GetAssetIds(result, entitys);
			}
		}

		private int MonsterGroupSortHander(MonsterSpawnGroup x, MonsterSpawnGroup y)
		{
			return 0;
		}

		private void CheckGroup()
		{
			float prog = progress;
			for (int i = 0; i < _groups.Count; i++)
			{
				MonsterSpawnGroup info = _groups[i].info;
				// A group is a candidate only while progress lies within [progress_min,
				// progress_max] and its category can pay its cost.
				if (progress < info.progress_min || progress > info.progress_max || dicRes[info.category] < info.cost)
					continue;
				// A group that has already started (lastProgress >= 0) may start again only once
				// it is dead and progress_for_next_spawn has passed since its last start.
				if (_groups[i].lastProgress >= 0 &&
				    (!_groups[i].isDead || prog < _groups[i].lastProgress + info.progress_for_next_spawn)) continue;
				// On its first eligible update a delayed group records delayMaxProgress = progress
				// + delay_progress and waits, e.g. eligible at 10 with delay 5 means a candidate
				// from 15; the value is stored on the shared group data.
				if (info.delay_progress > 0)
				{
					if (info.delayMaxProgress > 0)
					{
						if (progress < info.delayMaxProgress)
						{
							continue;
						}
					}
					else
					{
						info.delayMaxProgress = progress + info.delay_progress;
						continue;
					}
				}
				_randomGroup.Add(_groups[i]);
			}

			// Weighted shuffle: each comparison puts x first with probability
			// x.weight/(x.weight+y.weight) from chapterRandom, e.g. weights 3 and 1 give 75%.
			_randomGroup.Sort((x, y) =>
				(float) Game.instance.chapterRandom.NextDouble() * (x.info.weight + y.info.weight) < x.info.weight
					? -1
					: 1);

			int temp = _randomGroup.Count;
			for (int i = 0; i < temp; i++)
			{
				ChapterModel group = _randomGroup[0];
				_randomGroup.RemoveAt(0);
				// Cost is checked again because earlier picks in this loop may have spent the
				// category's budget.
				if (dicRes[group.info.category] >= group.info.cost)
				{
					dicRes[group.info.category] -= group.info.cost;
					_chapter.Add(group);
					group.Start(prog);
                    if (group.info.is_hurdle)
                    {
                        // The warning sequence runs only for stage types 1 and 7.
                        if (Game.instance.stageType == 1 || Game.instance.stageType==7)
                        {
                            Game.instance.battleUI.DisableBossHp();
                            Game.instance.StartCoroutine(StartBurdleShow());
                        }
						
                    }
				}
			}

			_randomGroup.Clear();
		}

		/// <summary>
		/// Coroutine that stops dashing and lets the player planes prepare. After 1 s it shows the
		/// boss warning animation. After 2 more s it removes the warning with a 1 s delay, clears
		/// the monsters and ends the sequence by resetting burdleShowStartTime.
		/// </summary>
		private IEnumerator StartBurdleShow()
		{
			burdleShowStartTime = UnityEngine.Time.time;
			bossProgress = progress;

			Game.instance.StopAllDash();
			if (Game.instance.plane != null)
			{
				Game.instance.plane.ProBossAnimationBeforPlayerWeapon();
			}

			if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
			{
				if (Game.instance.friendPlane != null)
					Game.instance.friendPlane.ProBossAnimationBeforPlayerWeapon();
			}
			if ((int)Game.instance.battleType == 0 && Game.instance.stageType == 7)
			{
				if (Game.instance.friendPlane != null)
					Game.instance.friendPlane.ProBossAnimationBeforPlayerWeapon();
			}
			Util.StopBGM();
			Util.PlaySound("Audio/bg/Whoosh_01.ogg");

			yield return new WaitForSeconds(1);

			Util.PlaySound("Audio/bg/Alarm.ogg");
			
			GameObject title;
			// Uses the prepared warning object when there is one, otherwise instantiates it; the
			// reference is cleared afterwards, so the object is not used again.
			if (Game.instance.BossWarning != null)
			{
				title = Game.instance.BossWarning;
				title.SetActive(true);
			}
			else
				title = GameObjectControl.Instant(Spark.Assets.Load(Game.GetBossWaitAsset()));
			
			title.transform.parent = Game.instance.layerMain;
			title.transform.localPosition = new Vector3(0, -6.67f, -50);
			SkeletonAnimation anim = title.GetComponent<SkeletonAnimation>();
			anim.state.SetAnimation(0, "in", false);

			yield return new WaitForSeconds(2);
			Debug.Log("destroy boss warning");
			UnityEngine.Object.Destroy(title,1f);

			Game.instance.BossWarning = null;
			Game.instance.ClearMonster(true);
			Game.instance.bossStartTime = Game.instance.time;
			burdleShowStartTime = -1;

		}

		private void UpdateBurdleShow()
		{
			if (IsBurdleShow())
			{
				// Monsters that are not on land are pushed toward the nearer side edge, faster as
				// the warning goes on: sp seconds in, the offset grows by 300*sp per second.
				float sp = UnityEngine.Time.time - burdleShowStartTime;
				for (int i = Game.instance.monsterEntitys.Count, j = 0; j < i; j++)
				{
					EntityController monster = Game.instance.monsterEntitys[j];
					if (monster.info != null && monster.info.is_on_land) continue;
					if (monster.finalPosition.x > Game.standardWidth / 2)
					{
						monster.dashOffest.x += UnityEngine.Time.deltaTime * sp * 300;
					}
					else
					{
						monster.dashOffest.x -= UnityEngine.Time.deltaTime * sp * 300;
					}
				}
			}
		}

		private void UpdateChapter()
		{
			for (int i = _chapter.Count - 1; i >= 0; i--)
			{
				// A started group is finished when it is dead and all of its monsters have
				// spawned.
				if (_chapter[i].isDead &&
				    _chapter[i].spawned.Count >= _chapter[i].info.monster_list.Count)
				{
					// When a boss-ending hurdle group finishes, the chapter stops and the stage is
					// cleared.
					if (_chapter[i].info.is_hurdle && _chapter[i].info.is_boss_end)
					{
						Game.instance.bossEndTime = Game.instance.time;
						active = false;
						Game.instance.ClearStage();
						Debug.Log("phase " + phase + " finish");
					}
					// The group stays tracked, holding its cost, until progress_occupation has
					// passed since it started, e.g. started at 20 with occupation 15, the cost
					// comes back at 35.
					if (_chapter[i].lastProgress +
					    _chapter[i].info.progress_occupation <= progress)
					{
						dicRes[_chapter[i].info.category] += _chapter[i].info.cost;
						_chapter.RemoveAt(i);
					}
				}
			}
		}

		private void UpdateDispatch()
		{
			float prog = progress;
			for (int i = _chapter.Count - 1; i >= 0; i--)
			{
				ChapterModel chapter = _chapter[i];
				for (int j = 0; j < chapter.info.monster_list.Count; j++)
				{
					MonsterData monster = chapter.info.monster_list[j];
					// Each monster spawns once, on the first update at or after its spawn_time
					// counted from the group's start; an unknown template id is skipped and tried
					// again on each update.
					float time = monster.spawn_time + chapter.lastProgress;
					if (prog >= time && !chapter.spawned.Contains(monster))
					{
						EntityController entity = null;
						if (XMLStaticData.entitys.ContainsKey(monster.entity_template_id))
						{
							entity = XMLStaticData.GetEntity(monster.entity_template_id).CreateController();
						}

						if (entity != null)
						{
							if (chapter.info.is_hurdle)
							{
								entity.isBoss = true;
							}
							entity.CreateRandom(null);
							entity.entityProfile = new EntityProfile();
							// An expand entry for the group replaces the game-wide degrees and
							// ability and sets the fight level to fightPower/400, e.g. 2000 gives
							// 5; the per-monster degrees multiply in either way.
							if (expand != null && expand.GetData(chapter.info.id) != null)
							{
								float degree = expand.GetData(chapter.info.id).hpDegree;
								entity.entityProfile.hp *= degree * monster.hp_degree;
								degree = expand.GetData(chapter.info.id).atkDegree;
								entity.entityProfile.attack *= degree * monster.atk_degree;
								entity.entityProfile.fightLevel = expand.fightPower / 400f;
								entity.entityProfile.AddAbility(expand.GetData(chapter.info.id).ability);
							}
							else
							{
								entity.entityProfile.hp *= Game.instance.hpDegree * monster.hp_degree;
								entity.entityProfile.attack *= Game.instance.atkDegree * monster.atk_degree;
                                entity.entityProfile.fightLevel = Game.instance.phaseTeamLevel;
                                entity.entityProfile.AddAbility(monster.ability);
							}
							
							// Each coordinate is offset by a uniform amount in [-var, var) drawn
							// from the entity's own random, with y measured down from the top.
							entity.position = new Vector2(monster.spawn_pos_x + monster.spawn_pos_x_var * (-1 + (float) entity.random.NextDouble() * 2),
								Game.standardHeight - monster.spawn_pos_y_inv + monster.spawn_pos_y_var * (-1 + (float) entity.random.NextDouble() * 2));
							entity.angle = monster.spawn_rot;
							entity.spinAngle = monster.spin_angle + monster.spin_angle_var * (-1 + (float) entity.random.NextDouble() * 2);
							entity.chapter = chapter;
							entity.chapterIndex = j;
							entity.Create();
							chapter.spawned.Add(monster);
							chapter.AddController(entity);
							if (Game.instance.m_isOpenLog)
							{
								Debug.Log("creae ip : " + monster.entity_template_id);
								Game.instance.DebugLogTime();
							}
						}
					}
				}
			}
		}

		public ChapterModel FindModel(int hashCode)
		{
			for (int i = 0; i < _groups.Count; i++)
			{
				// Matches the category's hash, the same in every process, so two categories with
				// the same hash resolve to the first group.
				if (Animator.StringToHash(_groups[i].info.category) == hashCode)
					return _groups[i];
			}

			return null;
		}

		/// <summary>
		/// Builds one monster outside the schedule from the last group with this category, scaled
		/// and placed as in UpdateDispatch, but without marking it spawned or adding it to the
		/// group.
		/// </summary>
		public EntityController DispatchMonster(string category, string entityID)
		{
			for (int i = _groups.Count - 1; i >= 0; i--)
			{
				ChapterModel group = _groups[i];
				if (group.info.category == category)
				{
					for (int j = 0; j < group.info.monster_list.Count; j++)
					{
						MonsterData monster = group.info.monster_list[j];
						// Only the leading monsters whose template matches entityID are tried; the
						// first one that differs ends the scan of that group.
						if (monster.entity_template_id != entityID) break;
						float time = monster.spawn_time + group.lastProgress;
						EntityController entity = null;
						if (XMLStaticData.entitys.ContainsKey(monster.entity_template_id))
						{
							entity = XMLStaticData.GetEntity(monster.entity_template_id).CreateController();
						}
						else
						{
							Debug.Log(monster.entity_template_id + " do not exist!");
						}
						if (entity != null)
						{
							entity.CreateRandom(null);
							entity.entityProfile = new EntityProfile();
							if (expand != null && expand.GetData(group.info.id) != null)
							{
								float degree = expand.GetData(group.info.id).hpDegree;
								entity.entityProfile.hp *= degree * monster.hp_degree;
								degree = expand.GetData(group.info.id).atkDegree;
								entity.entityProfile.attack *= degree * monster.atk_degree;
								entity.entityProfile.AddAbility(expand.GetData(group.info.id).ability);
							}
							else
							{
								entity.entityProfile.hp *= Game.instance.hpDegree * monster.hp_degree;
								entity.entityProfile.attack *= Game.instance.atkDegree * monster.atk_degree;
								entity.entityProfile.AddAbility(monster.ability);
							}
							
							entity.position = new Vector2(monster.spawn_pos_x + monster.spawn_pos_x_var * (-1 + (float) entity.random.NextDouble() * 2),
								Game.standardHeight - monster.spawn_pos_y_inv + monster.spawn_pos_y_var * (-1 + (float) entity.random.NextDouble() * 2));
							entity.angle = monster.spawn_rot;
							entity.spinAngle = monster.spin_angle + monster.spin_angle_var * (-1 + (float) entity.random.NextDouble() * 2);
							entity.chapter = group;
							entity.chapterIndex = j;
							entity.Create();
							// While dashing faster than 1, a non-hurdle monster gets a y offset of
							// (dashChapterSpeed - 1) * backgroundOffestSpeed * (maxSpawnTime -
							// spawn_time), e.g. 2 * 100 * 2 = 400.
							if (Game.instance.dashChapterSpeed > 1 && !group.info.is_hurdle)
								entity.dashOffest.y = (Game.instance.dashChapterSpeed - 1) *
								                      Game.instance.backgroundOffestSpeed * (group.maxSpawnTime - monster.spawn_time);
							return entity;
						}
					}
				}
			}

			return null;
		}
	}
}
