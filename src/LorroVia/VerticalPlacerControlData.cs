/*
 * Holds one vertical_rate value; controller creation is inherited from ControlClass.
 */
namespace LorroVia
{
	public class VerticalPlacerControlData : ControlClass
	{
		public float vertical_rate;

		public VerticalPlacerControlData()
		{
		}
	}
}
