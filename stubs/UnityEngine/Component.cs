// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: components on a GameObject,
// the enabled flag and the life cycle messages, and coroutines; and Animator's hash of a name.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Components reach everything through their GameObject: the tag, the transform and every
	/// GetComponent call forward to m_GameObject, and the name does too while it is set. Behaviour
	/// sends OnEnable or OnDisable through Player only on a real change after awakening on an
	/// active object. MonoBehaviour hands coroutines to Player, and one started by name is found by
	/// reflection and later stopped by that name.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		/// <summary>The Camera on the same object (the engine's shortcut).</summary>
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		/// <summary>The Collider2D on the same object (the engine's shortcut).</summary>
		public Collider2D collider2D
		{
			get { return GetComponent<Collider2D>(); }
		}

		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (awoken && gameObject.activeInHierarchy)
					Player.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Player.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object[] args = value == null ? new object[0] : new object[] { value };
			IEnumerator routine = (IEnumerator)Player.FindMethod(GetType(), methodName, args.Length).Invoke(this, args);
			return Player.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Player.StopCoroutines(this, co => co.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Player.StopCoroutines(this, co => co.routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Player.StopCoroutines(this, co => co == routine);
		}

		public void StopAllCoroutines()
		{
			Player.StopCoroutines(this, co => true);
		}
	}

	public sealed class Animator : Behaviour
	{
		/// <summary>A hash of the name that is the same in every process (32-bit FNV-1a over UTF-8).</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
				hash = (hash ^ b) * 16777619;
			return (int)hash;
		}
	}
}
