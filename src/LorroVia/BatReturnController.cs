/*
 * Moves a returning bat in a straight line at a configured speed to a randomly chosen point; on
 * arrival it re-enables its spawners and destroys itself.
 */
using UnityEngine;

namespace LorroVia
{
    public class BatReturnController : EntityController
    {
        private Vector2 targetPosition;

        public BatReturnController(EntityData entityData) : base(entityData)
        {

        }

        protected override void Initialize()
        {
            base.Initialize();
            BatReturnControlData data = (this.info.controlInfo as BatReturnControlData);
            targetPosition = new Vector2();
            targetPosition.x = random.NextDouble() > 0.5 ? data.pos_x_left : data.pos_x_right;
            // Y is measured down from the top, e.g. standardHeight 1280, bounds 100..300 and a
            // draw of 0.5 give 1280 - 200 = 1080.
            targetPosition.y = Game.standardHeight - (data.pos_y_inv_bot + (float)random.NextDouble() * (data.pos_y_inv_top - data.pos_y_inv_bot));
        }

        protected override void UpdateMove(float deltaTime)
        {
            BatReturnControlData data = (this.info.controlInfo as BatReturnControlData);
            position = Vector2.MoveTowards(position, targetPosition, deltaTime * data.speed);
        }

        protected override void AfterUpdate()
        {
            BatReturnControlData data = (this.info.controlInfo as BatReturnControlData);
            // Vector2.MoveTowards lands on the target once it is within one step, so this test
            // becomes true on arrival.
            if (position == targetPosition)
            {
                SetSpawnersEnabled(true);
                Destroy();
            }
        }

    }
}
