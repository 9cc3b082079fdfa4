/*
 * Describes one collider by type, rotation and cast distance, with one field for each of four
 * shapes: circle, box, ring and polygon.
 */
using UnityEngine;

namespace LorroVia
{
	public class ColliderData
	{
		public string collision_type;
		public float rot;
		public float cast_distance;
		public CircleCollisionData circle_collision_data;
		public BoxCollisionData box_collision_data;
		public RingCollisionData ring_collision_data;
		public PolygonCollisionData polygon_collision_data;
	}
}
