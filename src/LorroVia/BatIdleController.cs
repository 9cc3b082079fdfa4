/*
 * Idle phase of a bat enemy. It plays a looping normal sequence, may turn invincible for a while
 * when hurt, and after an idle duration replaces itself with a dive entity. Hurt checks are
 * throttled to one every 0.1 s. Each check that passes rolls against invincible_start_damage_rate,
 * and a success sets ceasefire, switches to the invincible sequence and can spawn a switch effect.
 * AfterUpdate brings back the normal sequence once invincible_duration has passed since that
 * switch.
 */
using UnityEngine;

namespace LorroVia
{
    public class BatIdleController : EntityController
    {
        private float invincibleTime = 0;
        private float lastTestTime = 0;

        public BatIdleController(EntityData entityData) : base(entityData)
        {

        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            invincibleTime = 0;
            lastTestTime = 0;
        }

        protected override void Initialize()
        {
            BatIdleControlData data = (this.profile.controlInfo as BatIdleControlData);
            ChangeChild(data.normal_sequence);
        }

        /// <summary>
        /// Stores the template as default_idle and plays it looping on animation track 0.
        /// </summary>
        public void ChangeChild(string template_id)
        {
            default_idle = template_id;
            SetAnimation(0, default_idle, true);
        }

        protected override void AfterUpdate()
        {
            base.AfterUpdate();

            BatIdleControlData data = (this.profile.controlInfo as BatIdleControlData);
            // Invincibility is timed from invincibleTime, so each new switch restarts the full
            // invincible_duration.
            if (ceasefire && Time.time - invincibleTime > data.invincible_duration)
            {
                ChangeChild(data.normal_sequence);
                ceasefire = false;
            }

        }

        protected override void UpdateMove(float deltaTime)
        {
            BatIdleControlData data = (this.profile.controlInfo as BatIdleControlData);
            // Once the lifetime exceeds idle_duration, it spawns the dive entity at this position,
            // facing 180 degrees, with this bat as parent and sharing its random source, then
            // destroys this idle bat.
            if (GetLifeTime() > data.idle_duration)
            {
                EntityData entityData = XMLStaticData.GetEntity(data.dive_template_id);
                EntityController entity = entityData.CreateController();
                entity.SetPosition(position);
                entity.angle = 180;
                entity.random = random;
                entity.parent = this;
                entity.Create();
                this.Destroy();
            }
        }

        protected override void AfterHurt()
        {
            base.AfterHurt();
            BatIdleControlData data = (this.profile.controlInfo as BatIdleControlData);
            // ceasefire serves as the invincible flag here; while it is set, no new roll is made.
            if (ceasefire == false && Time.time > lastTestTime + 0.1f)
            {
                lastTestTime = Time.time;
                if (random.NextDouble() < data.invincible_start_damage_rate)
                {
                    ceasefire = true;
                    ChangeChild(data.invincible_sequence);
                    invincibleTime = Time.time;
                    if (!string.IsNullOrEmpty(data.switch_fx_template_id))
                    {
                        EntityData entityData = XMLStaticData.GetEntity(data.switch_fx_template_id);
                        EntityController entity = entityData.CreateController();
                        entity.position = position;
                        entity.angle = angle;
                        entity.random = random;
                        entity.parent = this;
                        entity.Create();
                    }
                }
            }
        }
    }
}
