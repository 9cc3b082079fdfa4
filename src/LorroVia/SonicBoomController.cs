/*
 * Flies a homing projectile. Whenever it attacks and has a target, it spawns a separate entity
 * from sonic_boom_template_id at the target's position. Initialize sets speed, acceleration and
 * lifetime from SonicBoomControlData and may aim at a target right away. Every UpdateMove runs the
 * search again and points the heading straight at the target, with no turn rate.
 */
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Sonic boom controller.
    /// </summary>
    public class SonicBoomController : EntityController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.SonicBoomController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public SonicBoomController(EntityData entityData) : base(entityData)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            SonicBoomControlData controlInfo = this.profile.controlInfo as SonicBoomControlData;
            this.max_speed = controlInfo.max_speed;
            this.speed = controlInfo.init_speed;
            this.acceleration = controlInfo.acceleration;
            this.targetEntity = null;

            this.boundary_check_disable = true;
            this.lifeTimeLimit = controlInfo.life_time;

            if(controlInfo.rotate_to_search_target_when_init)
            {
                FindEnemy(true);
            }
        }

        protected override void AfterAttack()
        {
            SonicBoomControlData controlInfo = this.profile.controlInfo as SonicBoomControlData;
            // No boom is created when the template id is null or there is no target.
            if (controlInfo.sonic_boom_template_id != null && this.targetEntity != null)
            {
                EntityController child = XMLStaticData.GetEntity(controlInfo.sonic_boom_template_id).CreateController();
                // The boom is placed at the target instead of the projectile, and no parent is set
                // for it here.
                child.position = this.targetEntity.finalPosition;
                child.Create();
            }
        }

        protected override void UpdateMove(float deltaTime)
        {
            SonicBoomControlData controlInfo = this.profile.controlInfo as SonicBoomControlData;
            FindEnemy();
        }
        private void FindEnemy(bool inited = false)
        {
            SonicBoomControlData controlInfo = this.profile.controlInfo as SonicBoomControlData;
            if (controlInfo.search_angle > 0f)
            {
                if (this.targetEntity != null)
                {
                    if (this.targetEntity.isDie || !this.IsInSearchAngle(this.targetEntity, controlInfo.search_angle))
                    {
                        this.targetEntity = null;
                    }
                }

                if (this.targetEntity == null)
                {
                    // Uses fixed search arguments: grade 0, minimum distance 0, maximum -1 and no
                    // exclusion list.
                    this.targetEntity = FindEnemy(controlInfo.search_angle, 0, 0f, -1f, null);
                }

                if (this.targetEntity != null)
                {
                    // The heading snaps straight toward the target's position each frame.
                    this.angle = targetEntity != null ? EntityController.GetVectorAngle((Vector2)this.targetEntity.position - this.position) : 0f;
                }
            }
        }
    }
}
