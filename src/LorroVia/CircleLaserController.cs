/*
 * Draws a fading ring laser: each frame it builds 24 points on a circle whose radius moves
 * linearly from start_cycle to end_cycle over life_time, scales them by gameScale and passes them
 * to the renderer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
    public class CircleLaserController : EntityController
    {

        private List<Vector3> positions = new List<Vector3>();

        public CircleLaserController(EntityData entityData) : base(entityData) { }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            positions.Clear();
        }

        protected override void Initialize()
        {
            base.Initialize();
            var controlData = this.profile.controlInfo as CircleLaserControlData;
            this.rotation_type = "to_top";
            this.speed = controlData.speed;
            this.lifeTimeLimit = controlData.life_time;
        }

        protected override void UpdateMove(float deltaTime)
        {
            var controlData = this.profile.controlInfo as CircleLaserControlData;
            positions.Clear();
            // With start_cycle 100, end_cycle 300 and life_time 2, the radius is 150 at 0.5 s;
            // Mathf.Lerp clamps the fraction to 0..1.
            float r = Mathf.Lerp(controlData.start_cycle, controlData.end_cycle, this.GetLifeTime() / controlData.life_time);
            float interval = 15;
            // 360 / 15 gives 24 points at 0, 15, ... 345 degrees.
            int count = Mathf.RoundToInt(360 / interval);
            for (int i = 0; i < count; i++)
            {
                float angle = interval * i;
                positions.Add(GetAngleVector(angle, r) * Game.instance.gameScale);
            }
            float curLifeTime = GetLifeTime();
            // Alpha ramps up over start_fade_time, stays at 1, then ramps down over the last
            // end_fade_time seconds.
            if (curLifeTime < controlData.start_fade_time)
            {
                color.a = curLifeTime / controlData.start_fade_time;
            }
            else if (curLifeTime >= (controlData.life_time - controlData.end_fade_time))
            {
                color.a = (controlData.life_time - curLifeTime) / controlData.end_fade_time;
            }
            else
            {
                color.a = 1;
            }
            if (this.render != null && positions.Count > 1)
            {
                render.SetLaserPosition(positions.ToArray());
            }
        }

    }
}
