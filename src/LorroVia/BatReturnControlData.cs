/*
 * Return speed and left/right x bounds plus inverted-y top/bottom bounds for a
 * BatReturnController.
 */
namespace LorroVia
{
	public class BatReturnControlData : ControlClass
	{
		public float speed;

		public float pos_x_left;

		public float pos_x_right;

		public float pos_y_inv_top;

		public float pos_y_inv_bot;

		public override EntityController CreateController(EntityData v)
		{
			return new BatReturnController(v);
		}
	}
}
