/*
 * Moves an entity along its base velocity plus a circular offset whose radius and angle grow each
 * frame, and bounces it off the four screen edges. UpdateMove recomputes the offset and tests
 * position plus offset against each margin. On a permitted bounce it snaps the position back,
 * reverses one speed component, spawns an optional child and re-arms the catch check. A catch
 * turns the entity round once when it comes near its root after at least one bounce, and AfterHurt
 * uses accumulated damage to freeze the entity with a cooldown and to apply configured changes.
 */
using UnityEngine;

namespace LorroVia
{
    //弧线弹射
    public class BouncingCircleController : EntityController
    {
        /// <summary>
        /// Time.time of the last freeze from AfterHurt; it starts at 0, so the first freeze also
        /// needs Time.time to exceed stop_cooltime.
        /// </summary>
        public float lastStopTime;

        public float time;

        /// <summary>
        /// Angle in degrees fed to GetAngleVector; it grows by rotation_speed per second and is
        /// never wrapped.
        /// </summary>
        public float circleAngle;

        /// <summary>
        /// Total bounces across all edges, limited by controlData.bouncing_count, while the four
        /// per-edge counters below are limited by their own settings; a setting of -1 removes a
        /// limit.
        /// </summary>
        public int bouncing_count;

        public int top_bouncing_count;

        public int bottom_bouncing_count;

        public int left_bouncing_count;

        public int right_bouncing_count;

        public float radius;

        /// <summary>
        /// Remaining catches copied from config; -1 means unlimited and 0 stops catching.
        /// </summary>
        public int catch_times;

        /// <summary>
        /// Set when a catch fires and cleared by each bounce, so the 180-degree turn happens at
        /// most once between bounces instead of on every frame the root stays in range.
        /// </summary>
        private bool catched;

        public BouncingCircleController(EntityData entityData) : base(entityData) { }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            lastStopTime = time = circleAngle = 0f;
            bouncing_count = 0;
            top_bouncing_count = bottom_bouncing_count = 0;
            left_bouncing_count = right_bouncing_count = 0;
            catched = false;
        }

        protected override void Initialize()
        {
            var controlData = profile.controlInfo as BouncingCircleControlData;
            this.speed = controlData.init_speed;
            this.radius = controlData.radius;
            this.lifeTimeLimit = controlData.life_time;
            this.catch_times = controlData.catch_times;
            this.boundary_check_disable = controlData.boundary_check_disable;
            this.force_acceleration = new Vector2(
                controlData.acceleration_x,
                controlData.acceleration_y
            );
            this.circleAngle = 0;
        }

