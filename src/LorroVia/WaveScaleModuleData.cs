/*
 * Pulses an entity's uniform scale between min_scale and max_scale on a sine wave. Init also sets
 * scale_collision on the entity.
 */
using UnityEngine;

namespace LorroVia
{
	public class WaveScaleModuleData : ModuleDataBase
	{
		public float min_scale = 1;
		public float max_scale = 5;
		public float wave_period = 2;
		public string start_scale_type = "larger";
		public bool scale_collision = true;
		public float scale_toward = 1;
		
		public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
			controller.parent.scale_collision = scale_collision;
		}
		public override void Update (ModuleController controller, float deltaTime)
		{
			float deltaT = Time.time - controller.startTime;
			// scale_toward multiplies the wave speed. With the defaults 1 to 5 and period 2, the
			// scale starts at 3 and reaches 5 after 0.5 s.
			float progress = Mathf.Sin (deltaT * scale_toward/ wave_period * Mathf.PI * 2);
			controller.parent.scale = Vector2.one * ((progress * 0.5f + 0.5f) * (max_scale - min_scale) + min_scale);
		}
	}
}
