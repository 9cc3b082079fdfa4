/*
 * Keeps a static cache of loaded objects keyed by asset id, and ids in the protected set survive
 * clearing. UpdateAssets compares the requested ids with the cache, clears unrequested ones, loads
 * new ones at once and hands background ids to a coroutine run on the given MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetManager
{
	public static readonly string pref = "Prefabs/";

	static Dictionary<string, Object> assets = new Dictionary<string, Object>();
	static HashSet<string> protectedAssets = new HashSet<string>();

	public static int GetAssetCount() {
		return assets.Count;
	}

	public static Object Load(string assetId)
	{
		if (string.IsNullOrEmpty(assetId))
		{
			return null;
		}

		if (assets.ContainsKey(assetId))
		{
			return assets[assetId];
		}
		var path = pref + assetId;
		// Ids without a dot get an extension: "Audio/hit" loads "Prefabs/Audio/hit.ogg", and
		// "Hero" loads "Prefabs/Hero.prefab".
		if (assetId.LastIndexOf(".") < 0)
		{
			if(assetId.Contains("Audio/"))
			{
				path += ".ogg";
			}
			else
			{
				path += ".prefab";
			}
		}
		Object res = Spark.Assets.Load(path);
		// Null results are not cached, so a later call tries again.
		if (res != null)
		{
			assets.Add(assetId, res);
		}
		return res;
	}

	public static void Load(IEnumerable<string> assetIds)
	{
		foreach (string assetId in assetIds)
		{
			Load(assetId);
		}
	}

	public static void Clear(string assetId)
	{
		if (assets.ContainsKey(assetId) && !protectedAssets.Contains(assetId))
		{
			assets.Remove(assetId);
		}
	}

	public static void ClearAll()
	{
		// Keys are copied first because Clear removes entries from the dictionary being
		// enumerated.
		List<string> keys = new List<string>(assets.Keys);
		foreach (string key in keys)
		{
			Clear(key);
		}
	}

	public static void Protect(string assetId)
	{
		// Only ids already in the cache can be protected.
		if (protectedAssets.Contains(assetId) || !assets.ContainsKey(assetId))
		{
			return;
		}
		protectedAssets.Add(assetId);
	}

	public static void Protect(IEnumerable<string> assetIds)
	{
		foreach (string assetId in assetIds)
		{
			Protect(assetId);
		}
	}

	public static void ClearProtect()
	{
		protectedAssets.Clear();
	}

	public static IEnumerator BackgroundLoad(IEnumerable<string> assetIds)
	{
		var prevTime = Time.realtimeSinceStartup;
		foreach (var assetId in assetIds)
		{
			if (!assets.ContainsKey(assetId))
			{
				// Unlike Load, this path appends no extension.
				var req = Resources.LoadAsync(pref + assetId);
				yield return req;

				// Checked again because another load may have added the id while this request was
				// pending.
				if (req.asset != null && !assets.ContainsKey(assetId))
				{
					assets.Add(assetId, req.asset);
					prevTime = Time.realtimeSinceStartup;
				}
			}
		}
	}

 	public static void UpdateAssets(IEnumerable<string> assetIds, MonoBehaviour root = null, IEnumerable<string> backgroundAssetIds = null)
	{
		var curAssetIds = new HashSet<string>(assets.Keys);
		// Starts as every cached id, and ids named in either list are dropped from it, leaving the
		// ones to clear, though protected ones stay cached.
		var removedAssetIds = new HashSet<string>(curAssetIds);
		var newAssetIds = new HashSet<string>();
		var newBackgroundAssetIds = new HashSet<string>();
		if (assetIds != null) {
			foreach(var assetId in assetIds) {
				if (!curAssetIds.Contains(assetId)) {
					newAssetIds.Add(assetId);
				}
				removedAssetIds.Remove(assetId);
			}
		}
		if (backgroundAssetIds != null) {
			foreach(var assetId in backgroundAssetIds) {
				if (!curAssetIds.Contains(assetId)) {
					newBackgroundAssetIds.Add(assetId);
				}
				removedAssetIds.Remove(assetId);
			}
		}
		foreach(var assetId in removedAssetIds) {
			Clear(assetId);
		}
		Debug.Log("Clear " + removedAssetIds.Count + " New " + newAssetIds.Count + "," + newBackgroundAssetIds.Count);
		Load(newAssetIds);
		// Without a root, new background ids are not loaded.
		if (root != null && newBackgroundAssetIds.Count > 0)
		{
			root.StartCoroutine(BackgroundLoad(newBackgroundAssetIds));
		}
	}
}
