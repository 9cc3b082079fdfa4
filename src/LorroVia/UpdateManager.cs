using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using Spark.Lua;

namespace LorroVia
{
	/// <summary>
	/// The hot update: CheckNetType fetches the asset index and tells Lua how much there is to
	/// download (storage.SetUpdateInfo), or starts the game when nothing changed; StartHotUpdate
	/// downloads it, reporting progress (storage.SetLoadProcess) and errors
	/// (storage.ShowMessage), and starts the game when done (storage.firstBattle).
	/// </summary>
	public class UpdateManager
	{
		/// <summary>
		/// Where the asset server keeps the files; the index is at PLATFORM/__index.txt under it.
		/// </summary>
		public static string baseAssetURL = "";

		private static UpdateManager m_instance;
		private HotUpdater updater;

		public static UpdateManager instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new UpdateManager();
				}
				return m_instance;
			}
		}

		/// <summary>
		/// Fetches and compares the index, then asks Lua to confirm the download, saying whether
		/// it would go over Wi-Fi.
		/// </summary>
		public void CheckNetType()
		{
			updater = new HotUpdater();
			updater.refreshProgressCallback = (progress, loaded, total) => LuaVM.GetFunction("storage.SetLoadProcess").call(progress);
			updater.errorCallback = result => LuaVM.GetFunction("storage.ShowMessage").call(Localization.Get(result == DownloadResultType.DownloadDiskFull ? "disk_Full" : "net_Fail"), false, true);
			updater.downloadCompleteCallback = () => LuaVM.GetFunction("storage.firstBattle").call();
			Spark.SparkTools.StartCoroutine(DownloadAsset(baseAssetURL + Util.GetPlatform() + "/__index.txt?" + TimeUtil.GetNowInt(), (result, data) =>
			{
				if (result != DownloadResultType.Succeed)
				{
					updater.errorCallback(result);
					return;
				}
				Spark.SparkTools.StartCoroutine(updater.StartParseIndexFileThread(data, size =>
				{
					if (size <= 0)
					{
						StartHotUpdate();
						return;
					}
					bool wifi = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
					string tips = size >= 1024 ? string.Format(Localization.Get("login_UpdateTips1"), (size / 1024).ToString("0.0")) : string.Format(Localization.Get("login_UpdateTips3"), size.ToString("0.0"));
					LuaVM.GetFunction("storage.SetUpdateInfo").call(wifi, tips);
				}));
			}, null));
		}

		/// <summary>
		/// Downloads what CheckNetType found changed.
		/// </summary>
		public void StartHotUpdate()
		{
			Spark.SparkTools.StartCoroutine(updater.StartDownLoad());
		}

		/// <summary>
		/// Downloads the url, then calls done with the result and the bytes; progress, when given,
		/// gets the kilobytes loaded.
		/// </summary>
		public static IEnumerator DownloadAsset(string url, Action<DownloadResultType, byte[]> done, Action<long> progress)
		{
			WWW www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(url + ": " + www.error);
				done(DownloadResultType.DownloadFailed, null);
				yield break;
			}
			if (progress != null)
			{
				progress(www.bytes.Length / 1024);
			}
			done(DownloadResultType.Succeed, www.bytes);
		}

		/// <summary>
		/// The bytes as UTF-8 text, without a byte order mark.
		/// </summary>
		public static string GetUTF8String(byte[] data)
		{
			string text = Encoding.UTF8.GetString(data);
			return text.Length > 0 && text[0] == '\uFEFF' ? text.Substring(1) : text;
		}

		/// <summary>
		/// Saves a downloaded file: 1 when saved, 0 when the disk refused it.
		/// </summary>
		public static int CreateOrUpdate(string path, byte[] data)
		{
			try
			{
				Spark.Assets.CreateOrUpdate(path, data);
				return 1;
			}
			catch (IOException e)
			{
				Debug.LogError(path + ": " + e.Message);
				return 0;
			}
		}
	}
}
