/*
 * Fetches a configuration document from the server as a coroutine and acts on it: it asks Lua to
 * show an upgrade prompt, builds the text of the announcements active now, and keeps the
 * login-award section. SetServer changes the static target and headers used by every later call,
 * so it must run before LoadAnnounceMent to take effect. Any network failure is reported through
 * the Lua function storage.ShowMessage, with restoreStartUI passed along, and the coroutine then
 * ends.
 */
namespace LorroVia {
	using UnityEngine;
	using Spark.Lua;
	using System.Collections;
	using SimpleJSON;
    using System.Collections.Generic;
    using System;

    public class AnnounceManager
    {
        private static string url = "http://10.4.0.31";

		/// <summary>
		/// Optional header table; when null, the request is built without one.
		/// </summary>
		private static Hashtable requestHeaders;

		/// <summary>
		/// Replaces the target for all later requests; omitting the headers argument clears any set
		/// earlier.
		/// </summary>
		public static void SetServer(string serverURL, Hashtable serverRequestHeaders = null)
		{
			url = serverURL;
			requestHeaders = serverRequestHeaders;
		}

		/// <summary>
		/// Rebuilt by LoadAnnounceMent only when the response has an "announ" key; otherwise it
		/// keeps its earlier value.
		/// </summary>
		public static string announce;
		private static string loginAwardJS;
        public static IEnumerator LoadAnnounceMent(bool restoreStartUI = false)
        {
            string _version = Util.version;
            bool succ = false;
            WWW w = null;
            // Every pass either sets succ or ends the coroutine with yield break, so the body runs
            // once per call.
            do
            {
                if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
                {
                    LuaVM.GetFunction("storage.ShowMessage").call(new object[] { Localization.Get("net_Fail"), false, restoreStartUI });
                    yield break;
                }

                string _plat = Util.GetPlatform();
				// Simplified Chinese and any unlisted language map to "01", traditional Chinese to
				// "02", English to "03".
				string lg = "01";
				if(Localization.language == Localization.LanguageCHN)
					lg = "01";
				else if(Localization.language == Localization.LanguageCHN_TW)
					lg = "02";
				else if(Localization.language == Localization.LanguageEN)
					lg = "03";
				if(requestHeaders != null)
				{
					// The current time is appended as a bare query item, so each request URL
					// differs from the last.
					w = new WWW(url + "?act=Index.conf&lg=" + lg + "&v=" + _version + "&plat=" + _plat + "&" + TimeUtil.GetNowInt(), null, requestHeaders);
				} else {
					w = new WWW(url + "?act=Index.conf&lg=" + lg + "&v=" + _version + "&plat=" + _plat + "&" + TimeUtil.GetNowInt());
				}
                float checkTime = Time.realtimeSinceStartup;
                // Yielding the WWW suspends the coroutine until the download finishes or fails.
                yield return w;
                while (!w.isDone && Time.realtimeSinceStartup < checkTime)
                {
                    if (Application.isPlaying)
                    {
                        yield return new WaitForFixedUpdate();
                    }
                }
                if (!w.isDone)
                {
                    if (!string.IsNullOrEmpty(w.error))
                    {
                        Debug.Log(w.error);
                    }
                    w.Dispose();
                    LuaVM.GetFunction("storage.ShowMessage").call(new object[] { Localization.Get("net_Fail"), false, restoreStartUI });
                    yield break;
                }
                else
                {
                    // On an error the request is disposed before the message is shown, and nothing
                    // from it is parsed.
                    if (!string.IsNullOrEmpty(w.error))
                    {
                        Debug.Log(w.error);
                        w.Dispose();
                        LuaVM.GetFunction("storage.ShowMessage").call(new object[] { Localization.Get("net_Fail"), false, restoreStartUI });
                        yield break;
                    }
                    else
                    {
                        succ = true;
                    }
                }

            }
            while (!succ);
            // Reached only after success, so w holds a completed response.
            var node = JSONNode.Parse(w.text);
            if (node != null)
            {
                if (node.AsObject["update"] != null)
                {
                    // Any update value other than "0" shows the upgrade prompt and stops, so
                    // announcements and activity settings are not read.
                    if (node.AsObject["update"].Value != "0")
                    {
                        LuaVM.GetFunction("storage.ShowUpgradeInfo").call(new object[] { Localization.Get("upgrade_Info") });
                        yield break;
                    }
                }

                if (node.AsObject["announ"] != null)
                {
                    List<JSONNode> notices = new List<JSONNode>();
                    int now = TimeUtil.GetNowInt();
                    foreach (JSONNode folderNode in node.AsObject["announ"].AsArray)
                    {
						// A notice is kept only when now lies within startTime and endTime
						// inclusive: with start 100 and end 200, now 200 is kept and 201 dropped.
						// int.Parse throws on a non-numeric value.
						if(int.Parse(folderNode.AsObject["startTime"].Value) <= now && int.Parse(folderNode.AsObject["endTime"].Value) >= now)
						{
                       		notices.Add(folderNode);
						}
                    }
                    // Cleared first so notices from an earlier call do not pile up.
                    announce = string.Empty;
                    for (int i = 0; i < notices.Count; i++)
                    {
                        // Each notice adds its title_2 line, its content line and a blank line.
                        announce += notices[i].AsObject["title_2"].Value + "\n" + notices[i].AsObject["content"].Value + "\n\n";
                    }
                }

				if(node.AsObject["actConf"] != null)
				{
					JSONNode srv = node.AsObject["actConf"];
					if(srv.AsObject["continueLogin"] != null)
					{
						loginAwardJS = (string)srv["continueLogin"];
					}
				}

            }
        }

        
    }
    


}
