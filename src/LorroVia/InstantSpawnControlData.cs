/*
 * Adds no settings; only makes entities get an InstantSpawnController.
 */
namespace LorroVia
{
	public class InstantSpawnControlData : ControlClass
	{
		public override EntityController CreateController(EntityData v)
		{
			return new InstantSpawnController(v);
		}
	}
}
