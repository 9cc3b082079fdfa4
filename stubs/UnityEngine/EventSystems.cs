// Stand-in for the engine's UI event system (UnityEngine.EventSystems): the input module reads
// the mouse from Input each frame, finds the topmost graphic under it (screen-space canvases,
// drawn in hierarchy order) and sends the pointer and drag messages to the nearest object up the
// tree that handles each; RectTransformUtility converts screen points into rectangles.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IInitializePotentialDragHandler : IEventSystemHandler
	{
		void OnInitializePotentialDrag(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	/// <summary>Where and how a pointer acts: its place, its press and what it hit.</summary>
	public class PointerEventData
	{
		public int pointerId;
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public Camera pressEventCamera;
		public GameObject pointerEnter;
		public GameObject pointerPress;
		public GameObject rawPointerPress;
		public GameObject pointerDrag;
		public bool dragging;
		public bool eligibleForClick;
	}

	/// <summary>Catches the pointer messages of its object, so they go no further up.</summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		public void OnPointerDown(PointerEventData eventData)
		{
		}

		public void OnPointerUp(PointerEventData eventData)
		{
		}

		public void OnPointerClick(PointerEventData eventData)
		{
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; private set; }

		void OnEnable()
		{
			current = this;
		}

		/// <summary>Whether the mouse is over a graphic of the UI.</summary>
		public bool IsPointerOverGameObject()
		{
			return IsPointerOverGameObject(-1);
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			BaseInputModule module = GetComponent<BaseInputModule>();
			PointerEventData data = module != null ? module.Last(pointerId) : null;
			return data != null && data.pointerEnter != null;
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		internal abstract PointerEventData Last(int pointerId);
	}

	/// <summary>Turns the mouse into pointer messages, once a frame.</summary>
	public class StandaloneInputModule : BaseInputModule
	{
		/// <summary>How far, in pixels, a press moves before it is a drag.</summary>
		public float dragThreshold = 10f;
		readonly Dictionary<int, PointerEventData> data = new Dictionary<int, PointerEventData>();

		protected PointerEventData GetLastPointerEventData(int id)
		{
			PointerEventData d;
			return data.TryGetValue(id, out d) ? d : null;
		}

		internal override PointerEventData Last(int pointerId)
		{
			return GetLastPointerEventData(pointerId);
		}

		void Update()
		{
			PointerEventData d = GetLastPointerEventData(-1);
			if (d == null)
			{
				d = new PointerEventData { pointerId = -1 };
				data[-1] = d;
			}
			Vector2 position = Input.mousePosition;
			d.delta = position - d.position;
			d.position = position;
			Camera camera;
			d.pointerEnter = Raycast(position, out camera);
			if (Input.GetMouseButtonDown(0))
			{
				d.pressPosition = position;
				d.pressEventCamera = camera;
				d.rawPointerPress = d.pointerEnter;
				d.eligibleForClick = true;
				d.dragging = false;
				GameObject down = Execute<IPointerDownHandler>(d.pointerEnter, h => h.OnPointerDown(d));
				d.pointerPress = down != null ? down : Handler<IPointerClickHandler>(d.pointerEnter);
				d.pointerDrag = Execute<IInitializePotentialDragHandler>(d.pointerEnter, h => h.OnInitializePotentialDrag(d)) ?? Handler<IDragHandler>(d.pointerEnter);
			}
			if (Input.GetMouseButton(0) && d.pointerDrag != null)
			{
				if (!d.dragging && (position - d.pressPosition).magnitude >= dragThreshold)
				{
					d.dragging = true;
					d.eligibleForClick = false;
					Execute<IBeginDragHandler>(d.pointerDrag, h => h.OnBeginDrag(d));
				}
				if (d.dragging && d.delta != Vector2.zero)
					Execute<IDragHandler>(d.pointerDrag, h => h.OnDrag(d));
			}
			if (Input.GetMouseButtonUp(0))
			{
				Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
				if (d.eligibleForClick && d.pointerPress != null && Handler<IPointerClickHandler>(d.pointerEnter) == d.pointerPress)
					Execute<IPointerClickHandler>(d.pointerPress, h => h.OnPointerClick(d));
				if (d.dragging)
					Execute<IEndDragHandler>(d.pointerDrag, h => h.OnEndDrag(d));
				d.pointerPress = d.rawPointerPress = d.pointerDrag = null;
				d.dragging = false;
			}
		}

		/// <summary>The nearest object from go up the tree with a live handler of the kind.</summary>
		static GameObject Handler<T>(GameObject go) where T : class
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
			{
				foreach (Component c in t.gameObject.components)
				{
					Behaviour b = c as Behaviour;
					if (c is T && !c.destroyed && (b == null || b.isActiveAndEnabled))
						return t.gameObject;
				}
			}
			return null;
		}

		static GameObject Execute<T>(GameObject go, System.Action<T> call) where T : class
		{
			GameObject target = Handler<T>(go);
			if (target != null)
			{
				foreach (T handler in target.GetComponents<T>())
					call(handler);
			}
			return target;
		}

		/// <summary>
		/// The topmost graphic under the point, on screen-space canvases; else a 2D collider under
		/// it, seen by the camera of a Physics2DRaycaster.
		/// </summary>
		static GameObject Raycast(Vector2 point, out Camera camera)
		{
			GameObject hit = null;
			camera = null;
			foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
			{
				Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.GetComponent<Camera>();
				foreach (Graphic g in canvas.GetComponentsInChildren<Graphic>())
				{
					if (g.raycastTarget && g.isActiveAndEnabled && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, point, cam))
					{
						hit = g.gameObject;
						camera = cam;
					}
				}
			}
			if (hit != null)
				return hit;
			foreach (Physics2DRaycaster raycaster in Object.FindObjectsOfType<Physics2DRaycaster>())
			{
				Camera cam = raycaster.GetComponent<Camera>();
				Collider2D[] colliders = Physics2D.OverlapCircleAll(cam.ScreenToWorldPoint(point), 0f);
				if (colliders.Length > 0)
				{
					camera = cam;
					return colliders[0].gameObject;
				}
			}
			return null;
		}
	}

	/// <summary>On a camera: lets the pointer reach the 2D colliders that camera sees.</summary>
	[RequireComponent(typeof(Camera))]
	public class Physics2DRaycaster : UIBehaviour
	{
	}
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		static Vector2 ToWorld(Vector2 screen, Camera cam)
		{
			return cam == null ? screen : (Vector2)cam.ScreenToWorldPoint(screen);
		}

		/// <summary>The screen point in the rectangle's local space; false when it can not be placed.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(ToWorld(screenPoint, cam));
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && Contains(rect.rect, local);
		}

		static bool Contains(Rect r, Vector2 p)
		{
			return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
		}

		/// <summary>The bounds of the rectangles under root, in root's local space.</summary>
		public static Bounds CalculateRelativeRectTransformBounds(Transform root)
		{
			bool any = false;
			Vector3 min = Vector3.zero, max = Vector3.zero;
			foreach (RectTransform child in root.GetComponentsInChildren<RectTransform>())
			{
				Rect r = child.rect;
				foreach (Vector2 corner in new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMax), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin) })
				{
					Vector3 p = root.InverseTransformPoint(child.TransformPoint(corner));
					min = any ? new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z)) : p;
					max = any ? new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z)) : p;
					any = true;
				}
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>Scales a canvas for its reference resolution: it keeps that resolution.</summary>
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}
