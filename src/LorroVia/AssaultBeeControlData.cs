/*
 * Adds no settings; only makes entities using it get an AssaultBeeController.
 */
namespace LorroVia
{
	public class AssaultBeeControlData : ControlClass
	{
		public override EntityController CreateController(EntityData v)
		{
			return new AssaultBeeController(v);
		}
	}
}
