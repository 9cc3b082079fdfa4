/*
 * Runs the startup asset update for a Unity client. It compares a locally stored asset version
 * with one fetched from the server, and when the server version is newer it downloads the server's
 * asset index. From that index it finds which assets differ from the local index or are missing on
 * disk, and downloads them with at most ten requests in flight. At the end it deletes stale
 * bundles, writes the new version and index to disk, and hands control to the Lua side. All shared
 * state lives in one lazily created instance: both index dictionaries, the version strings, the
 * progress counters and the error flag that download coroutines set and StartLoad polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace LorroVia
{
	public class AssetMgr
	{
		/// <summary>
		/// Read from version.txt in the assets folder, or taken from Util.assetVersion when that
		/// file is absent; Start compares it with serverAssetVersion through NeedUpdate.
		/// </summary>
		public string localAssetVersion;

		/// <summary>
		/// Raw text of the server's version file. It is also used as a folder segment in the index
		/// URL and is written verbatim to version.txt once an update finishes.
		/// </summary>
		public string serverAssetVersion;

		public string serverClientVersion;

		public string announce;

		public List<SimpleJSON.JSONNode> notices;

		public List<SimpleJSON.JSONNode> servers;

		public static SimpleJSON.JSONNode loginAwardJS;

		public static SimpleJSON.JSONNode activityAnnouns;

		/// <summary>
		/// Entries from the index stored on disk, keyed by asset id.
		/// </summary>
		public Dictionary<string, AssetItem> localData = new Dictionary<string, AssetItem>();

		/// <summary>
		/// Entries from the downloaded index, or a copy of localData when no update is needed;
		/// GetNeedLoadList and GetAssetItem read from it.
		/// </summary>
		public Dictionary<string, AssetItem> serverData = new Dictionary<string, AssetItem>();

		private static AssetMgr mInstance;

		public Text loadLabel;

		public Slider loadProgress;

		public string error;

		public bool versionInfoComplete;

		public static string assetUrl = "http://assets.example/";

		public static string url = "http://10.4.0.31";

		/// <summary>
		/// Sum of the sizes of pending assets, in kilobytes, because LoadAssetListFromText divides
		/// byte sizes by 1024.
		/// </summary>
		public long totalSize = 0L;

		/// <summary>
		/// Kilobytes of assets that have finished downloading; RefreshProgress adds the partial
		/// progress of in-flight requests on top of this.
		/// </summary>
		private long loadCompleteSize = 0L;

		private long loadedCount = 0L;

		private long loadCount = 0L;

		private bool internetReachabilityAlertShow = false;

		/// <summary>
		/// Requests currently in flight. StartLoad creates this list, so LoadAssetFromWWW and
		/// RefreshProgress depend on StartLoad having run first.
		/// </summary>
		private List<AssetItem> curLoadingAssets;

		public bool initComplete = false;

		/// <summary>
		/// Set by any failing download coroutine; StartLoad reads it, resets it and stops.
		/// </summary>
		private bool downLoadAssetError = false;

		private bool assetListParseFailed = false;

		/// <summary>
		/// Seconds allowed for the version, config and index requests before they count as failed.
		/// </summary>
		private float TIMEOUT_SECONDS = 5f;

		/// <summary>
		/// Filled by Util.GetNetInfo in SetNet and sent only when needHeader returns true.
		/// </summary>
		private Hashtable requestHeaders = new Hashtable();

		/// <summary>
		/// Raw bytes of the downloaded index; SaveAssetListInfoToDisk writes them to __index.txt.
		/// </summary>
		public byte[] assetListInfo;

		/// <summary>
		/// Passed as the plat query value in LoadVersionFromWWW.
		/// </summary>
		private string _plat = " ";

		public static AssetMgr instance
		{
			get
			{
				if (mInstance == null)
				{
					// SetNet runs once, at creation, so url, requestHeaders and assetUrl are
					// settled before any request URL is built.
					mInstance = new AssetMgr();
					mInstance.SetNet();
				}
				return mInstance;
			}
		}

		public string GetAssetUrl()
		{
			// Relative index path under a version folder; a platform string P gives
			// "P/__index.txt".
			return Util.GetPlatform() + "/__index.txt";
		}

		private static bool needHeader()
		{
			// Custom request headers are attached only when the network type is 1.
			return Util.GetNetType() == 1;
		}

		private void SetNet()
		{
			// Order matters: GetNetInfo overwrites url and requestHeaders for every type except 4,
			// and type 1 then derives assetUrl from that fresh url. One product ID on type 4
			// switches the asset host and drops the headers; needHeader is false for type 4, so
			// the null headers are never sent.
			int netType = Util.GetNetType();
			if (netType != 4)
			{
				Util.GetNetInfo(out url, out requestHeaders);
			}
			if (netType == 1)
			{
				assetUrl = url + "/resource/";
			}
			if (Util.GetProductID() == "4122" && Util.GetNetType() == 4)
			{
				assetUrl = "http://assets-sea.example/";
				requestHeaders = null;
			}
		}

		public IEnumerator Start()
		{
			// Creates the assets folder so later reads and writes of version.txt and __index.txt
			// have a place to go.
			if (!Directory.Exists(Spark.SparkTools.assetsPath))
			{
				Directory.CreateDirectory(Spark.SparkTools.assetsPath);
			}
			// With updating disabled, no version check is made and the game starts directly.
			if (!Util.EnableUpdate())
			{
				Spark.Lua.LuaVM.GetFunction("storage.firstBattle").call(null);
				yield break;
			}
			yield return new WaitForEndOfFrame();
			// Must run before the version request so localAssetVersion is set for the NeedUpdate
			// comparison.
			LoadVersionFromDisk();
			Spark.Lua.LuaVM.GetFunction("storage.ShowWaiting").call(true);
			yield return Spark.SparkTools.StartCoroutine(LoadAssetVersionWWW());
			Spark.Lua.LuaVM.GetFunction("storage.ShowWaiting").call(false);
			// Stays false when the version request failed; a message has already been shown, so
			// nothing more happens here.
			if (versionInfoComplete)
			{
				versionInfoComplete = false;
				LoadAssetListFromDisk();
				// For example, server "1.2.0" against local "1.2" compares equal, because a
				// missing client part counts as 0, so the local index is reused.
				if (!NeedUpdate(serverAssetVersion, localAssetVersion))
				{
					// Copies the local index into serverData so that GetAssetItem and later saves
					// see the same entries.
					serverData = new Dictionary<string, AssetItem>(localData);
					LoadIndexAndStartGame();
					yield break;
				}
				Spark.Lua.LuaVM.GetFunction("storage.ShowWaiting").call(true);
				yield return Spark.SparkTools.StartCoroutine(LoadAssetListFromWWW());
				Spark.Lua.LuaVM.GetFunction("storage.ShowWaiting").call(false);
			}
		}

		private void RefreshProgress()
		{
			// Worked example: totalSize 1000 KB, 400 KB complete, and one 200 KB asset at progress
			// 0.5 gives 400 + floor(100) = 500, which reports 0.5.
			long loadedSize = loadCompleteSize;
			foreach (AssetItem current in curLoadingAssets)
			{
				WWW www = current.www;
				if (www != null)
				{
					loadedSize += (long)System.Math.Floor(www.progress * current.size);
				}
			}
			float progress = (float)System.Math.Round((double)loadedSize / this.totalSize, 2);
			// Rounding to two places, and partial counts of assets that have also been added to
			// loadCompleteSize, could push the value past 1, so it is clamped.
			progress = System.Math.Min(1f, progress);
			Spark.Lua.LuaVM.GetFunction("storage.SetLoadProcess").call(progress);
		}

		private void LoadIndexAndStartGame()
		{
			byte[] indexData = Spark.FileUtil.ReadBytes(Path.Combine(Spark.SparkTools.assetsPath, "__index.txt"));
			// A missing index file skips index setup, but the game still starts.
			if (indexData != null)
			{
				Spark.Assets.InitIndex(Encoding.UTF8.GetString(indexData));
			}
			Spark.Lua.LuaVM.GetFunction("storage.firstBattle").call(new object[0]);
		}

		public IEnumerator StartLoad()
		{
			List<AssetItem> needLoadList = GetNeedLoadList();
			loadedCount = 0L;
			loadCount = needLoadList.Count;
			curLoadingAssets = new List<AssetItem>();
			totalSize = 0L;
			loadCompleteSize = 0L;
			// Sizes are summed only to scale the progress bar; the initial refresh shows 0 because
			// nothing is complete yet.
			if (needLoadList.Count > 0)
			{
				for (int i = 0; i < needLoadList.Count; i++)
				{
					totalSize += needLoadList[i].size;
				}
				RefreshProgress();
			}
			// Keeps the screen awake while downloads run.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			for (int j = 0; j < needLoadList.Count; j++)
			{
				// Throttles to ten requests in flight. Each download coroutine adds itself to
				// curLoadingAssets when its request starts and removes itself on success.
				while (curLoadingAssets.Count >= 10)
				{
					if (downLoadAssetError)
					{
						downLoadAssetError = false;
						yield break;
					}
					yield return new WaitForEndOfFrame();
				}
				// Each download is started without waiting for it; completion is tracked through
				// loadedCount.
				Spark.SparkTools.StartCoroutine(LoadAssetFromWWW(needLoadList[j]));
			}
			while (loadedCount < loadCount)
			{
				if (downLoadAssetError)
				{
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					downLoadAssetError = false;
					Spark.Lua.LuaVM.GetFunction("storage.ShowLoading").call(false);
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
			Spark.Lua.LuaVM.GetFunction("storage.ShowLoading").call(false);
			// Stale bundles are deleted while localData still holds the old index. The version and
			// index are saved only after every download succeeds, so an interrupted run leaves the
			// old version on disk.
			ClearOldAsset();
			SaveAssetVersionToDisk();
			SaveAssetListInfoToDisk(null);
			Spark.Lua.LuaVM.GetFunction("storage.firstBattle").call(null);
		}

		private IEnumerator LoadAssetFromWWW(AssetItem asset)
		{
			bool success = false;
			do
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					WWW www;
					if (needHeader())
					{
						www = new WWW(asset.GetFullPath(), null, this.requestHeaders);
					}
					else
					{
						www = new WWW(asset.GetFullPath());
					}
					asset.www = www;
					curLoadingAssets.Add(asset);
					float prevProgress = 0f;
					float prevLoadByteTime = Time.realtimeSinceStartup;
					// The 60-second timeout restarts whenever progress changes, so a slow transfer
					// that keeps moving is never cut off; only a stall of 60 seconds ends it.
					while (!www.isDone && Time.realtimeSinceStartup - prevLoadByteTime < 60f)
					{
						if (www.progress != prevProgress)
						{
							prevLoadByteTime = Time.realtimeSinceStartup;
							prevProgress = www.progress;
						}
						RefreshProgress();
						yield return new WaitForFixedUpdate();
					}
					if (www.isDone)
					{
						yield return www;
					}
					// Rejects a stalled request, a reported error, or bytes whose MD5 differs from
					// the index entry; each case sets the shared error flag.
					if (!www.isDone || !string.IsNullOrEmpty(www.error) || Spark.FileUtil.GetMD5Hash(www.bytes) != asset.md5)
					{
						if (!string.IsNullOrEmpty(www.error))
						{
							Debug.Log("load failed: " + asset.id + "url: " + asset.GetFullPath() + " " + www.error);
						}
						www.Dispose();
						Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
						downLoadAssetError = true;
						yield break;
					}
					// The asset counts toward progress before the path check below.
					loadCompleteSize += asset.size;
					RefreshProgress();
					// Any bundle built from the response is unloaded together with its objects;
					// the file itself is written from the raw bytes.
					AssetBundle assetBundle = www.assetBundle;
					if (assetBundle != null)
					{
						assetBundle.Unload(true);
					}
					string path = Application.persistentDataPath + "/" + asset.id;
					// Rejects ids that resolve outside persistentDataPath; an id such as "../x"
					// fails this check.
					if (!IsInsideFolder(Application.persistentDataPath, path))
					{
						Debug.Log("invalid asset id: " + asset.id);
						www.Dispose();
						Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
						downLoadAssetError = true;
						yield break;
					}
					Spark.Assets.CreateOrUpdate(path, www.bytes);
					if (Util.GetNetType() != 4)
					{
						Debug.Log(asset.id + " loaded!");
					}
					// Marks completion for StartLoad's wait loop and frees this slot in the
					// ten-request throttle.
					this.loadedCount += 1L;
					success = true;
					asset.www = null;
					curLoadingAssets.Remove(asset);
					www.Dispose();
				}
				else
				{
					Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
					downLoadAssetError = true;
					yield break;
				}
			}
			while (!success);
		}

		private static bool IsInsideFolder(string baseFolder, string path)
		{
			try
			{
				// The trailing separator stops a sibling folder with the same prefix, such as
				// "/data/app2" against "/data/app", from passing the prefix test. Any exception
				// from resolving the paths returns false.
				string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public IEnumerator LoadVersionFromWWW(bool restoreStartUI = false)
		{
			// Languages other than the three matched below keep code "01".
			string _version = Util.version;
			bool success = false;
			WWW www = null;
			do
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					string languageCode = "01";
					if (Localization.language == Localization.LanguageCHN)
					{
						languageCode = "01";
					}
					else if (Localization.language == Localization.LanguageCHN_TW)
					{
						languageCode = "02";
					}
					else if (Localization.language == Localization.LanguageEN)
					{
						languageCode = "03";
					}
					if (Util.GetNetType() != 4)
					{
						// For network types other than 4, the Host header is set explicitly. The
						// current time is appended so each request URL differs.
						string url = LorroVia.AssetMgr.url + "?act=Index.conf&lg=" + languageCode + "&v=" + _version + "&plat=" + this._plat + "&" + TimeUtil.GetNowInt();
						Hashtable h = new Hashtable();
						h.Add("Host", "config.example");
						www = new WWW(url, null, h);
					}
					else
					{
						www = new WWW(string.Concat(new string[]
						{
							LorroVia.AssetMgr.url,
							"?act=Index.conf&lg=",
							languageCode,
							"&v=",
							_version,
							"&plat=",
							this._plat,
							"&",
							TimeUtil.GetNowInt().ToString()
						}));
					}
					// The 5-second deadline is measured from the moment the request is created.
					float checkTime = Time.realtimeSinceStartup + TIMEOUT_SECONDS;
					if (www.isDone)
					{
						yield return www;
					}
					while (!www.isDone && Time.realtimeSinceStartup < checkTime)
					{
						if (Application.isPlaying)
						{
							yield return new WaitForFixedUpdate();
						}
					}
					if (!www.isDone || !string.IsNullOrEmpty(www.error))
					{
						if (!string.IsNullOrEmpty(www.error))
						{
							Debug.Log(www.error);
						}
						www.Dispose();
						Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, restoreStartUI);
						yield break;
					}
					success = true;
				}
				else
				{
					Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, restoreStartUI);
					yield break;
				}
			}
			while (!success);
			SimpleJSON.JSONNode versionInfo = SimpleJSON.JSONNode.Parse(www.text);
			if (versionInfo == null)
			{
				error = "version.txt";
			}
			else
			{
				// Any "update" value other than "0" shows the upgrade notice and skips the rest,
				// so versionInfoComplete stays false.
				if (versionInfo.AsObject["update"] != null && versionInfo.AsObject["update"].Value != "0")
				{
					Spark.Lua.LuaVM.GetFunction("storage.ShowUpgradeInfo").call(Localization.Get("upgrade_Info"));
				}
				else
				{
					// Missing fields only record a name in error; versionInfoComplete is still set
					// to true below.
					if (versionInfo.AsObject["rver"] == null)
					{
						this.error = "serverResVersion";
					}
					else
					{
						serverAssetVersion = versionInfo.AsObject["rver"].Value;
						Debug.Log("serverAssetVersion: " + serverAssetVersion);
					}
					if (versionInfo.AsObject["announ"] == null)
					{
						this.error = "loading";
					}
					else
					{
						List<SimpleJSON.JSONNode> announcements = new List<SimpleJSON.JSONNode>();
						int nowInt = TimeUtil.GetNowInt();
						foreach (SimpleJSON.JSONNode announcement in versionInfo.AsObject["announ"].AsArray)
						{
							// The time window is inclusive: start 100 and end 200 keep the notice
							// when now is 200. A non-numeric time makes int.Parse throw.
							if (int.Parse(announcement.AsObject["startTime"].Value) <= nowInt && int.Parse(announcement.AsObject["endTime"].Value) >= nowInt)
							{
								announcements.Add(announcement);
							}
						}
						this.announce = string.Empty;
						for (int j = 0; j < announcements.Count; j++)
						{
							// Kept notices are joined as title, newline, content and a blank line,
							// in array order.
							this.announce = this.announce + announcements[j].AsObject["title_2"].Value + "\n" + announcements[j].AsObject["content"].Value + "\n\n";
						}
					}
					if (versionInfo.AsObject["actConf"] != null)
					{
						SimpleJSON.JSONNode actConf = versionInfo.AsObject["actConf"];
						if (actConf.AsObject["continueLogin"] != null)
						{
							LorroVia.AssetMgr.loginAwardJS = actConf["continueLogin"];
						}
					}
					this.versionInfoComplete = true;
				}
				yield break;
			}
		}

		/// <summary>
		/// Comparison for List.Sort that orders nodes by startTime, ascending, parsed as an
		/// unsigned integer.
		/// </summary>
		private int SortByTime(SimpleJSON.JSONNode v1, SimpleJSON.JSONNode v2)
		{
			uint time = uint.Parse(v1["startTime"].Value);
			return time.CompareTo(uint.Parse(v2["startTime"].Value));
		}

		/// <summary>
		/// Comparison that orders server nodes by numeric id, ascending.
		/// </summary>
		private int SortServer(SimpleJSON.JSONNode v1, SimpleJSON.JSONNode v2)
		{
			uint id = uint.Parse(v1["id"].Value);
			return id.CompareTo(uint.Parse(v2["id"].Value));
		}

		private void LoadVersionFromDisk()
		{
			string path = Path.Combine(Spark.SparkTools.assetsPath, "version.txt");
			localAssetVersion = Util.assetVersion;
			if (!File.Exists(path))
			{
				Debug.Log("no local version file");
				return;
			}
			StreamReader streamReader = new StreamReader(path, Encoding.UTF8);
			// Trims CR and LF. The empty-array TrimEnd and TrimStart calls then remove all leading
			// and trailing whitespace.
			localAssetVersion = streamReader.ReadToEnd().Trim(new char[]
			{
				'\r',
				'\n'
			}).TrimEnd(new char[0]).TrimStart(new char[0]);
			streamReader.Close();
			Debug.Log("localAssetVersion: " + localAssetVersion);
		}

		private IEnumerator LoadAssetVersionWWW()
		{
			bool success = false;
			WWW www = null;
			// Cleared first so that Start sees true only when this request succeeds.
			versionInfoComplete = false;
			string url = LorroVia.AssetMgr.assetUrl + "CFG/" + Util.GetAssetDirectory() + "/version.txt?" + TimeUtil.GetNowInt();
			Debug.Log("load version file:" + url);
			do
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					if (needHeader())
					{
						www = new WWW(url, null, requestHeaders);
					}
					else
					{
						www = new WWW(url);
					}
					float checkTime = Time.realtimeSinceStartup + TIMEOUT_SECONDS;
					if (www.isDone)
					{
						yield return www;
					}
					while (!www.isDone && Time.realtimeSinceStartup < checkTime)
					{
						yield return new WaitForFixedUpdate();
					}
					if (!www.isDone || !string.IsNullOrEmpty(www.error))
					{
						if (!string.IsNullOrEmpty(www.error))
						{
							Debug.Log(www.error);
						}
						www.Dispose();
						Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
						yield break;
					}
					success = true;
					// Stored without trimming, exactly as the server sent it.
					serverAssetVersion = www.text;
					versionInfoComplete = true;
				}
				else
				{
					Debug.Log("load list fail");
					Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
					yield break;
				}
			}
			while (!success);
		}

		private IEnumerator LoadAssetListFromWWW()
		{
			bool success = false;
			WWW www = null;
			do
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					if (needHeader())
					{
						// The URL has the form assetUrl + "CFG/" + directory + "/" + version + "/"
						// + platform + "/__index.txt?" + time.
						www = new WWW(string.Concat(new string[]
						{
							LorroVia.AssetMgr.assetUrl,
							"CFG/",
							Util.GetAssetDirectory(),
							"/",
							serverAssetVersion,
							"/",
							GetAssetUrl(),
							"?",
							TimeUtil.GetNowInt().ToString()
						}), null, this.requestHeaders);
					}
					else
					{
						www = new WWW(string.Concat(new string[]
						{
							LorroVia.AssetMgr.assetUrl,
							"CFG/",
							Util.GetAssetDirectory(),
							"/",
							serverAssetVersion,
							"/",
							GetAssetUrl(),
							"?",
							TimeUtil.GetNowInt().ToString()
						}));
					}
					float checkTime = Time.realtimeSinceStartup + TIMEOUT_SECONDS;
					if (www.isDone)
					{
						yield return www;
					}
					while (!www.isDone && Time.realtimeSinceStartup < checkTime)
					{
						yield return new WaitForFixedUpdate();
					}
					if (!www.isDone || !string.IsNullOrEmpty(www.error))
					{
						if (!string.IsNullOrEmpty(www.error))
						{
							Debug.Log(www.error);
						}
						www.Dispose();
						Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
						yield break;
					}
					success = true;
				}
				else
				{
					Debug.Log("load list fail");
					Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
					yield break;
				}
			}
			while (!success);
			// Failure to parse shows the network message and leaves the update unfinished.
			LoadAssetListFromText(www.text, serverData);
			if (assetListParseFailed)
			{
				Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
				yield break;
			}
			// The video entry is added to serverData only; the raw bytes saved next are the server
			// text as received.
			createVedioFile(serverData);
			assetListInfo = www.bytes;
			List<AssetItem> needLoadList = GetNeedLoadList();
			long needLoadSize = 0L;
			for (int i = 0; i < needLoadList.Count; i++)
			{
				needLoadSize += needLoadList[i].size;
			}
			float downloadSize = needLoadSize;
			if (needLoadList.Count > 0)
			{
				// Sizes are in kilobytes. At 1024 KB or more the value is shown in the larger
				// unit, so 2560 KB reads "2.5"; smaller totals keep their kilobyte value.
				if (downloadSize >= 1024f)
				{
					downloadSize /= 1024f;
					Spark.Lua.LuaVM.GetFunction("storage.SetUpdateInfo").call(true, string.Format(Localization.Get("login_UpdateTips1"), downloadSize.ToString("0.0")));
				}
				else
				{
					Spark.Lua.LuaVM.GetFunction("storage.SetUpdateInfo").call(true, string.Format(Localization.Get("login_UpdateTips3"), downloadSize.ToString("0.0")));
				}
			}
			else
			{
				// With nothing to download, the same finishing steps as StartLoad run immediately.
				ClearOldAsset();
				SaveAssetVersionToDisk();
				SaveAssetListInfoToDisk(null);
				Spark.Lua.LuaVM.GetFunction("storage.firstBattle").call(null);
			}
		}

		private void LoadAssetListFromDisk()
		{
			string path = Path.Combine(Spark.SparkTools.assetsPath, "__index.txt");
			// Clearing first means a missing file leaves localData empty.
			localData.Clear();
			if (!File.Exists(path))
			{
				return;
			}
			StreamReader streamReader = new StreamReader(path, Encoding.UTF8);
			LoadAssetListFromText(streamReader.ReadToEnd(), localData);
			streamReader.Close();
		}

		public void LoadAssetListFromText(string text, Dictionary<string, AssetItem> target)
		{
			target.Clear();
			assetListParseFailed = false;
			try
			{
				// Expects a JSON object keyed by asset id, each value an object holding url, md5
				// and a size in bytes. Non-object values are skipped.
				Hashtable index = (Hashtable)Spark.JSON.Parse(text);
				uint crc = 0u;
				long size = 0L;
				foreach (DictionaryEntry entry in index)
				{
					Hashtable values = entry.Value as Hashtable;
					if (values != null)
					{
						string id = entry.Key.ToString();
						string url = values["url"].ToString();
						string md5 = values["md5"].ToString();
						// Integer division to kilobytes: 5000 bytes becomes 4. crc stays 0 for
						// every entry.
						size = Convert.ToInt32(values["size"]) / 1024L;
						AddItem(target, id, url, crc, md5, size);
					}
				}
			}
			catch (Exception)
			{
				// A missing key or bad cast ends parsing. Entries added before the failure remain
				// in target.
				assetListParseFailed = true;
			}
		}

		public void AddItem(Dictionary<string, AssetItem> target, string id, string url, uint crc, string md5, long size)
		{
			AssetItem assetItem = new AssetItem();
			assetItem.id = id;
			assetItem.url = url;
			assetItem.crc = crc;
			assetItem.md5 = md5;
			assetItem.size = size;
			// Replaces an existing entry with the same id, so the last one added wins.
			if (target.ContainsKey(id))
			{
				target.Remove(id);
			}
			target.Add(id, assetItem);
		}

		public void SaveAssetListInfoToDisk(string url = null)
		{
			// Besides saving, this rebuilds the runtime asset index from the same bytes and makes
			// serverData the new local index.
			Spark.FileUtil.WriteBytes(Path.Combine(Spark.SparkTools.assetsPath, "__index.txt"), assetListInfo);
			Spark.Assets.InitIndex(Encoding.UTF8.GetString(assetListInfo));
			localData = new Dictionary<string, AssetItem>(serverData);
		}

		public void SaveAssetVersionToDisk()
		{
			string path = Path.Combine(Spark.SparkTools.assetsPath, "version.txt");
			// Overwrites rather than appends, so the file holds only the latest version string.
			StreamWriter streamWriter = new StreamWriter(path, false);
			streamWriter.Write(serverAssetVersion);
			streamWriter.Flush();
			streamWriter.Close();
			localData = new Dictionary<string, AssetItem>(serverData);
		}

		private List<AssetItem> GetNeedLoadList()
		{
			List<AssetItem> list = new List<AssetItem>();
			foreach (KeyValuePair<string, AssetItem> current in serverData)
			{
				bool exist = false;
				if (current.Value.id.EndsWith(".mp4"))
				{
					// Presence is checked by base name inside assetsPath; an id "ui/main.unity3d"
					// is checked as "main.assetbundle", and ids ending in ".mp4" keep that
					// extension.
					exist = File.Exists(Path.Combine(Spark.SparkTools.assetsPath, Path.GetFileNameWithoutExtension(Application.persistentDataPath + "/" + current.Value.id) + ".mp4"));
				}
				else
				{
					exist = File.Exists(Path.Combine(Spark.SparkTools.assetsPath, Path.GetFileNameWithoutExtension(Application.persistentDataPath + "/" + current.Value.id) + ".assetbundle"));
				}
				if (!localData.ContainsKey(current.Key) || !current.Value.IsSame(localData[current.Key]) || !exist)
				{
					// Taken together, an asset is listed when its file is missing, or when a local
					// entry exists and IsSame reports a difference. A server entry with no local
					// entry but a file on disk is not listed.
					if (!exist || (localData.ContainsKey(current.Key) && !current.Value.IsSame(localData[current.Key])))
					{
						list.Add(current.Value);
					}
				}
			}
			return list;
		}

		private List<AssetItem> GetNeedDeleteList()
		{
			List<AssetItem> list = new List<AssetItem>();
			foreach (KeyValuePair<string, AssetItem> current in localData)
			{
				// Assets in the local index that the server index no longer lists.
				if (!serverData.ContainsKey(current.Key))
				{
					list.Add(current.Value);
				}
			}
			return list;
		}

		public void ClearOldAsset()
		{
			List<AssetItem> needDeleteList = GetNeedDeleteList();
			for (int i = 0; i < needDeleteList.Count; i++)
			{
				// Deletes by base name with the .assetbundle extension, the same naming that
				// GetNeedLoadList checks. File.Delete does not throw when the file is absent.
				File.Delete(Path.Combine(Spark.SparkTools.assetsPath, Path.GetFileNameWithoutExtension(Application.persistentDataPath + "/" + needDeleteList[i].id) + ".assetbundle"));
			}
		}

		public string GetVersionUrl()
		{
			if (string.IsNullOrEmpty(serverAssetVersion))
			{
				return string.Empty;
			}
			// Text after a "|" is dropped: "1.2.3|abc" gives "1.2.3/".
			int bar = serverAssetVersion.IndexOf("|");
			if (bar >= 0)
			{
				return serverAssetVersion.Substring(0, bar) + "/";
			}
			return serverAssetVersion + "/";
		}

		public AssetItem GetAssetItem(string id)
		{
			if (serverData.ContainsKey(id))
			{
				return serverData[id];
			}
			// Returns null for ids missing from serverData, including every id when no index has
			// been loaded.
			return null;
		}

		public static void SetCDN(string regionCode)
		{
			TextAsset textAsset = Spark.Assets.Load<TextAsset>("global.txt", null);
			if (textAsset != null)
			{
				SimpleJSON.JSONNode globalConfig = SimpleJSON.JSONNode.Parse(textAsset.text);
				if (globalConfig != null)
				{
					SimpleJSON.JSONNode regions = globalConfig["regions"];
					if (regions != null)
					{
						// The first region whose code matches sets assetUrl. With no match, or no
						// global.txt, assetUrl keeps its current value for later requests.
						for (int i = 0; i < regions.Count; i++)
						{
							string code = (string)regions[i]["code"];
							if (code.Equals(regionCode))
							{
								LorroVia.AssetMgr.assetUrl = (string)regions[i]["resurl"];
								break;
							}
						}
					}
				}
			}
		}

		public static bool NeedUpdate(string serverVersion, string clientVersion)
		{
			string[] serverParts = serverVersion.Split(new char[]
			{
				'.'
			});
			string[] clientParts = clientVersion.Split(new char[]
			{
				'.'
			});
			// Parts are compared numerically from left to right, so "1.10" is newer than "1.9".
			// Extra client parts are ignored, so "1.2" against "1.2.1" returns false; a
			// non-numeric part makes int.Parse throw.
			for (int i = 0; i < serverParts.Length; i++)
			{
				int serverPart = int.Parse(serverParts[i]);
				int clientPart = (i < clientParts.Length) ? int.Parse(clientParts[i]) : 0;
				if (serverPart > clientPart)
				{
					return true;
				}
				if (serverPart < clientPart)
				{
					return false;
				}
			}
			return false;
		}

		public static IEnumerator LoadDeviceInfoServerAddress()
		{
			bool success = false;
			WWW www = null;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("Host", "guide.example");
			Hashtable requestHeaders = hashtable;
			// The body runs once whatever the outcome; on success the response text becomes
			// GuideManager.DeviceGuideUrl.
			do
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					if (needHeader())
					{
						www = new WWW(LorroVia.AssetMgr.assetUrl + "CFG/" + Util.GetAssetDirectory() + "/server.txt?" + TimeUtil.GetNowInt(), null, requestHeaders);
					}
					else
					{
						www = new WWW(LorroVia.AssetMgr.assetUrl + "CFG/" + Util.GetAssetDirectory() + "/server.txt?" + TimeUtil.GetNowInt());
					}
					yield return www;
					if (!www.isDone || !string.IsNullOrEmpty(www.error))
					{
						if (!string.IsNullOrEmpty(www.error))
						{
							Debug.Log(www.error);
						}
						www.Dispose();
						Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
					}
					else
					{
						success = true;
						GuideManager.DeviceGuideUrl = www.text;
						break;
					}
				}
				else
				{
					Debug.Log("load list fail");
					Spark.Lua.LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get("net_Fail"), false, true);
				}
				yield break;
			}
			while (!success);
		}

		private void createVedioFile(Dictionary<string, AssetItem> list)
		{
			// Registers a fixed "open.mp4" entry in the given dictionary, replacing any entry with
			// that id; GetNeedLoadList checks it as an .mp4 file.
			AddItem(list, "open.mp4", "welsatro-air-resource/open.mp4", 0u, "063841459647aa650f3d71f71bea7427", 15975L);
			Debug.Log("add open.mp4 and chouyici.mp4 to resource list");
		}
	}
}
