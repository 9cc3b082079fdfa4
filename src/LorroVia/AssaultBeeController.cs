/*
 * An entity controller that passes its data to the base constructor and does nothing when
 * initialized.
 */
using UnityEngine;

namespace LorroVia
{
    public class AssaultBeeController : EntityController
    {
        public AssaultBeeController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void Initialize()
        {
    
        }

    }
}
