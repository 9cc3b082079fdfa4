/*
 * Drives a monster that falls at speed_y. While it is above pass_heignt, it bends its horizontal
 * velocity toward one enemy below it; below that height it drops straight down with extra speed.
 * Taking a hit can freeze it briefly, depending on its height and the control data.
 */
using UnityEngine;

namespace LorroVia {
    public class TrackingMonsterController : EntityController {

        private Vector2 startPostion;

        private bool isPass;

        public TrackingMonsterController(EntityData entityData) : base (entityData)
        {

        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            startPostion = Vector2.zero;
            isPass = false;
        }

        protected override void Initialize()
        {
            TrackingMonsterControlData data = profile.controlInfo as TrackingMonsterControlData;
            startPostion = position;
            // Negative y velocity is the falling direction used throughout UpdateMove.
            speedVector = new Vector2(0f, -data.speed_y);
        }

        protected override void UpdateMove (float deltaTime)
        {
            TrackingMonsterControlData data = profile.controlInfo as TrackingMonsterControlData;
            if (position.y < data.pass_heignt) {
                // This velocity is set directly, without the easing used above the pass height.
                speedVector = new Vector2(0f, -(data.speed_y + data.pass_increase_speed));
            }
            else {
                if (targetEntity == null) {
                    // A target is looked up only while none is held.
                    targetEntity = FindEnemy(360f, 0, 0f, -1.0f);
                }
                float speedX = 0f;
                float speedY = -(data.speed_y);
                if (targetEntity != null) {
                    if (targetEntity.position.y < position.y) {
                        Vector2 targetPos = targetEntity.position;
                        if (Mathf.Abs(Game.standardHeight - position.y) > data.drop_distance) {
                            Vector2 moveDir = targetPos - position;
                            // This is the horizontal speed that reaches the target's x when the
                            // monster reaches its y: speed_y 100, dx 50 and dy -200 give
                            // (-100/-200)·50 = 25.
                            speedX = (-data.speed_y / moveDir.y) * moveDir.x;
                            // The clamp is speed_y·tan(angle_max in degrees); angle_max 45 with
                            // speed_y 100 caps speedX at ±100.
                            float maxSpeedX = data.speed_y * Mathf.Tan(data.angle_max * Mathf.PI / 180.0f);
                            if (speedX > maxSpeedX)
                                speedX = maxSpeedX;
                            else if (speedX < -maxSpeedX)
                                speedX = -maxSpeedX;
                        }
                    }
                }
                // Velocity changes by at most deltaTime·300 per call toward the desired one, so
                // turns are gradual.
                speedVector = Vector2.MoveTowards(speedVector, new Vector2(speedX, speedY), deltaTime * 300.0f);
            }
        }

        protected override void AfterHurt ()
        {
            base.AfterHurt();
            TrackingMonsterControlData data = profile.controlInfo as TrackingMonsterControlData;
            if (data.stiff_duration > 0) {
                // Below the pass height, the freeze is skipped when stiff_off_in_passing is set.
                if (position.y >= data.pass_heignt || !data.stiff_off_in_passing) {
                    AddFreeze(data.stiff_duration, data.speed_multiplier_on_stiff);
                }
            }
        }
    }
}
