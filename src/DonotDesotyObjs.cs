using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects handed to it across scene loads, until DestorySelf destroys them all.
/// </summary>
public class DonotDesotyObjs
{
	private static DonotDesotyObjs instance;
	private List<GameObject> objs = new List<GameObject>();

	public static DonotDesotyObjs GetInstance()
	{
		if (instance == null)
			instance = new DonotDesotyObjs();
		return instance;
	}

	public void AddObj(GameObject obj)
	{
		if (!objs.Contains(obj))
		{
			objs.Add(obj);
			Object.DontDestroyOnLoad(obj);
		}
	}

	public void DestorySelf()
	{
		foreach (GameObject obj in objs)
		{
			if (obj != null)
				Object.Destroy(obj);
		}
		objs.Clear();
	}
}
