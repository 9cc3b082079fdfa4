/*
 * Speed, cycle distance, direction string, lifetime and rotation type; CreateController builds a
 * TwistingMonsterController.
 */
using UnityEngine;
namespace LorroVia {
	public class TwistingMonsterControlData : ControlClass {
		public float speed;
		public float cycle_dist;
		public string direction;
		public float life_time;
		public string rotation_type = "to_move";

		public TwistingMonsterControlData() {
		}

		public override EntityController CreateController(EntityData v) {
			return new TwistingMonsterController(v);
		}
	}
}
