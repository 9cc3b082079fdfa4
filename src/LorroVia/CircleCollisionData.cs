/*
 * Circle collider radius and offset, held as plain fields.
 */
namespace LorroVia
{
	public class CircleCollisionData
	{
		public float radius;
		public float offset_y;
		public float offset_x;
	}
}
