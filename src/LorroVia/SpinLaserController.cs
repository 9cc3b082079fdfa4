/*
 * Spawns up to two laser child entities at its own position and swings them horizontally in mirror
 * image around it each frame. When both lasers are missing or destroyed the controller destroys
 * itself, so with neither template id set it destroys itself on its first AfterUpdate.
 */
using UnityEngine;

namespace LorroVia
{
    public class SpinLaserController : EntityController
    {
        public EntityController lowerLaser;
        public EntityController upperUaser;

        public SpinLaserController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            lowerLaser = upperUaser = null;
        }

        protected override void Initialize()
        {
            base.Initialize();
            var controlData = this.profile.controlInfo as SpinLaserControlData;
            if (!string.IsNullOrEmpty(controlData.lower_laser_template_id))
            {
                lowerLaser = XMLStaticData.GetEntity(controlData.lower_laser_template_id).CreateController();
                lowerLaser.parent = this;
                lowerLaser.position = position;
                lowerLaser.Create();
            }

            if (!string.IsNullOrEmpty(controlData.upper_laser_template_id))
            {
                upperUaser = XMLStaticData.GetEntity(controlData.upper_laser_template_id).CreateController();
                upperUaser.parent = this;
                upperUaser.position = position;
                upperUaser.Create();
            }
        }

        protected override void UpdateMove(float deltaTime)
        {
            var controlData = this.profile.controlInfo as SpinLaserControlData;
            // The phase is the fractional part of lifetime over laser_cycle, so add sweeps from
            // +laser_amplitude to -laser_amplitude each cycle and then jumps back; cycle 2 at
            // lifetime 0.5 gives phase 0.25 and about 0.71 of the amplitude.
            float x = GetLifeTime() / controlData.laser_cycle;
            x = x - Mathf.Floor(x);
            float add = Mathf.Cos(x * Mathf.PI) * controlData.laser_amplitude;
            if (lowerLaser != null)
            {
                // The lower laser gets +add and the upper gets -add, so they stay symmetric about
                // this entity.
                lowerLaser.position = position + new Vector2(add, 0);
            }
            if (upperUaser != null)
            {
                upperUaser.position = position + new Vector2(-add, 0);
            }
        }

        protected override void AfterUpdate()
        {
            if ((lowerLaser == null || lowerLaser.isDestory) && (upperUaser == null || upperUaser.isDestory))
            {
                Destroy();
            }
        }
    }
}
