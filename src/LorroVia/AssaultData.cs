/*
 * Steers an entity at its target entity. Init finds an enemy if none is set and faces it, or faces
 * 180 if none is found. It also scales acceleration and top speed by assaultSpeedMuit. Update
 * turns toward the target until the entity's y drops below the target's, then sets finished and
 * advances curModuleIndex.
 */
using UnityEngine;

namespace LorroVia
{
	public class AssaultData : ModuleDataBase
	{
		public float max_speed;
		public float acceleration;
		public float turn_speed;
		public bool left_or_right = false;

		public override void Init(ModuleController v)
		{
			if (v.parent.targetEntity == null)
			{
				v.parent.targetEntity = v.parent.FindEnemy(360.0f,0);
			}
			if (v.parent.targetEntity != null)
			{
				Vector2 p2 = v.parent.targetEntity.position;
				v.parent.angle = EntityController.GetVectorAngle(p2 - v.parent.position);
			}
			else
			{
				v.parent.angle = 180;
			}
			v.parent.acceleration = acceleration * v.parent.assaultSpeedMuit;
			v.parent.max_speed = max_speed * v.parent.assaultSpeedMuit;
		}
		public override void Update(ModuleController v, float deltaTime)
		{
			if (v.parent.targetEntity == null)
			{
				return;
			}
			Vector2 p2 = v.parent.targetEntity.position;
			float targetAngle = EntityController.GetVectorAngle(p2 - v.parent.position);
			// A positive DeltaAngle from the current to the target angle gives 1, and zero or
			// negative gives 2. With left_or_right set, turning happens only when this matches
			// turnState or turnState is 0.
			int dirState = Mathf.DeltaAngle(v.parent.angle, targetAngle) > 0 ? 1 : 2;
			if (!left_or_right || dirState == v.turnState || v.turnState == 0)
			{
				if (!v.finished)
				{
					v.parent.angle = Mathf.MoveTowardsAngle(v.parent.angle,targetAngle,deltaTime * turn_speed);
				}
			}
			if(v.parent.position.y < p2.y){
				v.finished = true;
				v.parent.curModuleIndex++;
			}
		}
	}
}
