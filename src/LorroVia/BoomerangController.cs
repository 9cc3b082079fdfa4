/*
 * Launches a projectile upward at init_speed with an equal constant downward acceleration, so it
 * rises, turns and falls back. Each time it falls to within catch_distance of its root entity, its
 * upward speed is restored. This happens up to catch_times times, and -1 means unlimited. It spins
 * after delay_time, dies once below y -100, and can briefly freeze itself after each attack.
 */
using UnityEngine;

namespace LorroVia
{ 
    public class BoomerangController : EntityController
    {
        public EntityController target;
        public int catch_times;

        public BoomerangController(EntityData entityData) : base(entityData)
        {
            
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            target = null;
        }

        protected override void Initialize()
        {
            base.Initialize();
            BoomerangControlData data = (profile.controlInfo as BoomerangControlData);
            SetSpeedY(data.init_speed);
            force_acceleration.y = -data.init_speed;
            catch_times = data.catch_times;
            // With boundary checks off, the y -100 test in AfterUpdate is what ends a boomerang
            // that is not caught.
            boundary_check_disable = true;
        }

        protected override void UpdateMove(float deltaTime)
        {
            if (isDestory) return;
            BoomerangControlData data = (profile.controlInfo as BoomerangControlData);
            if (GetLifeTime() > data.delay_time)
            {
                spinAngle += deltaTime * data.turn_speed * GetSpeedMuit();
            }
            // With catch_times 0 no catch happens, so the projectile keeps falling until the y
            // -100 limit kills it.
            if (catch_times == -1 || catch_times > 0)
            {
                // Catches count only while falling, so the launch itself, near the root, is not
                // taken as a catch.
                if (speedVector.y < 0)
                {
                    if ((GetRoot().position - position).magnitude < data.catch_distance)
                    {
                        SetSpeedY(data.init_speed);
                        if (catch_times > 0)
                        {
                            catch_times--;
                        }
                    }
                }
            }
        }

        protected override void AfterUpdate()
        {
            if (position.y < -100)
            {
                Die(true);
            }
        }

        protected override void AfterAttack()
        {
            BoomerangControlData data = (profile.controlInfo as BoomerangControlData);
            if (data.freeze_time_on_attack > 0)
            {
                AddFreeze(data.freeze_time_on_attack, 0.5f);
            }
            base.AfterAttack();
        }
    }

}
