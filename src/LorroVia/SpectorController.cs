/*
 * Moves an entity with a wandering heading. Initialize sets speed limits and a random turn rate,
 * and UpdateMove picks a new turn rate every turn_change_interval and keeps the heading within
 * max_angle of the starting angle.
 */
using UnityEngine;

namespace LorroVia
{
    public class SpectorController : EntityController
    {
        private float startAngle;
        private float lastTurnChange;
        private float turnSpeed;

        public SpectorController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            startAngle = lastTurnChange = turnSpeed = 0;
        }

        protected override void Initialize()
        {
            var controlData = this.profile.controlInfo as SpectorControlData;
            speed = controlData.init_speed;
            max_speed = controlData.max_speed;
            acceleration = controlData.acceleration;
            lifeTimeLimit = controlData.life_duration;
            startAngle = angle;
            lastTurnChange = Time.time;
            // Uniform turn rate in [-turn_speed, turn_speed).
            turnSpeed = (-1 + (float)random.NextDouble() * 2) * controlData.turn_speed;
        }

        protected override void UpdateMove(float deltaTime)
        {
            var controlData = this.profile.controlInfo as SpectorControlData;
            if (Time.time > lastTurnChange + controlData.turn_change_interval)
            {
                // In the outer 30% on either side of the standard width the turn rate takes a
                // fixed sign per side; in the middle it is random again.
                if (position.x < Game.standardWidth * 0.3f)
                {
                    turnSpeed = -controlData.turn_speed;
                }
                else if (position.x > Game.standardWidth * 0.7f)
                {
                    turnSpeed = controlData.turn_speed;
                }
                else
                {
                    turnSpeed = (-1 + (float)random.NextDouble() * 2) * controlData.turn_speed;
                }
                lastTurnChange = Time.time;
            }

            angle += turnSpeed * deltaTime;
            if (angle < 0)
            {
                angle += 360;
            }
            // DeltaAngle handles wraparound; startAngle 90 with max_angle 30 clamps a heading of
            // 130 to 120.
            angle = startAngle + Mathf.Clamp(Mathf.DeltaAngle(startAngle, angle), -controlData.max_angle, controlData.max_angle);
        }
    }
}
