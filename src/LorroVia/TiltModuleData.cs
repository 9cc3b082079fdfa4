/*
 * Tilts an entity toward its horizontal motion. Leftward motion targets −tilt_angle, rightward
 * +tilt_angle, and none 0. tiltAngle moves there at up to tile_max_speed degrees per second.
 */
using UnityEngine;

namespace LorroVia
{
	public class TiltModuleData : ModuleDataBase
	{
		public float tilt_angle;
		public float tile_max_speed;
		public float smooth_speed;
		public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
		}
		public override void Update (ModuleController controller, float deltaTime)
		{
			Vector2 d = controller.parent.deltaPosition;
			float targetAngle = 0;
			if (d.x < 0)
				targetAngle = - tilt_angle;
			else if (d.x > 0)
				targetAngle = tilt_angle;
			controller.parent.tiltAngle = Mathf.MoveTowardsAngle (controller.parent.tiltAngle, targetAngle, deltaTime * tile_max_speed);
		}
	}
}
