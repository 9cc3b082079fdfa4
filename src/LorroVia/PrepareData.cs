/*
 * Aims an entity at a target for duration seconds. Init finds an enemy if none is set. Update
 * blends the render's IK target toward the target's final position, with weight reaching 1 after
 * two seconds. It then finishes and advances curModuleIndex.
 */
using UnityEngine;

namespace LorroVia
{
	public class PrepareData :ModuleDataBase
	{
		public float duration;
		public override void Init (ModuleController v)
		{
			if (v.parent.targetEntity == null)
			{
				v.parent.targetEntity = v.parent.FindEnemy(360.0f,0);
			}
		}
		public override void Update (ModuleController v, float deltaTime)
		{
			if (v.parent.targetEntity != null)
			{
				v.parent.render.SetIKTarget(v.parent.targetEntity.finalPosition,Mathf.Min(1f,(Time.time-v.startTime) * 0.5f));
			}
			if (Time.time > v.startTime + duration)
			{
				v.finished = true;
				v.parent.curModuleIndex ++;
			}
		}
	}
}
