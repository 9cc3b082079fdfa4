// Stand-in for the engine's drawing side: Mesh keeps its vertex data and bounds; renderers,
// textures and sprites only keep their state; GUI and GUILayout draw nothing.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum RenderTextureFormat
	{
		ARGB32,
		Depth,
		Default = 7
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	/// <summary>A picture: its pixels are kept (blank, white, for a placeholder).</summary>
	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Color.white;
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}
	}

	public class RenderTexture : Texture
	{
		static readonly System.Collections.Generic.List<RenderTexture> pool = new System.Collections.Generic.List<RenderTexture>();
		public readonly int depth;
		public readonly RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		/// <summary>A texture of that size from the pool of released ones, or a new one.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			RenderTexture found = pool.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
			if (found == null)
				return new RenderTexture(width, height, depthBuffer, format);
			pool.Remove(found);
			return found;
		}

		/// <summary>
		/// Does nothing here. In Unity this frees the texture's hardware resources while the object
		/// itself stays usable.
		/// </summary>
		public void Release()
		{
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !pool.Contains(temp))
				pool.Add(temp);
		}
	}

	/// <summary>A sprite: its name, texture and size in pixels.</summary>
	public class Sprite : Object
	{
		public Rect rect;
		public Texture2D texture;

		/// <summary>Sprites are not packed here: the rect on the texture is the sprite's rect.</summary>
		public Rect textureRect
		{
			get { return rect; }
		}
	}

	public sealed class Shader : Object
	{
		static readonly System.Collections.Generic.Dictionary<string, object> globals = new System.Collections.Generic.Dictionary<string, object>();

		/// <summary>
		/// Always returns a new shader carrying the given name and never null. Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		public static void SetGlobalVector(string propertyName, Vector4 vec)
		{
			globals[propertyName] = vec;
		}

		public static void SetGlobalTexture(string propertyName, Texture tex)
		{
			globals[propertyName] = tex;
		}
	}

	/// <summary>A material: its shader and the properties set on it.</summary>
	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new System.Collections.Generic.Dictionary<string, object>(source.properties);
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { properties["_MainTex"] = value; }
		}

		public Color color
		{
			get { object v; return properties.TryGetValue("_Color", out v) ? (Color)v : Color.white; }
			set { properties["_Color"] = value; }
		}

		public void SetFloat(string propertyName, float value)
		{
			properties[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			object v;
			return properties.TryGetValue(propertyName, out v) ? (float)v : 0f;
		}

		public Texture GetTexture(string propertyName)
		{
			object v;
			return properties.TryGetValue(propertyName, out v) ? v as Texture : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			properties[propertyName] = texture;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			properties[propertyName] = vector;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			properties[propertyName + "_ST"] = scale;
		}
	}

	/// <summary>What draws an object: it keeps its enabled flag and materials.</summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_SharedMaterial;
		bool m_Instanced;

		public int sortingOrder;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set
			{
				m_SharedMaterial = value;
				m_Instanced = false;
			}
		}

		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null);
					m_Instanced = true;
				}
				return m_SharedMaterial;
			}
			set
			{
				m_SharedMaterial = value;
				m_Instanced = true;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>A line through points: it keeps its width and points.</summary>
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public float startWidth = 1f;
		public float endWidth = 1f;

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref m_Positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_Positions[index] = position;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		/// <summary>
		/// Gives the same mesh object as sharedMesh. In Unity, reading mesh makes and assigns a
		/// copy of the shared mesh on first access, so edits through it stay with this filter.
		/// </summary>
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

		/// <summary>
		/// The getters for vertices, uv and triangles hand out the stored array itself, so writing
		/// into it changes the mesh. Unity returns a fresh copy each time.
		/// </summary>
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
			// Bounds stay as they were here until RecalculateBounds is called. Unity recalculates
			// them on its own when triangles are assigned.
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

		public Vector3 min
		{
			get { return center - size * 0.5f; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return center + size * 0.5f; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			center = (min + max) * 0.5f;
			size = max - min;
		}
	}

	/// <summary>Immediate-mode drawing: nothing is drawn.</summary>
	public static class GUI
	{
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
		}
	}

	/// <summary>
	/// Immediate-mode layout: nothing is drawn, but the text of each control of the frame's OnGUI
	/// pass is kept in drawn, and Press makes the button of that text report one click.
	/// </summary>
	public static class GUILayout
	{
		public static readonly System.Collections.Generic.List<string> drawn = new System.Collections.Generic.List<string>();
		static string pressed;

		public static void Press(string text)
		{
			pressed = text;
		}

		public static void Label(string text)
		{
			drawn.Add(text);
		}

		public static bool Button(string text)
		{
			drawn.Add(text);
			if (text != pressed)
				return false;
			pressed = null;
			return true;
		}

		public static void BeginHorizontal()
		{
		}

		public static void EndHorizontal()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}
	}

	/// <summary>Editor drawing helpers: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}

	/// <summary>A font; textureRebuildCallback is raised when its glyph texture is rebuilt.</summary>
	public sealed class Font : Object
	{
		public delegate void FontTextureRebuildCallback();

		public FontTextureRebuildCallback textureRebuildCallback;
	}
}
