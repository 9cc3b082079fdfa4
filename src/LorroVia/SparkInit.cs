/*
 * Compares a downloaded JSON index of assets with the index saved from the last update and
 * downloads what is missing or changed. StartParseIndexFileThread runs ParseIndexFile on a worker
 * thread and polls a flag each frame until it ends, then reports the total size to fetch.
 * StartDownLoad then runs up to ten downloads at once, saving each under the persistent data path.
 * When all finish, OnDownloadComplete deletes bundles the new index no longer lists, saves the new
 * index and clears all state. Progress and errors go to the public callbacks, which must be
 * assigned before use.
 */
namespace LorroVia {
	using System;
	using System.IO;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Threading;
	using Spark.Lua;
	using SimpleJSON;

    /// <summary>
    /// One index entry, filled from the JSON index by HotUpdater.AddItem; loadedSize and www are
    /// per-download state, not index data.
    /// </summary>
    public class AssetItem
    {
        public string id;
        public string url;
        public uint crc;
        public long size;
        public string md5;
        public long origSize;
        public long loadedSize;
        public WWW www;

		/// <summary>
		/// Joins the fields with semicolons in the order id, url, crc, md5, size, without origSize.
		/// </summary>
		public string ToString() 
		{
			return this.id + ";" + this.url + ";" + this.crc.ToString() + ";" + this.md5 + ";" + this.size;
		}

		/// <summary>
		/// Backslashes become forward slashes, so a url of "a\b.ab" yields baseAssetURL followed by
		/// "a/b.ab".
		/// </summary>
		public string GetFullPath()
		{
			return UpdateManager.baseAssetURL + this.url.Replace('\\', '/');
		}

		/// <summary>
		/// Size is not compared, and since the index loader always sets crc to 0, two entries from
		/// it match when id and md5 are equal.
		/// </summary>
		public bool IsSame(AssetItem item)
		{
			return (this.id == item.id && this.crc == item.crc && this.md5 == item.md5);
		}
    }
	internal class HotUpdater
	{
        private Dictionary<string, AssetItem> localData = new Dictionary<string, AssetItem>();
		private Dictionary<string, AssetItem> serverData = new Dictionary<string, AssetItem>();
        private string downloadpath = Spark.SparkTools.assetsPath;
        /// <summary>
        /// Read once when the object is created, so GetNeedLoadList can use this string while
        /// running on the parse thread.
        /// </summary>
        private string persistentDataPath = Application.persistentDataPath;
		private List<AssetItem> downloadingList;
        private List<AssetItem> curLoadingAssets;
        public Action<float, long, long> refreshProgressCallback;
        public Action<DownloadResultType> errorCallback;
        public Action downloadCompleteCallback;
        /// <summary>
        /// Plain flags shared between the worker thread or download callbacks and the coroutines
        /// that poll them each frame.
        /// </summary>
        private bool downLoadAssetError = false;
        private bool parsingIndexFile = false;
        private bool indexParseFailed = false;
        private byte[] assetListInfo;
        private long totalSize = 0;
        private long loadCompleteSize = 0;
        /// <summary>
        /// Sum in KB of the entries chosen for download, set by ParseIndexFile and handed to the
        /// parse-over callback.
        /// </summary>
        private float needDownloadSize = 0;

