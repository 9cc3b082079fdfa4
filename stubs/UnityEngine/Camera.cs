// Stand-in for the engine's cameras, screen and canvas: Camera converts between world, viewport
// and screen points for real (orthographic, or perspective by field of view), within its viewport
// rect on a screen whose size is a setting. Rendering itself is not done: the render settings
// are kept.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		/// <summary>The screen's size in pixels: a portrait phone until SetResolution changes it.</summary>
		public static int width { get; private set; } = 750;
		public static int height { get; private set; } = 1334;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
				canvas.Place();
		}
	}

	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		public int cullingMask = -1;
		public float depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		internal Shader replacementShader;
		internal string replacementTag;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Player.gameObjects.ToArray())
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy && !go.isAsset)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				}
				return null;
			}
		}

		public void CopyFrom(Camera other)
		{
			rect = other.rect;
			targetTexture = other.targetTexture;
			cullingMask = other.cullingMask;
			depth = other.depth;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		public void SetReplacementShader(Shader shader, string replacementTag)
		{
			replacementShader = shader;
			this.replacementTag = replacementTag;
		}

		Rect PixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Rect pixels = PixelRect;
			float half = HalfHeight(local.z);
			float aspect = pixels.height == 0 ? 1 : pixels.width / pixels.height;
			if (half == 0)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / (half * aspect) * 0.5f + 0.5f, local.y / half * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Rect pixels = PixelRect;
			float half = HalfHeight(position.z);
			float aspect = pixels.height == 0 ? 1 : pixels.width / pixels.height;
			Vector3 local = new Vector3((position.x - 0.5f) * 2 * half * aspect, (position.y - 0.5f) * 2 * half, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pixels = PixelRect;
			return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pixels = PixelRect;
			Vector3 viewport = new Vector3(pixels.width == 0 ? 0 : (position.x - pixels.x) / pixels.width, pixels.height == 0 ? 0 : (position.y - pixels.y) / pixels.height, position.z);
			return ViewportToWorldPoint(viewport);
		}
	}

	/// <summary>
	/// The root of a UI: an overlay canvas at the top of the tree spans the screen, in pixels; one
	/// rendered by its camera (the Camera on its object) is scaled so that the screen's height in
	/// canvas units covers that camera's view.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public bool overrideSorting;
		public int sortingOrder;

		void OnEnable()
		{
			Place();
		}

		internal void Place()
		{
			if (transform.parent != null)
				return;
			if (renderMode == RenderMode.ScreenSpaceOverlay)
				transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
			else if (renderMode == RenderMode.ScreenSpaceCamera && camera != null && camera.orthographic)
			{
				float scale = 2 * camera.orthographicSize / Screen.height;
				transform.localScale = new Vector3(scale, scale, scale);
			}
		}
	}
}
