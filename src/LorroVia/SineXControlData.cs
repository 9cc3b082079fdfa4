/*
 * Amplitude, angle and y-speed settings, with rotation_type defaulting to to_move;
 * CreateController builds a SineXController.
 */
using UnityEngine;
namespace LorroVia{
	public class SineXControlData : ControlClass{
		public float amplitude;
		public float amplitude_speed;
		public float angle_speed;
		public float angle;
		public float speed_y;
		public string rotation_type = "to_move";
		public SineXControlData(){
		}
		public override EntityController CreateController(EntityData v){
			return new SineXController(v);
		}
	}
}
