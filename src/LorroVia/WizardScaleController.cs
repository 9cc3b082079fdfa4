/*
 * Periodically casts a scale change on nearby enemies. Once its module finishes and
 * magic_start_time passes, it searches from a bone's position every magic_cool_time seconds. For
 * each enemy found it attaches optional effects, calls SetMagic with "scale" and plays the cast
 * animation. After life_time it accelerates away, and base movement runs on every call that gets
 * past the early returns.
 */
using UnityEngine;

namespace LorroVia {
    public class WizardScaleController : EntityController {

        public float lastSearchTime;

        public WizardScaleController(EntityData entityData) : base (entityData)
        {
        }

        protected override void Initialize()
        {
            WizardScaleControlData data = profile.controlInfo as WizardScaleControlData;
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
            WizardScaleControlData data = profile.controlInfo as WizardScaleControlData;

            // lastSearchTime is kept in this shifted time, so the first cast needs life above
            // magic_start_time plus magic_cool_time, for example 0.5 + 3 = 3.5 seconds.
            float lifeTime = GetLifeTime() - data.magic_start_time;

            if (lifeTime < 0f)
            {
                return;
            }

            if (lifeTime > lastSearchTime + data.magic_cool_time)
            {
                // These locals shadow the entity's own fields. The search starts from the bone
                // position, while the link effect below uses the entity's own finalPosition.
                Vector2 position;
                float angle;
                Vector2 scale;
                GetBonePositionRotate(data.search_bone, out position, out angle, out scale, true);
                int counter = 0;
                EntityController entity = null;
                // The loop runs at least once and at most max_limit_once times, ending early when
                // a search returns null.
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
                            effectController.Create();
                            effectController.AttachTo(entity, false, null);
                        }

                        if (!string.IsNullOrEmpty(data.link_effect_entity_id))
                        {
                            // The link effect is attached to this entity at search_bone, with the
                            // found entity as its targetEntity and scaleByTarget set.
                            EntityController effectController = XMLStaticData.GetEntity(data.link_effect_entity_id).CreateController();
                            effectController.position = finalPosition;
                            effectController.parent = this;
                            effectController.scaleByTarget = true;
                            effectController.targetEntity = entity;
                            effectController.Create();
                            effectController.AttachTo(this, true, data.search_bone);
                        }
                        // Both collide-related flags are fixed to false for this magic.
                        entity.SetMagic("scale", data.change_multiplyer, data.remain_time, data.change_time, false, false, data.pause_on_change);
                        // The cast animation restarts for each entity found, with idle queued
                        // after it.
                        SetAnimation(0, data.cast_animation_name, false, 0f);
                        AddAnimation(0, default_idle, true, 0);
                    }
                    counter ++;
                } while (counter < data.max_limit_once && entity != null);
                lastSearchTime = lifeTime;
            }

            // Uses unshifted life time and sets the acceleration again on every later call.
            if (data.life_time > 0 && GetLifeTime() > data.life_time)
            {
                force_acceleration = GetAngleVector(data.escape_angle, data.escape_acceleration);
            }

            base.UpdateMove(deltaTime);
        }
    }
}
