/*
 * Adds no settings; only makes entities get an HpGaugeController.
 */
namespace LorroVia
{
	public class HpGaugeControlData : ControlClass
	{
		public override EntityController CreateController(EntityData v)
		{
			return new HpGaugeController(v);
		}
	}
}
