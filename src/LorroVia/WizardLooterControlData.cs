/*
 * Looter wizard settings: a search bone and angles, magic start and pause times, loot speed, link
 * and main effect ids, cast, eat and escape animations, lifetime and escape motion. eat_time
 * defaults to 1, and CreateController builds a WizardLooterController.
 */
using UnityEngine;

namespace LorroVia
{
	public class WizardLooterControlData:ControlClass
	{
		public string search_bone;
		public float search_init_angle;
		public float search_angle;
		public float search_max_distance;
		public float magic_start_time;
		public float pause_time;
		public float loot_speed;
		public string link_effect_entity_id;
		public string effect_entity_id;
		public string cast_animation_name;
		public string eat_animation_name;
		public string escape_animation_name;
		public float life_time;
		public float escape_angle;
		public float escape_acceleration;
		public float boundary_check_start_delay;
		public float eat_time = 1;
		public WizardLooterControlData()
		{
		}
		public override EntityController CreateController(EntityData v)
		{
			return new WizardLooterController(v);
		}
	}
}
