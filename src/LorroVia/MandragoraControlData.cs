/*
 * No settings; only tags the data "mandragora" and uses a plain EntityController.
 */
namespace LorroVia
{
	public class MandragoraControlData : ControlClass
	{
		public MandragoraControlData()
		{
			type = "mandragora";
		}
	}
}
