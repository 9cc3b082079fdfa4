using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Satellite controller.
    /// </summary>
    public class SatelliteController : EntityController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.SatelliteController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public SatelliteController(EntityData entityData) : base(entityData)
        {
        }

        /// <summary>
        /// Only the base setup runs; the control data is read but not used.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            SatelliteControlData controlInfo = this.info.controlInfo as SatelliteControlData;
        }
    }
}
