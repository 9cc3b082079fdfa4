/*
 * Caches loaded AssetBundles by key and evicts the least recently used one. The dictionary holds
 * the bundles and the linked list holds their keys in use order, oldest first. Get moves a hit to
 * the end, and Add evicts from the front before inserting. Bundles removed by eviction or Clear
 * are unloaded with Unload(false).
 */
using System.Collections.Generic;
using UnityEngine;

public class LRUCache {

	private Dictionary<string, AssetBundle> cache;
	private LinkedList<string> queue;
	private int max;
	/// <summary>
	/// capacity only sets the dictionary's starting size; _max is the entry limit that
	/// checkCapacity enforces.
	/// </summary>
	public LRUCache(int capacity, int _max) {
		cache = new Dictionary<string, AssetBundle> (capacity);
		queue = new LinkedList<string> ();
		max = _max;
	}

	public int Count {
		get {
			return cache.Count;
		}
	}
	public void Add(string key, AssetBundle value) {
		
		// if already exist, pass
		if (key == null) {
			return;
		}
		// A key that is already cached is left where it is in the use order and is not moved to
		// the end.
		if (cache.ContainsKey (key)) {
			return;
		}

		checkCapacity ();

		cache.Add (key, value);
		queue.AddLast (key);
	}


	public void Delete(string key) {
		if (key == null) {
			return;
		}
		queue.Remove (key);
		cache.Remove (key);
	}

	private void checkCapacity() {
		int count = cache.Count;
		if (count >= max) {
			// Removes the count - max + 1 oldest entries. For example, with max 3 and 3 entries it
			// removes one, which leaves room for the new entry.
			for (int i = 0; i < (count - max) + 1; i++) {
				string firstKey = queue.First.Value;
				AssetBundle assetBundle;
				cache.TryGetValue (firstKey, out assetBundle);
				cache.Remove (firstKey);
				queue.RemoveFirst ();
				if (assetBundle != null) {
                    assetBundle.Unload(false);
                }
            }
		}
	}

	public void Clear() {
		int count = cache.Count;
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				string firstKey = queue.First.Value;
				AssetBundle assetBundle;
				cache.TryGetValue (firstKey, out assetBundle);
				cache.Remove (firstKey);
				queue.RemoveFirst ();
				if (assetBundle != null) {
                    assetBundle.Unload(false);
                }
            }
		}

	}

	public bool Contain(string key) {
		return cache.ContainsKey (key);
	}
	public AssetBundle Get(string key) {
		AssetBundle assetBundle = null;
		cache.TryGetValue (key, out assetBundle);
		if (assetBundle == null) {
			// On a miss the key is used as a file path to load the bundle. The loaded bundle is
			// then added to the cache, which may evict the oldest entry.
			assetBundle = AssetBundle.CreateFromFile (key);
			if (assetBundle != null) {
				this.Add(key, assetBundle);
            }
        }
        else {
			queue.Remove(key);
			queue.AddLast(key);
		}
		return assetBundle;
	}



}
