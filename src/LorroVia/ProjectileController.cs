/*
 * Drives a projectile's motion from ProjectileControlData. Initialize rolls a random speed, spin
 * and lifetime around their configured values, and applies acceleration and a directional force at
 * once when their delays are zero. UpdateMove clamps and integrates spin and switches on the
 * delayed acceleration and force once lifetime reaches their delays. It then calls FindEnemy,
 * which keeps the target while it is alive and inside the search cone, otherwise searches again,
 * and turns the heading. Attack and hurt callbacks slow the projectile down. AfterUpdate removes
 * it when it must disappear without a target.
 */
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Projectile controller.
    /// </summary>
    public class ProjectileController : EntityController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.ProjectileController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public ProjectileController(EntityData entityData) : base(entityData)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            ProjectileControlData controlInfo = this.profile.controlInfo as ProjectileControlData;
            this.rotation_type = controlInfo.rotation_type;
            this.min_speed = controlInfo.min_speed;
            this.max_speed = controlInfo.max_speed;
            // The random factor is uniform in [-1, 1). For example, init_speed 10 with
            // init_speed_var 2 gives a speed in [8, 12).
            this.speed = controlInfo.init_speed + (-1f + (float)this.random.NextDouble() * 2f) * controlInfo.init_speed_var;
            this.acceleration = 0f;
            this.force_acceleration = Vector3.zero;
            this.spin_speed = 0f;
            this.targetEntity = null;

            this.spin_speed = controlInfo.spin_speed;
            if (controlInfo.spin_speed_var != 0f)
            {
                this.spin_speed += (-1f + (float)this.random.NextDouble() * 2f) * controlInfo.spin_speed_var;
            }
            this.boundary_check_disable = controlInfo.boundary_check_disable;
            this.boundary_check_start_delay = controlInfo.boundary_check_start_delay;
            this.lifeTimeLimit = controlInfo.life_time;
            if (controlInfo.life_time_var != 0f)
            {
                this.lifeTimeLimit += (-1f + (float)this.random.NextDouble() * 2f) * controlInfo.life_time_var;
            }

            // A zero delay applies the acceleration here, and a positive delay leaves it to
            // UpdateMove.
            if(controlInfo.acceleration_delay == 0f)
            {
                this.acceleration = controlInfo.acceleration;
            }

            if (controlInfo.force_start_delay == 0f)
            {
                // With abs_force_angle, force_angle is measured from 0 instead of from the current
                // heading.
                float angle = controlInfo.abs_force_angle ? 0f : this.angle;
                this.force_acceleration = EntityController.GetAngleVector(angle + controlInfo.force_angle, controlInfo.force_acceleration);
            }

            if(controlInfo.rotate_to_search_target_when_init)
            {
                // Passing true snaps the heading to the target instead of turning toward it.
                FindEnemy(true);
            }
        }

        protected override void UpdateMove(float deltaTime)
        {
            ProjectileControlData controlInfo = this.profile.controlInfo as ProjectileControlData;

            // Keeps the spin's size at least min_spin_speed and, when max_spin_speed is above 0,
            // at most max_spin_speed, with the sign kept. With min 30 and max 90, 120 becomes 90
            // and -10 becomes -30. A spin of exactly 0 takes the negative branch and becomes
            // -min_spin_speed.
            this.spin_speed += controlInfo.spin_acceleration * deltaTime;
            if (this.spin_speed > 0f)
            {
                this.spin_speed = Mathf.Max(this.spin_speed, controlInfo.min_spin_speed);
                if (controlInfo.max_spin_speed > 0f)
                {
                    this.spin_speed = Mathf.Min(this.spin_speed, controlInfo.max_spin_speed);
                }
            }
            else
            {
                this.spin_speed = Mathf.Min(this.spin_speed, -controlInfo.min_spin_speed);
                if (controlInfo.max_spin_speed > 0f)
                {
                    this.spin_speed = Mathf.Max(this.spin_speed, -controlInfo.max_spin_speed);
                }
            }
            this.spinAngle += this.spin_speed * deltaTime;

            float lifeTime = this.GetLifeTime();

            // This is checked on every frame after the delay, so the acceleration is reapplied
            // each frame.
            if(controlInfo.acceleration_delay > 0f && lifeTime >= controlInfo.acceleration_delay)
            {
                this.acceleration = controlInfo.acceleration;
            }

            // The force is recomputed every frame from the current heading, so it follows turns
            // unless abs_force_angle is set.
            if (controlInfo.force_start_delay > 0f && lifeTime >= controlInfo.force_start_delay)
            {
                float angle = controlInfo.abs_force_angle ? 0f : this.angle;
                this.force_acceleration = EntityController.GetAngleVector(angle + controlInfo.force_angle, controlInfo.force_acceleration);
            }

            FindEnemy();
        }

        private void FindEnemy(bool inited = false)
        {
            ProjectileControlData controlInfo = this.profile.controlInfo as ProjectileControlData;

            // A search_angle of 0 or less turns homing off completely.
            if (controlInfo.search_angle > 0f)
            {
                if (this.targetEntity != null)
                {
                    // The target is dropped once it dies or leaves the search cone.
                    if (this.targetEntity.isDie || !this.IsInSearchAngle(this.targetEntity, controlInfo.search_angle))
                    {
                        this.targetEntity = null;
                    }
                }
                if (this.targetEntity == null)
                {
                    this.targetEntity = FindEnemy(controlInfo.search_angle, controlInfo.max_grade_to_compare, controlInfo.search_min_distance, controlInfo.search_max_distance, null);
                }

                // Steers when there is a target within search_life_time (-1 means no limit).
                // no_target_rotation_to_top forces steering even with no target, and then the base
                // angle is 0 plus the offset.
                if( (this.targetEntity != null && (controlInfo.search_life_time == -1f || this.GetLifeTime() <= controlInfo.search_life_time)) || controlInfo.no_target_rotation_to_top)
                {
                    float searchResultAngle = this.targetEntity != null ? EntityController.GetVectorAngle((Vector2)this.targetEntity.finalPosition - this.position) : 0f;
                    searchResultAngle += controlInfo.search_angle_offset;

                    if(controlInfo.search_angle_offset_var > 0)
                    {
                        // The jitter is uniform within plus or minus the var and is rolled again
                        // on every call.
                        searchResultAngle += controlInfo.search_angle_offset_var * ((float)random.NextDouble() * 2f - 1f);
                    }

                    if (inited)
                    {
                        this.angle = searchResultAngle;
                    }
                    else
                    {
                        // Uses Time.deltaTime instead of the update's deltaTime. With turn_speed
                        // 180 at 1/60 s, the heading turns at most 3 degrees per frame.
                        this.angle = Mathf.MoveTowardsAngle(this.angle, searchResultAngle, Time.deltaTime * controlInfo.turn_speed);
                    }
                }   
            }
        }

        protected override void AfterAttack()
        {
            ProjectileControlData controlInfo = this.profile.controlInfo as ProjectileControlData;

            if (controlInfo.slow_down_on_attack > 0f)
            {
                // Each hit lowers speed by slow_down_on_attack, but not below slow_down_limit.
                // With speed 10, slow 4 and limit 3, the speed goes 6, then 3, then stays at 3.
                this.speed = Mathf.Max(controlInfo.slow_down_limit, this.speed - controlInfo.slow_down_on_attack);
            }
            if (controlInfo.slow_down_spin_on_attack > 0f)
            {
                // The spin floor is 0, so a negative spin becomes 0 after a hit.
                this.spin_speed = Mathf.Max(0f, this.spin_speed - controlInfo.slow_down_spin_on_attack);
            }
        }

        protected override void AfterHurt()
        {
            ProjectileControlData controlInfo = this.profile.controlInfo as ProjectileControlData;

            if (controlInfo.slow_down_on_damaged > 0f)
            {
                this.speed = Mathf.Max(controlInfo.slow_down_limit, this.speed - controlInfo.slow_down_on_damaged);
            }
        }

        protected override void AfterUpdate()
        {
            ProjectileControlData controlInfo = this.profile.controlInfo as ProjectileControlData;

            // Checked after each update, so a projectile with this flag is removed on the first
            // frame it has no target.
            if(controlInfo.disappear_when_no_target && this.targetEntity == null)
            {
                Destroy();
            }
        }
    }
}
