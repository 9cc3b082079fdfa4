/*
 * Ring collision settings: outer and inner radius, arc span and step, and center offset.
 */
using UnityEngine;

namespace LorroVia
{
	public class RingCollisionData
	{
		public float radius;
        public float min_radius = 0;
		public float center_angle = 360;
		public float angle_delta = 15;
		public float offset_y = 0;
        public float offset_x = 0;
	}
}
