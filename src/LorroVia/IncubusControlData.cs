/*
 * No settings; only tags the data "incubus_control_data" and uses a plain EntityController.
 */
namespace LorroVia
{
	public class IncubusControlData : ControlClass
	{
		public IncubusControlData()
		{
			type = "incubus_control_data";
		}
	}
}
