/*
 * Scale wizard settings: a search bone and angles, magic timing, effect and link effect ids, cast
 * animation, change time and multiplier, target species, limits and escape motion.
 * CreateController builds a WizardScaleController.
 */
using UnityEngine;

namespace LorroVia
{
	public class WizardScaleControlData:ControlClass
	{
		public string search_bone;
		public float search_init_angle;
		public float search_angle;
		public float search_max_distance = -1;
		public float magic_cool_time;
		public float magic_start_time;
		public string effect_entity_id;
		public string cast_animation_name;
		public bool recover_when_destroyed;
		public bool pause_on_change;
		public float change_time;
		public float change_multiplyer;
		public string link_effect_entity_id;
		public string target_species;
		public int times_limit=-1;
		public float life_time;
		/// <summary>
		/// Defaults to 999 here, whereas WizardInvisibleControlData defaults remain_time to -1.
		/// </summary>
		public float remain_time = 999;
		public int max_limit_once = 1;
		public float escape_angle;
		public float escape_acceleration;
		public float boundary_check_start_delay;
		public WizardScaleControlData()
		{
		}
		public override EntityController CreateController(EntityData v)
		{
			return new WizardScaleController(v);
		}
	}
}
