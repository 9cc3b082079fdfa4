/*
 * A warning-laser template and a speed; it gets a plain EntityController.
 */
namespace LorroVia
{
	public class MeteorCallerControlData : ControlClass
	{
		public string notify_laser_template_id;

		public float speed;
	}
}
