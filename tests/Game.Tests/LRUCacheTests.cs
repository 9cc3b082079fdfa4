/*
 * Exercises LRUCache holding AssetBundles loaded from real files. Each test gets its own temp
 * directory: xUnit builds a new instance per test, so the constructor creates the directory and
 * Dispose deletes it. Bundle writes a zip with one entry to load. Get loads a path or returns the
 * cached bundle and marks it recently used. Eviction and Clear unload bundles, while Delete only
 * forgets one.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

public class LRUCacheTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "lru-" + Guid.NewGuid().ToString("N"));

	public LRUCacheTests()
	{
		Directory.CreateDirectory(dir);
	}

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	string Bundle(string name)
	{
		string path = Path.Combine(dir, name);
		using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
			zip.CreateEntry(name + ".txt");
		return path;
	}

	[Fact]
	public void EvictsAndUnloadsTheLeastRecentlyUsedBundle()
	{
		// With a second argument of 2, Count stays at 2, so the third bundle pushes one out.
		LRUCache cache = new LRUCache(4, 2);
		string a = Bundle("a"), b = Bundle("b"), c = Bundle("c");

		AssetBundle bundleA = cache.Get(a);
		AssetBundle bundleB = cache.Get(b);
		// Getting a again returns the same object and makes it the most recently used. c therefore
		// evicts b rather than a.
		Assert.Same(bundleA, cache.Get(a));
		cache.Get(c);

		Assert.Equal(2, cache.Count);
		Assert.True(cache.Contain(a));
		Assert.False(cache.Contain(b));
		Assert.True(cache.Contain(c));
		// Unity's == reports the evicted, unloaded bundle as null, while a stays loaded.
		Assert.True(bundleB == null);
		Assert.True(bundleA != null);
	}

	[Fact]
	public void DeleteLeavesTheBundleLoadedWhileClearUnloadsEveryBundle()
	{
		LRUCache cache = new LRUCache(4, 4);
		string a = Bundle("a"), b = Bundle("b");
		AssetBundle bundleA = cache.Get(a);
		AssetBundle bundleB = cache.Get(b);

		// Delete drops a from the cache but leaves it loaded; Clear below empties the cache and
		// unloads what it held.
		cache.Delete(a);
		Assert.False(cache.Contain(a));
		Assert.True(bundleA != null);

		cache.Clear();
		Assert.Equal(0, cache.Count);
		Assert.True(bundleB == null);
	}

	[Fact]
	public void AMissingFileIsNotCached()
	{
		LRUCache cache = new LRUCache(4, 2);

		// A path with no file gives null and adds nothing.
		Assert.True(cache.Get(Path.Combine(dir, "missing")) == null);
		Assert.Equal(0, cache.Count);
	}
}
