// Stand-in for UnityEngine.Transform and RectTransform: parent and children, local and world
// position, rotation and scale, and Find by name or path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void TakeOver(Transform old)
		{
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			m_Parent = old.m_Parent;
			if (m_Parent != null)
				m_Parent.children[m_Parent.children.IndexOf(old)] = this;
			children = old.children;
			foreach (Transform child in children)
				child.m_Parent = this;
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null)
				m_Parent.children.Remove(this);
			m_Parent = parent;
			if (parent != null)
				parent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
				Player.ActivationChanged(gameObject, !wasActive);
		}

		static float Div(float a, float b)
		{
			return b == 0 ? 0 : a / b;
		}

		/// <summary>Moves this to the end of its parent's children, drawn last.</summary>
		public void SetAsLastSibling()
		{
			if (m_Parent != null)
			{
				m_Parent.children.Remove(this);
				m_Parent.children.Add(this);
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return new Matrix4x4(TransformPoint(Vector3.zero), rotation, lossyScale); }
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		/// <summary>
		/// A transform with no parent always gives 0 here. In Unity a root gives its index among
		/// the scene's root objects.
		/// </summary>
		public int GetSiblingIndex()
		{
			return m_Parent != null ? m_Parent.children.IndexOf(this) : 0;
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent != null)
			{
				m_Parent.children.Remove(this);
				m_Parent.children.Insert(Mathf.Clamp(index, 0, m_Parent.children.Count), this);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Walks a snapshot of the children taken at the call, so reparenting during the loop does
		/// not change what is visited. Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		/// <summary>The engine's older name for Find.</summary>
		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part)
					{
						found = child;
						break;
					}
				}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (m_Parent == null ? point : m_Parent.InverseTransformPoint(point)) - localPosition;
			p = Quaternion.Inverse(localRotation) * p;
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
	}

	/// <summary>
	/// A transform laid out in its parent's rectangle: anchors (fractions of the parent's size),
	/// pivot, size and the anchored position, which places the pivot relative to the anchors. A
	/// root (a Canvas) spans the screen.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);

		Rect ParentRect
		{
			get
			{
				RectTransform parentRect = m_Parent as RectTransform;
				return parentRect != null ? parentRect.rect : new Rect(0, 0, 0, 0);
			}
		}

		/// <summary>The rectangle in local space, around the pivot.</summary>
		public Rect rect
		{
			get
			{
				Vector2 size = m_Parent is RectTransform ? sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentRect.size) : new Vector2(Screen.width, Screen.height);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		Vector2 AnchorReference
		{
			get
			{
				Rect parent = ParentRect;
				Vector2 anchor = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
				return parent.position + Vector2.Scale(anchor, parent.size);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference; }
			set
			{
				Vector2 p = value + AnchorReference;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		/// <summary>The lower left corner's offset from the lower left anchor.</summary>
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 change = value - offsetMin;
				sizeDelta -= change;
				anchoredPosition += Vector2.Scale(change, Vector2.one - pivot);
			}
		}

		/// <summary>The upper right corner's offset from the upper right anchor.</summary>
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 change = value - offsetMax;
				sizeDelta += change;
				anchoredPosition += Vector2.Scale(change, pivot);
			}
		}
	}
}
