/*
 * Treant control data with no fields; it relies entirely on ControlClass.
 */
namespace LorroVia
{
	public class TreantControlData:ControlClass
	{
		public TreantControlData()
		{
		}
	}
}
