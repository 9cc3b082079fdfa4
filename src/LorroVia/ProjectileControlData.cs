/*
 * Projectile tuning values covering speed and acceleration, target search, applied force, spin and
 * slow-down on hits; CreateController builds a ProjectileController from them. Fields omitted from
 * the data keep the C# defaults of zero or false, except those given initializers at the end.
 */
using UnityEngine;
namespace LorroVia
{
	public class ProjectileControlData : ControlClass
	{
		public float init_speed;
		public float init_speed_var;
		public float max_speed;
		public float min_speed;
		public float acceleration;
		public float acceleration_delay;
		public float turn_speed;
		public float life_time;
		public float search_angle;
		public float search_min_distance;
		public bool boundary_check_disable;
		public bool disappear_when_no_target;
		public float force_angle;
		public float force_acceleration;
		public float force_start_delay;
		public float max_spin_speed;
		public float min_spin_speed;
		public float spin_speed;
		public float spin_acceleration;
		public float spin_speed_var;
		public float slow_down_on_damaged;
		public float slow_down_limit;
		public float slow_down_on_attack;
		public float slow_down_spin_on_attack;
		public bool rotate_to_search_target_when_init;
		public bool test;
		public float life_time_var;
		public float freeze_time_on_attack;
		public bool only_moving_target;
		public float distance_rate_from_window;
		public float only_moving_target_start_delay;
		public float turn_freeze_time_on_attack;
		public int max_grade_to_compare;
		public float delay_time;
		public bool no_target_rotation_to_top;
		public float turn_change_interval;
		public float max_angle;
		public float search_angle_offset;
		public float search_angle_offset_var;
		/// <summary>
		/// Defaults to -1 rather than 0, and so does search_life_time below; a negative value is
		/// what the controller receives when these are left out.
		/// </summary>
		public float search_max_distance = -1;
		/// <summary>
		/// Defaults to 0.1, unlike the other delays here, which default to zero.
		/// </summary>
		public float boundary_check_start_delay = 0.1f;
		public bool abs_force_angle = true;
		public string rotation_type = "to_move";
		public float search_life_time = -1;

		public ProjectileControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new ProjectileController(v);
		}
	}
}