        /// <summary>
        /// Expects the raw index bytes as data; calls errorCallback with DownloadFailed when the
        /// server index could not be parsed, otherwise passes needDownloadSize to the callback.
        /// </summary>
        public IEnumerator StartParseIndexFileThread(object data, Action<float> indexFileParseOverCallback)
        {
            Thread _thread = new Thread(new ParameterizedThreadStart(ParseIndexFile));
            _thread.Priority = System.Threading.ThreadPriority.Highest;
            // Set before the thread starts so the polling loop below cannot see false before
            // parsing has begun.
            parsingIndexFile = true;
            _thread.Start(data);
            while (parsingIndexFile) { yield return new WaitForEndOfFrame(); }
            if (indexParseFailed)
            {
                errorCallback(DownloadResultType.DownloadFailed);
                yield break;
            }
            indexFileParseOverCallback(needDownloadSize);
        }
		/// <summary>
		/// Runs on the worker thread; clearing parsingIndexFile at the end is what releases the
		/// waiting coroutine.
		/// </summary>
		public void ParseIndexFile(object indexData)
		{
            byte[] data = (byte[])indexData;
            // With no bytes nothing is parsed and the previous lists and sizes stay as they were.
            if (data == null)
            {
                parsingIndexFile = false;
                return;
            }
            assetListInfo = data;
            string to_convert = UpdateManager.GetUTF8String(data);
            serverData.Clear();
            LoadAssetListFromText(to_convert, serverData);
            AddVideoFiles(serverData);
            // The local index is read after the server one so GetNeedLoadList can compare the two.
            LoadAssetListFromDisk();
            downloadingList = GetNeedLoadList();
            needDownloadSize = 0f;
            if (downloadingList != null)
            {
                for(int i = 0; i < downloadingList.Count; ++i)
                {
                    needDownloadSize += downloadingList[i].size;
                }
            }
            parsingIndexFile = false;
		}
		/// <summary>
		/// Needs downloadingList from a finished ParseIndexFile; an empty list falls straight
		/// through to OnDownloadComplete.
		/// </summary>
		public IEnumerator StartDownLoad()
		{
            curLoadingAssets = new List<AssetItem>();
            totalSize = 0;
            loadCompleteSize = 0;
            // Progress is first reported only when totalSize is above zero, avoiding a division by
            // zero in RefreshProgress.
            if (downloadingList.Count > 0)
            {
                for (int i = 0; i < downloadingList.Count; i++)
                {
                    totalSize += downloadingList[i].size;
                }
                RefreshProgress();
            }
            // Keeps the device from sleeping during downloads; OnDownloadComplete restores the
            // system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            for (int i=0; i<downloadingList.Count; i++)
			{
                // Waits while ten downloads are in flight; an error clears the flag and ends the
                // coroutine, leaving OnDownloadComplete uncalled.
                while (curLoadingAssets.Count >= 10)
                {
                    if (downLoadAssetError)
                    {
                        downLoadAssetError = false;
                        yield break;
                    }
                    yield return new WaitForEndOfFrame();
                }
                LoadAssetFromWWW(downloadingList[i]);
                yield return new WaitForEndOfFrame();
			}
            // Each success callback removes its asset, so this drains to zero only when every
            // download has been saved.
            while (curLoadingAssets.Count > 0)
            {
                if (downLoadAssetError)
                {
                    downLoadAssetError = false;
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
            OnDownloadComplete();
		}
        /// <summary>
        /// Deleting old bundles and saving the index need localData, serverData and assetListInfo,
        /// so both run before the clearing below.
        /// </summary>
        private void OnDownloadComplete()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            ClearOldAsset();
            SaveAssetListInfoToDisk();
            downloadCompleteCallback();
            if(localData != null)
            {
                localData.Clear();
            }
            if (serverData != null)
            {
                serverData.Clear();
            }
            if (downloadingList != null)
            {
                downloadingList.Clear();
            }
            if (curLoadingAssets != null)
            {
                curLoadingAssets.Clear();
            }
            assetListInfo = null;
        }

        private void LoadAssetFromWWW(AssetItem asset)
        {
            string url = asset.GetFullPath();
            // Runs when DownloadAsset ends; a failed save is reported as DownloadDiskFull and a
            // failed download passes on its own result.
            Action<DownloadResultType,byte[]> assetLoadOverCallback = delegate(DownloadResultType downloadResult, byte[] data)
            {
                if (downloadResult == DownloadResultType.Succeed)
                {
                    loadCompleteSize += asset.size;
                    RefreshProgress();
                    string filePath = Application.persistentDataPath + "/" + asset.id;
                    // A return value of 1 is the only case treated as a successful write.
                    int saveSucceed = UpdateManager.CreateOrUpdate(filePath, data);
                    if (saveSucceed == 1)
                    {
                        Util.Log(asset.url + " loaded!");
                        curLoadingAssets.Remove(asset);
                    }
                    else
                    {
                        downLoadAssetError = true;
                        errorCallback(DownloadResultType.DownloadDiskFull);
                    }
                }
                else
                {
                    downLoadAssetError = true;
                    errorCallback(downloadResult);
                }
            };

            Action<long> progressCallback = delegate(long loadedBytes)
            {
                asset.loadedSize = loadedBytes;
                RefreshProgress();
            };
            // Added before the coroutine starts so StartDownLoad counts it against the limit of
            // ten at once.
            curLoadingAssets.Add(asset);
            Spark.SparkTools.StartCoroutine(UpdateManager.DownloadAsset(url, assetLoadOverCallback, progressCallback));
        }

        /// <summary>
        /// A missing __index.txt leaves localData empty, so every server entry is judged only by
        /// whether its file exists.
        /// </summary>
        private void LoadAssetListFromDisk()
        {
            string indexFile = Path.Combine(downloadpath, "__index.txt");
            localData.Clear();
            if (!File.Exists(indexFile))
                return;
            StreamReader sr = new StreamReader(indexFile, Encoding.UTF8);
            LoadAssetListFromText(sr.ReadToEnd(), localData);
            sr.Close();
        }
        /// <summary>
        /// 从索引文档中读出要下载的资源列表
        /// </summary>
        /// <param name="text">索引文档内容</param>
        /// <param name="target">存储位置</param>
        private void LoadAssetListFromText(string text, Dictionary<string, AssetItem> target)
        {
            String[] splits = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            target.Clear();
            try
            {
                // Expects one JSON object mapping each asset id to an object with url, md5, size
                // and an optional origSize; other values are skipped.
                Hashtable table = (Hashtable)Spark.JSON.Parse(text);
                string id, url, md5;
                uint crc = 0x00;
                long size = 0, origSize = 0;
                foreach (DictionaryEntry entry in table)
                {
                    Hashtable values = entry.Value as Hashtable;
                    if (values == null) continue;

                    string key = entry.Key.ToString();
                    id = key;
                    url = values["url"].ToString();
                    md5 = values["md5"].ToString();
                    // Sizes are stored in whole KB by integer division, so 2047 bytes becomes 1
                    // and 2048 becomes 2.
                    size = Convert.ToInt32(values["size"])/1024;
                    origSize = (values.Contains("origSize"))? Convert.ToInt32(values["origSize"])/1024:0;
                    AddItem(target, id, url, crc, md5, size, origSize);
                }
            }
            catch (Exception)
            {
                // Only a failure on the server index stops the update; a bad local index just
                // leaves localData empty.
                if (target == serverData)
                {
                    indexParseFailed = true;
                }
            }
        }

        /// <summary>
        /// An id already in target is replaced, so if the same id arrives twice the later entry
        /// wins.
        /// </summary>
        private void AddItem(Dictionary<string, AssetItem> target, string id, string url, uint crc, string md5, long size, long origSize)
        {
            AssetItem item = new AssetItem();
            item.id = id;
            item.url = url;
            item.crc = crc;
            item.md5 = md5;
            item.size = size;
            item.origSize = origSize;
            if (target.ContainsKey(id))
            {
                target.Remove(id);
            }
            target.Add(id, item);
        }
		/// <summary>
		/// Writes the server index bytes as the new local __index.txt, loads them into
		/// Spark.Assets, then drops them so a second call does nothing.
		/// </summary>
		private void SaveAssetListInfoToDisk(string url=null)
        {
            if (assetListInfo != null)
            {
                Spark.FileUtil.WriteBytes(Path.Combine(Spark.SparkTools.assetsPath, "__index.txt"), assetListInfo);
                Spark.Assets.InitIndex(System.Text.Encoding.UTF8.GetString(assetListInfo));
                assetListInfo = null;
            }
        }

        /// <summary>
        /// Builds the list StartDownLoad fetches from serverData, localData and the files present
        /// in downloadpath.
        /// </summary>
        private List<AssetItem> GetNeedLoadList()
        {
            List<AssetItem> result = new List<AssetItem>();
            foreach (KeyValuePair<string, AssetItem> pair in serverData)
            {
                // Ids such as "../x" that resolve outside the persistent data folder are left out.
                if (!IsInsideFolder(persistentDataPath, persistentDataPath + "/" + pair.Value.id))
                {
                    Util.Log(pair.Value.id + " skipped: path outside data folder");
                    continue;
                }
                bool exist = false;
				// Files are saved under the id's name without extension plus .mp4 for videos or
				// .assetbundle for everything else.
				if(pair.Value.id.EndsWith(".mp4"))
				{
					exist = File.Exists(Path.Combine(downloadpath, Path.GetFileNameWithoutExtension(persistentDataPath + "/" + pair.Value.id) + ".mp4"));
				}
				else
				{
					exist = File.Exists(Path.Combine(downloadpath, Path.GetFileNameWithoutExtension(persistentDataPath + "/" + pair.Value.id) + ".assetbundle"));
				}
                // An entry is fetched when its file is missing, or when the local index has it
                // with another md5; a new id whose file already exists is not fetched.
                if (!localData.ContainsKey(pair.Key) || !pair.Value.IsSame(localData[pair.Key]) || !exist)
                {
                    if (!exist || (localData.ContainsKey(pair.Key) && !pair.Value.IsSame(localData[pair.Key])))
                    {
                        result.Add(pair.Value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With baseDir "/data", the path "/data/../x" resolves to "/x", which does not begin with
        /// "/data/", so it returns false.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Ids in the old local index but not in the new server index, used by ClearOldAsset.
        /// </summary>
        private List<AssetItem> GetNeedDeleteList()
        {
            List<AssetItem> result = new List<AssetItem>();
            foreach (KeyValuePair<string, AssetItem> pair in localData)
            {
                if (!serverData.ContainsKey(pair.Key))
                {
                    result.Add(pair.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// 加入视频资源
        /// </summary>
        /// <param name="target"></param>
        private void AddVideoFiles(Dictionary<string, AssetItem> target)
        {
            // Adds a fixed video entry to the server list so it is checked and fetched like
            // indexed assets.
            AddItem(target, "open.mp4", "welsatro-air-resource/open.mp4", 0, "063841459647aa650f3d71f71bea7427", 15975, 16952);
        }

		/// <summary>
		/// Deletes the .assetbundle file for each id the server no longer lists.
		/// </summary>
		private void ClearOldAsset()
		{
			List<AssetItem> list = GetNeedDeleteList();
			for(int i=0; i<list.Count; i++)
			{
                string fullpath = Path.Combine(Spark.SparkTools.assetsPath, Path.GetFileNameWithoutExtension(Application.persistentDataPath + "/" + list[i].id) + ".assetbundle");
                File.Delete(fullpath);
			}
		}

        /// <summary>
        /// For example 300 KB finished plus 150 KB in flight over a total of 900 KB gives 450/900,
        /// reported as 0.5.
        /// </summary>
        private void RefreshProgress()
        {
            float progress = 0f;
            long loadSize = loadCompleteSize;
            foreach (AssetItem file in curLoadingAssets)
            {
                loadSize += file.loadedSize;
            }
            progress = (float)System.Math.Round((double)loadSize / (double)totalSize, 2);
            // Keeps the reported fraction from going above 1.
            progress = Math.Min(1, progress);
            refreshProgressCallback(progress, loadSize, totalSize);
        }
    }
}
