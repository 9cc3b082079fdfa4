using System;
using System.Collections;
using UnityEngine;

namespace Spark
{
	/// <summary>
	/// Coroutines for code that has no MonoBehaviour of its own (run by a hidden object kept across
	/// scene loads), making child objects, and the folder downloaded assets go to.
	/// </summary>
	public static class SparkTools
	{
		private static CoroutineRunner runner;

		private class CoroutineRunner : MonoBehaviour
		{
		}

		/// <summary>
		/// Where downloaded asset bundles and their index are kept.
		/// </summary>
		public static string assetsPath
		{
			get { return Application.persistentDataPath; }
		}

		public static Coroutine StartCoroutine(IEnumerator routine)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("SparkTools");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<CoroutineRunner>();
			}
			return runner.StartCoroutine(routine);
		}

		/// <summary>
		/// A new empty child of parent, at its origin.
		/// </summary>
		public static GameObject AddChild(GameObject parent)
		{
			GameObject go = new GameObject("GameObject");
			if (parent != null)
			{
				go.transform.SetParent(parent.transform, false);
				go.layer = parent.layer;
			}
			return go;
		}

		/// <summary>
		/// A copy of the prefab as a child of parent, keeping the prefab's local layout.
		/// </summary>
		public static GameObject AddChild(GameObject parent, GameObject prefab)
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform, false);
				go.layer = parent.layer;
			}
			return go;
		}

		/// <summary>
		/// A new child of parent with a component of type T.
		/// </summary>
		public static T AddChild<T>(GameObject parent) where T : Component
		{
			GameObject go = AddChild(parent);
			go.name = typeof(T).Name;
			T component = go.GetComponent<T>();
			return component != null ? component : go.AddComponent<T>();
		}

		public static void SetActive(GameObject go, bool active)
		{
			if (go != null && go.activeSelf != active)
			{
				go.SetActive(active);
			}
		}

		/// <summary>
		/// Throws when the condition does not hold.
		/// </summary>
		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				throw new Exception(message);
			}
		}
	}
}
