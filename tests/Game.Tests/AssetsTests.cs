using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
	const string Storage = @"
storage = {}
function storage.SetLoadProcess(p) storage.progress = p end
function storage.ShowMessage(text) storage.message = text end
function storage.SetUpdateInfo(wifi, tips) storage.tips = tips end
function storage.firstBattle() storage.started = (storage.started or 0) + 1 end
";
	const string Index = "{\"a.assetbundle\":{\"url\":\"files/a.assetbundle\",\"md5\":\"m1\",\"size\":2048},"
		+ "\"b.assetbundle\":{\"url\":\"files/b.assetbundle\",\"md5\":\"m2\",\"size\":4096}}";

	readonly string savedBaseUrl = UpdateManager.baseAssetURL;
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
	readonly List<string> requested = new List<string>();
	readonly string server;

	public AssetsTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		server = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(server);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		UpdateManager.baseAssetURL = server;
		LuaState.loaderDelegate = name => name == "storage" ? Encoding.UTF8.GetBytes(Storage) : null;
		LuaVM.Run(done => { }, "storage");
	}

	public override void Dispose()
	{
		listener.Close();
		LuaState.loaderDelegate = null;
		UpdateManager.baseAssetURL = savedBaseUrl;
		base.Dispose();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string path = context.Request.Url.AbsolutePath.TrimStart('/');
			byte[] body;
			lock (served)
			{
				requested.Add(path);
				served.TryGetValue(path, out body);
			}
			context.Response.StatusCode = body != null ? 200 : 404;
			if (body != null)
				context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	void Serve(string path, string text)
	{
		lock (served)
			served[path] = Encoding.UTF8.GetBytes(text);
	}

	string[] Requested()
	{
		lock (served)
		{
			string[] all = requested.ToArray();
			requested.Clear();
			return all;
		}
	}

	static object Lua(string name)
	{
		return LuaVM.GetObject("storage." + name);
	}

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
		Serve("Android/__index.txt", Index);
		Serve("files/a.assetbundle", "new a");
		Serve("files/b.assetbundle", "b");
		Serve("welsatro-air-resource/open.mp4", "video");
		SaveLocal("__index.txt", "{\"a.assetbundle\":{\"url\":\"files/a.assetbundle\",\"md5\":\"m1\",\"size\":2048},"
			+ "\"c.assetbundle\":{\"url\":\"files/c.assetbundle\",\"md5\":\"m3\",\"size\":1}}");
		SaveLocal("a.assetbundle", "a");
		SaveLocal("c.assetbundle", "c");

		UpdateManager.instance.CheckNetType();
		RunUntil(() => Lua("tips") != null);
		Assert.Null(Lua("started"));
		UpdateManager.instance.StartHotUpdate();
		RunUntil(() => Lua("started") != null);

		string[] fetched = Requested();
		Array.Sort(fetched, StringComparer.Ordinal);
		Assert.Equal(new[] { "Android/__index.txt", "files/b.assetbundle", "welsatro-air-resource/open.mp4" }, fetched);
		Assert.Equal("a", Saved("a.assetbundle"));
		Assert.Equal("b", Saved("b.assetbundle"));
		Assert.Equal("video", Saved("open.mp4"));
		Assert.Null(Saved("c.assetbundle"));
		Assert.Equal(Index, Saved("__index.txt"));
		Assert.Equal(1.0, Lua("progress"));

		UpdateManager.instance.CheckNetType();
		RunUntil(() => (double)Lua("started") == 2);
		Assert.Equal(new[] { "Android/__index.txt" }, Requested());
	}

	[Fact]
	public void AMissingFileReportsAndTheUpdateStops()
	{
		Serve("Android/__index.txt", Index);
		Serve("files/a.assetbundle", "a");
		SaveLocal("open.mp4", "video");

		UpdateManager.instance.CheckNetType();
		RunUntil(() => Lua("tips") != null);
		UpdateManager.instance.StartHotUpdate();
		RunUntil(() => Lua("message") != null);
		Player.Run(30);

		Assert.Equal(Localization.Get("net_Fail"), Lua("message"));
		Assert.Null(Lua("started"));
		Assert.Null(Saved("__index.txt"));
	}

	[Fact]
	public void AnIndexEntryThatIsNoTableIsSkipped()
	{
		string index = "{\"a.assetbundle\":{\"url\":\"files/a.assetbundle\",\"md5\":\"m1\",\"size\":10},\"broken\":5}";
		Serve("Android/__index.txt", index);
		Serve("files/a.assetbundle", "a");
		SaveLocal("open.mp4", "video");

		UpdateManager.instance.CheckNetType();
		RunUntil(() => Lua("started") != null);

		Assert.Equal(new[] { "Android/__index.txt", "files/a.assetbundle" }, Requested());
		Assert.Equal("a", Saved("a.assetbundle"));
		Assert.Null(Lua("tips"));
	}

	[Fact]
	public void AssetLoaderFetchesAFileAndWritesIt()
	{
		Serve("res/notes.txt", "hello");
		List<string> logs = new List<string>();
		Application.RegisterLogCallback((text, trace, type) => { lock (logs) logs.Add(text); });

		AssetLoader loader = new AssetLoader { host = server };
		loader.Load("res/notes.txt");
		RunUntil(() => Saved("notes.txt") != null);
		Assert.Equal("hello", Saved("notes.txt"));

		loader.Load("res/missing.txt");
		RunUntil(() => { lock (logs) return logs.Contains("Load Asset Error!"); });
		Assert.Null(Saved("missing.txt"));
	}

	[Fact]
	public void AssetManagerCachesProtectsAndClears()
	{
		AssetManager.ClearProtect();
		AssetManager.ClearAll();
		UnityEngine.Object kept = AssetManager.Load("Effect/kept");
		UnityEngine.Object dropped = AssetManager.Load("Effect/dropped");
		Assert.NotNull(kept);
		Assert.Same(kept, AssetManager.Load("Effect/kept"));
		Assert.Equal(2, AssetManager.GetAssetCount());

		AssetManager.Protect("Effect/kept");
		AssetManager.Protect("Effect/never-loaded");
		AssetManager.ClearAll();
		Assert.Equal(1, AssetManager.GetAssetCount());
		Assert.Same(kept, AssetManager.Load("Effect/kept"));

		AssetManager.ClearProtect();
		AssetManager.Clear("Effect/kept");
		Assert.Equal(0, AssetManager.GetAssetCount());
	}

	[Fact]
	public void AssetsFinderListsTheAssetsOfItsType()
	{
		Texture2D texture = new Texture2D(4, 4) { name = "skin" };
		Sprite sprite = new Sprite { name = "icon", texture = texture, rect = new Rect(0, 0, 2, 2) };
		new GameObject("finder").AddComponent<AssetsFinder>();

		Player.Frame();
		Assert.Contains("skin(Texture2D)", GUILayout.drawn);
		Assert.DoesNotContain("icon(Sprite)", GUILayout.drawn);

		GUILayout.Press("Sprite");
		Player.Frame();
		Player.Frame();
		Assert.Contains("icon(Sprite)", GUILayout.drawn);
		Assert.DoesNotContain("skin(Texture2D)", GUILayout.drawn);
		GC.KeepAlive(sprite);
	}
}
