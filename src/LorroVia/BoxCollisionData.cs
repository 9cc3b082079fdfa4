/*
 * Box collider width, height and offset, held as plain fields.
 */
namespace LorroVia
{
	public class BoxCollisionData
	{
		public float width;
		public float height;
		public float offset_y;
		public float offset_x;
	}
}
