/*
 * Configures a cloud entity that keeps a top-facing rotation and takes its lifetime limit and
 * speed from its CloudControlData.
 */
using UnityEngine;

namespace LorroVia
{
    public class CloudController : EntityController
    {
        public CloudController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void Initialize()
        {
            rotation_type = "to_top";
            // The `as` cast gives null for any other control data type, so the lines below need
            // this to be a CloudControlData.
            CloudControlData cd = profile.controlInfo as CloudControlData;

            lifeTimeLimit = cd.life_time;
            speed = cd.speed;
        }

        protected override void UpdateMove(float deltaTime)
        {
            CloudControlData cd = profile.controlInfo as CloudControlData;
        }
    }
}
