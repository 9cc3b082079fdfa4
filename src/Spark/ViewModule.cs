/*
 * Declares a component that stores a prefab reference set in the Inspector, and an empty class.
 */
using SLua;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Spark
{
	public class ViewModuleLoader : MonoBehaviour
	{

		[SerializeField] private GameObject mPrefab;
	}

	class ViewModule
	{

	}
}
