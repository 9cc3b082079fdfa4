using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Smooth curve controller.
    /// </summary>
    public class SmoothCurveController : EntityController
    {
        /// <summary>
        /// The sc.
        /// </summary>
        public SmoothCurve sc;

        /// <summary>
        /// The move speed.
        /// </summary>
        public int moveSpeed;

        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.SmoothCurveController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public SmoothCurveController(EntityData entityData) : base(entityData)
        {
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            SmoothCurveControlData controlInfo = this.profile.controlInfo as SmoothCurveControlData;
            // The base Initialize is not called here.
            this.sc = new SmoothCurve(false);
            this.moveSpeed = controlInfo.speed;

            this.sc.createFromPathString(controlInfo.points);
        }

        /// <summary>
        /// Updates the move.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        protected override void UpdateMove(float deltaTime)
        {
            // Position is set directly from the curve, so the base speed calculation is turned
            // off.
            this.disableCaluSpeed = true;
 
            float time  = GetLifeTime();
            // Distance along the curve grows linearly with life time; e.g. speed 200 after 1.5 s
            // is 300 units along.
            float distance = time * this.moveSpeed; 
            float findangle = 0f;
            this.position = this.sc.getPointByDistance(distance, ref findangle);
            // Converts the curve's radian direction to this game's degree angle, measured from the
            // top.
            this.angle = 90 - findangle * 180 / 3.1415927f; 

            base.UpdateMove(deltaTime);
        }
    }
}
