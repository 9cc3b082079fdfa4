/*
 * Zigzags an entity from side to side across center_x plus the controller's center offset. Init
 * advances curModuleIndex at once and picks a first target. Update moves straight at it at
 * constant speed, and on arrival aims at the opposite side.
 */
using UnityEngine;
namespace LorroVia
{
	public class CaretMoveModuleData : ModuleDataBase
	{
		public float center_x = 375.0F;
		public VariableSideMoveData variable_side_move_data;
		public float side_move_duration;
		public float side_move_dist;
		public float up_move;
		public float up_move_var;

		public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
			// A zero side_move_dist falls back to the start point's distance from center_x, e.g.
			// start x 175 gives 200.
			controller.sideMoveDist = side_move_dist != 0 ? side_move_dist : Mathf.Abs (center_x - controller.startPostion.x);
			FindNextTarget (controller);
		}
		public override void Update (ModuleController controller, float deltaTime)
		{
			// A full 2 × sideMoveDist swing takes side_move_duration, e.g. 200 over 2 s gives 200
			// units per second.
			float speed = controller.sideMoveDist * 2 / side_move_duration;
			Vector2 p = controller.targetPosition - controller.parent.position;
			controller.parent.position += p.normalized * speed * deltaTime;

			if ((controller.parent.position - controller.targetPosition).magnitude <= speed * deltaTime) {
				FindNextTarget (controller);
			}
		}
		public void FindNextTarget (ModuleController controller) {
			float centerOffect = center_x + controller.sideMoveCenterOffest;
			controller.targetPosition.x = controller.parent.position.x < centerOffect ? centerOffect + controller.sideMoveDist : centerOffect - controller.sideMoveDist ;
			controller.targetPosition.y = controller.startPostion.y + up_move + up_move_var * (- 1 + (float)controller.random.NextDouble() * 2);
		}
	}
}
