/*
 * Target position, gravity and duration for a parabolic placement.
 */
namespace LorroVia
{
	public class ParabolicPlaceControlData : ControlClass
	{
		public float pos_x;

		public float pos_y_inv;

		public float gravity_accel;

		public float duration;
	}
}
