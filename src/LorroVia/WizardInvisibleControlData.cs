/*
 * Wizard settings: a search bone and angles, magic timing, effect and cast animation, change time
 * and multiplier, target species, collision-while-invisible flags, and escape motion.
 * CreateController builds a WizardInvisibleController.
 */
using UnityEngine;

namespace LorroVia
{
	public class WizardInvisibleControlData:ControlClass
	{
		public string search_bone;
		public float search_init_angle;
		public float search_angle;
		public float magic_cool_time;
		public float magic_start_time;
		public string effect_entity_id;
		public string cast_animation_name;
		public bool recover_when_destroyed;
		public bool pause_on_change;
		public float change_time;
		public float change_multiplyer;
		public string target_species;
		public bool collide_when_invisible;
		public bool appear_when_collide;
		public float boundary_check_start_delay;
		public float life_time;
		public float escape_angle;
		public float escape_acceleration;
		/// <summary>
		/// search_max_distance, times_limit and remain_time default to -1, and max_limit_once
		/// defaults to 1. WizardScaleControlData instead defaults remain_time to 999.
		/// </summary>
		public float search_max_distance = -1;
		public int times_limit = -1;
		public float remain_time = -1;
		public int max_limit_once = 1;
		public WizardInvisibleControlData()
		{
		}
		public override EntityController CreateController(EntityData v)
		{
			return new WizardInvisibleController(v);
		}
	}
}
