using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// A beam shot from the entity along its angle: it charges for charge_time, then grows at
    /// laser_speed (at once when 0) up to max_reach_distance, turning toward an enemy within
    /// search_angle at turn_speed, bouncing off the screen's sides as many times as each side
    /// allows, waving when wave_amplitude is set, and ending at the first thing it hits when
    /// stop_on_attack. It stays on its maker when attach_to_maker and ends after active_time.
    /// </summary>
    public class LaserController : EntityController
    {
        private readonly List<Vector2> path = new List<Vector2>();
        private float length;

        public LaserController(EntityData entityData) : base(entityData) { }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            path.Clear();
            length = 0;
        }

        protected override void Initialize()
        {
            base.Initialize();
            LaserControlData controlData = this.profile.controlInfo as LaserControlData;
            if (collider != null)
            {
                collider.singleLaserMode = controlData.stop_on_attack;
            }
        }

        protected override void UpdateMove(float deltaTime)
        {
            LaserControlData controlData = this.profile.controlInfo as LaserControlData;
            if (controlData.attach_to_maker && parent != null)
            {
                position = parent.position + new Vector2(0, controlData.offset_y);
            }
            float lifeTime = GetLifeTime();
            if (lifeTime > controlData.charge_time + controlData.active_time)
            {
                Destroy();
                return;
            }
            if (controlData.turn_speed > 0)
            {
                EntityController enemy = FindEnemy(controlData.search_angle);
                if (enemy != null)
                {
                    targetEntity = enemy;
                }
                if (targetEntity != null && !targetEntity.isDie)
                {
                    float to = GetVectorAngle(targetEntity.position - position);
                    angle = Mathf.MoveTowardsAngle(angle, to, controlData.turn_speed * deltaTime);
                }
            }
            if (lifeTime >= controlData.charge_time)
            {
                length = controlData.laser_speed > 0 ? Mathf.Min(controlData.max_reach_distance, length + controlData.laser_speed * deltaTime) : controlData.max_reach_distance;
            }
            BuildPath(controlData, lifeTime - controlData.charge_time);
            base.UpdateMove(deltaTime);
        }

        /// <summary>
        /// The beam's points from the entity, in game units: straight runs between the bounces,
        /// cut at the last hit, with the wave laid over them.
        /// </summary>
        private void BuildPath(LaserControlData controlData, float activeTime)
        {
            path.Clear();
            Vector2 at = position;
            Vector2 dir = GetAngleVector(angle, 1);
            int[] bounces = { controlData.left_bouncing_count, controlData.right_bouncing_count, controlData.bottom_bouncing_count, controlData.top_bouncing_count };
            float left = length;
            path.Add(at);
            while (left > 0)
            {
                float step = left;
                int side = -1;
                // The nearest side the beam meets within what is left of it.
                float[] reach = {
                    dir.x < 0 ? -at.x / dir.x : float.MaxValue,
                    dir.x > 0 ? (Game.standardWidth - at.x) / dir.x : float.MaxValue,
                    dir.y < 0 ? -at.y / dir.y : float.MaxValue,
                    dir.y > 0 ? (Game.standardHeight - at.y) / dir.y : float.MaxValue };
                for (int i = 0; i < 4; i++)
                {
                    if (reach[i] >= 0 && reach[i] < step && bounces[i] > 0)
                    {
                        step = reach[i];
                        side = i;
                    }
                }
                at += dir * step;
                left -= step;
                path.Add(at);
                if (side < 0)
                {
                    break;
                }
                bounces[side]--;
                dir = side < 2 ? new Vector2(-dir.x, dir.y) : new Vector2(dir.x, -dir.y);
            }
            if (controlData.stop_on_attack && collider != null && collider.hasLastHit)
            {
                CutAt(collider.lastHitPosition);
            }
            List<Vector3> points = new List<Vector3>();
            Quaternion toModel = Quaternion.Euler(0, 0, GetRotationAngle(true));
            for (int i = 0; i + 1 < path.Count; i++)
            {
                Vector2 a = path[i], b = path[i + 1];
                int frags = controlData.wave_amplitude > 0 ? Mathf.Max(1, Mathf.CeilToInt(controlData.wave_frag_num)) : 1;
                Vector2 normal = new Vector2(-(b - a).normalized.y, (b - a).normalized.x);
                for (int f = (i == 0 ? 0 : 1); f <= frags; f++)
                {
                    Vector2 p = Vector2.Lerp(a, b, f / (float)frags);
                    if (controlData.wave_amplitude > 0 && controlData.wave_cycle > 0)
                    {
                        float amplitude = controlData.wave_amplitude_speed > 0 ? Mathf.Min(controlData.wave_amplitude, controlData.wave_amplitude_speed * activeTime) : controlData.wave_amplitude;
                        float phase = (p - position).magnitude / controlData.wave_cycle - activeTime * controlData.wave_offest_speed;
                        p += normal * Mathf.Sin(phase * Mathf.PI * 2) * amplitude;
                    }
                    points.Add(toModel * (Vector3)((p - position) * Game.instance.gameScale));
                }
            }
            if (render != null && points.Count > 1)
            {
                render.SetLaserPosition(points.ToArray());
            }
        }

        /// <summary>
        /// Ends the beam at the point on it nearest the hit.
        /// </summary>
        private void CutAt(Vector2 hit)
        {
            for (int i = 0; i + 1 < path.Count; i++)
            {
                Vector2 a = path[i], b = path[i + 1];
                Vector2 ab = b - a;
                float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(hit - a, ab) / ab.sqrMagnitude) : 0;
                Vector2 on = a + ab * t;
                if ((on - hit).magnitude <= HitTolerance)
                {
                    path.RemoveRange(i + 1, path.Count - i - 1);
                    path.Add(on);
                    return;
                }
            }
        }

        /// <summary>
        /// How far from the beam, in game units, a hit still ends it.
        /// </summary>
        private const float HitTolerance = 50f;
    }
}
