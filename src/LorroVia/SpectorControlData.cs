/*
 * Spector movement values (lifetime, speed, acceleration, turn interval, turn speed and max angle)
 * that build a SpectorController.
 */
using UnityEngine;

namespace LorroVia
{
	public class SpectorControlData:ControlClass
	{
		public float life_duration;
		public float init_speed;
		public float max_speed;
		public float acceleration;
		public float turn_change_interval;
		public float turn_speed;
		public float max_angle;
		public SpectorControlData()
		{
		}
		public override EntityController CreateController(EntityData v)
		{
			return new SpectorController(v);
		}
	}
}
