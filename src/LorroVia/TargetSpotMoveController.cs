/*
 * Moves an entity in a straight line to a target point: an enemy's position found at start, a
 * point far ahead, or a fixed spot from the data. Initialize fixes the start and target and can
 * place a marker entity at the target. UpdateMove then either interpolates over move_time or steps
 * with accelerated speed, and on arrival removes the marker, optionally dies, and stops moving.
 */
using UnityEngine;

namespace LorroVia
{
    public class TargetSpotMoveController : EntityController
    {
        public Vector2 targetPostion;
        public Vector2 startPostion;
        public EntityController targetEntity;
        private bool arrived;

        public TargetSpotMoveController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            targetEntity = null;
            arrived = false;
        }

        protected override void Initialize()
        {
            arrived = false;
            var controlData = this.profile.controlInfo as TargetSpotMoveControlData;
            disableCaluSpeed = true;
            speed = controlData.init_speed;
            acceleration = controlData.acceleration;
            max_speed = controlData.max_speed;
            min_speed = controlData.min_speed;
            lifeTimeLimit = controlData.life_time;
            rotation_type = controlData.rotation_type;

            this.startPostion = position;
            if (controlData.searchAngle > 0)
            {
                var target = FindEnemy(controlData.searchAngle);
                if (target != null)
                {
                    targetPostion = target.position;
                }
                else
                {
                    // With no enemy within the search angle, it aims twice the standard height
                    // ahead along the current heading.
                    targetPostion = position + GetAngleVector(angle, Game.standardHeight * 2);
                }
            }
            else
            {
                targetPostion = new Vector2(controlData.spot_pos_x, controlData.spot_pos_y);
            }

            // The marker is parented to this entity and removed on arrival.
            if (controlData.target_entity_id != null)
            {
                targetEntity = XMLStaticData.GetEntity(controlData.target_entity_id).CreateController();
                targetEntity.parent = this;
                targetEntity.position = targetPostion;
                targetEntity.Create();
            }
            if (!controlData.rotation_lock)
            {
                // Unless rotation is locked, the entity turns to face the target once at start.
                angle = GetVectorAngle(targetPostion - startPostion);
            }
        }

        protected override void UpdateMove(float deltaTime)
        {
            if (arrived)
            {
                return;
            }
            var controlData = this.profile.controlInfo as TargetSpotMoveControlData;

            if (controlData.move_time > 0)
            {
                var time = GetLifeTime();
                // Timed mode ignores speed; move_time 2 at lifetime 1 puts it halfway, and Clamp01
                // holds it exactly on the target afterwards.
                position = Vector2.Lerp(startPostion, targetPostion, Mathf.Clamp01(time / controlData.move_time));
            }
            else
            {
                if (acceleration != 0)
                {
                    speed += acceleration * deltaTime;
                }
                // Speed never drops below min_speed, and max_speed caps it only when positive.
                speed = Mathf.Max(speed, min_speed);

                if (max_speed > 0)
                {
                    speed = Mathf.Min(speed, max_speed);
                }

                // MoveTowards lands exactly on the target instead of overshooting, which the
                // equality check below relies on.
                position = Vector2.MoveTowards(position, targetPostion, deltaTime * speed);
            }

            // A marker that died elsewhere is dropped, so arrival does not call Die on it again.
            if (targetEntity != null && targetEntity.isDie)
            {
                targetEntity = null;
            }

            if (position == targetPostion)
            {
                if (targetEntity != null)
                {
                    targetEntity.Die(true);
                    targetEntity = null;
                }
                if (controlData.destroyed_on_arrived)
                {
                    Die(true);
                }
                // Set even when the entity dies, so later updates return early.
                arrived = true;
            }
        }
    }
}
