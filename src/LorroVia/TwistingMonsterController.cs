/*
 * Swings a monster's heading back and forth around its starting angle on a cosine curve. It takes
 * speed, life time and rotation type from its control data.
 */
using UnityEngine;

namespace LorroVia {
    public class TwistingMonsterController : EntityController {

        private float startAngle;

        public TwistingMonsterController(EntityData entityData) : base (entityData)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            TwistingMonsterControlData data = profile.controlInfo as TwistingMonsterControlData;
            rotation_type = data.rotation_type;
            startAngle = angle;
            speed = data.speed;
            lifeTimeLimit = data.life_time;
        }

        protected override void UpdateMove(float deltaTime)
        {
            TwistingMonsterControlData data = profile.controlInfo as TwistingMonsterControlData;
            float dir = data.direction == "left" ? -1 : 1;
            float lifeTime = GetLifeTime();
            // The angle swings ±90 around startAngle with a period of cycle_dist/speed seconds.
            // With cycle_dist 200 and speed 100 it is start+90 at 0 s and start-90 at 1 s; "left"
            // mirrors this.
            angle = startAngle + Mathf.Cos(lifeTime / (data.cycle_dist / data.speed) * Mathf.PI * 2) * 90 * dir;
        }
    }
}
