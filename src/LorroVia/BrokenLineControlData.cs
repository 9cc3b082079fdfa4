/*
 * Laser geometry for a refracting beam: angles, start position, length, speed, two refraction
 * entity ids and a refraction count that starts at 5, run by BrokenLineController.
 */
namespace LorroVia
{
	public class BrokenLineControlData : ControlClass
	{
		public float included_angle;

		public float start_position;

		public float refraction_angle;

		public float laser_length;

		public float laser_move_speed;

		public string refraction_entity_id_1;

		public string refraction_entity_id_2;

		public float refraction_num = 5f;

		public override EntityController CreateController(EntityData v)
		{
			return new BrokenLineController(v);
		}
	}
}
