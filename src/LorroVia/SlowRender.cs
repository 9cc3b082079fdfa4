using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Slows the game down for a moment: waits, eases the time scale down to the multiplier, holds
    /// it, eases it back up, then restores 1 and removes itself. It runs on real time, so the
    /// slowing does not slow itself.
    /// </summary>
    public class SlowRender : MonoBehaviour
    {
        public float multiplier;
        public float waiting_time;
        public float increase_time;
        public float maintain_time;
        public float decrease_time;
        public float startTime;

        /// <summary>
        /// Calling again while running reuses the one component and restarts the timeline from now.
        /// </summary>
        public static void Begin(float multiplier, float waiting_time, float increase_time, float maintain_time, float decrease_time)
        {
            var component = Game.instance.gameObject.GetComponent<SlowRender>();
            if (component == null)
            {
                component = Game.instance.gameObject.AddComponent<SlowRender>();
            }

            component.multiplier = multiplier;
            component.waiting_time = waiting_time;
            component.increase_time = increase_time;
            component.maintain_time = maintain_time;
            component.decrease_time = decrease_time;
            component.startTime = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            float passed = Time.realtimeSinceStartup - startTime;
            if (passed < waiting_time)
            {
                TimeUtil.SetTimeScale(1.0f);
            }
            else if (passed < waiting_time + increase_time)
            {
                float progress = (passed - waiting_time) / increase_time;
                TimeUtil.SetTimeScale(Mathf.Lerp(1.0f, multiplier, progress));
            }
            else if (passed < waiting_time + increase_time + maintain_time)
            {
                TimeUtil.SetTimeScale(multiplier);
            }
            else if (passed < waiting_time + increase_time + maintain_time + decrease_time)
            {
                float progress = (passed - (waiting_time + increase_time + maintain_time)) / decrease_time;
                TimeUtil.SetTimeScale(Mathf.Lerp(multiplier, 1.0f, progress));
            }
            else
            {
                TimeUtil.SetTimeScale(1.0f);
                Destroy(this);
            }
        }
    }
}
