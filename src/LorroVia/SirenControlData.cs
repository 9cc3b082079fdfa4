/*
 * Siren settings: a puffer bubble template id, a fire interval, a call-puffer delay and HP-rate
 * threshold, and four spawner indices. CreateController is inherited.
 */
using UnityEngine;

namespace LorroVia
{
	public class SirenControlData:ControlClass
	{
		public string puffer_bubble_template_id;
		public float fire_interval_on_basic_move;
		public float call_puffer_start_delay;
		public float call_puffer_start_hp_rate;
		public int basic_move_spawner_index;
		public int prepare_call_puffer_l2r_spawner_index;
		public int prepare_call_puffer_r2l_spawner_index;
		public int puffer_bubble_spawner_index;

		public SirenControlData()
		{
		}
	}
}
