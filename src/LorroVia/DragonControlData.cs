/*
 * Dragon rush and return motion settings plus a template spawned during the rush; without a
 * CreateController override it gets a plain EntityController.
 */
namespace LorroVia
{
	public class DragonControlData : ControlClass
	{
		public float prepare_rush_duration;

		public float rush_min_interval;

		public float rush_max_interval;

		public float rush_init_speed;

		public float rush_max_speed;

		public float rush_acceleration;

		public float rush_pos_y_inv;

		public float return_init_speed;

		public float return_max_speed;

		public float return_acceleration;

		public bool dont_move_on_rush;

		public string rush_spawn_entity_template_id;
	}
}
