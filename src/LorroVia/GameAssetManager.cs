/*
 * Caches loaded assets by id in a static dictionary, so each id is loaded at most once until
 * cleared, and lets callers pin ids so clearing skips them. Load resolves an id under the Prefabs/
 * folder, adding .ogg or .prefab when it has no extension; BackgroundLoad fills the same cache
 * asynchronously from a coroutine. UpdateAssets ties these together: it drops cached ids absent
 * from both lists it is given, loads new foreground ids at once, and starts background loading of
 * the rest on the supplied MonoBehaviour.
 */
namespace LorroVia {
  using UnityEngine;
  using System.Collections.Generic;
  using Spark.Lua;
  using System.Collections;

	public class GameAssetManager {
		public static readonly string pref = "Prefabs/";
		/// <summary>
		/// Keyed by the id exactly as passed in, not by the resolved path.
		/// </summary>
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>
		/// Pinned ids survive Clear and ClearAll until ClearProtect empties this set.
		/// </summary>
		static HashSet<string> protectedAssets = new HashSet<string>();

		public static int GetAssetCount() {
			return assets.Count;
		}

		public static Object Load(string assetId) {
			if (string.IsNullOrEmpty(assetId)) {
				return null;
			}
			if (assets.ContainsKey(assetId)) {
				return assets[assetId];
			}
			string path = GameAssetManager.pref + assetId;
			// Any dot counts as an extension. "Audio/hit" becomes "Prefabs/Audio/hit.ogg" and
			// "UI/Panel" becomes "Prefabs/UI/Panel.prefab".
			if (assetId.LastIndexOf(".") < 0) {
				//如果没有后缀则给他加上
				if(assetId.Contains("Audio/")) {
					path += ".ogg";
				}
				else {
					path += ".prefab";
				}
			}
			Object val = Spark.Assets.Load(path);
			// Failed loads are not cached, so a later call for the same id tries again.
			if (val != null) {
				assets.Add(assetId, val);
			}
			return val;
		}

		public static void Load(IEnumerable<string> assetIds) {
			foreach (string id in assetIds) {
				Load(id);
			}
		}

		//根据资源名清空某个资源
		public static void Clear(string assetId) {
			if (assets.ContainsKey(assetId) && !protectedAssets.Contains(assetId)) {
				assets.Remove(assetId);
			}
		}
	
		//清空正在加载的资源
		public static void ClearAll() {
			// Keys are copied first because Clear removes entries from the dictionary being
			// walked.
			List<string> ks = new List<string>(assets.Keys);
			foreach (string each in ks) {
				Clear(each);
			}
		}

		public static void Protect(string assetId) {
			if (protectedAssets.Contains(assetId)) return;
			// Only cached ids can be pinned; an id not yet loaded is ignored.
			if (!assets.ContainsKey(assetId)) return;
			protectedAssets.Add(assetId);
		}

		public static void Protect(IEnumerable<string> assetIds) {
			foreach (string id in assetIds) {
				Protect(id);
			}
		}

		public static void ClearProtect() {
			protectedAssets.Clear();
		}

		//资源的后台加载。
		public static IEnumerator BackgroundLoad(IEnumerable<string> assetIds) {
			float prevTime = Time.realtimeSinceStartup;
			foreach (string assetId in assetIds) {
				// Unlike Load, this path uses Resources.LoadAsync and appends no extension.
				if (!assets.ContainsKey(assetId)) {
					ResourceRequest req = Resources.LoadAsync(pref + assetId);
					yield return req;
					// Checked again because a synchronous Load may have cached the id while this
					// request was pending.
					if (req.asset != null && !assets.ContainsKey(assetId)) {
						assets.Add(assetId, req.asset);
						prevTime = Time.realtimeSinceStartup;
					}
				}
			}
		}

		//对比列表，不在列表的资源则清理掉，不在 appear 列表的资源进行后台加载。新加载的资源不受保护
		public static void UpdateAssets(IEnumerable<string> assetIds, MonoBehaviour root = null, IEnumerable<string> backgroundAssetIds = null) {
			// toClear starts as every cached id; toClearCopy keeps that original set so ids
			// already cached are not queued as new.
			HashSet<string> toClear = new HashSet<string>(assets.Keys);
			HashSet<string> toClearCopy = new HashSet<string>(toClear);
			HashSet<string> newAssets = new HashSet<string>();
			HashSet<string> newBackgroundAssets = new HashSet<string>();

			if(assetIds != null) 
			{
				foreach (string id in assetIds) {
					if (!toClearCopy.Contains(id)) {
						newAssets.Add(id);
					}
					toClear.Remove(id);
				}
			}
			if(backgroundAssetIds != null) 
			{
				foreach (string id in backgroundAssetIds) {
					if (!toClearCopy.Contains(id)) {
						newBackgroundAssets.Add(id);
					}
					toClear.Remove(id);
				}
			}

			// Protected ids left in toClear are skipped inside Clear.
			foreach (string id in toClear) {
				Clear(id);
			}
			Debug.Log("Clear " + toClear.Count + " New " + newAssets.Count + "," + newBackgroundAssets.Count);
			Load(newAssets);
			// Without a root, background ids that are not cached yet are not loaded at all.
			if (root != null && newBackgroundAssets.Count > 0) {
				root.StartCoroutine(BackgroundLoad(newBackgroundAssets));
			}
		}
	}
}
