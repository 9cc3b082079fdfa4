/*
 * Sliding wall motion values: y speed and acceleration, x velocity bounds, an x acceleration
 * range, a damage-to-acceleration coefficient and slow-down. CreateController builds a
 * SlidingWallController.
 */
using UnityEngine;
using DG.Tweening;
namespace LorroVia
{
	public class SlidingWallControlData : ControlClass
	{
		public float speed_y;
		public float accel_y;
		public float min_velocity_x;
		public float max_velocity_x;
		public float accel_x_min;
		public float accel_x_max;
		public float damage_to_accel_x_coeff;
		public float accel_x_slow_down;

		public SlidingWallControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new SlidingWallController(v);
		}
	}
}
