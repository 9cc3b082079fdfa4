/*
 * Orbits an entity around its maker. Init may attach it to its parent and seeds the orbit angle
 * and speed. Update accelerates the orbit speed, clamps it between min_rotate_speed and
 * max_rotate_speed, and advances the angle. It then writes a positionOffest of distance_from_maker
 * along that angle. Acceleration, orbit step and free spin are each scaled by the entity's
 * GetSpeedMuit.
 */
using UnityEngine;

namespace LorroVia
{
	public class CircularFloatingModuleData : ModuleDataBase
	{
		public float distance_from_maker;
		public string rotation_type;
		public float rotate_speed;
		public float rotate_angle;
		public float rotate_acceleration;
		public float max_rotate_speed = float.MaxValue;
		public float min_rotate_speed = float.MinValue;
		public float spin_speed;
		public bool spin_with_tangent = false;
		public bool attach_to_maker = true;
		public bool start_on_parent = false;
		
		public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
			controller.parent.rotation_type = rotation_type;
			float deltaTime = Time.time - controller.startTime;
			if (attach_to_maker)
				controller.parent.AttachTo (controller.parent.parent, false);
            controller.rotate_angle = rotate_angle;
            controller.rotate_speed = rotate_speed;

            // With start_on_parent, the entity is shifted distance_from_maker toward
            // parentAngle+90 for positive rotate_speed, or −90 otherwise. rotate_angle is set to
            // the opposite side.
            if (start_on_parent)
            {
                float parentAngle = controller.parent.parent.GetRotationAngle(true);

                if(controller.rotate_speed > 0)
                {
                    controller.parent.position += EntityController.GetAngleVector(parentAngle + 90f, distance_from_maker);
                    controller.rotate_angle = parentAngle - 90f;
                }
                else
                {
                    controller.parent.position += EntityController.GetAngleVector(parentAngle - 90f, distance_from_maker);
                    controller.rotate_angle = parentAngle + 90f;
                }
            }
		}

		public override void Update (ModuleController controller, float deltaTime)
		{
            controller.rotate_speed += rotate_acceleration * deltaTime * controller.parent.GetSpeedMuit();
            controller.rotate_speed = Mathf.Clamp(controller.rotate_speed, min_rotate_speed, max_rotate_speed);

            controller.rotate_angle += controller.rotate_speed * deltaTime * controller.parent.GetSpeedMuit();
            

            // Spin follows the orbit tangent, angle ±90 by direction, when spin_with_tangent is
            // set. Otherwise it turns freely at spin_speed.
            if (spin_with_tangent)
                controller.parent.spinAngle = controller.rotate_angle + (controller.rotate_speed > 0 ? 90 : -90);
            else if (spin_speed != 0)
                controller.parent.spinAngle += spin_speed * deltaTime * controller.parent.GetSpeedMuit();

			Vector2 v = new Vector2 ();
			// Angle 0 puts the offset straight above the maker, since sin is 0 and cos is 1. For
			// example, 90° at distance 50 gives offset (50, 0).
			float angle = controller.rotate_angle * Mathf.PI / 180f;
			v.x = Mathf.Sin (angle) * distance_from_maker;
			v.y = Mathf.Cos (angle) * distance_from_maker;
			controller.parent.positionOffest = v;
		}
	}
}
