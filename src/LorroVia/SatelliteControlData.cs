/*
 * Satellite control data carrying a circular floating module; CreateController builds a
 * SatelliteController.
 */
namespace LorroVia
{
	public class SatelliteControlData:ControlClass
	{
		public CircularFloatingModuleData circular_floating_module;

		public SatelliteControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new SatelliteController(v);
		}
	}
}
