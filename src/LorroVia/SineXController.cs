/*
 * Moves an entity along a sine wave. Each frame the sideways speed is (amplitude +
 * amplitude_speed·t) · sin(angle + angle_speed·t, in degrees), and the forward speed is speed_y.
 * The pair is then rotated by the heading captured in Initialize. For example, amplitude 100 with
 * angle 30 and no growth gives a sideways speed of 50.
 */
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// SineX controller.
    /// </summary>
    public class SineXController : EntityController
    {
        /// <summary>
        /// The start angle.
        /// </summary>
        private float startAngle;

        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.SineXController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public SineXController(EntityData entityData) : base(entityData)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            SineXControlData controlInfo = this.profile.controlInfo as SineXControlData;
            this.rotation_type = controlInfo.rotation_type;

            // Captured once so the wave's axis stays fixed afterwards.
            this.startAngle = GetRotationAngle(true);
        }

        protected override void UpdateMove(float deltaTime)
        {
            SineXControlData controlInfo = this.profile.controlInfo as SineXControlData;
            float lifeTime = GetLifeTime();

            float speedX = (controlInfo.amplitude + controlInfo.amplitude_speed * lifeTime) * Mathf.Sin((controlInfo.angle + controlInfo.angle_speed * lifeTime) * 3.14159274f / 180f);

            this.speedVector = Quaternion.Euler(0f, 0f, this.startAngle) * new Vector2(speedX, controlInfo.speed_y);
        }
    }
}
