// The engine stand-in's own driver, in the Unity player's place: Player.Frame() runs one frame of
// the life cycle (Start, Update, coroutines, LateUpdate, OnGUI, end of frame, destruction, scene
// loading) with a fixed 1/60 s of time, and sceneBuilder builds a scene's root objects by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each frame runs Start for behaviours not yet started, then fixed steps with trigger checks,
	/// Update, coroutines, LateUpdate, OnGUI, end of frame, due destruction and scene loads. OnGUI
	/// is sent once a frame, while Unity may send it several times a frame, once per GUI event.
	/// Destroying a Transform is ignored without a message, while Unity logs an error. Messages are
	/// found by reflection by name and argument count through the base types, and are cached per
	/// type.
	/// </summary>
	public static class Player
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Builds the named scene's root objects; the host or a test sets it.</summary>
		public static Action<string> sceneBuilder;

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
		static readonly List<AsyncOperation> completing = new List<AsyncOperation>();
		static float fixedTime;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;

		/// <summary>Runs n frames.</summary>
		public static void Run(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			Time.NextFrame();
			Input.NextFrame();
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			while (fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics2D.Step();
				ResumeCoroutines(Phase.FixedUpdate);
			}
			foreach (AsyncOperation op in completing.ToArray())
				op.Done();
			completing.Clear();
			Each("Update");
			ResumeCoroutines(Phase.Update);
			Each("LateUpdate");
			foreach (AsyncOperation op in sceneLoads.ToArray())
				op.Advance();
			GUILayout.drawn.Clear();
			Each("OnGUI");
			ResumeCoroutines(Phase.EndOfFrame);
			DestroyDue();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			foreach (AsyncOperation op in sceneLoads.ToArray())
			{
				if (op.activate)
				{
					sceneLoads.Remove(op);
					LoadScene(op.level);
					op.Done();
				}
			}
		}

		/// <summary>Destroys every object and clears the clock, the input and the pending loads.</summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.transform.parent == null)
					DestroyNow(go);
			}
			destroyQueue.Clear();
			sceneLoads.Clear();
			completing.Clear();
			coroutines.Clear();
			fixedTime = 0;
			Physics2D.Reset();
			pendingLevel = null;
			Time.Reset();
			Input.Reset();
			Random.Reset();
			Application.logCallback = null;
			AndroidJavaObject.calls.Clear();
			Screen.SetResolution(750, 1334, true);
		}

		static void Each(string message, params object[] args)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Send(b, message, args);
			}
		}

		/// <summary>The application goes to the background (true) or comes back: OnApplicationPause to every behaviour.</summary>
		public static void Pause(bool paused)
		{
			Each("OnApplicationPause", paused);
		}

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == argCount)
						{
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a life cycle message; an exception is logged and the frame goes on, as in the engine.</summary>
		internal static void Send(Component c, string message, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), message, args.Length);
			if (m == null)
				return;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
		}

		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null)
				return;
			behaviours.Add(b);
			if (c.gameObject.activeInHierarchy)
				Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				Send(b, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed)
					continue;
				if (active)
					Wake(b);
				else
				{
					StopCoroutines(b, co => true);
					if (b.enabled && b.awoken)
						Send(b, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
					ActivationChanged(child.gameObject, active);
			}
		}

		internal static void QueueDestroy(Object obj, float time)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
		}

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value <= Time.time)
				{
					destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (comp is Transform)
				return;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c, active);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				go.transform.destroyed = true;
				gameObjects.Remove(go);
			}
			else if (comp != null)
			{
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			Behaviour b = c as Behaviour;
			if (b != null && !b.destroyed)
			{
				StopCoroutines(b, co => true);
				if (active && b.enabled && b.awoken)
					Send(b, "OnDisable");
				if (b.awoken)
					Send(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		internal static void LoadLevel(string name)
		{
			pendingLevel = name;
		}

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation(name);
			sceneLoads.Add(op);
			return op;
		}

		/// <summary>Loads a scene now: destroys what is not kept on load, then asks the host to build it.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad && !go.isAsset)
					DestroyNow(go);
			}
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			if (sceneBuilder == null)
				Debug.LogError("Level '" + name + "' couldn't be loaded: no scene builder");
			else
				sceneBuilder(name);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == owner && which(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		static void StopCoroutines(Behaviour b, Predicate<Coroutine> which)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null)
				StopCoroutines(mb, which);
		}

		internal enum Phase
		{
			FixedUpdate,
			Update,
			EndOfFrame
		}

		static void ResumeCoroutines(Phase phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.Ready(phase))
					Step(co);
			}
		}

		/// <summary>An operation that is done at the start of the next frame.</summary>
		internal static void Complete(AsyncOperation op)
		{
			completing.Add(op);
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					co.stack.Clear();
				}
				if (!more)
				{
					if (co.stack.Count > 0)
						co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
						coroutines.Remove(co);
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.stack.Push((IEnumerator)current);
					continue;
				}
				co.Wait(current);
				return;
			}
		}
	}
}
