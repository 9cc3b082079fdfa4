// Stand-in for UnityEngine.Object: the base of everything the engine owns. A destroyed object
// compares equal to null; Destroy takes effect at the end of the frame; Instantiate clones.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8
	}

	public class Object
	{
		internal bool destroyed;

		/// <summary>How the editor treats the object; kept, nothing here reads it.</summary>
		public HideFlags hideFlags;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		/// <summary>Every object made so far, held weakly, for Resources.FindObjectsOfTypeAll.</summary>
		static readonly List<WeakReference<Object>> made = new List<WeakReference<Object>>();

		public Object()
		{
			Register(this);
		}

		static Object Register(Object o)
		{
			lock (made)
				made.Add(new WeakReference<Object>(o));
			return o;
		}

		/// <summary>The objects of the type that are made and not destroyed, assets and inactive ones too.</summary>
		internal static Object[] AllOfType(Type type)
		{
			List<Object> found = new List<Object>();
			lock (made)
			{
				made.RemoveAll(w => !w.TryGetTarget(out Object o) || o.destroyed);
				foreach (WeakReference<Object> w in made)
				{
					if (w.TryGetTarget(out Object o) && type.IsInstanceOfType(o))
						found.Add(o);
				}
			}
			return found.ToArray();
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return o is not null || other == null ? this == o : false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal Object CloneShallow()
		{
			return Register((Object)MemberwiseClone());
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Player.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				Player.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.keptOnLoad = true;
		}

		/// <summary>The first live component of the type on an active object of the scene.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Player.gameObjects.ToArray())
			{
				if (!go.isAsset && !go.destroyed && go.activeInHierarchy)
				{
					T c = go.GetComponent<T>();
					if (c != null)
						return c;
				}
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Player.gameObjects.ToArray())
			{
				if (!go.isAsset && !go.destroyed && go.activeInHierarchy)
					found.AddRange(go.GetComponents<T>());
			}
			return found.ToArray();
		}

		/// <summary>The live components of the type on active objects of the scene, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Player.gameObjects.ToArray())
			{
				if (!go.isAsset && !go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (!c.destroyed && type.IsInstanceOfType(c))
							found.Add(c);
					}
				}
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				typed.SetValue(found[i], i);
			return (Object[])typed;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}
	}
}
