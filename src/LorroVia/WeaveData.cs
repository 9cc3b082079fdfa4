/*
 * Weaves an entity sideways. Init takes the speed sign from the current x velocity, so zero x
 * velocity gives −speed. Update adds a cosine-shaped x move: count cycles over duration, or one
 * cycle per duration forever when count is negative.
 */
using UnityEngine;

namespace LorroVia
{
	public class WeaveData : ModuleDataBase
	{
		public float duration;
		public int count;
		public float speed;
		public bool smooth_finish = false;

		
		public override void Init (ModuleController controller)
		{
			controller.speed = controller.parent.speedVector.x > 0 ? speed : -speed;
			controller.parent.curModuleIndex ++;
		}
		
		public override void Update (ModuleController controller, float deltaTime)
		{
			float deltaT = Time.time - controller.startTime;
			if (count < 0 || deltaT < duration) {
				float period = count >= 0 ? duration / count : duration;
				float progress = Mathf.Cos (deltaT / period * Mathf.PI * 2);
				// Without smooth_finish, the cosine becomes a square wave of ±speed.
				if (!smooth_finish)
					progress = progress > 0 ? 1 : -1;
				controller.parent.position += new Vector2 (controller.speed * progress * deltaTime * controller.parent.GetSpeedMuit (), 0);
			}
		}
	}
}
