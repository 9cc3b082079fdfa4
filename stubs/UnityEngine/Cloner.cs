// The engine stand-in's Instantiate: a GameObject tree is copied with its components; fields the
// engine would serialize (public or [SerializeField]) are copied, and references that lead inside
// the tree are re-pointed at the copy. The copy wakes as a new object does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree in two passes. CopyTree builds each object, transform and component
	/// and records original-to-copy pairs in a reference-keyed map. CopyFields then fills each
	/// copied component's serializable fields, swapping any engine object found in the map for its
	/// copy. OnBeforeSerialize runs on the source first and OnAfterDeserialize on the copy after,
	/// and Player.Added runs only once the root is placed.
	/// </summary>
	static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = go ?? comp.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (ISerializationCallbackReceiver r in src.GetComponentsInChildren<ISerializationCallbackReceiver>(true))
				r.OnBeforeSerialize();
			List<GameObject> order = new List<GameObject>();
			GameObject root = CopyTree(src, null, map, order);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, 0);
			}
			foreach (ISerializationCallbackReceiver r in root.GetComponentsInChildren<ISerializationCallbackReceiver>(true))
				r.OnAfterDeserialize();
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			foreach (GameObject o in order)
			{
				foreach (Component c in o.components.ToArray())
					Player.Added(c);
			}
			return go != null ? (Object)root : (Object)map[comp];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> order)
		{
			GameObject go = new GameObject(src.name, false);
			Transform t = src.transform is RectTransform ? new RectTransform() : new Transform();
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			go.Attach(t);
			go.activeSelfValue = src.activeSelfValue;
			go.layer = src.layer;
			go.tag = src.tag;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.children.Add(t);
			}
			map[src] = go;
			map[src.transform] = t;
			order.Add(go);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, t, map, order);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
						f.SetValue(to, Copy(f.GetValue(from), map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			// Arrays and lists whose element is itself an array or list pass this check, though
			// Unity does not serialize nested collections.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && t.IsValueType)
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			if (depth >= MaxDepth)
				return null;
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(Copy(item, map, depth + 1));
				return list;
			}
			object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
			CopyFields(value, copy, map, depth + 1);
			return copy;
		}
	}
}
