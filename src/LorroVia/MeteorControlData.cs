/*
 * A warning-laser template and a speed; it gets a plain EntityController.
 */
namespace LorroVia
{
	public class MeteorControlData : ControlClass
	{
		public string notify_laser_template_id;

		public float speed;
	}
}
