/*
 * One staged change for a bouncing circle: y acceleration, sequence name and bottom-bounce count.
 */
namespace LorroVia
{
	public class ChangeControlData
	{
		public float acceleration_y;

		public string sequence_name;

		public int bottom_bouncing_count;
	}
}
