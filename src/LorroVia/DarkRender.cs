/*
 * Runs a timed darken-and-restore cycle through the single Game instance. Begin attaches or reuses
 * one DarkRender on the game's object and restarts its clock. Each Update maps elapsed real time
 * onto wait, fade-down, hold and fade-up phases, and passes the light level to
 * Game.SetBackgroundLight. The component then removes itself once the cycle ends.
 */
using UnityEngine;

namespace LorroVia
{
    public class DarkRender : MonoBehaviour
    {
        public float multiplier;
        public float waiting_time;
        public float increase_time;
        public float maintain_time;
        public float decrease_time;
        public float finalize_time;
        public float startTime;
        public float sound_volume;
        public float music_volume;

        /// <summary>
        /// A call during a running cycle reuses the existing component and restarts the timeline
        /// with the new values instead of adding a second one.
        /// </summary>
        public static void Begin(float multiplier, float waiting_time, float increase_time, float maintain_time, float decrease_time, float sound_volume, float music_volume)
        {
            var component = Game.instance.gameObject.GetComponent<DarkRender>();
            if (component == null)
            {
                component = Game.instance.gameObject.AddComponent<DarkRender>();
            }

            component.multiplier = multiplier;
            component.waiting_time = waiting_time;
            component.increase_time = increase_time;
            component.maintain_time = maintain_time;
            component.decrease_time = decrease_time;
            component.sound_volume = sound_volume;
            component.music_volume = music_volume;
            // Real time since startup ignores Time.timeScale, so the cycle still advances when the
            // game is paused or slowed.
            component.startTime = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            float passed = Time.realtimeSinceStartup - startTime;
            if (passed < waiting_time)
            {
                Game.instance.SetBackgroundLight(1.0f, multiplier, sound_volume, music_volume);
            }
            else if (passed < waiting_time + increase_time)
            {
                // Example: with waiting 1 s and increase 2 s, at 2 s elapsed progress is 0.5 and
                // the light is 0.5. A zero increase_time never reaches this branch, so this never
                // divides by zero.
                float progress = (passed - waiting_time) / increase_time;
                Game.instance.SetBackgroundLight(1.0f - progress, multiplier, sound_volume, music_volume);
            }
            else if (passed < waiting_time + increase_time + maintain_time)
            {
                Game.instance.SetBackgroundLight(0.0f, multiplier, sound_volume, music_volume);
            }
            else if (passed < waiting_time + increase_time + maintain_time + decrease_time)
            {
                float progress = (passed - (waiting_time + increase_time + maintain_time)) / decrease_time;
                Game.instance.SetBackgroundLight(progress, multiplier, sound_volume, music_volume);
            }
            else
            {
                Game.instance.SetBackgroundLight(1.0f, multiplier, sound_volume, music_volume);
                // Only this component is removed, and the full-light call before it leaves the
                // scene fully lit.
                Destroy(this);
            }
        }
    }
}
