/*
 * Controls a companion that trails a follow entity at a rotated offset and fires skills through
 * its spawners. When the entity data names no visual, CreateModel builds one of two preset visuals
 * chosen at random, and m_isNotMode skips model creation entirely. Initialize places the companion
 * at its offset, makes it unattackable and turns on the attack spawners listed in
 * attack_spawner_indices. SetWeaponEnabled switches these spawners later. Each UpdateMove eases
 * the companion toward its follow point. ShowSkill plays the attack animation and creates
 * temporary copies of the normal or ex spawners that share one random generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Simple spawn_card skill controller.
    /// </summary>
    public class SimpleSpawnCardSkillController : EntityController
    {
        /// <summary>
        /// Passed to battleUI.PetCharge, and a negative value skips that call.
        /// </summary>
        public int petIndex;

        /// <summary>
        /// The offest.
        /// </summary>
        public UnityEngine.Vector2 offest;

        /// <summary>
        /// The offest magnitude.
        /// </summary>
        public float maxOffestMagnitude;

        /// <summary>
        /// Initialize reads this entity's position, so it must be set before Initialize runs.
        /// </summary>
        public EntityController followEntity;

        /// <summary>
        /// When true, CreateModel returns before both the preset visual and base.CreateModel, so
        /// the companion has no model.
        /// </summary>
        public bool m_isNotMode = false;

        /// <summary>
        /// ResetDefaultValue sets this back to true, and SetWeaponEnabled records its toggle here.
        /// </summary>
        public bool enableSkill = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.SimpleSpawnCardSkillController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public SimpleSpawnCardSkillController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            this.enableSkill = true;
        }


        protected override void CreateModel()
        {
            if (m_isNotMode)
                return;

            if(this.info.visualizer_id == null)
            {
                string[] viss = new string[2] { Util.GetVid("define_pet_lvlong_01"), Util.GetVid("define_pet_ufo_01") };
                // With int arguments, Range(0, 2) never returns 2, so the two visuals are equally
                // likely.
                UnityEngine.Object obj = GameAssetManager.Load(viss[UnityEngine.Random.Range(0, 2)]);
                Transform root = GameObjectControl.Instant(obj).transform;
                root.name = info.id + "(" + obj.name + ")";
                root.SetParent(Game.instance.layerMain, false);
                // The render exists before base.CreateModel runs.
                this.render = root.gameObject.AddComponent<EntityRender>();
            }

            base.CreateModel();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            this.rotation_type = "to_top";
            this.hurtFlashTime = this.invincibleTime = 1f;
            this.hurtColor1 = new Color(2f, 2f, 2f, 1f);
            this.boundary_check_disable = true;

            this.disappear_with_parent = true;

            if(this.parent is PlayerController)
            {
                PlayerController player = this.parent as PlayerController;
                this.alpha = player.alpha;
            }

            // The offset is rotated by the parent's angle around Z. An offset of (50, 0) with
            // parent angle 90 places the companion 50 units along +y from the follow entity.
            Vector2 realOffset = Quaternion.Euler(new UnityEngine.Vector3(0f, 0f, this.parent.angle)) * this.offest;
            this.position = this.followEntity.position + realOffset;

            this.attackeeEnabled = false;
            
            this.EnableAttackSpawns();
        }

        private void EnableAttackSpawns()
        {
            SimpleSpawnCardSkillControlData controlInfo = this.info.controlInfo as SimpleSpawnCardSkillControlData;

            // Each index must be a valid position in this.spawners.
            List<int> attackIndices = new List<int>(Util.IntSplit(controlInfo.attack_spawner_indices));
            foreach (int attackIndex in attackIndices)
            {
                this.spawners[attackIndex].SetEnabled(true);
            }
        }
        protected override void UpdateMove(float deltaTime)
        {
            // Outside ENDLESS battles, the companion holds still until the start animation of the
            // plane it follows has finished.
            if(Game.instance.battleType != CONSTANT.BATTLE_TYPE.ENDLESS)
            {
                if ((this.followEntity == (EntityController)Game.instance.plane && !Game.instance.startAnimationDone) || (this.followEntity == (EntityController)Game.instance.friendPlane && !Game.instance.friendStartAnimationDone))
                {
                    return;
                }
            }

            this.scale = this.parent.scale;
            this.spinAngle = this.parent.spinAngle;

            // Blends the current direction from the follow entity, kept at the offset's length,
            // toward the parent-rotated offset. The weight is 1 - |offset| / maxOffestMagnitude *
            // 0.5, so |offset| 40 with max 80 moves 0.75 of the way to the rotated offset. Longer
            // offsets lag more.
            Vector2 realOffset = UnityEngine.Vector2.Lerp((this.position - this.followEntity.position).normalized * this.offest.magnitude, Quaternion.Euler(new UnityEngine.Vector3(0f, 0f, this.parent.angle)) * this.offest, 1f - this.offest.magnitude / this.maxOffestMagnitude * 0.5f);
            Vector2 followPosition = this.followEntity.position + realOffset * this.scale.x;
            // Moves 20% of the remaining gap each frame, whatever deltaTime is.
            this.position = UnityEngine.Vector2.Lerp(this.position, followPosition, 0.2f);

            Vector2 force_acceleration = followPosition - this.position;
            // The force points at the follow point with a size of half the squared distance,
            // capped at 25000. At 10 units away the force is 50.
            this.force_acceleration = Mathf.Min(force_acceleration.sqrMagnitude, 50000f) * force_acceleration.normalized / 2f;

            // Speed is damped by 10% each frame.
            this.speed *= 0.9f;
        }

        public void SetWeaponEnabled(bool toggle)
        {
            this.enableSkill = toggle;
            if (toggle)
            {
                this.EnableAttackSpawns();
            }
            else
            {
                // Disabling switches off all spawners, but enabling switches on only the attack
                // list again.
                this.SetSpawnersEnabled(false);
            }
        }
        public void ShowSkill(bool isEx)
        {
            if(entityProfile != null)
            {
                entityProfile.DropInc();
            }

            if(Game.instance.battleUI != null && petIndex >= 0)
            {
                Game.instance.battleUI.PetCharge(petIndex);
            }

            skillCount++;
            SimpleSpawnCardSkillControlData controlInfo = this.info.controlInfo as SimpleSpawnCardSkillControlData;

            if (this.render != null)
            {
                this.render.SetAnimation(0, "attack", false);
                // The attack plays once on track 0, and default_idle is queued after it to loop.
                this.render.AddAnimation(0, default_idle, true, 0f);
            }

            List<int> indices = null;
            if (isEx)
            {
                indices = new List<int>(Util.IntSplit(controlInfo.ex_spawner_indices));
            }
            else
            {
                indices = new List<int>(Util.IntSplit(controlInfo.normal_spawner_indices));
            }

            // One generator seeded from this entity's random is shared by every spawner of this
            // skill. Each ShowSkill therefore draws from this.random only once.
            System.Random rand = new System.Random(random.Next());
            foreach (int index in indices)
            {
                SpawnerController spawner = CreateTempSpawner(this.spawners[index]);
                // CreateTempSpawner can return null, and such an index is skipped.
                if (spawner != null)
                {
                    spawner.random = rand;
                    spawner.isEx = isEx;
                }
            }
        }
    }
}
