using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Spark
{
	/// <summary>
	/// Loads the game's assets by their path under SparkAssets ("Prefabs/Model/x.prefab"): from
	/// the downloaded bundle named after the asset (x.assetbundle in SparkTools.assetsPath) when
	/// the asset index lists it, else from the assets the build holds. Open bundles stay in an
	/// LRU cache.
	/// </summary>
	public static class Assets
	{
		/// <summary>
		/// The bundle holding the XML tables.
		/// </summary>
		public static string xmlABName = "xml";

		private static readonly LRUCache bundles = new LRUCache(32, 32);
		private static Hashtable index = new Hashtable();

		/// <summary>
		/// Takes the asset index (JSON: bundle file name to url, md5 and size).
		/// </summary>
		public static void InitIndex(string text)
		{
			index = JSON.Parse(text) as Hashtable ?? new Hashtable();
		}

		private static AssetBundle Bundle(string name)
		{
			string id = name + ".assetbundle";
			return index.ContainsKey(id) ? bundles.Get(Path.Combine(SparkTools.assetsPath, id)) : null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// The asset at path; bundle names the bundle to look in first (null: the one named after
		/// the asset).
		/// </summary>
		public static T Load<T>(string path, string bundle = null) where T : Object
		{
			return Load(path, typeof(T), bundle) as T;
		}

		public static Object Load(string path, Type type)
		{
			return Load(path, type, null);
		}

		private static Object Load(string path, Type type, string bundleName)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			AssetBundle bundle = Bundle(bundleName ?? name);
			Object asset = bundle != null ? bundle.Load(name, type) : null;
			return asset != null ? asset : Resources.Load(path.Substring(0, path.Length - Path.GetExtension(path).Length), type);
		}

		/// <summary>
		/// The downloaded bundle of Lua scripts, or null when the index has none.
		/// </summary>
		public static AssetBundle GetLuaAssetBundle()
		{
			return Bundle("LuaAB");
		}

		/// <summary>
		/// Saves a downloaded bundle, closing the old one of that path first.
		/// </summary>
		public static void CreateOrUpdate(string path, byte[] data)
		{
			if (bundles.Contain(path))
			{
				AssetBundle old = bundles.Get(path);
				bundles.Delete(path);
				old.Unload(false);
			}
			FileUtil.WriteBytes(path, data);
		}

		/// <summary>
		/// Closes every open bundle.
		/// </summary>
		public static void UnloadBundles()
		{
			bundles.Clear();
		}
	}
}
