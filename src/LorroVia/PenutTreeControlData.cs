/*
 * No settings; only tags the data "penut_tree" and uses a plain EntityController.
 */
namespace LorroVia
{
	public class PenutTreeControlData : ControlClass
	{
		public PenutTreeControlData()
		{
			type = "penut_tree";
		}
	}
}
