/*
 * Pulses an entity's color between two RGBA colors on a sine wave lasting wave_period seconds.
 */
using UnityEngine;

namespace LorroVia
{
	public class WaveColorModuleData : ModuleDataBase
	{
		public float r1 = 1;
		public float g1 = 1;
		public float b1 = 1;
		public float a1 = 1;
		public float r2 = 1;
		public float g2 = 1;
		public float b2 = 1;
		public float a2 = 1;
		public float wave_period = 1;
		public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
		}
		public override void Update (ModuleController controller, float deltaTime)
		{
			float deltaT = Time.time - controller.startTime;
			// The sine maps to a blend of 0 to 1. The blend is 0.5 at the start, the second color
			// at a quarter period, and the first color at three quarters.
			float progress = Mathf.Sin (deltaT/ wave_period * Mathf.PI * 2);
			controller.parent.color = Color.Lerp (new Color (r1, g1, b1, a1),new Color (r2, g2, b2, a2), progress * 0.5f + 0.5f);
		}
	}
}
