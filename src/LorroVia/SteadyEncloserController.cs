/*
 * Drives an entity that steers toward an enemy within a limited tilt while its y is not below the
 * enemy's, then keeps a fixed heading once it is. The step property setter is the single place
 * that starts a phase: 2 and 4 both mean the timed approach, 3 a timed stop, and any other value a
 * final phase with no timer. Being hurt starts a stiff period that scales speed by
 * speed_multiplier_on_stiff until stiff_duration passes without another hit.
 */
using UnityEngine;

namespace LorroVia
{
    public class SteadyEncloserController : EntityController
    {
        /// <summary>
        /// Time.time when the current timed phase began; a _duration of 0 disables the timed
        /// advance.
        /// </summary>
        private float _time;
        private float _duration;
        private bool _stiff;
        private float _stiffTime;
        private int _step = 2;

        public SteadyEncloserController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            _step = 2;
            _stiff = false;
            _time = _duration = _stiffTime = 0;
        }

        protected override void UpdateMove(float deltaTime)
        {
    	    base.UpdateMove(deltaTime);

            // Advances to the next phase when the current one runs out; since the setter maps 4
            // back to 2, approach and stop alternate.
            if (_duration != 0 && Time.time - _time > _duration)
            {
                step += 1;
            }

            if (_step == 2)
            {
                var controlParam = this.info.controlInfo as SteadyEncloserControlData;
                if (targetEntity == null)
                {
                    // Searches the full 360 degrees only while no target is held.
                    targetEntity = FindEnemy(360);
                }

                if (targetEntity != null)
                {
                    var targetPosition = targetEntity.position;
                    float tAngle = Vector2.Angle(Vector3.up, targetPosition - position);

                    if (position.y < targetPosition.y)
                    {
                        // Once below the target's y, it switches to the untimed final phase for
                        // good.
                        step = 99999;
                    }
                    else
                    {
                        // Vector2.Angle is unsigned, so the target's side picks tAngle or 360 -
                        // tAngle; more than angle_max from 180 the heading is pinned, so angle_max
                        // 30 with tAngle 120 and the target on the right gives 150.
                        if (Mathf.Abs(tAngle - 180f) < controlParam.angle_max)
                        {
                            angle = (targetPosition.x > position.x) ? tAngle : 360f - tAngle;
                        }
                        else
                        {
                            angle = 180f + controlParam.angle_max * ((targetPosition.x > position.x) ? -1 : 1);
                        }
                        // Dividing by the cosine of the tilt keeps the vertical speed at speed_y
                        // (times speed_multiplier_on_stiff while stiff).
                        // For example, a tilt of 60 degrees gives twice speed_y.
                        speed = controlParam.speed_y / Mathf.Cos(Mathf.Abs(180f - angle) * Mathf.PI / 180) * (_stiff ? controlParam.speed_multiplier_on_stiff : 1f);
                    }
                }
            }

            UpdateStiff();
        }

        private int step
        {
            get
            {
                return _step;
            }

            set
            {
                _step = value;
                var controlParam = this.info.controlInfo as SteadyEncloserControlData;
                switch (_step)
                {
                    case 2:
                    case 4:
                        _step = 2;
                        _time = Time.time;
                        _duration = controlParam.approach_phase_duration;
                        break;
                    case 3:
                        _time = Time.time;
                        _duration = controlParam.stop_phase_duration;
                        // The stop phase sets heading 0 with the base vertical speed, scaled while
                        // stiff.
                        angle = 0;
                        speed = controlParam.speed_y * (_stiff ? controlParam.speed_multiplier_on_stiff : 1f);
                        break;
                    default:
                        // Zeroing the duration stops timed phase changes, so this heading of 180
                        // stays.
                        _duration = 0;
                        angle = 180;
                        speed = controlParam.speed_y * (_stiff ? controlParam.speed_multiplier_on_stiff : 1f);
                        break;
                }
            }
        }

        protected override void AfterHurt()
        {
            base.AfterHurt();
            StartStiff();
        }

        private void StartStiff()
        {
            if (!_stiff)
            {
                var controlParam = this.info.controlInfo as SteadyEncloserControlData;
                _stiff = true;
                // Speed is scaled only on entering stiffness; further hits just restart the stiff
                // timer.
                speed *= controlParam.speed_multiplier_on_stiff;
            }
            _stiffTime = Time.time;
        }

        private void UpdateStiff()
        {
            if (_stiff)
            {
                var controlParam = this.info.controlInfo as SteadyEncloserControlData;
                if (Time.time - _stiffTime > controlParam.stiff_duration)
                {
                    // Undoes the scaling, so a multiplier of 0.5 halves the speed on a hit and
                    // doubles it back here.
                    speed /= controlParam.speed_multiplier_on_stiff;
                    _stiff = false;
                }
            }
        }
    }
}
