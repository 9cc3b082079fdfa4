/*
 * Sonic boom settings: a template id plus speed, search and lifetime values. The constructor tags
 * the type as sonic_boom_control, and CreateController builds a SonicBoomController.
 */
using UnityEngine;

namespace LorroVia
{
	public class SonicBoomControlData:ControlClass
	{
		public string sonic_boom_template_id;
		public float init_speed;
		public float max_speed;
		public float search_angle;
		public float acceleration;
		public bool rotate_to_search_target_when_init;
		public float life_time;
		public SonicBoomControlData()
		{
			type = "sonic_boom_control";
		}
		public override EntityController CreateController(EntityData v)
		{
			return new SonicBoomController(v);
		}
	}
}
