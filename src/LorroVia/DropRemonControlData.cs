/*
 * Bounce motion settings and a warning-laser template, tagged "drop_remon"; it gets a plain
 * EntityController.
 */
namespace LorroVia
{
	public class DropRemonControlData : ControlClass
	{
		public float init_speed;

		public float bounce_speed;

		public float bounce_acceleration_y;

		public float radius;

		public string notify_laser_template_id;

		public DropRemonControlData()
		{
			type = "drop_remon";
		}
	}
}
