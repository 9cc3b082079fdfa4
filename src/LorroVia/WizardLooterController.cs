/*
 * Steals a dropped item. It finds the nearest free drop item on screen within its search cone,
 * freezes and claims it, and pulls it in at loot_speed while showing optional effects. On arrival
 * it hides the item, then flies off after eat_time; reaching life_time also starts the escape.
 * UpdateMove steps through these states using targetEntity, isHideLootor and isEscape, while
 * AfterDie releases a held item and Terminate destroys leftover effects.
 */
using UnityEngine;

namespace LorroVia {
    public class WizardLooterController : EntityController {

        private float lastSearchTime;

        /// <summary>
        /// Holds Time.time at the moment the item reached the looter; eat_time counts from here.
        /// </summary>
        private float eatTime;

        /// <summary>
        /// Set once the item arrives and is hidden; from then on the item is carried at the
        /// looter's position.
        /// </summary>
        private bool isHideLootor;

        /// <summary>
        /// Once this is set, UpdateMove returns at its start, so this controller no longer moves
        /// the held item.
        /// </summary>
        private bool isEscape;

        private EntityController linkEffect;

        /// <summary>
        /// Effect attached to the claimed item. It and linkEffect are killed when the item arrives,
        /// or destroyed in Terminate.
        /// </summary>
        private EntityController effect;
        
        public WizardLooterController(EntityData entityData) : base (entityData)
        {
        }

        protected override void Initialize()
        {
            WizardLooterControlData data = profile.controlInfo as WizardLooterControlData;
            boundary_check_start_delay = data.boundary_check_start_delay;
        }

        protected override void Terminate()
        {
            if (effect != null)
            {
                effect.Destroy();
                effect = null;
            }
            if (linkEffect != null)
            {
                linkEffect.Destroy();
                linkEffect = null;
            }
        }
            
        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();

            lastSearchTime = 0f;
            eatTime = 0f;
            isHideLootor = false;
            isEscape = false;
        }
            
        private EntityController FindEntity()
        {
            WizardLooterControlData data = profile.controlInfo as WizardLooterControlData;

            EntityController entity = null;
            float mindistance = float.MaxValue;

            // Picks the nearest candidate, measured from this entity's position. When distances
            // are equal, the earlier list entry wins because the comparison is strict. Returns
            // null when nothing qualifies.
            for (int i = 0; i < Game.instance.dropItemEntitys.Count; i++) {
                EntityController target = Game.instance.dropItemEntitys[i];
                // Items that are frozen or already have a targetEntity are skipped. Claiming an
                // item freezes it, so an item claimed here is not picked again by later searches.
                if (!target.isDie && !target.isFreeze && 
                    target is DropItemController &&
                    target.targetEntity == null && !target.ceasefire && target.IsInScreen()) {
                    Vector2 dir = target.position - position;
                    if (IsInSearchAngle(dir, data.search_init_angle, data.search_angle)) {
                        float distance = dir.magnitude;
                        if (distance <= data.search_max_distance && distance < mindistance) {
                            mindistance = distance;
                            entity = target;
                        }
                    }
                }
            }
            return entity;
        }

        protected override void AfterDie ()
        {
            if (targetEntity != null) {
                // Hands the held item back visible, unfrozen and at zero speed, and this looter
                // stops holding it.
                targetEntity.SetRenderVisible(true);
                targetEntity.speed = 0f;
                targetEntity.isFreeze = false;
                targetEntity = null;
            }
        }
            
        protected override void UpdateMove(float deltaTime)
        {
            if (!IsModuleFinish())
            {
                return;
            }
            if (isEscape)
            {
                return;
            }

            WizardLooterControlData data = profile.controlInfo as WizardLooterControlData;

            float lifeTime = GetLifeTime() - data.magic_start_time;

            if (lifeTime < 0f)
            {
                return;
            }

            // Escape by age uses unshifted life time. It can start while an item is held, and the
            // rest of this call still runs.
            if (data.life_time > 0 && GetLifeTime() > data.life_time)
            {
                isEscape = true;
                if (!string.IsNullOrEmpty(data.escape_animation_name))
                {
                    SetAnimation(0, data.escape_animation_name, true, 0f);
                }
                force_acceleration = GetAngleVector(data.escape_angle, data.escape_acceleration);
            }
            else if (lifeTime > lastSearchTime + 0.5f && targetEntity == null)
            {
                Vector2 position;
                float angle;
                Vector2 scale;
                GetBonePositionRotate(data.search_bone, out position, out angle, out scale, true);
                // Searches run at most once every 0.5 s of shifted life time and only while no
                // item is held. lastSearchTime is updated even when nothing is found.
                EntityController entity = FindEntity();
                if (entity != null)
                {
                    targetEntity = entity;
                    // Freezing the item marks it as claimed for FindEntity's filter.
                    entity.isFreeze = true;
                    if (!string.IsNullOrEmpty(data.cast_animation_name))
                    {
                        SetAnimation(0, data.cast_animation_name, true, 0f);
                    }
                    if (!string.IsNullOrEmpty(data.effect_entity_id))
                    {
                        effect = XMLStaticData.GetEntity(data.effect_entity_id).CreateController();
                        effect.position = entity.finalPosition;
                        effect.parent = this;
                        effect.Create();
                        effect.AttachTo(entity, false, null);
                    }
                    if (!string.IsNullOrEmpty(data.link_effect_entity_id))
                    {
                        linkEffect = XMLStaticData.GetEntity(data.link_effect_entity_id).CreateController();
                        linkEffect.position = entity.finalPosition;
                        linkEffect.parent = this;
                        linkEffect.scaleByTarget = true;
                        linkEffect.targetEntity = entity;
                        linkEffect.Create();
                        linkEffect.AttachTo(this, false, null);
                    }

                }
                lastSearchTime = lifeTime;
            }

            if (targetEntity != null)
            {
                if (isHideLootor)
                {
                    // This is the looter's own position, because the bone position local is out of
                    // scope here.
                    targetEntity.position = position;
                    // The eat timer uses Time.time, not life time: with eat_time 1.5 and arrival
                    // at 10, escape starts after 11.5.
                    if (Time.time > eatTime + data.eat_time)
                    {
                        isEscape = true;
                        if (!string.IsNullOrEmpty(data.escape_animation_name))
                        {
                            SetAnimation(0, data.escape_animation_name, true, 0f);
                        }
                        force_acceleration = GetAngleVector(data.escape_angle, data.escape_acceleration);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(data.eat_animation_name))
                    {
                        SetAnimation(0, data.eat_animation_name, true, 0f);
                    }
                    // MoveTowards returns the exact target once it is within one step, which lets
                    // the equality test below succeed. An item 30 units away at loot_speed 60
                    // arrives in 0.5 s.
                    targetEntity.position = Vector2.MoveTowards(targetEntity.position, position, data.loot_speed * deltaTime);
                    if (targetEntity.position == position)
                    {
                        targetEntity.SetRenderVisible(false);

                        if (effect != null)
                        {
                            effect.Die(true);
                            effect = null;
                        }
                        if (linkEffect != null)
                        {
                            linkEffect.Die(true);
                            linkEffect = null;
                        }

                        isHideLootor = true;
                        eatTime = Time.time;
                    }
                }

            }

        }
    }
}
