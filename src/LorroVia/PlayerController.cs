/*
 * Runs one player aircraft in battle. That can be the local plane, a friend plane or an AI
 * partner. It has two renders: the plane, which the base class draws through render, and the bird,
 * which is pinned to the plane's "driver" bone every frame. It also owns a weapon controller built
 * from a three-level weaponList, up to four pet controllers that follow it, and an optional small
 * gun. The opening sequence runs CreateStartTrailers, then StartUpDone, then StartDownDone or
 * StartDone. Each step is chained through tween callbacks, and StartDone sets the game's
 * intro-done flags that UpdateMove, VaildPosition and ChangePets read. Firing is gated by five
 * separate flags whose AND is pushed to the weapon and pets by RefreshWeaponState. Pickups, ghost
 * revival and the boss-appearance pause all change those flags or the buffs held in shared fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	/// <summary>
	/// Base-class rendering acts only on plane, because ChangePrefabs sets render to it. The bird,
	/// pets and ghost are kept in step by the overrides and per-frame copies in this class.
	/// </summary>
	public class PlayerController : EntityController {
		
		/// <summary>
		/// Recreated by ChangePrefabs from the first prefab name. Its colour and shake are copied
		/// to the bird and pets each frame in UpdateMove.
		/// </summary>
		public EntityRender plane;                      // 飞机
        /// <summary>
        /// Has no position of its own. VaildPosition places it on the plane's driver bone every
        /// frame and copies the plane's scale and rotation.
        /// </summary>
        public EntityRender bird;                       // 鸟

        /// <summary>
        /// Non-null only between CreateGhost and RemoveGhost or DestoryModel. CreateGhost returns
        /// early while it is set, so at most one ghost exists.
        /// </summary>
        public EntityRender ghost;                      // 已经死亡鸟的替身

        /// <summary>
        /// Supplies the plane visualizer, its parts, gas and wing lists, and the pet offsets read
        /// through PlaneControlData.GetOffests.
        /// </summary>
        public EntityData planeInfo;
		/// <summary>
		/// Always the entry of weaponList chosen by the last SetWeaponLevel call. GetWeaponLevel
		/// finds its index again with IndexOf.
		/// </summary>
		public EntityData weaponInfo;
        public List<EntityData> weaponList;
        /// <summary>
        /// SetWeaponLevel kills the previous controller with Die(true) before building the next, so
        /// only one weapon is live at a time.
        /// </summary>
        public EntityController weapon;

        /// <summary>
        /// Becomes the entityProfile of every weapon SetWeaponLevel creates. AddMaxHealth and
        /// AddDamage raise its multipliers together with the player's own.
        /// </summary>
        public EntityProfile weaponProfile;

		/// <summary>
		/// List position is read as element slot: 0 fire, 1 water, 2 wind, 3 dark, both in
		/// GetAwardTarget and in DropItemAward's ShowSkill indices.
		/// </summary>
		public List<SimpleSpawnCardSkillController> pets = new List<SimpleSpawnCardSkillController>();

        /// <summary>
        /// Read only by the boss-appearance pair. Before pauses and After resumes whichever buff is
        /// present, with dashBuff checked first, then furyBuff, then powerBuff.
        /// </summary>
        public PowerBuffController powerBuff;                   //火力计量buff
        public PowerBuffController furyBuff;

        /// <summary>
        /// Built by CreateSmallGun and kept outside pets. RefreshWeaponState, ShowPets,
        /// SetAnimation and DestoryModel therefore never reach it; it is driven only through
        /// UseSmallGun.
        /// </summary>
        public SimpleSpawnCardSkillController smallGun;

        /// <summary>
        /// While non-null, SetWeaponEnabled2 stores its flag without refreshing, and the
        /// boss-appearance pause leaves weapons firing.
        /// </summary>
        public DashBuffController dashBuff;

        /// <summary>
        /// Set by Win and cleared again in Initialize.
        /// </summary>
        public bool win = false;

		public PlayerController(EntityData entityData) : base (entityData) { }

        public static string[] buffEntitys = new string[] { "shield_buff", "magnet_buff", "dash_buff" };

        /// <summary>
        /// Per-second thresholds for the turn animation, scaled by deltaTime in UpdateMove. A turn
        /// starts above startTurnSpeed*deltaTime and ends below endTurnSpeed*deltaTime. The gap
        /// keeps small jitters from flipping the pose. At deltaTime 0.02 a turn starts past 10
        /// units per frame and ends under 1.
        /// </summary>
        public float startTurnSpeed = 500;
        public float endTurnSpeed = 50;

        public bool m_isSelfPlayer = false;                     //是否为自己控制玩家
        /// <summary>
        /// Rolling window of the last five per-frame displacements, maintained by
        /// CalculateAverageSpeed.
        /// </summary>
        private List<Vector2> speeds = new List<Vector2>();
        /// <summary>
        /// Mean displacement per frame, not per second, because it averages position minus
        /// oldPosition samples.
        /// </summary>
        public Vector2 averageSpeed = Vector2.zero;

        /// <summary>
        /// Wander target used only while challengeStart is set. Vector2.zero means no target has
        /// been picked yet.
        /// </summary>
        public Vector2 nextMovePosition = Vector2.zero;

		/// <summary>
		/// UpdateMove clears this while the "hit" animation plays, so a new turn-in can start once
		/// the hit ends.
		/// </summary>
		private int turnState = 0;              // 0:取消 1:左 2:右     是否正在旋转

        /// <summary>
        /// Stamped with Time.time in Initialize.
        /// </summary>
        public float lastWeaponChangeTime = 0;

        /// <summary>
        /// Each flag belongs to exactly one SetWeaponEnabledN setter. Firing needs all five true,
        /// so one subsystem switching its flag off cannot be undone by another switching its own
        /// flag on.
        /// </summary>
        private bool weaponEnabled1 = true;
        private bool weaponEnabled2 = true;
        private bool weaponEnabled3 = true;
        private bool weaponEnabled4 = true;
        private bool weaponEnabled5 = true;
        /// <summary>
        /// Also false while dead or ghosted, whatever the five flags say.
        /// </summary>
        public bool weaponEnabled
        {
            get
            {
                return weaponEnabled1 && weaponEnabled2 && weaponEnabled3 && weaponEnabled4 && weaponEnabled5 && !isDie && !isGhost;
            }
        }

        /// <summary>
        /// While true, every SetWeaponEnabledN call returns without storing its value. Flag changes
        /// requested during ghost state are dropped, not queued.
        /// </summary>
        public bool isGhost = false;
        /// <summary>
        /// Created only in DOUBLE battles by ChangePrefabs. It holds the 1P/2P label sprite as a
        /// child of the plane.
        /// </summary>
        private GameObject mp;

        public int startStep;
        private EntityPartRender startLeft;
        private EntityPartRender startRight;

		/// <summary>
		/// 获取出现后立刻加载的ID列表
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="entitys">Entitys.</param>
		public void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			// Collects asset ids in this order: the player's own data, the plane, the current
			// weapon level only, then each pet. The same result list and entitys set are passed
			// through to every call. The small gun and the other weapon levels are not included.
			info.GetAssetIds(result, entitys);
			if (planeInfo != null)
			{
				planeInfo.GetAssetIds(result, entitys);
			}
			if (weaponInfo != null)
			{
				weaponInfo.GetAssetIds(result, entitys);
			}
			foreach(SimpleSpawnCardSkillController pet in pets)
			{
				pet.info.GetAssetIds(result, entitys);
			}
		}

        protected override void CreateModel ()
        {
			// Must come first. ChangePrefabs creates plane and bird and sets render, and the part
			// calls below act on the new plane.
			ChangePrefabs(planeInfo != null ? planeInfo.visualizer_id : null, info.visualizer_id);

			plane.CreateParts (planeInfo.parts, 0, false);

			plane.CreateExtraParts (planeInfo.gas_list, 0,1);	//火焰喷射
			plane.CreateExtraParts (planeInfo.wings_list, 0, 2);


			// The plane starts at gas level 0. UpdateDoubleModeGas later switches between 0 and 1.
			plane.ChangeGasLevel (0);
        }



		/// <summary>
		/// Maps elemental_type to that element's pet slot. It returns null when the slot is empty:
		/// with two pets, "wind" checks pets.Count &gt; 2, which fails, so null. It also returns
		/// null when elemental_type is null. Any other non-null type returns the player itself.
		/// </summary>
		public EntityController GetAwardTarget(DropItemData info)
		{
			if (info.elemental_type != null)
			{
				if (info.elemental_type == "fire")
				{
					return pets.Count > 0 ? pets[0] : null;
				}
				else if (info.elemental_type == "water")
				{
					return pets.Count > 1 ? pets[1] : null;
				}
				else if (info.elemental_type == "wind")
				{
					return pets.Count > 2 ? pets[2] : null;
				}
				else if (info.elemental_type == "dark")
				{
					return pets.Count > 3 ? pets[3] : null;
				}
				else
				{
					return this;
				}
			}
			return null;
		}

		/// <summary>
		/// Same slot mapping, keyed on lootee.type with the "elemental_" prefix. "subweapon"
		/// returns smallGun, which stays null until CreateSmallGun runs. A null lootee yields null,
		/// and any other type yields this.
		/// </summary>
		public EntityController GetAwardTarget(EntityData info)
		{
			if (info.lootee != null)
			{
				if (info.lootee.type == "elemental_fire")
				{
					return pets.Count > 0 ? pets[0] : null;
				}
				if (info.lootee.type == "elemental_water")
				{
					return pets.Count > 1 ? pets[1] : null;
				}
				if (info.lootee.type == "elemental_wind")
				{
					return pets.Count > 2 ? pets[2] : null;
				}
				if (info.lootee.type == "elemental_dark")
				{
					return pets.Count > 3 ? pets[3] : null;
				}
				if (info.lootee.type == "subweapon")
				{
					return smallGun;
				}
				return this;
			}
			return null;
		}

		/// <summary>
		/// 替身飞机！！！
		/// </summary>
		public void CreateGhost()
		{
            // The local plane gets no ghost when doubleBatInfo.isAI is set.
            if (Game.instance.plane == this)
            {
                if (Game.instance.doubleBatInfo.isAI)
                {
                    return;
                }
            }
			// Re-entry guard: a second call while a ghost exists does nothing.
			if (ghost != null)
			{
				return;
            }
            // An empty or null ghost_visualizer_id in the control data falls back to the fixed
            // model path below.
            string path = (info.controlInfo as PlayerControlData).ghost_visualizer_id;
            if (path == null || path == string.Empty)
            {
                path = "Model/hero/hero_lanniaolinghun_01";
            }
			GameObject prefab = GameAssetManager.Load(path) as GameObject;
			// A failed load returns before anything is hidden. The player stays visible and
			// isGhost stays false.
			if (prefab == null)
			{
				return;
			}
            // Clears both forced acceleration and velocity so the ghost starts at rest.
            force_acceleration = new Vector2(0, 0);
            speedVector = Vector2.zero;

            bird.SetRenderVisible(false);
            plane.SetRenderVisible(false);
            mp.gameObject.SetActive(false);

            ShowPets(false);
			// The ghost is a separate render on the "gray" layer. It is not assigned to render, so
			// base-class drawing and colour stay on the hidden plane.
			ghost = GameObjectControl.Instant(prefab).AddComponent<EntityRender>();
            ghost.name = info.id + "(" + path + ")";
            ghost.gameObject.layer = LayerMask.NameToLayer("gray");
            ghost.transform.SetParent(Game.instance.layerMain, false);
            ghost.SetAnimation(0, default_idle, true);

			// The entity jumps to the fixed point (375, 667). The ghost starts 5 units below local
			// zero and tweens to local zero over 1 in the Domove call at the end.
			SetPosition(new Vector3(375, 667, plane.transform.localPosition.z));
            ghost.transform.localPosition = new Vector3(0, -5, plane.transform.localPosition.z);
			// Clearing isDie matters because UpdateMove returns early only when isDie is true and
			// isGhost is false. A ghost keeps moving and gathering pickups.
			isGhost = true;
			isDie = false;

            GameObject prefab1 = GameAssetManager.Load(Util.GetVid ("define_efc_hero_heiniaolinghun_zidai")) as GameObject;
            GameObject effect = GameObjectControl.Instant(prefab1);
            effect.gameObject.layer = LayerMask.NameToLayer("gray");
            effect.transform.SetParent(ghost.transform, false);

            // onGhostAnimationDone runs when the tween ends. Colliders are switched on only then.
            DoTweenWrapper.Domove(ghost.transform, onGhostAnimationDone, new Vector3(0, 0, plane.transform.localPosition.z), 1);
		}
        /// <summary>
        /// Tween callback. It switches the HP fill display and turns collisions on for the ghost.
        /// </summary>
        public void onGhostAnimationDone()
        {
            Game.instance.battleUI.SwithcHpFill(true);
            SetCollidersEnabled(true);
        }

		/// <summary>
		/// 移除替身
		/// </summary>
		public void RemoveGhost()
		{
            // Undoes CreateGhost's visibility changes and restores the pets. The ghost must exist,
            // because its gameObject is destroyed unconditionally. isDie, motion and colliders are
            // not changed here.
            isGhost = false;
            bird.SetRenderVisible(true);
            plane.SetRenderVisible(true);
            mp.gameObject.SetActive(true);

			ShowPets(true);
			GameObject.Destroy(ghost.gameObject);
			ghost = null;
		}

		/// <summary>
		/// 连接断开时的buff
		/// </summary>
		private EntityPartData disconnectPart;
		/// <summary>
		/// disconnectPart doubles as the "already shown" marker. Nothing is added while dead or
		/// ghosted, or when the effect is already present.
		/// </summary>
		public void AddDisconnectBuff()
		{
			if (disconnectPart != null || isDie || isGhost)
            {
				return;
            }
            List<EntityPartData> disconnectPartDataList = new List<EntityPartData>();
            // A single part on the "root" bone. DeleteDisconnectBuff later finds it through an
            // effect named "disconnect", the same string set as nameId here.
            disconnectPart = new EntityPartData();
            disconnectPart.name = "root";
            disconnectPart.nameId = "disconnect";
            disconnectPart.effect_id = "Effect/tongyong/zhandou/duankailianjie";
            disconnectPart.use_entity_rot = false;
            disconnectPart.angle = 0;
            disconnectPartDataList.Add(disconnectPart);

            // Drawn at depth GetZ() - 2, one step beyond the plane hint's GetZ() - 1.
            this.plane.CreateParts(disconnectPartDataList, GetZ() - 2);
		}

		public void DeleteDisconnectBuff()
		{
			if (disconnectPart == null)
			{
				return;
			}
			// Only the first matching part is removed. The break also avoids continuing with
			// shifted indices after RemoveAt.
			for (int i = 0; i < plane.parts.Count; i++)
			{
				if (plane.parts[i].effect.name == "disconnect")
				{
					GameObject.Destroy(plane.parts[i].effect.gameObject);
					plane.parts.RemoveAt(i);
					break;
				}
			}
			// Cleared even when no matching part was found, so AddDisconnectBuff can add the
			// effect again later.
			disconnectPart = null;
		}

		/// <summary>
		/// 创建开始阶段飞机两侧的持续特效
		/// </summary>
		List<EntityPartData> startTrailers;
		public void CreateStartTrailers()
		{
			// ENDLESS battles have no start trailers.
			if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
			{
				return;
			}
			// Runs only during this plane's opening animation. The local plane checks
			// startAnimationDone and the friend plane checks friendStartAnimationDone.
			if ((Game.instance.plane == this && !Game.instance.startAnimationDone) ||
				(Game.instance.friendPlane == this && !Game.instance.friendStartAnimationDone))
			{
				// Converts the world x to the render's local units by subtracting half of
				// standardWidth and dividing by 100. A position 100 right of centre gives x = 1.
				// Both renders start at y -12, below the -4.67 that StartUpDone tweens them to.
				float x = (position.x - Game.standardWidth * 0.5f) / 100;
				bird.transform.localPosition = new Vector3(x, -12, GetZ());
				plane.transform.localPosition = new Vector3(x, -12, GetZ());
                // Kept so RemoveStartTrailers can find the two parts again by their bone names, L1
                // and R1.
                startTrailers = new List<EntityPartData>();
				EntityPartData part;

				part = new EntityPartData();
				part.name = "L1";
				part.effect_id = "Effect/tongyong/zhandou/zhandou_tiaodai02";
				part.use_entity_rot = false;
				part.angle = 0;
				startTrailers.Add(part);

				part = new EntityPartData();
				part.name = "R1";
				part.effect_id = "Effect/tongyong/zhandou/zhandou_tiaodai02";
				part.use_entity_rot = false;
				part.angle = 0;
				startTrailers.Add(part);

				plane.CreateParts(startTrailers, 0, true);
			}
		}
		/// <summary>
		/// Requires startTrailers to have been built by CreateStartTrailers. For each L1 or R1
		/// entry it finds the plane part attached to that spine bone, destroys its effect and drops
		/// both entries. The i-- makes up for RemoveAt so the following entry is not skipped.
		/// </summary>
		private void RemoveStartTrailers()
		{
			for (int i = 0; i < startTrailers.Count; i++)
			{
				if (startTrailers[i].name == "L1" || startTrailers[i].name == "R1")
				{
					for (int j = 0; j < plane.parts.Count; j++)
					{
						if (plane.parts[j].bone == plane.GetSpineBone(startTrailers[i].name))
						{
							GameObject.Destroy(plane.parts[j].effect.gameObject);
							plane.parts.RemoveAt(j);
							break;
						}
					}
					startTrailers.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// 创建开始阶段飞机两侧的提示特效
		/// </summary>
		EntityPartData hint;
		public void CreatePlaneHint()
		{
            // Called from StartDone. Each call adds one more root-bone hint part at depth GetZ() -
            // 1 and replaces the hint field.
            List<EntityPartData> hintList = new List<EntityPartData>();
            hint = new EntityPartData();
			hint.name = "root";
			hint.effect_id = "Effect/tongyong/zhandou/zhandou_tishi01";

            hint.use_entity_rot = false;
			hint.angle = 0;
            hintList.Add(hint);
            plane.CreateParts(hintList, GetZ() - 1);
		}

        /// <summary>
        /// 创建专武卡
        /// </summary>
        /// <param name="profile">Profile.</param>
        /// <param name="follow">Follow.</param>
        /// <param name="offest">Offest.</param>
        /// <param name="maxOffestMagnitude">Max offest magnitude.</param>
        /// <param name="petIndex">Pet index.</param>
        /// <param name="isNotMode"></param>
        private SimpleSpawnCardSkillController CreatePet(EntityProfile profile, EntityController follow, Vector2 offest, float maxOffestMagnitude, int petIndex, bool isNotMode = false)
		{
			// Everything must be set before Create, which is called last. The pet copies the
			// player's current angle, and CreateRandom is given this.random. petIndex is fixed by
			// the caller, not by the pet's position in the list.
			SimpleSpawnCardSkillController pet = XMLStaticData.GetEntity(profile.entityId).CreateController() as SimpleSpawnCardSkillController;
			pet.parent = this;
			pet.entityProfile = profile;
			pet.followEntity = follow;
			pet.offest = offest;
			pet.petIndex = petIndex;
			pet.angle = this.angle;
			pet.maxOffestMagnitude = maxOffestMagnitude;
            pet.CreateRandom(this.random);
            pet.m_isNotMode = isNotMode;
			pet.Create();
			return pet;
		}

        /// <summary>
        /// 自机，武器
        /// </summary>
        /// <param name="toggle"></param>
		public void SetWeaponEnabled(bool toggle)
        {
			// Ignored while ghosted and when the value is unchanged, which skips redundant
			// refreshes.
			if (isGhost || toggle == this.weaponEnabled1)
			{
				return;
			}
			this.weaponEnabled1 = toggle;
			RefreshWeaponState();
        }

        /// <summary>
        /// 飙血武器
        /// </summary>
        /// <param name="toggle"></param>
        public void SetWeaponEnabled2(bool toggle)
        {
            // The flag is stored even when the refresh is skipped. During a dash, the
            // boss-appearance pause or sprite preview, the new value only takes effect at the next
            // refresh caused by another setter. The fury UI switch is gated the same way.
            if (!isGhost)
            {
                Debug.Log("sprite sete weapon enable : " + toggle);
                this.weaponEnabled2 = toggle;
                if (dashBuff == null && !m_isBossAppearCloseFireState && !Game.instance.m_isSpritePreviewState)
                {
                    RefreshWeaponState();
                    Game.instance.battleUI.SwitchFury(toggle);
                }
            }
        }

        /// <summary>
        /// 专武
        /// </summary>
        /// <param name="toggle"></param>
        public void SetWeaponEnabled3(bool toggle)
		{
			// Unlike flag 1 there is no equality check, so every call outside ghost state
			// refreshes the weapon and pets.
			if (isGhost)
            {
				return;
            }
			this.weaponEnabled3 = toggle;
			RefreshWeaponState();
        }

        /// <summary>
        /// boss战
        /// </summary>
        /// <param name="toggle"></param>
        public void SetWeaponEnabled4(bool toggle)
        {
            // Driven by ProBossAnimationBeforPlayerWeapon and ProBossAnimationAffterPlayerWeapon.
            if (!isGhost)
            {
                this.weaponEnabled4 = toggle;
                RefreshWeaponState();
            }
        }

        /// <summary>
		/// 剧情
        /// </summary>
        /// <param name="toggle"></param>
		public void SetWeaponEnabled5(bool toggle)
        {
            if (!isGhost)
            {
                this.weaponEnabled5 = toggle;
                RefreshWeaponState();
            }
        }

        /// <summary>
        /// Pushes the combined weaponEnabled value to the weapon's spawners and to each pet. The
        /// small gun is not included.
        /// </summary>
        private void RefreshWeaponState()
        {
            weapon.SetSpawnersEnabled(weaponEnabled);
			foreach(SimpleSpawnCardSkillController pet in pets)
			{
				pet.SetWeaponEnabled(weaponEnabled);
			}
        }

        protected override void Initialize ()
        {

            // Only flags 1 to 3 are reset. Flags 4 and 5 keep whatever value they had.
            weaponEnabled1 = weaponEnabled2 = weaponEnabled3 = true;
            rotation_type = "to_top";
            boundary_check_disable = true;


			win = false;
			

			dieTime = 2;
            hurtFlashTime = invincibleTime = 1;
            hurtColor1 = new Color(2, 2, 2, 1);

            // The friend plane is drawn at alpha 0.4 and every other plane fully opaque.
            alpha = (Game.instance.friendPlane == this) ? 0.4f : 1;

            // Builds the level-0 weapon, so CreateWeaponList must already have filled weaponList.
            SetWeaponLevel(0);
            lastWeaponChangeTime = Time.time;
            

            // The HP bar reflects only Game.instance.plane.
            if (Game.instance.plane == this && Game.instance.battleUI != null)
            {
                Game.instance.battleUI.SetHP(hp, GetMaxHp());
            }
        }

        /// <summary>
        /// v indexes weaponList. With a list from CreateWeaponList, 0 is the base id, 1 the
        /// "_power_up" entry and 2 the "_fury" entry. The new weapon copies spinAngle and
        /// weaponProfile, is created, and then takes the current enabled state, so a level change
        /// made during a pause stays silent. ChangeFlyLevel(v) keeps the plane visuals at the same
        /// level.
        /// </summary>
        public void SetWeaponLevel(int v)
		{
			if (weapon != null)
			{
				weapon.Die(true);
			}
            weaponInfo = weaponList[v];
            weapon = weaponInfo.CreateController();
			weapon.parent = this;
			weapon.entityProfile = weaponProfile;
			weapon.spinAngle = this.spinAngle;
			weapon.Create();
			weapon.SetSpawnersEnabled(weaponEnabled);
            plane.ChangeFlyLevel(v);
        }
        /// <summary>
        /// Returns -1 when weaponInfo is not an entry of the current weaponList.
        /// </summary>
        public int GetWeaponLevel()
        {
            return weaponList.IndexOf(weaponInfo);
        }

        /// <summary>
        /// Only the local plane pushes HP to the UI after taking damage.
        /// </summary>
        protected override void AfterHurt ()
        {
            if (Game.instance.plane == this)
            {
                Game.instance.battleUI.SetHP(hp, GetMaxHp());
            }
        }

        public void ChangePets(string pet1, string pet2, string pet3, string pet4)
        {
            // Each id is wrapped in a fresh profile, so all other profile fields keep their
            // defaults.
            EntityProfile profile1 = new EntityProfile();
            profile1.entityId = pet1;
            EntityProfile profile2 = new EntityProfile();
            profile2.entityId = pet2;
            EntityProfile profile3 = new EntityProfile();
            profile3.entityId = pet3;
            EntityProfile profile4 = new EntityProfile();
            profile4.entityId = pet4;

            ChangePets(profile1, profile2, profile3, profile4);
        }
        public void ChangePets(EntityProfile pet1, EntityProfile pet2, EntityProfile pet3, EntityProfile pet4)
        {
            // An empty first id replaces all four with the demo set, ignoring whatever pet2 to
            // pet4 held.
            if (string.IsNullOrEmpty(pet1.entityId))
            {
                pet1.entityId = "skill_fire_demo";
                pet2.entityId = "skill_water_demo";
                pet3.entityId = "skill_wind_demo";
                pet4.entityId = "skill_dark_demo";
            }

            // An unknown pet1 id returns before the current pets are touched, so the old set
            // stays.
            if (!XMLStaticData.entitys.ContainsKey(pet1.entityId))
                return;

            // Old pets are destroyed and the list cleared before the rebuild, so list positions
            // start again at 0.
            foreach (SimpleSpawnCardSkillController pet in pets)
            {
                pet.Destroy();
            }
            pets.Clear();
            Vector2[] offests;
            // Offsets come from the plane's control data, or else four fixed defaults.
            // maxOffestMagnitude is the largest of the first four lengths. For the defaults,
            // (75,-45) gives about 87.5 and (100,-100) about 141.4, so the result is 141.4.
            if (planeInfo != null)
            {
                offests = (planeInfo.controlInfo as PlaneControlData).GetOffests();
            }
            else
            {
                offests = new Vector2[] { new Vector2(75, -45), new Vector2(-75, -45), new Vector2(100, -100), new Vector2(-100, -100) };
            }
            float maxOffestMagnitude = Mathf.Max(new float[]{offests[0].magnitude, offests[1].magnitude, offests[2].magnitude, offests[3].magnitude});
            // top moves pets 300 units down during this plane's intro or the guide, outside
            // ENDLESS. StartDownDone adds the 300 back while the same condition still holds.
            // Sprite preview always forces 0.
            float top = 00;
            if (Game.instance.battleType != CONSTANT.BATTLE_TYPE.ENDLESS)
            {
                if ((Game.instance.plane == this && !Game.instance.startAnimationDone) ||
                    (Game.instance.friendPlane == this && !Game.instance.friendStartAnimationDone) ||
                    Game.instance.isGuide)
                {
                top = -300;
            }
            }
            if (Game.instance.m_isSpritePreviewState)
            {
                top = 0;
            }
			// pet1 is always added, and pets 2 to 4 only when their id is non-empty. Each keeps
			// its fixed petIndex. If pet2 is empty, pet3 sits at list position 1 while its
			// petIndex is 2.
			pets.Add(CreatePet(pet1, this, offests[0] + new Vector2(0, top), maxOffestMagnitude, 0));
            if (!string.IsNullOrEmpty(pet2.entityId))
            {
                pets.Add(CreatePet(pet2, this, offests[1] + new Vector2(0, top), maxOffestMagnitude, 1));
            }
            if (!string.IsNullOrEmpty(pet3.entityId))
            {
                pets.Add(CreatePet(pet3, this, offests[2] + new Vector2(0, top), maxOffestMagnitude, 2));
            }
            if (!string.IsNullOrEmpty(pet4.entityId))
            {
                pets.Add(CreatePet(pet4, this, offests[3] + new Vector2(0, top), maxOffestMagnitude, 3));
            }
        }

		/// <summary>
		/// Destroys any existing renders first, so a repeat call fully replaces them. Each prefab
		/// that fails to load falls back to a default visualizer id.
		/// </summary>
		public void ChangePrefabs(string name1, string name2)
		{
			if (plane != null)
			{
				GameObject.Destroy(plane.gameObject);
			}
			if (bird != null)
			{
				GameObject.Destroy(bird.gameObject);
			}
			GameObject prefab1 = GameAssetManager.Load(name1) as GameObject;
			if (prefab1 == null)
			{
				prefab1 = GameAssetManager.Load(Util.GetVid("define_carrier_mufeiji_01")) as GameObject;
			}
			GameObject prefab2 = GameAssetManager.Load(name2) as GameObject;
			if (prefab2 == null)
			{
				prefab2 = GameAssetManager.Load(Util.GetVid("define_hero_hongniao_01")) as GameObject;
			}
			plane = GameObjectControl.Instant(prefab1).AddComponent<EntityRender>();
			bird = GameObjectControl.Instant(prefab2).AddComponent<EntityRender>();
			plane.name = this.info.id + "(" + name1 + ")";
			bird.name = this.info.id + "(" + name2 + ")";
            plane.transform.SetParent(Game.instance.layerMain, false);
			bird.transform.SetParent(Game.instance.layerMain, false);

            // This is the class's own override, so the idle animation goes to bird, plane and
            // whatever pets exist at that moment.
            this.SetAnimation(0, default_idle, true);
			// From here on, base-class rendering, colour and shake act on the plane.
			render = plane;

            // The label is a sprite child under the plane. The local plane shows 2P when
            // doubleBatInfo.isClient is set and 1P otherwise, and the other plane shows the
            // opposite, so the two labels always differ.
            if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                mp = new GameObject("mp");
                SpriteRenderer sr = mp.AddComponent<SpriteRenderer>();
                if (Game.instance.doubleBatInfo != null)
                {
                    if (Game.instance.plane == this)
                    {
                        sr.sprite = Util.LoadSprite("UI/Atlas/zhandou", Game.instance.doubleBatInfo.isClient ? "2P" : "1P");
                    }
                    else
                    {
                        sr.sprite = Util.LoadSprite("UI/Atlas/zhandou", Game.instance.doubleBatInfo.isClient ? "1P" : "2P");
                    }
                }
                mp.transform.SetParent(plane.transform);
                mp.transform.localPosition = new Vector3(0, -1.2f, plane.transform.localPosition.z);
            }
		}

        #region startup
        public void StartUpDone()
        {
            // Second intro step. It removes the trailers and tweens both renders from y -12 to
            // -4.67 over 2. The plane's tween chooses the next step: StartDownDone normally, or
            // StartDone directly in the guide, which then creates no pets here.
            RemoveStartTrailers();
            DoTweenWrapper.Domove(bird.transform, null, new Vector3(bird.transform.localPosition.x, -4.67f, bird.transform.localPosition.z), 2);
            if (!Game.instance.isGuide)
            {
                DoTweenWrapper.Domove(plane.transform, StartDownDone, new Vector3(plane.transform.localPosition.x, -4.67f, plane.transform.localPosition.z), 2);
            }
            else
            {
                DoTweenWrapper.Domove(plane.transform, StartDone, new Vector3(plane.transform.localPosition.x, -4.67f, plane.transform.localPosition.z), 2);
            }
        }

        public void StartDownDone()
        {
            // SetPets builds pets with ChangePets' -300 intro shift. The intro condition below is
            // still true because StartDone, which marks the intro done, runs later. Adding 300
            // therefore brings each pet back to its plain offset.
            SetPets();
            if (Game.instance.battleType != CONSTANT.BATTLE_TYPE.ENDLESS &&
                ((Game.instance.plane == this && !Game.instance.startAnimationDone) ||
                 (Game.instance.friendPlane == this && !Game.instance.friendStartAnimationDone) ||
                 Game.instance.isGuide))
            {
                for (int i = 0; i < pets.Count; i++)
                {
                    pets[i].offest += new Vector2(0f, 300f);
                }
            }

            if (!Game.instance.isGuide)
            {
                StartDone();
            }
        }

        /// <summary>
        /// The local plane reads profile and any other plane reads friendProfile. Each must hold at
        /// least four pet entries.
        /// </summary>
        public void SetPets()
        {
            if (Game.instance.plane == this)
            {
                ChangePets(Game.instance.profile.pets[0], Game.instance.profile.pets[1], Game.instance.profile.pets[2], Game.instance.profile.pets[3]);
            }
            else
            {
                ChangePets(Game.instance.friendProfile.pets[0], Game.instance.friendProfile.pets[1], Game.instance.friendProfile.pets[2], Game.instance.friendProfile.pets[3]);
            }
        }

        /// <summary>
        /// 开始阶段结束
        /// </summary>
        public void StartDone()
        {
            // Each call adds another hint part, so StartDone is expected to run once per intro.
            CreatePlaneHint();

            // Marks the intro done for this plane. Any plane other than the local one sets
            // friendStartAnimationDone.
            if (Game.instance.plane == this)
            {
                Game.instance.startAnimationDone = true;
            }
            else
            {
                Game.instance.friendStartAnimationDone = true;
                
            }

            Game.instance.dashChapterSpeed = 1;

            // In a challenge both planes get a field and input is switched off. challengeStart
            // then makes UpdateMove drift the plane and drain its hp.
            if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.CHALLENGE)
            {
                //现在只有敌机有对决力场
                Game.instance.opponentPlane.CreateChallengeField();
                
                CreateChallengeField();
                
                Game.instance.input.enabled = false;
                Game.instance.challengeStart = true;
            }
            else
            {
                Game.instance.input.enabled = true;
                //自機が死んだ後の復活時の武器レベル修正
                if (Game.instance.friendPlane == this)
                {
                    // For the friend plane, a weapon destroyed earlier is rebuilt at level 0.
                    if (weapon.isDestory)
                    {
                        SetWeaponLevel(0);
                    }
                }

                // Stage types 2, 4 and 6 start with flag 1 off. Every other type turns it on.
                if (Game.instance.stageType == 4 ||
                    Game.instance.stageType == 2 ||
                    Game.instance.stageType == 6)
                {
                    SetWeaponEnabled(false);
                }
                else
                {
                    SetWeaponEnabled(true);
                }

                // The local plane always gets colliders. Any other plane gets them only outside
                // DOUBLE battles or when the partner is AI.
                if (Game.instance.plane == this)
                {
                    SetCollidersEnabled(true);
                    if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
                    {
                        Game.instance.AddReviveBuffs();
                    }
                }
                else
                {
                    if (Game.instance.battleType != CONSTANT.BATTLE_TYPE.DOUBLE || Game.instance.doubleBatInfo.isAI)
                    {
                        SetCollidersEnabled(true);
                    }
                    else
                    {
                        //不受伤害；
                        SetCollidersEnabled(false);
                    }
                }

                //没次玩家复活时 判断下是否要强制加dush.一局最多两个机体加关卡dash
                if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE && Game.instance.doubleUseDashCount < 2)
                {
                    // The counter rises even when dashTime is 0, so each of the first two calls
                    // uses up a slot whether or not a dash is added.
                    Game.instance.doubleUseDashCount++;
                    if(Game.instance.doubleBatInfo.dashTime > 0f)
                    {
                        AddDoubleStageDashBf();
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Sliding mean over up to five samples. A sample is added before dividing, so the count is
        /// never zero. Samples (10,0) and (20,0) give (15,0).
        /// </summary>
        private void CalculateAverageSpeed(Vector2 speed)
        {
            speeds.Add(speed);
            if (speeds.Count > 5)
            {
                speeds.RemoveAt(0);
            }
            Vector2 total = Vector2.zero;
            foreach (Vector2 s in speeds)
            {
                total += s;
            }
            averageSpeed = total / speeds.Count;
        }

        protected override void UpdateMove (float deltaTime)
    	{       
    		// 控制
            if (isDie && !isGhost) return;

            if (plane == null)
                return;

            if (Game.instance.challengeStart) //处于对决状态
            {
                // In a challenge the plane picks a random x between 30% and 70% of standardWidth
                // at its current y. It moves there at 50 units per second using Time.deltaTime,
                // not the deltaTime parameter, and picks again on arrival.
                if(position==nextMovePosition || nextMovePosition == Vector2.zero)                       
                {
                    nextMovePosition = new Vector2(Game.standardWidth * (Random.value * 0.4f + 0.3f), position.y);                
                }
                position = Vector2.MoveTowards(position, nextMovePosition, Time.deltaTime*50);
                
                // lastHurtTime is refreshed every frame. hp drains by max hp times elapsed time
                // times hpDesSpeed1 for the local plane or hpDesSpeed2 otherwise. A rate of 0.05
                // removes 5% of max hp per second.
                lastHurtTime = Time.time;

                if (Game.instance.plane == this)
                {
                    hp -= GetMaxHp() * Time.deltaTime * Game.instance.opponentInfo.hpDesSpeed1;
                }
                else
                {
                    hp -= GetMaxHp() * Time.deltaTime * Game.instance.opponentInfo.hpDesSpeed2;
                }
            }

            // The plane's hurt flash and shake appear on bird and pets because they are copied
            // each frame. Pets also take the player's lastHurtTime.
            if (bird != null)
            {
                bird.color = plane.color;
                bird.shakeDistance = plane.shakeDistance;
            }
            for (int i = 0; i < pets.Count; i++)
            {
                pets[i].lastHurtTime = lastHurtTime;
                EntityRender petRender = pets[i].render;
                if (petRender != null)
                {
                    petRender.color = plane.color;
                    petRender.shakeDistance = plane.shakeDistance;
                }
            }
            // 飞机左右动画
            CalculateAverageSpeed(position - oldPosition);
            float speedX = averageSpeed.x;
            // Mostly vertical motion counts as no sideways motion, so it causes no tilt. An
            // average of (3, 8) has 8 > 6, so speedX becomes 0.
            if (Mathf.Abs(averageSpeed.y) > Mathf.Abs(speedX) * 2)
            {
                speedX = 0;
            }
            float startMoveSpeed = startTurnSpeed * deltaTime;
            float endMoveSpeed = endTurnSpeed * deltaTime;
            // While "hit" plays, turnState is cleared and no turn animation is started.
            if (plane.GetAnimationName() == "hit")
            {
                turnState = 0;
            }
            else if (speedX < -startMoveSpeed)
            {
                // A turn-in starts only once per direction. turnState and the current animation
                // name both block re-triggering.
                if (turnState != 1 && plane.GetAnimationName() != "turn_L_a")
                {
                    SetAnimation(0, "turn_L_a");
                    turnState = 1;
                }
            }
            else if (speedX > startMoveSpeed)
            {
                if (turnState != 2 && plane.GetAnimationName() != "turn_R_a")
                {
                    SetAnimation(0, "turn_R_a");
                    turnState = 2;
                }
            }
            else if (Mathf.Abs(speedX) < endMoveSpeed && turnState != 0 && !plane.HasCurrent(0))
            {
                if (turnState == 1)
                {
                    SetAnimation(0, "turn_L_b");
                }
                else if (turnState == 2)
                {
                    SetAnimation(0, "turn_R_b");
                }
                AddAnimation(0, default_idle, true);
                turnState = 0;
            }

            //回数が少ない方が飛ばして当たり判定する。ShotGunだと間をすり抜ける
            if (collidee != null && Vector2.Distance(oldPosition, position) > 120)
            {
                List<ColliderRender> cs = collidee.CastPhysics(oldPosition, position - oldPosition, LayerMask.GetMask(new string[] { "monster", "monster_attack" }), true);
                foreach (ColliderRender c in cs)
                {
                    c.controller.OnControllerStay(this, c.index, collidee.index);
                }
                cs = collidee.CastPhysics(oldPosition, position - oldPosition, LayerMask.GetMask(new string[] { "drop_item" }), false);
                foreach (ColliderRender c in cs)
                {
                    c.controller.OnControllerStay(this, collider.index, c.index);
                }
            }
        }

        /// <summary>
        /// Fans the call out to bird, plane and each pet. loop is forwarded, tweenDur is not, and
        /// pets always get 0.
        /// </summary>
        public override void SetAnimation(int layer, string anim, bool loop = false, float tweenDur = 0)
        {
			bird.SetAnimation(layer, anim, loop);
			plane.SetAnimation(layer, anim, loop);
			for (int i = 0, _i = pets.Count; i < _i; i++)
			{
				pets[i].SetAnimation(layer, anim, loop, 0);
			}
        }

        /// <summary>
        /// Same fan-out as SetAnimation, but queued after the current track entry.
        /// </summary>
        public override void AddAnimation(int layer, string anim, bool loop = false, float tweenDur = 0)
        {
			bird.AddAnimation(layer, anim, loop, 0);
			plane.AddAnimation(layer, anim, loop, 0);
			for (int i = 0, _i = pets.Count; i < _i; i++)
			{
				pets[i].AddAnimation(layer, anim, loop, 0);
			}
        }

        /// <summary>
        /// The bird is a separate GameObject, so it is activated or deactivated here alongside the
        /// base behaviour.
        /// </summary>
        public override void SetVisible(bool v)
        {
            base.SetVisible(v);
            if (bird != null)
            {
                bird.gameObject.SetActive(v);
            }
        }

        /// <summary>
        /// The bird's render visibility follows the base call.
        /// </summary>
        public override void SetRenderVisible(bool v)
        {
            base.SetRenderVisible(v);
            if (bird != null)
            {
				bird.SetRenderVisible(v);
            }
        }

        public override void VaildPosition()
        {
            if (plane == null || plane.cacheTransform == null)
            {
                return;
            }
            // During this plane's intro, outside preview and ENDLESS, positions are left to the
            // intro tweens.
            if (!Game.instance.isPreview &&
                Game.instance.battleType != CONSTANT.BATTLE_TYPE.ENDLESS &&
                    ((Game.instance.plane == this && !Game.instance.startAnimationDone) ||
                    (Game.instance.friendPlane == this && !Game.instance.friendStartAnimationDone)))
            {
                return;
            }
            base.VaildPosition();

            Vector2 driverPosition;
            float tailRot;
            // The driver bone gives a seat offset in the plane's unscaled space. It is scaled by
            // gameScale and added to the plane's local position. Plane (1,2), bone (0.5,0.3) and
            // scale 2 give (2, 2.6). The z is 0.1 below the plane's.
            plane.GetBonePositionRotate("driver", out driverPosition, out tailRot);
            Vector3 pl = plane.cacheTransform.localPosition;
            if (isGhost && ghost != null)
            {
                // The ghost sits on the driver bone, the same place as the bird.
                ghost.cacheTransform.localPosition = new Vector3(pl.x + driverPosition.x * Game.instance.gameScale, pl.y + driverPosition.y * Game.instance.gameScale, pl.z - 0.1f);
                ghost.cacheTransform.localEulerAngles = plane.cacheTransform.localEulerAngles + new Vector3(0, 0, tailRot);
            }
            if (bird != null)
            {
                bird.cacheTransform.localScale = plane.cacheTransform.localScale;
                bird.cacheTransform.localPosition = new Vector3(pl.x + driverPosition.x * Game.instance.gameScale, pl.y + driverPosition.y * Game.instance.gameScale, pl.z - 0.1f);
                bird.cacheTransform.localEulerAngles = plane.cacheTransform.localEulerAngles + new Vector3(0, 0, tailRot);
            }
            if (collidee != null)
            {
                // The collider follows the seat: gameOffest + (finalPosition + driverPosition) *
                // gameScale.
                collidee.MovePostion(Game.instance.gameOffest + (finalPosition + driverPosition) * Game.instance.gameScale);
            }
        }

		public int GetCharacterBaseId()
		{
			// Always returns 0.
			return 0;
		}
		
        public override void DestoryModel()
        {
            // Destroys the weapon, bird, ghost, each pet and the AI helper. bird and ghost are
            // nulled so the null checks elsewhere skip them. The small gun is not touched here.
            base.DestoryModel();
            weapon.Destroy();

            if (bird != null)
            {
                GameObject.Destroy(bird.gameObject);
            }
            if (ghost != null)
            {
                GameObject.Destroy(ghost.gameObject);
            }

            bird = null;
            ghost = null;

            if (pets != null)
            {
                foreach (SimpleSpawnCardSkillController pet in pets)
                {
                    pet.Destroy();
                }
            }
            if (m_ai != null)
            {
                m_ai.DestorySelf();
            }
        }

        /// <summary>
        /// 元素攻击
        /// </summary>
        /// <param name="isEx">是否是超强化技能</param>
        /// <param name="index">type</param>
        public void ShowSkill(bool isEx = true, int index = -1)
        {
            // Index -1 picks a random pet using this.random, so at least one pet must exist.
            SimpleSpawnCardSkillController pet = index==-1?pets[random.Next(0, pets.Count)]:pets[index];
            pet.ShowSkill(isEx);
        }

        /// <summary>
        /// 必杀技
        /// </summary>
        public void ShowBomb()
        {
            if (isDie)
            {
                return;
            }
            // Needs a skillEntityId that exists in the static data. The skill entity spawns at
            // finalPosition as a child of the player.
            if (entityProfile == null || entityProfile.skillEntityId == null || !XMLStaticData.entitys.ContainsKey(entityProfile.skillEntityId))
            {
                return;
            }
            EntityData data = XMLStaticData.GetEntity(entityProfile.skillEntityId);
            EntityController controller = data.CreateController();
            controller.parent = this;
            controller.position = finalPosition;
            controller.Create();
        }

        public void ShowPets(bool toggle)
        {
            if (pets != null)
            {
                foreach (SimpleSpawnCardSkillController pet in pets)
                {
                    pet.SetVisible(toggle);
                    // Showing pets fades them in from clear to white over 0.2.
                    if (toggle)
                    {
                        pet.color = Color.clear;
                        pet.TweenColor(Color.white, 0.2f);
                    }
                }
            }
        }

        public void Win()
        {
            this.win = true;
            // Adds the "dash_buff_jifen" dash with the upward push.
            this.AddDashBuff(true, "dash_buff_jifen");
        }

        public void DelDashBuff()
        {
            if (dashBuff != null)
            {
                dashBuff.Die(true);
                // Resets the game's dash speeds along with killing the buff.
                Game.instance.dashSpeed = 0;
                Game.instance.dashChapterSpeed = 1;
            }
        }

        public void AddDashBuff(bool bAcceleration, string dashName = "dash_buff_jifen", bool notTime = false)
        {
            bool acc = true;
            // A new dash is refused only while the current one has m_isCatapFire set and
            // IsQucklyDead reports it is not about to end within one frame.
            if (dashBuff != null && dashBuff.m_isCatapFire && !dashBuff.IsQucklyDead(Time.deltaTime))
            {
                acc = false;
            }
            if (acc)
            {
                 dashBuff = XMLStaticData.GetEntity(dashName).CreateController() as DashBuffController;
                 dashBuff.parent = this;
                 // Unless notTime is set, the icon is hidden and dash_time_muit is set to 100.
                 if (!notTime)
                 {
                     dashBuff.showIcon = false;
                    dashBuff.dash_time_muit = 100;
                 }
                 dashBuff.Create();
                if (bAcceleration)
                {
                // Only with bAcceleration is an upward force of (0, 1000) applied.
                force_acceleration = new Vector2(0, 1000);
                }

            }
        }

        public override void Die (bool destroySelf = true)
        {
            // Repeat calls do nothing once dead.
            if (isDie)
                return;
            // When the AI-side local plane dies in DOUBLE, or the local plane dies in SINGLE, a
            // living friend plane dies too, without self-destroy.
            if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE && Game.instance.plane == this && Game.instance.doubleBatInfo.isAI && !Game.instance.friendPlane.isDie)
            {
                Game.instance.friendPlane.Die(false);//AI死亡时 带走玩家
            }
            else if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.SINGLE && Game.instance.plane == this && Game.instance.friendPlane != null && !Game.instance.friendPlane.isDie)
            {
                Game.instance.friendPlane.Die(false);
            }

            // In the guide the base death never runs, so isDie stays false for this plane.
            if (Game.instance.isGuide)
            {
                return;
            }
            base.Die(destroySelf);
            // After the base death the local plane grays the screen. Firing and attack flags stop,
            // and the body gets a downward force and a negative scale_speed.
            if (Game.instance.plane == this)
                GrayScreen.Create(1f);
            weapon.SetSpawnersEnabled(false);
            attackeeEnabled = attackerEnabled = false;
            force_acceleration = new Vector3(0, -400, 0);
            scale_collision = false;
            scale_speed = Vector2.one * -0.05f;
        }

        public override void OnControllerStay(EntityController controller, int index1, int index2)
        {
            base.OnControllerStay(controller, index1, index2);

            //为了防止对方被吸走而错误得到物品
            DropItemController dropItem = controller as DropItemController;
            // index2 == 2 is excluded, and only entities whose root is the local plane collect the
            // item.
            if (dropItem != null && index2 != 2 && this.GetRoot() == Game.instance.plane)
            {
                dropItem.GetAward(this, 20000f);
            }
        }

        /// <summary>
        /// 获取道具
        /// </summary>
        /// <param name="type"></param>
        /// <param name="amount"></param>
        public void DropItemAward(string type, int amount)
        {
            // Element and subweapon pickups act only while dashSpeed is 0. An amount of 2 shows
            // the ex version of the element skill.
            if (Game.instance.dashSpeed == 0)
            {
                if (type == "elemental_fire")
                {
                    ShowSkill(amount == 2, 0);
                }
                else if (type == "elemental_water")
                {
                    ShowSkill(amount == 2, 1);
                }
                else if (type == "elemental_wind")
                {
                    ShowSkill(amount == 2, 2);
                }
                else if (type == "elemental_dark")
                {
                    ShowSkill(amount == 2, 3);
                }
                else if (type == "subweapon")
                {
                    UseSmallGun();
                }
            }

            if (type == "gold")
            {
                if (Game.instance.plane == this)
                {
                    // amount is 1-based, so amount 1 reads GOLD_PRICE[0]. Only the local plane
                    // credits gold, multiplied by goldBonus.
                    int gold = DropItemData.GOLD_PRICE[amount - 1];
                    Game.instance.AddGold(gold * Game.instance.profile.goldBonus);
                    DoTrigger("get_gold", gold);
                }
            }
            else if (type == "score")
            {
                // Score is credited by any plane and scaled by both scoreRatio and scoreBonus.
                int score = DropItemData.SCORE_PRICE[amount - 1];
                Game.instance.AddScore(score * Game.instance.scoreRatio * Game.instance.profile.scoreBonus);
            }
            else if (type == "shield")
            {
                EntityController controller = XMLStaticData.GetEntity("shield_buff").CreateController();
                controller.parent = this;
                controller.Create();

                Game.instance.shieldCount++;
            }
            else if (type == "magnet")
            {
                EntityController controller = XMLStaticData.GetEntity("magnet_buff").CreateController();
                controller.parent = this;
                controller.Create();

                Game.instance.magnetCount++;
            }
            else if (type == "dash")
            {
                // The dash id is built from amount. notTime is true, so the icon and duration
                // multiplier are left as the buff defines them.
                AddDashBuff(false, "dash_buff_" + amount.ToString(), true);
                Game.instance.dashCount++;
            }
            else if (type == "power_up")
            {
                EntityController controller = XMLStaticData.GetEntity("power_buff").CreateController();
                controller.parent = this;
                controller.Create();

                Game.instance.powerupCount++;
            }
            else if (type == "fury_buff")
            {
                EntityController controller = XMLStaticData.GetEntity("fury_buff").CreateController();
                controller.parent = this;
                controller.Create();
            }
            else if (type == "heart")
            {
                // Negative hp is first clamped to 0, then amount percent of max is added and
                // capped at max. With max 1000, hp -50 and amount 30 the result is 300. A ghost
                // that reaches full hp sends a Revive command to the other side.
                hp = Mathf.Max(0, hp);
                hp += GetMaxHp() * (amount / 100f);
                hp = Mathf.Min(GetMaxHp(), hp);
                if (this.isGhost && hp >= GetMaxHp())
                {
                    Game.instance.network.SendToOther(NetWorkRender.Command.Revive, true, 5);
                }
                Game.instance.battleUI.SetHP(hp, GetMaxHp());

            }
            else if (type == "chest")
            {
                Game.instance.EatEndlessModeDropBox();
            }
            else if (type == "change_weapon")
            {
                // Picks a weapon id different from the current one, then rebuilds weaponList from
                // it.
                RanddomChangeWeapon();
                ChangeWeapon();
            }
        }

        public void CreateVipBuff()
        {
            EntityController controller = XMLStaticData.GetEntity("magnet_gold_buff_vip").CreateController();
            controller.parent = this;
            controller.Create();
        }

        private EntityController challengeFieldEntity;
        public void CreateChallengeField()
        {
            // The field is a child of the player at its position, turned 180 from its spinAngle.
            // lastHurtTime is now and hurtFlashTime is float.MaxValue.
            challengeFieldEntity = new EntityController(XMLStaticData.entitys["challenge_field"]);
            challengeFieldEntity.parent = this;
            challengeFieldEntity.alpha = 0.99f;
            challengeFieldEntity.lastHurtTime = Time.time;
            challengeFieldEntity.hurtFlashTime = float.MaxValue;
            challengeFieldEntity.position = challengeFieldEntity.oldPosition = position;
            challengeFieldEntity.spinAngle = spinAngle + 180;
            challengeFieldEntity.Create();
        }

        public void DeleteChallengeField()
        {
            if (challengeFieldEntity != null)
            {
                challengeFieldEntity.Die(true);
            }
        }
        public void AddMaxHealth(float v)
        {
            // Raises hpMuit on both the player's and the weapon's profiles, then ApplyProfileHp
            // recomputes hp from the new multiplier.
            entityProfile.hpMuit += v;
            weaponProfile.hpMuit += v;

            this.ApplyProfileHp();
        }

        public void AddDamage(float v)
        {
            // Only the multipliers change here; nothing is reapplied.
            entityProfile.attackMuit += v;
            weaponProfile.attackMuit += v;
        }


        #region 处理人工智能相关
        /// <summary>
        /// AI接口
        /// </summary>
        
        private PlayerControllAI m_ai;
        public void AddControllerAI(PlayerControllAIData data)
        {
            // The AI object is created once, under the current render. Later calls only replace
            // its data and restart it.
            if (m_ai == null)
            {
                GameObject renderAI =new GameObject();
                renderAI.name = "PLAN_AI";
                renderAI.transform.SetParent(render.transform);
                m_ai = PlayerControllAI.CreateController(renderAI);
            }
            m_ai.SetData(data);
            m_ai.StartRun(this);
        }

        public void RandomUseSkill()
        {
            if (pets != null && pets.Count> 0)
            {
                // Uses UnityEngine.Random, not this.random, and always the non-ex skill.
                int index = Random.Range(0, pets.Count);
                ShowSkill(false, index);
            }
        }
        #endregion
        #region 多人模式相关
        public Vector2 m_lastPostion = Vector2.zero;
        public void UpdateDoubleModeGas()
        {
            // Compares against the position from the previous call, so it must run once per frame
            // to reflect per-frame movement. Any move gives gas 1 and standing still gives 0.
            float offset = (position - m_lastPostion).magnitude;
            m_lastPostion = position;

            if (offset > 0)
            {
                plane.ChangeGasLevel(1);
            }
            else
            {
                plane.ChangeGasLevel(0);
            }
        }

        #endregion

        public bool m_isBossAppearCloseFireState = false;
        string m_furyEffectId;

        public void CreateWeaponList(string id)
        {
            // Recorded so RanddomChangeWeapon can avoid picking the same id. The three levels are
            // id, id + "_power_up" and id + "_fury".
            m_curWeaponId = id;
            Debug.Log("weaponInfo id : " + id);
            weaponList = new List<EntityData> { 
                    XMLStaticData.GetEntity(id), 
                    XMLStaticData.GetEntity(id + "_power_up"), 
                    XMLStaticData.GetEntity(id + "_fury") 
                };
        }

        public void SetFuryEffectId(string id)
        {
            // The effect is created hidden and destroyed at once. Only the id is kept for
            // PlayFuryEffect.
            m_furyEffectId = id;
            if (!string.IsNullOrEmpty(m_furyEffectId))
            {
                EntityController effect = XMLStaticData.GetEntity(m_furyEffectId).CreateController();
                effect.parent = this;
                effect.CreateRandom(null);
                effect.CreateObj(true);
                effect.SetVisible(false);
                effect.Destroy();
            }
        }
        public void StartPowerFury()
        {
            // Plays the fury effect first, then applies "fury_buff" through DropItemAward.
            StartShowUI(ProPowerFury);
        }
        private void StartShowUI(VoidDelegate finishBack)
        {
            ProFuryEffect(m_furyEffectId);
            if (finishBack != null)
            {
                finishBack();
            }
        }
        private void ProFuryEffect(string id)
        {
            Game.instance.PlayFuryEffect(this, id);
        }
        private void ProPowerFury()
        {
            DropItemAward("fury_buff", 1);
        }

        public void ProBossAnimationBeforPlayerWeapon()
        {
            if (isDie)
            {
                return;
            }
            // Sets the state that SetWeaponEnabled2 and the After call check. While dashing,
            // weapons keep firing; otherwise flag 4 goes off and fury, or else power, is paused.
            // Magnet and shields are paused in every case.
            m_isBossAppearCloseFireState = true;
            if (dashBuff != null)
            {
            }
            else if (furyBuff != null)
            {
                SetWeaponEnabled4(false);
                furyBuff.PauseBuff();
            }
            else if (powerBuff != null)
            {
                SetWeaponEnabled4(false);
                powerBuff.PauseBuff();
            }
            else
            {
                SetWeaponEnabled4(false);
            }
            if (magnetEntity != null)
            {
                MagnetBuffController bf = magnetEntity as MagnetBuffController;
                bf.PauseBuff();
            }
            if (shieldEntitys != null)
            {
                for (int i = 0; i < shieldEntitys.Length; i++)
                {
                    if (shieldEntitys[i] != null)
                    {
                        shieldEntitys[i].PauseBuff();
                    }
                }
            }
            if (shieldEntity != null)
            {
                ShieldBuffController bf = shieldEntity as ShieldBuffController;
                bf.PauseBuff();
            }
            Game.instance.battleUI.SwitchFury(false);
            Game.instance.battleUI.SwitchBomb(false);
        }
        public void ProBossAnimationAffterPlayerWeapon()
        {
            if (isDie)
            {
                return;
            }
            // Acts only if the Before call set the state. Flag 4 turns on in every branch. The
            // fury and bomb UI return only when not dashing.
            if (m_isBossAppearCloseFireState)
            {
                m_isBossAppearCloseFireState = false;
                if (dashBuff != null)
                {
                    SetWeaponEnabled4(true);
                }
                else if (furyBuff != null)
                {
                    SetWeaponEnabled4(true);
                    furyBuff.ResumeBuff();
                }
                else if (powerBuff != null)
                {
                    SetWeaponEnabled4(true);
                    powerBuff.ResumeBuff();
                }
                else
                {
                    SetWeaponEnabled4(true);
                }
                if (dashBuff == null)
                {
                    Game.instance.battleUI.SwitchFury(true);
                    Game.instance.battleUI.SwitchBomb(true);
                }
                if (magnetEntity != null)
                {
                    MagnetBuffController bf = magnetEntity as MagnetBuffController;
                    bf.ResumeBuff();
                }
                if (shieldEntitys != null)
                {
                    for (int i = 0; i < shieldEntitys.Length; i++)
                    {
                        if (shieldEntitys[i] != null)
                        {
                            shieldEntitys[i].ResumeBuff();
                        }
                    }
                }
                if (shieldEntity != null)
                {
                    ShieldBuffController bf = shieldEntity as ShieldBuffController;
                    bf.ResumeBuff();
                }
                return;
            }
        }

        public float GetDashEndTime()
        {
            // Returns -1 when no dash is active.
            float time = -1f;
            if (dashBuff != null)
            {
                time = dashBuff.GetEndTime();
            }
            return time;
        }
        public void SetDashEndTime(float time)
        {
            // A dash is created only if none exists, time is positive and this plane's intro is
            // done. The time is then applied to whatever dashBuff holds.
            if (dashBuff == null && time > 0f)
            {
                if ((Game.instance.plane == this && Game.instance.startAnimationDone) ||
                   (Game.instance.friendPlane == this && Game.instance.friendStartAnimationDone))
                {
                    AddDoubleStageDashBf();
                }
            }
            if (dashBuff != null)
            {
                dashBuff.SetEndTime(time);
            }
        }
        void AddDoubleStageDashBf()
        {
            DashBuffController dashBuff = XMLStaticData.GetEntity("dash_buff").CreateController() as DashBuffController;
            dashBuff.parent = this;
            dashBuff.m_isCatapFire = true;
            // Scales the buff's life_time to the match's dashTime. dashTime 6 with life_time 3
            // gives a multiplier of 2.
            dashBuff.dash_time_muit = Game.instance.doubleBatInfo.dashTime / (dashBuff.info.controlInfo as DashBuffControlData).life_time;
            dashBuff.Create();
        }

        public void CreateSmallGun(EntityProfile pet1)
        {
            Vector2[] offests;
            if (planeInfo != null)
            {
                offests = (planeInfo.controlInfo as PlaneControlData).GetOffests();
            }
            else
            {
                offests = new Vector2[] { new Vector2(75, -45), new Vector2(-75, -45), new Vector2(100, -100), new Vector2(-100, -100) };
            }
            // The offsets are used only for maxOffestMagnitude. The gun itself sits at zero offset
            // with petIndex -1 and isNotMode true.
            float maxOffestMagnitude = Mathf.Max(new float[] { offests[0].magnitude, offests[1].magnitude, offests[2].magnitude, offests[3].magnitude });
            smallGun = CreatePet(pet1, this, Vector2.zero, maxOffestMagnitude, -1, true);
        }
        public void UseSmallGun()
        {
            // Requires CreateSmallGun to have run first.
            smallGun.ShowSkill(false);
        }

        /// <summary>
        /// The pool RanddomChangeWeapon draws from.
        /// </summary>
        static string[] s_weaponArray = new string[] 
            { 
                "basic_weapon_laser_non_pierce_lv5", 
                "basic_weapon_laser_whip_lv5",
                "basic_weapon_laser_pierce_00_lv5", 
                "basic_weapon_laser_pierce_01_lv5", 
                "basic_weapon_scatter_lv5_style_01", 
                "basic_weapon_scatter_lv5_style_02",
                "basic_weapon_linear_lv5", 
                "basic_weapon_frozen_spikes_lv5" 
            };

        string m_curWeaponId;
        public bool m_isChangeWeaponState = false;
        public void RanddomChangeWeapon()
        {
            m_isChangeWeaponState = true;
            int index = Random.Range(0, s_weaponArray.Length);
            // On a repeat it takes the next index and wraps. With the current id last (index 7), 8
            // equals Length and becomes 0. The ids are distinct, so the pick always differs from a
            // current id that is in the pool.
            if (m_curWeaponId == s_weaponArray[index])
            {
                index++;
                if (index == s_weaponArray.Length)
                {
                    index = 0;
                }
            }
            m_curWeaponId = s_weaponArray[index];
        }

        public void ChangeWeapon()
        {
            // All three levels point at the "_fury" variant, so any level 0 to 2 gives the same
            // weapon. The weapon is rebuilt only while firing is enabled; otherwise the old one
            // stays until the next SetWeaponLevel.
            Game.instance.profile.weapon.entityId = m_curWeaponId;
            weaponList = null;
            weaponList = new List<EntityData> { 
                    XMLStaticData.GetEntity(m_curWeaponId + "_fury"), 
                    XMLStaticData.GetEntity(m_curWeaponId + "_fury"), 
                    XMLStaticData.GetEntity(m_curWeaponId + "_fury") 
                };
            if (weaponEnabled)
            {
                SetWeaponLevel(0);
            }
            Game.instance.battleUI.SwitchFury(false);
        }

    }
}
