/*
 * A weapon entity that is marked to disappear with its parent and, on each move step, snaps to the
 * parent's position before the base movement runs.
 */
using UnityEngine;

namespace LorroVia
{
    public class BasicWeaponController : EntityController
    {
        public BasicWeaponController(EntityData entityData) : base(entityData)
        {
            
        }

        protected override void Initialize()
        {
            base.Initialize();
            disappear_with_parent = true;
        }

        protected override void UpdateMove(float deltaTime)
        {
            position = parent.position;
            base.UpdateMove(deltaTime);
        }
    }
}
