/*
 * Thunder spirit settings: initial distance and angle, a lightning entity id, a lightning ball
 * init time, max distance, lifetime, a parent attachment flag, back time and rotate speed.
 * CreateController builds a ThunderSpiritController.
 */
using UnityEngine;

namespace LorroVia
{
	public class ThunderSpiritControlData:ControlClass
	{
		public float init_distance;
		public float init_angle;
		public string lightning_entity_id;
		public float lightning_ball_init_time;
		public float max_distance;
		public float life_time;
		public bool attach_to_parent;
		public float back_time;
		public float rotate_speed;
		public ThunderSpiritControlData()
		{
		}
		public override EntityController CreateController(EntityData v)
		{
			return new ThunderSpiritController(v);
		}
	}
}
