/*
 * A projectile that homes in on enemies and bounces between them. After each hit it can spawn a
 * child at the hit point, records the target so later searches skip it, and retargets until
 * max_bounced_count bounces are used; then it dies. Leaving the screen can also count as a bounce,
 * which reverses the heading with a random spread. Each move step steers through the private
 * FindEnemy, which keeps the current target while it is alive and inside the search cone and
 * otherwise searches again. It turns toward the target at turn_speed, or at once right after a
 * hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    public class BouncedTargetController : EntityController
    {
        public int bounced = 0;

        /// <summary>
        /// Entities already hit, passed to the search as exclusions; cleared on init and, with
        /// clear_attack_times, before each new entry.
        /// </summary>
        private List<EntityController> markerList = new List<EntityController>();

        public BouncedTargetController(EntityData entityData) : base(entityData)
        {
            
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
          
        }

        protected override void Initialize()
        {
            base.Initialize();
            BouncedTargetControlData data = (profile.controlInfo as BouncedTargetControlData);
            rotation_type = data.rotation_type;
            max_speed = data.max_speed;
            speed = data.init_speed;
            //init direction
            targetEntity = null;
            markerList.Clear();
            bounced = 0;
            // With first_search_all the first search covers the full 360 degrees and aims at the
            // result at once, whatever search_angle is.
            if (data.first_search_all)
            {
                targetEntity = FindEnemy(360, data.max_grade_to_compare, 0, data.max_distance_to_target, markerList);
                if (targetEntity != null)
                {
                    var direction = (targetEntity != null ? GetVectorAngle(targetEntity.finalPosition - position) : 0f);
                    angle = direction;
                }
            }
        }

        protected override void AfterAttack()
        {
            base.AfterAttack();

            BouncedTargetControlData data = (profile.controlInfo as BouncedTargetControlData);
            CreateChild();
            bounced++;
            if (data.clear_attack_times)
            {
                markerList.Clear();
                // Forgets earlier hits except the one just made, so targets hit before can be
                // chosen and hit again.
                lastAttackTimes.Clear();
                lastAttackTimes[lastAttackEntity] = lastAttackTime;
            }
            markerList.Add(lastAttackEntity);
            // Screen bounces share this limit, e.g. with max 3, one screen bounce and then two
            // hits bring the count to 3, and the second hit kills it.
            if (bounced < data.max_bounced_count)
            {
                targetEntity = null;
                FindEnemy(true);
            }
            else
            {
                Die(true);
            }
        }

        protected override void UpdateMove(float deltaTime)
        {
            BouncedTargetControlData data = (profile.controlInfo as BouncedTargetControlData);
            spinAngle += data.spin_speed;
            if (Game.instance.screenRect.Contains(position) == false && data.allow_bounced_screen && bounced < data.max_bounced_count)
            {
                angle = (angle + 180) % 360;
                angle += UnityEngine.Random.Range(-data.bounced_screen_var_angle, data.bounced_screen_var_angle);
                bounced++;
            }
            FindEnemy();
        }

        private EntityController CreateChild()
        {
            BouncedTargetControlData data = (profile.controlInfo as BouncedTargetControlData);
            if(string.IsNullOrEmpty(data.spawn_template_id)){
                return null;
            }
            EntityData entityData = XMLStaticData.GetEntity(data.spawn_template_id);
            EntityController entity = entityData.CreateController();
            entity.position = position;
            entity.parent = this;
            entity.Create();
            return entity;
        }

        void FindEnemy(bool inited = false)
        {
            BouncedTargetControlData data = (profile.controlInfo as BouncedTargetControlData);
            // A search_angle of zero or less disables steering, so the heading stays as last set.
            if (data.search_angle > 0)
            {
                if (targetEntity != null)
                {
                    if (targetEntity.isDie || IsInSearchAngle(targetEntity, data.search_angle) == false)
                        targetEntity = null;
                }
                if (targetEntity == null)
                {
                    targetEntity = FindEnemy(data.search_angle, data.max_grade_to_compare, 0, data.max_distance_to_target, markerList);
                }
                if (targetEntity != null)
                {
                    var direction = (targetEntity != null ? GetVectorAngle(targetEntity.finalPosition - position) : 0f);
                    if (inited)
                    {
                        angle = direction;
                    }
                    else
                    {
                        // Turns at most deltaTime*turn_speed degrees per step, e.g. turn_speed 180
                        // at 60 fps gives 3 degrees.
                        angle = Mathf.MoveTowardsAngle(angle, direction, Time.deltaTime * data.turn_speed);
                    }
                }
            }
        }
    }
}
