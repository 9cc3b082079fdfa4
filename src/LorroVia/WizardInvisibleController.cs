/*
 * Periodically casts invisibility on nearby enemies. After its module finishes and
 * magic_start_time passes, it searches from a bone's position every magic_cool_time seconds. Each
 * enemy found gets an optional attached effect and a SetMagic call. Once life_time is exceeded, it
 * accelerates away; base movement runs after these steps.
 */
using UnityEngine;

namespace LorroVia {
    public class WizardInvisibleController : EntityController {

        public float lastSearchTime;

        public WizardInvisibleController(EntityData entityData) : base (entityData)
        {
        }

        protected override void Initialize()
        {
            WizardInvisibleControlData data = profile.controlInfo as WizardInvisibleControlData;
            boundary_check_start_delay = data.boundary_check_start_delay;
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            lastSearchTime = 0f;
        }
            
        protected override void UpdateMove(float deltaTime)
        {
            if (!IsModuleFinish())
            {
                return;
            }
            WizardInvisibleControlData data = profile.controlInfo as WizardInvisibleControlData;

            // Life time is shifted by magic_start_time, and lastSearchTime is kept in this shifted
            // time. Because lastSearchTime starts at 0, the first cast comes once life exceeds
            // magic_start_time plus magic_cool_time, for example 1 + 2 = 3 seconds.
            float lifeTime = GetLifeTime() - data.magic_start_time;

            if (lifeTime < 0f)
            {
                return;
            }

            if (lifeTime > lastSearchTime + data.magic_cool_time)
            {
                // These locals shadow the entity's own position and angle. The search uses the
                // bone's position, while the effect's aim below uses this.position.
                Vector2 position;
                float angle;
                Vector2 scale;
                GetBonePositionRotate(data.search_bone, out position, out angle, out scale, true);
                int counter = 0;
                EntityController entity = null;
                // Because this is a do-while, at least one search runs. It repeats up to
                // max_limit_once times and stops at the first search that finds nothing.
                do
                {
                    entity = FindEnemy(position, data.search_init_angle, data.search_angle, 0, 0f, data.search_max_distance, null, data.target_species, true, true);
                    if (entity != null)
                    {
                        if (!string.IsNullOrEmpty(data.effect_entity_id))
                        {
                            EntityController effectController = XMLStaticData.GetEntity(data.effect_entity_id).CreateController();
                            effectController.position = entity.finalPosition;
                            effectController.parent = this;
                            // Reads the found entity to aim the effect.
                            effectController.angle = GetVectorAngle(entity.position - this.position);
                            effectController.Create();
                            effectController.AttachTo(entity, false, null);
                        }
                        entity.SetMagic("invisible", data.change_multiplyer, data.remain_time, data.change_time, data.collide_when_invisible, data.appear_when_collide, data.pause_on_change);
                    }
                    counter ++;
                } while (counter < data.max_limit_once && entity != null);
                lastSearchTime = lifeTime;
            }

            // The escape test compares unshifted life time with life_time and sets the
            // acceleration again on every later call.
            if (data.life_time > 0 && GetLifeTime() > data.life_time)
            {
                force_acceleration = GetAngleVector(data.escape_angle, data.escape_acceleration);
            }

            base.UpdateMove(deltaTime);

        }
    }
}
