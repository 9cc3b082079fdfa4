/*
 * Mine movement time and a bounding box, tagged "electronic_mine" and run by an
 * ElectronicMineController; max_x and max_y start at -1.
 */
namespace LorroVia
{
	public class ElectronicMineControlData : ControlClass
	{
		public float moving_sec;

		public float min_x;

		public float min_y;

		public float max_x = -1f;

		public float max_y = -1f;

		public ElectronicMineControlData()
		{
			type = "electronic_mine";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new ElectronicMineController(v);
		}
	}
}
