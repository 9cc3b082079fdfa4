// Stand-in for UnityEngine.GameObject: a node of the object tree holding its components, with
// activation that drives the MonoBehaviour life cycle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Components sit in a list with the Transform always first, and every lookup skips destroyed
	/// ones. Life-cycle calls go to Player through Register, Added and ActivationChanged.
	/// AddComponent first adds any of up to three RequireComponent types that are missing. Find
	/// matches the last path part against active, non-asset objects that are not destroyed, then
	/// checks the remaining parts upward through the parents, and a leading slash requires the top
	/// part to be a root.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keptOnLoad;
		internal bool isAsset;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			if (withTransform)
				Attach(new Transform());
			Player.Register(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			if (c is Transform)
			{
				if (components.Count > 0 && components[0] is Transform)
					components[0] = c;
				else
					components.Insert(0, c);
			}
			else
				components.Add(c);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				// An asset (a loaded prefab) is not in the scene, so nothing of it is active there.
				Transform parent = transform.parent;
				return activeSelfValue && (parent == null ? !isAsset : parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy)
				Player.ActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
				}
			}
			if (type == typeof(RectTransform))
			{
				RectTransform rt = new RectTransform();
				rt.TakeOver(transform);
				Attach(rt);
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Player.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
					list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Player.gameObjects.ToArray())
			{
				if (go.isAsset || go.destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				int start = path[0] == "" ? 1 : 0;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= start && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (start == 0 || t.parent == null))
					return go;
			}
			return null;
		}
	}
}
