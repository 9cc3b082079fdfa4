/*
 * Downloads a file from the host over HTTP and, when the request completes, writes it under the
 * persistent data path, either through Spark.Assets when flagged as an asset bundle or as raw
 * bytes. Each request's listeners set the shared fields before the handler reads them.
 */
using UnityEngine;

public class AssetLoader
{
	public string host = "http://cdn.example/";
	public bool isAssetBundle = false;
	public string curLoading = string.Empty;

	public void Load (string target, bool isAssetBundle = false, int threadCount = 2)
	{
		this.isAssetBundle = isAssetBundle;
		var req = new Spark.HTTPLoader (threadCount);
		// The saved name drops everything up to the first slash, so "ui/icons/a.png" is stored as
		// "icons/a.png".
		var ip = target.IndexOf ("/");
		if (ip != -1) {
			curLoading = target.Substring (ip + 1);
		} else {
			curLoading = target;
		}
		// Each request captures its own copies so its callbacks restore its name and flag, since
		// another Load call may overwrite the shared fields first.
		var name = curLoading;
		var bundle = isAssetBundle;
		req.AddEventListener (Spark.LoaderEvent.REQUEST_COMPLETE, e => { curLoading = name; this.isAssetBundle = bundle; LoaderEventHandler (e); });
		req.AddEventListener (Spark.ProgressEvent.PROGRESS, e => { curLoading = name; this.isAssetBundle = bundle; LoaderEventHandler (e); });
		req.AddEventListener (Spark.LoaderEvent.ERROR, e => { curLoading = name; this.isAssetBundle = bundle; LoaderEventHandler (e); });
		req.Load (host + target);
		req.Start ();
	}

 	public void LoaderEventHandler (Spark.SparkEvent e)
    {
		Spark.LoaderEvent et = (Spark.LoaderEvent)e;
		Spark.HTTPLoader target = (Spark.HTTPLoader)e.currentTarget;
		if (et.type == Spark.ProgressEvent.PROGRESS)
		{
		}
		else if (et.type == Spark.LoaderEvent.REQUEST_COMPLETE)
		{
			var path = Application.persistentDataPath + "/" + curLoading;
			if (isAssetBundle) {
				Spark.Assets.CreateOrUpdate (path, et.data);
			} else {
				Spark.FileUtil.WriteBytes (path, et.data);
			}
		}
		else if (et.type == Spark.LoaderEvent.ERROR)
        {
			Debug.Log("Load Asset Error!");
        }
    }
}