        protected override void UpdateMove(float deltaTime)
        {
            var controlData = profile.controlInfo as BouncingCircleControlData;
            // Radius and angle advance by rate times deltaTime, so a radius_add_speed of 20 over a
            // 0.5 s frame adds 10.
            radius += controlData.radius_add_speed * deltaTime;
            circleAngle += controlData.rotation_speed * deltaTime;
            positionOffest = GetAngleVector(circleAngle, radius);
            // v_move is captured before any bounce, so flipping a component with SetSpeedY or
            // SetSpeedX cannot make the opposite-edge test on the same axis fire in the same
            // frame.
            var v_move = speedVector;
            // Edge corrections go into pos and only take effect at the final assignment, so every
            // edge test below still reads the unchanged position.
            var pos = position;

            if (v_move.y > 0)
            {
                // The test uses position plus the circular offset, the drawn point, against the
                // top edge minus margin_y.
                if (position.y + positionOffest.y > Game.standardHeight - controlData.margin_y)
                {
                    // The per-edge limit and the shared total must both allow the bounce; with a
                    // top limit of 2 and a total of -1, the third top hit passes through the edge.
                    if (
                        top_bouncing_count < controlData.top_bouncing_count
                        || controlData.top_bouncing_count == -1
                    )
                    {
                        if (
                            bouncing_count < controlData.bouncing_count
                            || controlData.bouncing_count == -1
                        )
                        {
                            top_bouncing_count++;
                            bouncing_count++;
                            // Places the drawn point exactly on the margin: with margin_y 40 and
                            // offset.y 10, pos.y becomes standardHeight - 50.
                            pos.y = Game.standardHeight - controlData.margin_y - positionOffest.y;
                            SetSpeedY(-speedVector.y);
                            CreateBouncingChild();
                            catched = false;
                        }
                    }
                }
            }
            if (v_move.y < 0)
            {
                if (position.y + positionOffest.y < controlData.margin_y)
                {
                    if (
                        bottom_bouncing_count < controlData.bottom_bouncing_count
                        || controlData.bottom_bouncing_count == -1
                    )
                    {
                        if (
                            bouncing_count < controlData.bouncing_count
                            || controlData.bouncing_count == -1
                        )
                        {
                            bottom_bouncing_count++;
                            bouncing_count++;
                            // Mirror of the top case: with margin_y 40 and offset.y -5, pos.y
                            // becomes 45, so position plus offset sits at 40.
                            pos.y = controlData.margin_y - positionOffest.y;
                            SetSpeedY(-speedVector.y);
                            //弹射音效
                            PlaySound(controlData.bottom_bouncing_sound_res_id, false, 1f, 128, true, isEx, 0f);
                            CreateBouncingChild();
                            catched = false;
                        }
                    }
                }
            }

            if (v_move.x > 0)
            {
                if (position.x + positionOffest.x > Game.standardWidth - controlData.margin_x)
                {
                    if (right_bouncing_count < controlData.right_bouncing_count ||
                        controlData.right_bouncing_count == -1)
                    {
                        if (bouncing_count < controlData.bouncing_count ||
                            controlData.bouncing_count == -1)
                        {
                            right_bouncing_count++;
                            bouncing_count++;
                            pos.x = Game.standardWidth - controlData.margin_x - positionOffest.x;
                            SetSpeedX(-speedVector.x);
                            CreateBouncingChild();
                            catched = false;
                        }
                    }
                }
            }
            if (v_move.x < 0)
            {
                if (position.x + positionOffest.x < controlData.margin_x)
                {
                    if (left_bouncing_count < controlData.left_bouncing_count ||
                        controlData.left_bouncing_count == -1)
                    {
                        if (bouncing_count < controlData.bouncing_count ||
                            controlData.bouncing_count == -1)
                        {
                            left_bouncing_count++;
                            bouncing_count++;
                            pos.x = controlData.margin_x - positionOffest.x;
                            SetSpeedX(-speedVector.x);
                            CreateBouncingChild();
                            catched = false;
                        }
                    }
                }
            }

            if (!catched)
            {
                if (catch_times == -1 || catch_times > 0)
                {
                    // A catch needs at least one bounce, so an entity launched next to its root is
                    // not turned round at once.
                    if (bouncing_count > 0 && GetRoot() != null)
                    {
                        if ((GetRoot().position - this.position).magnitude < controlData.catch_distance)
                        {
                            this.catched = true;
                            // Turns the entity's angle by 180 degrees when it comes within
                            // catch_distance of its root.
                            this.angle += 180f;

                            // Only positive counts are decremented, so -1 keeps meaning unlimited.
                            if (catch_times > 0)
                            {
                                catch_times--;
                            }
                        }
                    }
                }
            }

            // Writes back the corrected position; when no bounce happened, pos still equals the
            // old position.
            this.position = pos;
        }

        /// <summary>
        /// Spawns the optional bounce child at this entity's finalPosition with this as parent; an
        /// empty bouncing_entity_id skips it.
        /// </summary>
        private void CreateBouncingChild()
        {
            var controlData = this.profile.controlInfo as BouncingCircleControlData;
            if (!string.IsNullOrEmpty(controlData.bouncing_entity_id))
            {
                EntityData childData = XMLStaticData.GetEntity(controlData.bouncing_entity_id);
                EntityController child = childData.CreateController();
                child.position = this.finalPosition;
                child.parent = this;
                child.Create();
            }
        }

        protected override void AfterHurt()
        {
            var controlData = this.profile.controlInfo as BouncingCircleControlData;
            // damaged is cumulative, so once damage_to_stop is reached, every later hit can freeze
            // again as soon as stop_cooltime has passed since lastStopTime.
            if (
                this.damaged >= controlData.damage_to_stop &&
                Time.time > lastStopTime + controlData.stop_cooltime
            )
            {
                lastStopTime = Time.time;
                AddFreeze(controlData.stop_duration, 0);
            }
            // Runs on every hurt once the threshold is reached and applies every change in list
            // order, so later entries overwrite values set by earlier ones.
            if (this.damaged >= controlData.damage_to_change)
            {
                for (int i = 0; i < controlData.changes.Count; i++)
                {
                    var change = controlData.changes[i];
                    if (change.acceleration_y != 0)
                    {
                        // A zero acceleration_y leaves the current vertical acceleration
                        // unchanged.
                        force_acceleration.y = change.acceleration_y;
                    }
                    // Overwrites the bottom bounce counter, not its limit, with the change's
                    // value, which alters how many more bottom bounces the limit allows.
                    bottom_bouncing_count = change.bottom_bouncing_count;
                    if (change.sequence_name != null)
                    {
                        SetAnimation(0, change.sequence_name, false);
                    }
                }
            }
        }
    }
}
