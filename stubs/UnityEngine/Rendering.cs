// Stand-in for the engine's drawing side: Mesh keeps its vertex data and bounds; renderers,
// textures and sprites only keep their state; GUILayout draws nothing.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		int[] m_Triangles = new int[0];

		public Vector2[] uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public Vector3[] vertices
		{
			get { return m_Vertices; }
			set { m_Vertices = value ?? new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return m_UV; }
			set { m_UV = value ?? new Vector2[0]; }
		}

		public int[] triangles
		{
			get { return m_Triangles; }
			set { m_Triangles = value ?? new int[0]; }
		}

		public int vertexCount
		{
			get { return m_Vertices.Length; }
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_UV = uv2 = new Vector2[0];
			m_Triangles = new int[0];
			colors = new Color[0];
			colors32 = new Color32[0];
			normals = new Vector3[0];
		}

		/// <summary>Each vertex takes the normalised sum of its triangles' face normals.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			normals = n;
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text)
		{
		}
	}
}
