/*
 * Spins an entity. Init picks turn_speed plus a random spread within ±spin_speed_var. It stores
 * that speed on the controller, or on the parent entity with inherit_turn_speed. Update
 * accelerates the stored speed, clamps its magnitude, may flip direction on an interval, and adds
 * it to spinAngle.
 */
using UnityEngine;

namespace LorroVia
{
	public class RevolveModuleData : ModuleDataBase
	{
		public float turn_speed;
		public float spin_acceleration;
		public float spin_speed_var;
		public bool inherit_turn_speed = false;
        public float max_spin_speed = float.MaxValue;
        public float min_spin_speed = float.MinValue;
        public float change_direct_inv = 0;
        public float change_direct_start_time = 0;
        public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
			float speed = turn_speed;
			if (spin_speed_var != 0) {
				speed += (-1 + (float)controller.random.NextDouble () * 2) * spin_speed_var;
			}
			if (inherit_turn_speed)
				controller.parent.spin_speed = speed;
			else
				controller.spin_speed = speed;
		}
		public override void Update (ModuleController controller, float deltaTime)
		{
			float speed;
			if (inherit_turn_speed)
				speed = controller.parent.spin_speed;
			else
				speed = controller.spin_speed;

			speed += spin_acceleration * deltaTime;
            // Bounds apply to the magnitude and keep the sign. Positive speed is raised to
            // min_spin_speed and, when max_spin_speed is positive, capped there. Zero and negative
            // speeds mirror this.
            if(speed > 0)
            {
                speed = Mathf.Max(speed, min_spin_speed);
                if(max_spin_speed > 0)
                    speed = Mathf.Min(speed, max_spin_speed);
            }
            else
            {
                speed = Mathf.Min(speed, -min_spin_speed);
                if (max_spin_speed > 0)
                    speed = Mathf.Max(speed, -max_spin_speed);
            }
			if (inherit_turn_speed)
				controller.parent.spin_speed = speed;
			else
				controller.spin_speed = speed;
            // The flip affects only this frame's step, not the stored speed. With an interval of 2
            // s, the flip applies during seconds 2–4 and 6–8, shifted by change_direct_start_time.
            if (change_direct_inv > 0)
            {
                if(Mathf.FloorToInt((Time.time - controller.startTime + change_direct_start_time)/ change_direct_inv) % 2 == 1)
                {
                    speed = -speed;
                }
            }

			controller.parent.spinAngle += speed * deltaTime;
		}
	}
}
