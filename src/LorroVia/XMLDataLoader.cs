/*
 * Loads data tables from XML text, either downloaded from a server (a list.txt of paths, then each
 * file with a cap on parallel downloads) or read locally from an AssetBundle, Resources or the
 * project folder, and parses them into Hashtables that XMLStaticData.AddData receives. Raw text is
 * kept in dicXmlString by file name, and ResolveOne parses a name once under lockThis, recording
 * it in hashXmlResolved and dropping its text. In the asynchronous path, base tables are parsed on
 * the main thread in a coroutine across frames, and then a background thread parses allXmlName,
 * waiting while asynXmlLoaded is false or pauseParsingThread is true. XMLStaticData.xmlLoaded
 * turns true when that pass ends, and loading progress is reported to the Lua function
 * storage.SetLoadProcess.
 */
using Spark; // default spark sdk using
using Spark.Lua;

using System;
using System.IO;
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace LorroVia
{
    //解析工作由XMLStaticData.xmlLoaded来控制。
    public class XMLDataLoader
    {
        //用来记录下载并解析完的xml文件名
        private static HashSet<string> hashXmlResolved = new HashSet<string>();
        //用来存放xml的string的字典
        private static Dictionary<string, string> dicXmlString = new Dictionary<string, string>();
        //用来存放所有xml的文件名,仅用于非异步导入xml
        public static List<string> allXmlName = new List<string>();
        //用来存放所有guildeXml文件名,仅用于异步导入xml
        public static List<string> guideXmlName = new List<string>();
        //用来存放所有baseXml文件名,仅用于异步导入xml
        public static List<string> baseXmlName = new List<string>();
        //用来存放怪波次xml文件名,满足后才解析怪波次
        public static List<string> m_stageXmlName = new List<string>();
        //定义 一个线程Thread ,专用于线程的数据解析工作 
        public static Thread parsingThread = null;
        //设置 是否暂停解析线程中的数据解析工作
        public static bool pauseParsingThread = false;
        /// <summary>
        /// Guards hashXmlResolved and dicXmlString inside ResolveOne, which can run on both the
        /// parsing thread and the main-thread coroutine in ResolveAsyn.
        /// </summary>
        private static object lockThis = new object();
        /// <summary>
        /// LoadTextList waits only while more than 30 downloads are running, so up to 31 can be in
        /// flight at once.
        /// </summary>
        private const byte DOWNLOADING_THREADS = 30;
        /// <summary>
        /// Stage file names are this prefix plus a stage id: stage 101100 gives
        /// "monster_spawn_groups_n_101100", which IsBaseFile also names.
        /// </summary>
        const string STAGE_XML_NAME = "monster_spawn_groups_n_";
        //xml所在服务器地址,由InitAsyn传入
        private string serverUrl;
        /// <summary>
        /// 从服务区上读xml文件
        /// </summary>
        void LoadTextsFromWWW(float startPercent, float resolveStartPercent)
        {
            //清除xml加载开始工作
            XMLStaticData.xmlLoaded = false;
            XMLStaticData.asynXmlLoaded = false;
            //清除所有变量
            allXmlName = new List<string>();
            dicXmlString = new Dictionary<string, string>();
            hashXmlResolved = new HashSet<string>();
            baseXmlName = new List<string>();
            guideXmlName = new List<string>();
            //获取xml文件列表路径
            string xmlListPath = serverUrl + "/resource/Xml/list.txt?" + TimeUtil.GetNowInt().ToString();
            // Only a successful list download goes on; on failure nothing further starts, so
            // XMLStaticData.xmlLoaded stays false.
            Action<DownloadResultType, byte[]> success = (downloadResult, data) =>
            {
                if (downloadResult == DownloadResultType.Succeed)
                {
                    List<string> paths = parseXMLList(data);
                    Spark.SparkTools.StartCoroutine(LoadTextList(paths, startPercent, resolveStartPercent));
                }
            };

            Util.Log ("get xml list from " + xmlListPath);
            //向服务器请求xml文件列表
            Spark.SparkTools.StartCoroutine(UpdateManager.DownloadAsset(xmlListPath, success, null));
        }            

        //剩余要加载的XML文件
        int needLoaded;
        //存放当前下载中的各个资源文件
        List<string> currentDownloading = new List<string>();
        // 读取服务器端xml文件
        private IEnumerator LoadTextList(List<string> paths, float startPercent, float resolveStartPercent)
        {
            // Each download callback decrements this, whether or not the download succeeded.
            needLoaded = paths.Count;

            Util.Log("xml download count:" + needLoaded);

            for (int i = 0; i < paths.Count; i++)
            {
                while (currentDownloading.Count > DOWNLOADING_THREADS)
                {
                    yield return new WaitForEndOfFrame();
                }
                
                // Download share of the bar: startPercent 0, resolveStartPercent 0.667, 10 paths
                // with 6 still pending gives 0.667 * 4 / 10 ≈ 0.267.
                float percent = startPercent + ((resolveStartPercent-startPercent) * (paths.Count - needLoaded)/(float)paths.Count);
                UpdateXMLLoadingProgress(percent);

                {
                    LoadXmlFromWWW(paths[i]);
                }
            }

            //等待服务器xml加载完        
            while (needLoaded > 0)
            {
                yield return new WaitForEndOfFrame();
            }

            Util.Log("download xml complete:" + needLoaded);
            currentDownloading.Clear();
            yield return new WaitForEndOfFrame();
            
            yield return Spark.SparkTools.StartCoroutine(StartAsncLoad(resolveStartPercent));
        }
        
        // 异步解析数据
        IEnumerator StartAsncLoad(float resolveStartPercent)
        {
            // Resets parsed tables and hashXmlResolved while the downloaded strings in
            // dicXmlString stay available.
            ClearAll();
            //同步加载base文件
            yield return Game.instance.StartCoroutine(ResolveAsyn(baseXmlName,resolveStartPercent));
            //开启线程加载剩余文件
            parsingThread = new Thread(new ThreadStart(ResolveAll));
            parsingThread.Priority=System.Threading.ThreadPriority.Highest;
            parsingThread.Start();

            //等到所有xml文件读取并解析完成，开始游戏
            while (!XMLStaticData.xmlLoaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        void UpdateXMLLoadingProgress(float progress)
        {
            LuaVM.GetFunction("storage.SetLoadProcess").call(progress);
        }

        //通过WWW从服务器读取xml文件资源,获取文件名
        void LoadXmlFromWWW(string path)
        {
            currentDownloading.Add(path);
            string xmlUrl = serverUrl + "/resource" + path;

            Action<DownloadResultType, byte[]> success = (downloadResult, data) =>
            {
                if (downloadResult == DownloadResultType.Succeed)
                {
                    // "/Xml/sub/entity_pet_1.xml" gives the text between the last '/' and ".xml":
                    // "entity_pet_1".
                    int index = path.LastIndexOf("/") + "/".Length;
                    int end = path.LastIndexOf(".xml");
                    string name = path.Substring(index, end - index);
                    if (IsBaseFile(name))
                    {
                        baseXmlName.Add(name);
                    }
                    if (IsGuildeFile(name))
                    {
                        guideXmlName.Add(name);
                    }
                    // Unlike LoadTexts, this path does not check IsStageFile, so stage files land
                    // in allXmlName here.
                    allXmlName.Add(name);

                    string str = UpdateManager.GetUTF8String(data);
                    // Dictionary.Add throws if the same name is already present.
                    dicXmlString.Add(name, str);
                }
				// Runs on failure too, so a failed file still lets LoadTextList's wait end, just
				// without that table.
				currentDownloading.Remove(path);
				//xml资源加载完毕
				needLoaded--;
            };
            Spark.SparkTools.StartCoroutine(UpdateManager.DownloadAsset(xmlUrl, success, null));
        }
        
        //解析xml文件列表,获取文件路径
        List<string> parseXMLList(byte[] data)
        {
            List<string> result = new List<string>();
            string listXMLString = UpdateManager.GetUTF8String(data);
            StringReader reader = new StringReader(listXMLString);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // "res\Xml\a.xml" becomes "res/Xml/a.xml" and then "/Xml/a.xml"; LoadXmlFromWWW
                // later prefixes "/resource". A line ending in .xml without "/Xml" makes IndexOf
                // return -1 and Substring throw.
                line = line.Replace('\\', '/');
                if (line.EndsWith(".xml"))
                {
                    line = line.Substring(line.IndexOf("/Xml"));
                    result.Add(line);
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Recursively collects files under path, skipping .meta, .svn, .asset and .unity
        /// extensions and, when endWith is given, names not ending in it.
        /// </summary>
        public static List<string> GetFiles(string path, string endWith = null)
        {
            string[] directs = System.IO.Directory.GetDirectories(path);
            string[] files = System.IO.Directory.GetFiles(path);
            List<string> strs = new List<string>();
            foreach (string s in files)
            {
                string value = System.IO.Path.GetFileName(s);
                string ext = System.IO.Path.GetExtension(value);
                if (ext != ".meta" && ext != ".svn" && ext != ".asset" && ext != ".unity")
                {
                    if (endWith == null || value.EndsWith(endWith))
                    {
                        string u = System.IO.Path.GetFullPath(s);
                        // In the editor the full path is cut to begin at "Assets", with the
                        // separator each platform uses.
                        if (Application.platform == RuntimePlatform.WindowsEditor)
                        {
                            u = u.Substring(u.IndexOf(@"Assets\"));
                        }
                        else if (Application.platform == RuntimePlatform.OSXEditor)
                        {
                            u = u.Substring(u.IndexOf("Assets/"));
                        }
                        strs.Add(u);
                    }
                }
            }
            foreach (string s in directs)
            {
                // Recurses into each subdirectory, so the result lists files depth-first after the
                // current folder's own files.
                if (s != path)
                {
                    List<string> tsp = GetFiles(s, endWith);
                    strs.AddRange(tsp);
                }
            }
            return strs;
        }

        public static UnityEngine.Object[] GetObject(string path, string endWith = null)
        {
            List<string> strs = GetFiles(path);

            UnityEngine.Object[] objs = new UnityEngine.Object[strs.Count];
            for (int i = 0; i < strs.Count; i++)
            {
                objs[i] = UnityEngine.Resources.LoadAssetAtPath(strs[i], typeof(UnityEngine.Object));
            }
            return objs;
        }

        //读取本地xml文件
        private void LoadTexts()
        {
			//读取StreamingAssets/xml中所有xml文件
            UnityEngine.Object[] objs = null;
			
			// Prefers a bundle file named after Spark.Assets.xmlABName in SparkTools.assetsPath,
			// then Resources "Xml/", then the project's XML folder.
			string bundleName = Spark.Assets.xmlABName;
			string bundlePath = System.IO.Path.Combine(SparkTools.assetsPath, bundleName + ".assetbundle");
			if (File.Exists(bundlePath))
			{
				//从AssetBundle中加载
				{
					AssetBundle textBundle = AssetBundle.CreateFromFile(bundlePath);
					if(textBundle != null)
					{
						objs = textBundle.LoadAll();
						// Unload(false) frees the bundle but keeps the objects already loaded from
						// it.
						textBundle.Unload(false);
					}
					else
					{
						objs =  UnityEngine.Resources.LoadAll("Xml/");
					}
				}
			}
			else
			{
				objs =  UnityEngine.Resources.LoadAll("Xml/");
				if(objs.Length == 0)
				{
					//直接从工程导入
					objs = GetObject(Application.dataPath + "/" + CONSTANT.AssetBundleDir+"/XML/");
				}
			}
			
			// guideXmlName and m_stageXmlName are not reset here, so repeated calls add to them.
			allXmlName = new List<string>();
			dicXmlString = new Dictionary<string, string>();
			hashXmlResolved = new HashSet<string>();
			baseXmlName = new List<string>();

			for (int i = 0; i < objs.Length; i++)
			{
				string name = objs[i].name;
				
				// "list" is the file list itself, not a data table.
				if(name == "list")
				{
					continue;
				}

				if(IsBaseFile(name))
				{
					baseXmlName.Add(name);
				}
                if(IsGuildeFile(name))
                {
                    guideXmlName.Add(name);
                }
                // Stage files stay out of allXmlName, so ResolveAll skips them; LoadStageXml
                // parses one when asked.
                if(IsStageFile(name))
                {
                    m_stageXmlName.Add(name);
                }
                else
                {
                    allXmlName.Add(name);
                }

                // For a TextAsset, ToString returns the file's text, which is what ResolveOne
                // later parses.
                dicXmlString.Add(name, objs[i].ToString());
			}
		}
		
        /// <summary>
        /// 基础数据，不在副本中
        /// </summary>
        private bool IsBaseFile(string name)
        {
            if (name == "drop_item_group_table" || name == "entity_templates_etc" || name == "entity_mob_common" || name == "entity_preview" || name == "monster_spawn_groups_n_101100")
            {
                return true;
            }
            // Substring matches, so any name containing "entity_weapon", "entity_character" or
            // "entity_plane" counts as base.
            if(name.IndexOf("entity_weapon") > -1 || name.IndexOf("entity_character") > -1 || name.IndexOf("entity_plane") > -1)
            {
                return true;
            }
            
            return false;
        }
        
        private bool IsGuildeFile(string name)
        {
            if (name.IndexOf("entity_pet")>-1)
            {
                return true;
            }
            return false;
        }

        private bool IsStageFile(string name)
        {
            if (name.IndexOf(STAGE_XML_NAME) > -1)
            {
                return true;
            }
            return false;
        } 
        
        /// <summary>
        /// Returns -1 whenever a is a base file, even if b is one too, so it separates only base
        /// from non-base names.
        /// </summary>
        private int SortFile(string a,string b)
        {
            if(IsBaseFile(a))
            {
                return -1;
            }
            if(IsBaseFile(b))
            {
                return 1;
            }
            return 0;
        }

		//初始化xml文件
		public void Init()
		{
            LoadTexts();
			ClearAll();
			// Nothing parses alongside, so Resolve need not wait for the base tables.
			XMLStaticData.asynXmlLoaded = true;
			// Runs on the caller's thread here, so Init returns only after every file in
			// allXmlName is parsed.
			ResolveAll();
		}
		
		//清除已解析的数据
		public void ClearAll()
		{
			XMLStaticData.monsterGroup.Clear();
			XMLStaticData.dropItems.Clear();
			XMLStaticData.entitys.Clear();
			
			// A fresh set allows names to be parsed again only if their text is still in
			// dicXmlString; ResolveOne removes text once parsed.
			hashXmlResolved = new HashSet<string>();
			XMLStaticData.xmlLoaded = false;
		}
		
        public void ResolveAll()
        {
            Resolve(allXmlName);

			XMLStaticData.xmlLoaded = true;

            // Lets InitAsyn's guard see no thread running; xmlLoaded set just above still blocks a
            // restart.
            parsingThread = null;
            Debug.Log("Load All XML Complete!");
        }

        public void Resolve(List<string> v)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // When parsing is not allowed, i-- undoes the loop's i++, so the same file is
                // retried in a busy loop with no sleep until base parsing ends and the pause is
                // lifted.
                if (XMLStaticData.asynXmlLoaded && pauseParsingThread == false)
                {
                    ResolveOne(v[i]);

                }
                else
                {
                    i--;
                }

            }
        }

        public static void ResolveOne(string v)
        {
            lock (lockThis)
            {
                // Duplicate calls and names with no stored text, such as a stage id with no file,
                // return without effect.
                if (hashXmlResolved.Contains(v))
                {
                    return;
                }

                if (!dicXmlString.ContainsKey(v))
                {
                    return;
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the text are not
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(dicXmlString[v]);
				// Frees the text once parsed; hashXmlResolved stops any second parse.
				dicXmlString.Remove(v);
				
                // A document without a top-level <root> gives null here, and XmlToHashtable then
                // throws.
                XmlNode node = doc.SelectSingleNode("root");

                Hashtable data = XmlToHashtable(node);
                XMLStaticData.AddData(data);
                hashXmlResolved.Add(v);
                
            }
        }

        //异步解析xml文件
        public IEnumerator ResolveAsyn(List<string> xmlList,float startPercent = 0)
        {
            // Holding this false keeps the parsing thread's Resolve loop waiting while base files
            // are parsed here.
            XMLStaticData.asynXmlLoaded = false;
            //设置计时器
            float lastTime = Time.realtimeSinceStartup;
            float inv = 0.1f;
            float timeCost = Time.realtimeSinceStartup;
            for (int i = 0; i < xmlList.Count; i++)
            {
                ResolveOne(xmlList[i]);

                // With startPercent 0.3 and 10 files, i = 4 reports 0.3 + 0.7 * 4 / 10 = 0.58.
                float percent = startPercent + ((1-startPercent) * i) / xmlList.Count;
                UpdateXMLLoadingProgress(percent);
                //执行一帧后回到程序主线程开始下一帧运行
                if (Time.realtimeSinceStartup > lastTime + inv || i == xmlList.Count - 1)
                {
                    //每隔5个文件停一次。
                    if ((i % 5 == 0) || (i == xmlList.Count - 1))
                    {
                        yield return new WaitForEndOfFrame();
                        lastTime = Time.realtimeSinceStartup;
                    }
                }
            }
            
            XMLStaticData.asynXmlLoaded = true;
            timeCost = Time.realtimeSinceStartup - timeCost;
            Debug.Log("Load XML Complete! timecost:" + timeCost);
            
        }

        //xml文件异步加载
        public void InitAsyn(string url,Dictionary<string, string> headers,float startPercent = 0)
        {
            // A running parse thread or finished data makes a repeat call do nothing.
            if (parsingThread != null || XMLStaticData.xmlLoaded)
            {
                return;
            }

            if(float.IsNaN(startPercent))
            {
                startPercent = 0;
            }
            //加载文本
            Util.Log("start load xml from "+url);

            float resolveStartPercent = startPercent;
            // An empty url means local files; the caller's startPercent is replaced by 0.3 and
            // StartAsncLoad begins from that value.
            if (url == string.Empty)
            {
				LoadTexts();
				startPercent = 0.3f;
				//启动协程
				UpdateXMLLoadingProgress(startPercent);
				Spark.SparkTools.StartCoroutine(StartAsncLoad(startPercent));
            }
            else
            {
                // Downloads take the first two thirds of the remaining bar: startPercent 0.1 gives
                // 0.1 + 0.9 * 2 / 3 = 0.7, and parsing reports from 0.7 to 1.
                resolveStartPercent = startPercent + (1-startPercent)*(2/3.0f);
                //先删除所有的xml文件信息
                XMLStaticData.xmlLoaded = false;
                serverUrl = url;
                LoadTextsFromWWW(startPercent,resolveStartPercent);
            }
        }

        //根据节点名和属性名，找到属性值为value的节点
        static XmlNode FindXML(List<XmlNode> entityList, string name, string value)
        {
            // Linear search returning the first node whose attribute equals value, or null.
            foreach (XmlNode node in entityList)
            {
                if (node.Attributes[name] != null && node.Attributes[name].Value == value)
                {
                    return node;
                }
            }
            return null;
        }

        //将XML结构转化为HashTable节点
        public static Hashtable XmlToHashtable(XmlNode v)
        {
            //处理实体继承的问题
            XmlNodeList entityGroupList = v.SelectNodes("entity_template_list");

            for (int i = 0; i < entityGroupList.Count; i++)
            {
                XmlNode groupNode = entityGroupList[i];
                if (groupNode != null)
                {
                    XmlNodeList entityNodeList = groupNode.SelectNodes("entity_template");
                    List<XmlNode> childList = new List<XmlNode>();
                    foreach (XmlNode entityNode in entityNodeList)
                    {
                        if (entityNode.Attributes["src_id"] != null)
                        {
                            XmlNode srcNode = FindXML(childList, "id", entityNode.Attributes["src_id"].Value);
                            CopyXML(srcNode, entityNode);
                        }
                        childList.Add(entityNode);
                    }
                }
            }

            // The result maps attribute names to strings, plus "_name", "_value" and "_children",
            // a list of child tables built recursively.
            Hashtable infor = GetHashtableFromXml(v);

            infor["_name"] = v.Name;
            infor["_value"] = v.Value;

            ArrayList cns = new ArrayList();
            for (int i = 0; i < v.ChildNodes.Count; i++)
            {
                // Skips nodes whose name starts with '#', such as #text and #comment, so only
                // elements become children.
                if (v.ChildNodes[i].Name.IndexOf("#", 0, 1) > -1)
                {
                    continue;
                }
                cns.Add(XmlToHashtable(v.ChildNodes[i]));
            }
            infor["_children"] = cns;

            return infor;
        }
        static Hashtable GetHashtableFromXml(XmlNode node)
        {
            Hashtable t = new Hashtable();
            if (node.Attributes != null)
            {
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    XmlAttribute attr = node.Attributes[i];
                    t[attr.Name] = (string)attr.Value;
                }
            }
            
            return t;
        }

        //复制链条上继承节点的属性和子节点
        static void CopyXML(XmlNode source, XmlNode plus)
        {
            if (source == null || plus == null)
            {
                Debug.LogError("null node!");
                return;
            }
            // Attributes already on plus win; only missing ones are added, cloned because an
            // attribute can belong to only one element.
            foreach (XmlAttribute item in source.Attributes)
            {
                XmlAttribute sharedNode = plus.Attributes[item.Name];
                if (sharedNode == null)
                {
                    plus.Attributes.Append(item.Clone() as XmlAttribute); //属性必须加Append
                }
            }
            foreach (XmlNode item in source.ChildNodes)
            {
                // Comments and text have no element name to look up, and are not copied.
                if (item.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // Matches by element name, so if plus already has any child with that name, none
                // of source's children with that name are copied.
                XmlNode sharedNode = plus.SelectSingleNode(item.Name);
                if (sharedNode == null)
                {
                    plus.AppendChild(item.Clone());
                }
            }
        }

        public static void LoadStageXml(int stageId)
        {
            // Parses one stage on demand, e.g. stageId 205 resolves "monster_spawn_groups_n_205";
            // without stored text for it nothing happens.
            ResolveOne(STAGE_XML_NAME + stageId);
        }
    }
}
