/*
 * Scales the parent linearly from start_scale to end_scale during a time window measured from
 * controller.startTime. Once the window has passed, it advances the parent's module index, sets
 * scale_collision back to true and marks the controller finished.
 */
using UnityEngine;
namespace LorroVia
{
	public class AppearScaleModuleData : ModuleDataBase
	{
		public float start_scale;
		public float end_scale;
		public float scale_start_time;
		public float scale_end_time;
		public bool scale_collision;
		public AppearScaleModuleData(){
		}
		
		public override void Update(ModuleController controller, float deltaTime)
		{
			float t = Time.time - controller.startTime;
			if(t>=scale_start_time && t<=scale_end_time)
			{
				// Example: scaling from 0.5 to 1 over 1–3 s, at t = 2 the fraction is 0.5, giving
				// a rate of 0.75.
				var rate = Mathf.Lerp(start_scale, end_scale, (t - scale_start_time) / (scale_end_time - scale_start_time));
				controller.parent.scale_collision = scale_collision;
				controller.parent.scale =  Vector2.one * rate;
			}
			if(t>scale_end_time)
			{
				controller.parent.curModuleIndex++;
				controller.parent.scale_collision=true;
				controller.finished = true;
			}
		}
	}	
}
