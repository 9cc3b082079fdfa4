/*
 * Orbits a target entity, its parent or the root, with a lightning child that scales toward that
 * target. When it attacks an entity within max_distance it sticks to that entity until the entity
 * dies or strays more than max_distance from the target, then glides back onto the orbit over
 * back_time. The spirit dies as soon as its target is gone, and destroys the lightning when it
 * terminates.
 */
using UnityEngine;

namespace LorroVia
{
    public class ThunderSpiritController : EntityController
    {
        public EntityController lightning;
        public float distance;
        public float rotate_angle;
        /// <summary>
        /// Scales init_distance and is read only in Initialize, so it must be set before that to
        /// change the radius.
        /// </summary>
        public float distance_scale = 1f;
        /// <summary>
        /// Time.time when a return glide began, or -1 when none is running.
        /// </summary>
        public float backTime = -1f;
        public EntityController attackedEntity;
        public Vector2 backStartPosition;

        public ThunderSpiritController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            distance = 0f;
            rotate_angle = 0f;
            backTime = -1;
            distance_scale = 1f;
            attackedEntity = null;
            targetEntity = null;
        }

        protected override void Initialize()
        {
            var controlData = this.info.controlInfo as ThunderSpiritControlData;
            lifeTimeLimit = controlData.life_time;
            boundary_check_disable = true;
            // Converts the polar start into a radius and angle; init_distance 100 with
            // distance_scale 0.5 orbits at 50.
            var distanceVector = GetAngleVector(controlData.init_angle, controlData.init_distance * distance_scale);
            distance = distanceVector.magnitude;
            rotate_angle = GetVectorAngle(distanceVector);

            targetEntity = controlData.attach_to_parent ? parent : root;

            if (controlData.lightning_entity_id != null)
            {
                lightning = XMLStaticData.GetEntity(controlData.lightning_entity_id).CreateController();
                lightning.parent = this;
                lightning.position = position;
                lightning.scaleByTarget = true;
                lightning.targetEntity = targetEntity;
                lightning.Create();
                // Attached so the lightning follows the spirit, while scaleByTarget stretches it
                // toward targetEntity.
                lightning.AttachTo(this, false);
                lightning.boundary_check_disable = true;
            }
        }

        protected override void AfterAttack()
        {
            var controlData = this.info.controlInfo as ThunderSpiritControlData;
            if (attackedEntity == null)
            {
                // This local is the gap to the hit entity, not the orbit radius; farther hits do
                // not capture the spirit, and only the first capture counts until it is released.
                var distance = (lastAttackEntity.position - position).magnitude;
                if (distance <= controlData.max_distance)
                {
                    attackedEntity = lastAttackEntity;
                }
            }
        }

        protected override void UpdateMove(float deltaTime)
        {
            var controlData = this.info.controlInfo as ThunderSpiritControlData;
            // Rotation advances even while stuck to an attacked entity, so the return glide aims
            // at where the orbit has moved on to.
            rotate_angle += controlData.rotate_speed * deltaTime;
            if (targetEntity == null || targetEntity.isDie)
            {
                Die(true);
                return;
            }

            if (attackedEntity != null)
            {
                // Release is measured from the orbit centre, not from the spirit.
                if ((attackedEntity.finalPosition - targetEntity.position).magnitude > controlData.max_distance || attackedEntity.isDie)
                {
                    backTime = Time.time;
                    backStartPosition = attackedEntity.finalPosition;
                    attackedEntity = null;
                }
                else
                {
                    position = attackedEntity.finalPosition;
                }
            }

            if (attackedEntity == null)
            {
                position = targetEntity.position + GetAngleVector(rotate_angle, distance);

                if (GetLifeTime() < controlData.lightning_ball_init_time)
                {
                    // Early in life it grows out from the target; lightning_ball_init_time 0.5 at
                    // lifetime 0.25 puts it halfway along the radius.
                    position = Vector2.Lerp(targetEntity.position, position, Mathf.Clamp01(GetLifeTime() / controlData.lightning_ball_init_time));
                }

                if (backTime > 0)
                {
                    if (Time.time - backTime > controlData.back_time)
                    {
                        backTime = -1;
                    }
                    else
                    {
                        // Blends from the release point to the moving orbit point over back_time.
                        position = Vector2.Lerp(backStartPosition, position, Mathf.Clamp01((Time.time - backTime) / controlData.back_time));
                    }
                }
            }
        }

        protected override void Terminate()
        {
            base.Terminate();

            if (lightning != null)
            {
                lightning.Destroy();
            }
        }
    }
}
