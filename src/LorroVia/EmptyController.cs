/*
 * Adds nothing to EntityController and runs only the base behavior.
 */
namespace LorroVia
{
    public class EmptyController:EntityController
    {
        public EmptyController(EntityData entityData)
            : base(entityData)
        {

        }
    }
}
