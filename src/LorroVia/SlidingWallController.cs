using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Sliding wall controller.
    /// </summary>
    public class SlidingWallController : EntityController
    {
        /// <summary>
        /// The target.
        /// </summary>
        public EntityController target;

        /// <summary>
        /// The control data.
        /// </summary>
        private SlidingWallControlData controlData;

        /// <summary>
        /// The lasttime.
        /// </summary>
        private float lasttime;

        /// <summary>
        /// The offset.
        /// </summary>
        private float offset = 50f;

        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.SlidingWallController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public SlidingWallController(EntityData entityData) : base(entityData)
        {
            // The name is set in the constructor, so it survives the default-value reset on reuse.
            this.name = "SlidingWall";
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            target = null;
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this.controlData = this.profile.controlInfo as SlidingWallControlData;
            this.SetSpeedY(-this.controlData.speed_y);
            // Starts at min_velocity_x when positive, else at max_velocity_x.
            this.SetSpeedX((this.controlData.min_velocity_x > 0f) ? this.controlData.min_velocity_x : this.controlData.max_velocity_x);
            this.force_acceleration.y = -this.controlData.accel_y;
        }

        /// <summary>
        /// Updates the move.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        protected override void UpdateMove(float deltaTime)
        {
            if (this.isDestory)
            {
                return;
            }

            float forceX = this.force_acceleration.x;
            // For half a second after a hit the horizontal force is left alone, letting the hit
            // push carry the wall.
            if (Time.time - this.lastHurtTime > 0.5f)
            {
                // The slowdown pulls the force against the direction allowed by the velocity
                // limits.
                forceX = ((this.controlData.max_velocity_x > 0f) ? (forceX - this.controlData.accel_x_slow_down) : (forceX + this.controlData.accel_x_slow_down));
                this.force_acceleration.x = forceX;
            }

            this.AdjustForce();
            Vector2 velocity = this.speedVector;
            // Horizontal velocity is clamped to [min_velocity_x, max_velocity_x] after the force
            // is applied.
            velocity.x = Mathf.Min(velocity.x, this.controlData.max_velocity_x);
            velocity.x = Mathf.Max(velocity.x, this.controlData.min_velocity_x);
            this.speedVector = velocity;
        }

        /// <summary>
        /// Afters the hurt.
        /// </summary>
        protected override void AfterHurt()
        {
            // Damage taken converts into horizontal force, then is clamped to the allowed range.
            this.force_acceleration.x = this.force_acceleration.x + this.lastdamaged * this.controlData.damage_to_accel_x_coeff;
            this.AdjustForce();
            base.AfterHurt();
        }

        /// <summary>
        /// Afters the update.
        /// </summary>
        protected override void AfterUpdate()
        {
            // Removed once fully 50 units past either horizontal screen edge.
            if (this.position.x + this.offset < 0f || this.position.x - this.offset > Game.standardWidth)
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// Adjusts the force.
        /// </summary>
        private void AdjustForce()
        {
            this.force_acceleration.x = Mathf.Max(this.controlData.accel_x_min, this.force_acceleration.x);
            this.force_acceleration.x = Mathf.Min(this.controlData.accel_x_max, this.force_acceleration.x);
        }
    }
}
