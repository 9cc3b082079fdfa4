/*
 * Moves an entity in hops inside a bounding box and paints an effect after each hop. Every
 * move_time plus stay_time seconds it picks a random diagonal target and glides there with
 * smoothstep over move_time. It then spawns the effect once and plays the cast animation. After
 * repeat_count hops it accelerates away and stops updating.
 */
using UnityEngine;

namespace LorroVia {
    public class WizardPainterController : EntityController {

        private Vector2 targetPos;

        private Vector2 prevPos;

        private bool painted = false;

        /// <summary>
        /// A value of -1 means no hop has been chosen yet, which makes the first UpdateMove pick
        /// one at once.
        /// </summary>
        private float lastFindTime = -1f;

        /// <summary>
        /// Counts hops started so far; going past repeat_count switches to escape.
        /// </summary>
        private int count;
        
        public WizardPainterController(EntityData entityData) : base (entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();

            targetPos = Vector2.zero;
            painted = false;
            lastFindTime = -1f;
            count = 0;
        }

        protected override void Initialize()
        {
            WizardPainterControlData data = profile.controlInfo as WizardPainterControlData;
            boundary_check_start_delay = data.boundary_check_start_delay;
        }

        protected override void UpdateMove(float deltaTime)
        {
            if (!IsModuleFinish())
            {
                return;
            }

            WizardPainterControlData data = profile.controlInfo as WizardPainterControlData;

            // After the escape step, count stays above repeat_count, so every later call returns
            // here.
            if (count > data.repeat_count)
            {
                return;
            }

            // Bound y values are measured down from Game.standardHeight. With height 1000,
            // bound_y_min 100 and bound_y_max 400, y stays within 600 to 900.
            Rect boundRect = Rect.MinMaxRect(data.bound_x_min, Game.standardHeight - data.bound_y_max, data.bound_x_max, Game.standardHeight - data.bound_y_min);
            if (lastFindTime < 0f || Time.time > lastFindTime + data.move_time + data.stay_time)
            {
                count ++;
                if (count > data.repeat_count)
                {
                    force_acceleration = GetAngleVector(data.escape_angle, data.escape_acceleration);
                }
                else

                {
                    Vector2[] dirs = new Vector2[]{new Vector2(-1f, -1f),
                        new Vector2(-1f, 1f),
                        new Vector2(1f, -1f),
                        new Vector2(1f, 1f)};

                    // The offset size on each axis is uniform within the configured min and max;
                    // its sign comes from the diagonal chosen below.
                    Vector2 distance = new Vector2(data.move_x_min + (float)random.NextDouble() * (data.move_x_max - data.move_x_min), data.move_y_min + (float)random.NextDouble() * (data.move_y_max - data.move_y_min));

                    // The random start index is 0 to 3 and is incremented before use. Starting at
                    // 3 tries dirs 0, 1, 2 and 3 in turn, keeping the first target inside the box.
                    int baseCounter = Mathf.FloorToInt((float)random.NextDouble() * 4);
                    int counter = 0;
                    do
                    {
                        counter ++;
                        baseCounter ++;
                        baseCounter %= 4;
                        Vector2 dir = dirs[baseCounter];

                        targetPos = position + new Vector2(dir.x * distance.x, dir.y * distance.y);

                    } while(!boundRect.Contains(targetPos) && counter < 4);

                    // If all four diagonals leave the box, the last one tried is clamped onto it.
                    targetPos.x = Mathf.Min(Mathf.Max(targetPos.x, boundRect.xMin), boundRect.xMax);
                    targetPos.y = Mathf.Min(Mathf.Max(targetPos.y, boundRect.yMin), boundRect.yMax);
                }

                prevPos = position;
                lastFindTime = Time.time;
                painted = false;
            }

            if (lastFindTime != -1f)
            {
                float curTime = Time.time - lastFindTime;
                if (curTime < data.move_time)
                {
                    // Eases from the hop's start to its target as curTime/move_time runs from 0 to
                    // 1.
                    position = Vector2.Lerp(prevPos, targetPos, Mathf.SmoothStep(0, 1f, curTime / data.move_time));
                }
                else if (!painted)
                {
                    // Snaps to the target, then paints once per hop; painted is cleared when the
                    // next hop starts.
                    position = targetPos;
                    EntityController entity = XMLStaticData.GetEntity(data.effect_entity_id).CreateController();
                    entity.parent = this;
                    entity.position = position + new Vector2(data.paint_x, data.paint_y);
                    entity.Create();
                    if (data.cast_animation_name != null)
                    {
                        SetAnimation(0, data.cast_animation_name, false, 0);
                        AddAnimation(0, default_idle, true, 0);
                    }
                    painted = true;
                }
            }
        }
    }
}
