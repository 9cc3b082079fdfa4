/*
 * A points string and an integer speed; CreateController builds a SmoothCurveController.
 */
using UnityEngine;
namespace LorroVia{
	public class SmoothCurveControlData : ControlClass{
		public string points;
		public int speed;
		public SmoothCurveControlData(){
		}
		public override EntityController CreateController(EntityData v){
			return new SmoothCurveController(v);
		}
	}
}
