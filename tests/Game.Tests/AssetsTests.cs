/*
 * Tests the hot update, the asset loader, the asset cache and the asset finder against an HTTP
 * server on the loopback address. The constructor points UpdateManager at that server and runs a
 * Lua chunk named "storage", whose functions only store what they are given in a global table, so
 * the Lua helper can read back which callbacks the C# side reached. Saved and SaveLocal read and
 * write files under Application.persistentDataPath, where the updater compares local files with
 * the served index. Dispose puts back the static base URL and the loader delegate, so later tests
 * see the values they had before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LorroVia;
using SLua;
using Spark.Lua;
using UnityEngine;
using Xunit;

/// <summary>
/// The hot update and the asset downloads against a small HTTP server on 127.0.0.1; Lua's storage
/// functions only record what the C# tells them.
/// </summary>
public class AssetsTests : EngineTest
{
	/// <summary>
	/// Each callback records its last argument; firstBattle instead counts its calls, so a test can
	/// tell one start from two.
	/// </summary>
	const string Storage = @"
storage = {}
function storage.SetLoadProcess(p) storage.progress = p end
function storage.ShowMessage(text) storage.message = text end
function storage.SetUpdateInfo(wifi, tips) storage.tips = tips end
function storage.firstBattle() storage.started = (storage.started or 0) + 1 end
";
	/// <summary>
	/// The served index: two bundles, each with a url relative to the base URL, an md5 that is
	/// compared with the saved index, and a size.
	/// </summary>
	const string Index = "{\"a.assetbundle\":{\"url\":\"files/a.assetbundle\",\"md5\":\"m1\",\"size\":2048},"
		+ "\"b.assetbundle\":{\"url\":\"files/b.assetbundle\",\"md5\":\"m2\",\"size\":4096}}";

	/// <summary>
	/// Captured at construction so Dispose can restore the shared static.
	/// </summary>
	readonly string savedBaseUrl = UpdateManager.baseAssetURL;
	readonly LocalHttpServer http = new LocalHttpServer();

	public AssetsTests()
	{
		UpdateManager.baseAssetURL = http.url;
		// Only the module name "storage" resolves; any other name gives null.
		LuaState.loaderDelegate = name => name == "storage" ? Encoding.UTF8.GetBytes(Storage) : null;
		LuaVM.Run(done => { }, "storage");
	}

	public override void Dispose()
	{
		http.Dispose();
		LuaState.loaderDelegate = null;
		UpdateManager.baseAssetURL = savedBaseUrl;
		base.Dispose();
	}

	/// <summary>
	/// Lua numbers come back as double, hence the (double) casts and the 1.0 comparisons below.
	/// </summary>
	static object Lua(string name)
	{
		return LuaVM.GetObject("storage." + name);
	}

	/// <summary>
	/// Null means the file was never written or was removed, which several asserts rely on.
	/// </summary>
	static string Saved(string file)
	{
		string path = Path.Combine(Application.persistentDataPath, file);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	static void SaveLocal(string file, string text)
	{
		Spark.FileUtil.WriteString(Path.Combine(Application.persistentDataPath, file), text);
	}

	[Fact]
	public void HotUpdateDownloadsWhatIsMissingThenNothing()
	{
		// The saved index already lists a with md5 m1, so a is kept although the server's copy
		// differs; b is new; c is only in the saved index and is expected to be deleted; open.mp4
		// is fetched too.
		http.Serve("Android/__index.txt", Index);
		http.Serve("files/a.assetbundle", "new a");
		http.Serve("files/b.assetbundle", "b");
		http.Serve("welsatro-air-resource/open.mp4", "video");
		SaveLocal("__index.txt", "{\"a.assetbundle\":{\"url\":\"files/a.assetbundle\",\"md5\":\"m1\",\"size\":2048},"
			+ "\"c.assetbundle\":{\"url\":\"files/c.assetbundle\",\"md5\":\"m3\",\"size\":1}}");
		SaveLocal("a.assetbundle", "a");
		SaveLocal("c.assetbundle", "c");

		// CheckNetType fetches the index and, with files missing, reports through SetUpdateInfo
		// and waits; only StartHotUpdate downloads and then calls firstBattle.
		UpdateManager.instance.CheckNetType();
		RunUntil(() => Lua("tips") != null);
		Assert.Null(Lua("started"));
		UpdateManager.instance.StartHotUpdate();
		RunUntil(() => Lua("started") != null);

		// Sorted because the downloads may be requested in any order.
		string[] fetched = http.Requested();
		Array.Sort(fetched, StringComparer.Ordinal);
		Assert.Equal(new[] { "Android/__index.txt", "files/b.assetbundle", "welsatro-air-resource/open.mp4" }, fetched);
		Assert.Equal("a", Saved("a.assetbundle"));
		Assert.Equal("b", Saved("b.assetbundle"));
		Assert.Equal("video", Saved("open.mp4"));
		Assert.Null(Saved("c.assetbundle"));
		Assert.Equal(Index, Saved("__index.txt"));
		Assert.Equal(1.0, Lua("progress"));

		// Everything now matches, so only the index is fetched and firstBattle runs without
		// StartHotUpdate; Requested holds only what was asked since its previous call.
		UpdateManager.instance.CheckNetType();
		RunUntil(() => (double)Lua("started") == 2);
		Assert.Equal(new[] { "Android/__index.txt" }, http.Requested());

		// A file the saved index lists with another hash is fetched again.
		http.Serve("Android/__index.txt", Index.Replace("m1", "m4"));
		// Resets tips to null so the next wait needs a fresh SetUpdateInfo call.
		LuaVM.GetFunction("storage.SetUpdateInfo").call(false, null);
		UpdateManager.instance.CheckNetType();
		RunUntil(() => Lua("tips") != null);
		UpdateManager.instance.StartHotUpdate();
		RunUntil(() => (double)Lua("started") == 3);
		Assert.Equal(new[] { "Android/__index.txt", "files/a.assetbundle" }, http.Requested());
		Assert.Equal("new a", Saved("a.assetbundle"));
	}

	[Fact]
	public void AMissingFileReportsAndTheUpdateStops()
	{
		http.Serve("Android/__index.txt", Index);
		http.Serve("files/a.assetbundle", "a");
		// With open.mp4 present only the bundles are fetched, and b is not served, so its download
		// fails.
		SaveLocal("open.mp4", "video");

		UpdateManager.instance.CheckNetType();
		RunUntil(() => Lua("tips") != null);
		UpdateManager.instance.StartHotUpdate();
		RunUntil(() => Lua("message") != null);
		// Extra frames let any late save or firstBattle call show up before the asserts.
		Player.Run(30);

		Assert.Equal(Localization.Get("net_Fail"), Lua("message"));
		Assert.Null(Lua("started"));
		// A failed update leaves no index saved.
		Assert.Null(Saved("__index.txt"));

		// Asked again once the file is there, the update ends once.
		http.Serve("files/b.assetbundle", "b");
		// Retried once b is served; started must read exactly 1.0 after 30 more frames.
		UpdateManager.instance.StartHotUpdate();
		RunUntil(() => Lua("started") != null);
		Player.Run(30);
		Assert.Equal(1.0, Lua("started"));
		Assert.Equal("b", Saved("b.assetbundle"));
	}

	[Fact]
	public void AnIndexEntryThatIsNoTableIsSkipped()
	{
		// "broken" maps to a number, not a table.
		string index = "{\"a.assetbundle\":{\"url\":\"files/a.assetbundle\",\"md5\":\"m1\",\"size\":10},\"broken\":5}";
		http.Serve("Android/__index.txt", index);
		http.Serve("files/a.assetbundle", "a");
		SaveLocal("open.mp4", "video");

		UpdateManager.instance.CheckNetType();
		// started is reached without StartHotUpdate, and tips stay null.
		RunUntil(() => Lua("started") != null);

		Assert.Equal(new[] { "Android/__index.txt", "files/a.assetbundle" }, http.Requested());
		Assert.Equal("a", Saved("a.assetbundle"));
		Assert.Null(Lua("tips"));

		// An entry without a url fails the update, and what is saved stays.
		http.Serve("Android/__index.txt", "{\"a.assetbundle\":{\"md5\":\"m1\",\"size\":10}}");
		UpdateManager.instance.CheckNetType();
		RunUntil(() => Lua("message") != null);
		Player.Run(30);
		Assert.Equal(Localization.Get("net_Fail"), Lua("message"));
		Assert.Equal(1.0, Lua("started"));
		Assert.Equal("a", Saved("a.assetbundle"));
	}

	[Fact]
	public void AssetLoaderFetchesAFileAndWritesIt()
	{
		http.Serve("res/notes.txt", "hello");
		List<string> logs = new List<string>();
		// The list is locked because the callback and the polling below both touch it.
		Application.RegisterLogCallback((text, trace, type) => { lock (logs) logs.Add(text); });

		// Load saves under the last segment of the path: "res/notes.txt" becomes notes.txt.
		AssetLoader loader = new AssetLoader { host = http.url };
		loader.Load("res/notes.txt");
		RunUntil(() => Saved("notes.txt") != null);
		Assert.Equal("hello", Saved("notes.txt"));

		loader.Load("res/missing.txt");
		RunUntil(() => { lock (logs) return logs.Contains("Load Asset Error!"); });
		Assert.Null(Saved("missing.txt"));

		// A second load started before the first is done keeps each file under its own name.
		http.Serve("res/first.txt", "one");
		http.Serve("res/second.txt", "two");
		loader.Load("res/first.txt");
		loader.Load("res/second.txt");
		RunUntil(() => Saved("first.txt") != null && Saved("second.txt") != null);
		Assert.Equal("one", Saved("first.txt"));
		Assert.Equal("two", Saved("second.txt"));
	}

	[Fact]
	public void AssetManagerCachesProtectsAndClears()
	{
		// The cache is static, so it is emptied first to make the counts below exact.
		AssetManager.ClearProtect();
		AssetManager.ClearAll();
		UnityEngine.Object kept = AssetManager.Load("Effect/kept");
		UnityEngine.Object dropped = AssetManager.Load("Effect/dropped");
		Assert.NotNull(kept);
		Assert.Same(kept, AssetManager.Load("Effect/kept"));
		Assert.Equal(2, AssetManager.GetAssetCount());

		AssetManager.Protect("Effect/kept");
		// Protecting a path never loaded is allowed and adds nothing to the count.
		AssetManager.Protect("Effect/never-loaded");
		// Unprotected entries go: two become one, and kept is still the same object.
		AssetManager.ClearAll();
		Assert.Equal(1, AssetManager.GetAssetCount());
		Assert.Same(kept, AssetManager.Load("Effect/kept"));

		AssetManager.ClearProtect();
		// With protection cleared, Clear removes the one entry left.
		AssetManager.Clear("Effect/kept");
		Assert.Equal(0, AssetManager.GetAssetCount());
	}

	[Fact]
	public void AssetsFinderListsTheAssetsOfItsType()
	{
		// One asset of each type; GC.KeepAlive keeps the sprite reachable until the asserts are
		// done.
		Texture2D texture = new Texture2D(4, 4) { name = "skin" };
		Sprite sprite = new Sprite { name = "icon", texture = texture, rect = new Rect(0, 0, 2, 2) };
		new GameObject("finder").AddComponent<AssetsFinder>();

		// The finder starts on Texture2D and draws each asset as "name(Type)".
		Player.Frame();
		Assert.Contains("skin(Texture2D)", GUILayout.drawn);
		Assert.DoesNotContain("icon(Sprite)", GUILayout.drawn);

		// Pressing the Sprite button switches the listed type; two frames pass before the list is
		// checked.
		GUILayout.Press("Sprite");
		Player.Frame();
		Player.Frame();
		Assert.Contains("icon(Sprite)", GUILayout.drawn);
		Assert.DoesNotContain("skin(Texture2D)", GUILayout.drawn);
		GC.KeepAlive(sprite);
	}
}
