/*
 * An entity that only sets its lifetime limit and rotation type from its control data, with no
 * movement logic of its own.
 */
namespace LorroVia
{
    public class TimeLimitController : EntityController
    {
        public TimeLimitController(EntityData entityData) : base(entityData)
        {
        }

        protected override void Initialize()
        {
            var controlData = this.info.controlInfo as TimeLimitedControlData;
            lifeTimeLimit = controlData.time;
            rotation_type = controlData.rotation_type;
        }
    }
}
