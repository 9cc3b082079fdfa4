/*
 * Dragon lightning settings holding only a delay before the effect.
 */
namespace LorroVia
{
	public class DragonLightningControlData : ControlClass
	{
		public float before_delay;
	}
}
