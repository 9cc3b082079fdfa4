// Stand-in for the engine's 2D physics: colliders (circle, box, polygon) in world space, casts and
// overlaps tested against the scene's colliders for real, and trigger messages (OnTriggerEnter2D,
// OnTriggerStay2D, OnTriggerExit2D) sent on each fixed step between overlapping colliders of which
// one is a trigger and one has a Rigidbody2D. Bodies are not simulated: objects move only as
// their transforms are set. Layers are named as the code first asks for them (8 and up).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's LayerMask.NameToLayer gives -1 for an undefined name. This stub instead gives such a
	/// name the next free index while fewer than 32 names exist. PolygonCollider2D.SetPath ignores
	/// its index and keeps a single path. Casts test overlap at steps of at most half the shape's
	/// size. A hit's distance is therefore the first touching step, capped at distance, not the
	/// exact contact distance Unity reports. Its point is the collider's closest point to the
	/// shape's centre at that step, which is the centre itself when the centre lies inside the
	/// collider.
	/// </summary>
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			int layer = names.IndexOf(layerName);
			if (layer < 0 && names.Count < 32)
			{
				names.Add(layerName);
				layer = names.Count - 1;
			}
			return layer;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	public enum RigidbodySleepMode2D
	{
		NeverSleep,
		StartAwake,
		StartAsleep
	}

	public sealed class Rigidbody2D : Component
	{
		public bool isKinematic;
		public RigidbodySleepMode2D sleepMode = RigidbodySleepMode2D.StartAwake;

		/// <summary>The body's angle in degrees: its transform's rotation about z.</summary>
		public float rotation
		{
			get { return Mathf.DeltaAngle(0, transform.eulerAngles.z); }
		}
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public float distance;
		public Collider2D collider;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;

		/// <summary>The shape's outline in world space; a circle answers through its centre and radius.</summary>
		internal abstract Vector2[] WorldPoints();

		internal virtual bool IsCircle(out Vector2 center, out float radius)
		{
			center = Vector2.zero;
			radius = 0;
			return false;
		}

		internal Vector2 World(Vector2 local)
		{
			return transform.TransformPoint(local);
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center;

		internal override bool IsCircle(out Vector2 c, out float r)
		{
			c = World(center);
			Vector3 scale = transform.lossyScale;
			r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
			return true;
		}

		internal override Vector2[] WorldPoints()
		{
			return new Vector2[0];
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center;

		internal override Vector2[] WorldPoints()
		{
			Vector2 h = size * 0.5f;
			return new[] { World(center + new Vector2(-h.x, -h.y)), World(center + new Vector2(h.x, -h.y)), World(center + new Vector2(h.x, h.y)), World(center + new Vector2(-h.x, h.y)) };
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		Vector2[] m_Path = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		public void SetPath(int index, Vector2[] points)
		{
			m_Path = points ?? new Vector2[0];
		}

		internal override Vector2[] WorldPoints()
		{
			Vector2[] world = new Vector2[m_Path.Length];
			for (int i = 0; i < world.Length; i++)
				world[i] = World(m_Path[i]);
			return world;
		}
	}

	public static class Physics2D
	{
		static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in Player.gameObjects)
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Component c in go.components)
				{
					Collider2D col = c as Collider2D;
					if (col != null && !col.destroyed && col.enabled)
						list.Add(col);
				}
			}
			return list;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
		{
			List<Collider2D> hits = new List<Collider2D>();
			foreach (Collider2D col in Colliders(layerMask))
			{
				if (Overlap(col, point, radius, null))
					hits.Add(col);
			}
			return hits.ToArray();
		}

		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask = -1)
		{
			return Cast(origin, direction, distance, radius, null, layerMask);
		}

		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask = -1)
		{
			Vector2 h = size * 0.5f;
			Quaternion rot = Quaternion.Euler(0, 0, angle);
			Vector2[] box = { rot * new Vector3(-h.x, -h.y), rot * new Vector3(h.x, -h.y), rot * new Vector3(h.x, h.y), rot * new Vector3(-h.x, h.y) };
			return Cast(origin, direction, distance, 0, box, layerMask);
		}

		/// <summary>
		/// Sweeps the shape (a circle, or a polygon around the origin) from origin along direction
		/// in steps no longer than half its size; each collider is hit at the first step that
		/// touches it, nearest first.
		/// </summary>
		static RaycastHit2D[] Cast(Vector2 origin, Vector2 direction, float distance, float radius, Vector2[] shape, int layerMask)
		{
			Vector2 dir = direction.normalized;
			float size = radius;
			if (shape != null)
			{
				foreach (Vector2 p in shape)
					size = Mathf.Max(size, p.magnitude);
			}
			float step = Mathf.Max(size * 0.5f, 1e-3f);
			int steps = dir == Vector2.zero ? 0 : Mathf.CeilToInt(distance / step);
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D col in Colliders(layerMask))
			{
				for (int i = 0; i <= steps; i++)
				{
					float d = Mathf.Min(i * step, distance);
					Vector2 at = origin + dir * d;
					Vector2[] moved = null;
					if (shape != null)
					{
						moved = new Vector2[shape.Length];
						for (int k = 0; k < shape.Length; k++)
							moved[k] = at + shape[k];
					}
					if (Overlap(col, at, radius, moved))
					{
						hits.Add(new RaycastHit2D { collider = col, distance = d, point = Closest(col, at) });
						break;
					}
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static Vector2 Closest(Collider2D col, Vector2 p)
		{
			Vector2 c;
			float r;
			if (col.IsCircle(out c, out r))
				return (p - c).magnitude <= r ? p : c + (p - c).normalized * r;
			Vector2[] poly = col.WorldPoints();
			if (Inside(p, poly))
				return p;
			Vector2 best = p;
			float bestDistance = float.MaxValue;
			for (int i = 0; i < poly.Length; i++)
			{
				Vector2 q = ClosestOnSegment(p, poly[i], poly[(i + 1) % poly.Length]);
				if ((q - p).magnitude < bestDistance)
				{
					bestDistance = (q - p).magnitude;
					best = q;
				}
			}
			return best;
		}

		/// <summary>Whether the collider touches the circle (shape null) or the polygon shape.</summary>
		static bool Overlap(Collider2D col, Vector2 center, float radius, Vector2[] shape)
		{
			Vector2 c;
			float r;
			if (col.IsCircle(out c, out r))
				return shape == null ? (c - center).magnitude <= r + radius : CirclePolygon(c, r, shape);
			Vector2[] poly = col.WorldPoints();
			return shape == null ? CirclePolygon(center, radius, poly) : PolygonPolygon(poly, shape);
		}

		static bool CirclePolygon(Vector2 c, float r, Vector2[] poly)
		{
			if (poly.Length == 0)
				return false;
			if (Inside(c, poly))
				return true;
			for (int i = 0; i < poly.Length; i++)
			{
				if ((ClosestOnSegment(c, poly[i], poly[(i + 1) % poly.Length]) - c).magnitude <= r)
					return true;
			}
			return false;
		}

		static bool PolygonPolygon(Vector2[] a, Vector2[] b)
		{
			if (a.Length == 0 || b.Length == 0)
				return false;
			if (Inside(a[0], b) || Inside(b[0], a))
				return true;
			for (int i = 0; i < a.Length; i++)
			{
				for (int j = 0; j < b.Length; j++)
				{
					if (Cross(a[i], a[(i + 1) % a.Length], b[j], b[(j + 1) % b.Length]))
						return true;
				}
			}
			return false;
		}

		static bool Inside(Vector2 p, Vector2[] poly)
		{
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			{
				if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
					inside = !inside;
			}
			return inside;
		}

		static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float len = Vector2.Dot(ab, ab);
			float t = len == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
			return a + ab * t;
		}

		static float Side(Vector2 a, Vector2 b, Vector2 c)
		{
			return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
		}

		static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			return Side(a, b, c) * Side(a, b, d) <= 0 && Side(c, d, a) * Side(c, d, b) <= 0;
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 c;
			float r;
			if (a.IsCircle(out c, out r))
				return Overlap(b, c, r, null);
			return Overlap(b, Vector2.zero, 0, a.WorldPoints());
		}

		/// <summary>One physics step: trigger messages between the colliders that touch.</summary>
		internal static void Step()
		{
			List<Collider2D> all = Colliders(-1);
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger))
						continue;
					if (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null)
						continue;
					if (Overlap(a, b))
						now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
			{
				string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Tell(pair.Key, pair.Value, message);
				Tell(pair.Value, pair.Key, message);
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in touching)
			{
				if (!now.Contains(pair))
				{
					Tell(pair.Key, pair.Value, "OnTriggerExit2D");
					Tell(pair.Value, pair.Key, "OnTriggerExit2D");
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Tell(Collider2D to, Collider2D other, string message)
		{
			if (to.destroyed || other.destroyed)
				return;
			foreach (Component c in to.gameObject.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed && b.isActiveAndEnabled)
					Player.Send(b, message, other);
			}
		}

		internal static void Reset()
		{
			touching.Clear();
		}
	}
}
