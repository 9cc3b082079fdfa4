/*
 * Boots the game client and links the SDK, the Lua layer and Unity. Awake sets up, in order,
 * localisation, SDK settings, the Lua VM, DOTween, the Android asset manager, an optional SDK
 * init, the screen resolution and the font fix. Login runs through SDK callbacks: a successful
 * login asks for the server list, and CreateList passes the servers, the recent servers and the
 * login to Lua before loading the announcement. The other public methods forward resolution
 * changes, account switching and hot-update checks.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Spark;
using Spark.Lua;
using Spark.External;
using SLua;
using LuaInterface;
using UnityEngine.UI;

namespace LorroVia
{
	[SLua.CustomLuaClassAttribute]
	public class Main : MonoBehaviour {
		public static Main instance;
		
		public bool hour6Push = true;
		public bool hour12Push = true;
		public bool hour18Push = true;
		public bool hourEnergy = true;
		public bool hourSummon = true;
		public bool firstInit = true;
		
		[HideInInspector]
		public string sdkSSO;
		
		[HideInInspector]
		public string sdkPerson;
		[HideInInspector]
		public bool SDKLogInSuccess;
		
		
		public bool InitGameOver = false;
		
		private ResolutionManager resolutionInfo;
		
		public string buildTime {
			get {
				return "0827.1618";
			}
		}
		
		void Awake() {
			instance = this;
			
			Localization.InitLocalization();
			
			SDKManager.getManager().InitSystemSetting(this);

			LuaManager.GetLuaManager().InitLuaVM();

			DOTween.defaultTimeScaleIndependent = true;

			InitAndroidAssetManager();

			// The SDK location is set and the SDK initialised here only when the package metadata
			// has this value.
			if (SparkSDKUtil.GetPackageMetaData("Seltenor.location") == "world") {
				SparkSDK.SetSDKLocation("world-sgp");
				SparkSDK.SDKInit();
			
				Debug.Log("Init sdk in main");
			}

			resolutionInfo = new ResolutionManager();
			// A saved resolution choice wins; without one, Android picks a resolution
			// automatically and other platforms keep their current setting.
			if(PlayerPrefs.HasKey("resolution")){
				resolutionInfo.setDesignContentScale(PlayerPrefs.GetInt("resolution"));
			} else if (Application.platform == RuntimePlatform.Android){
				resolutionInfo.autoResolution();
			}

			Yaya.Start();

			FixBrokenWord();
		}
		
		void OnDestroy() {
			instance = null;
		}

		void InitTips() {
			Canvas cs = FindObjectOfType<Canvas>();
			// Places the Tips prefab under the first Canvas found, at its origin, as the last
			// sibling so that it draws above the others.
			GameObject obj = GameObjectControl.Instant(Assets.Load<Object>("UI/Tips"));

			Transform trans = obj.transform;
			trans.parent = cs.gameObject.transform;
			trans.localPosition = Vector3.zero;
			trans.SetAsLastSibling();
		}

		void OnApplicationPause(bool paused){
			SDKManager.getManager().onPaused(paused,this);
		}
		
		bool sdkLogging = false;
		
		public void SDKLogIn()
		{
			Debug.Log("Main.SDKLogIn()");
			// Handlers are attached only on the first call; if a success handler already exists,
			// the method just logs in again, so the callbacks are not added twice.
			if(SparkSDK.onLoginSuccess != null){
				ExecuteSDKLogin();
				return;
			}
			string klusername = string.Empty;
			// The closures capture klusername so that the server-list handler can pass the login
			// name on to CreateList.
			SparkSDK.onLoginSuccess += delegate(string klsso, string klperson, string userName, string userId) {
				this.sdkPerson = klperson;
				this.sdkSSO = klsso;
				SparkSDK.GetServerList();
				
				klusername = userName;
				sdkLogging = false;
			};
			SparkSDK.onLoginError += delegate(int retCode, string retMsg) {
				Debug.Log(retCode.ToString() + " , " + retMsg);
				sdkLogging = false;
			};
			
			SparkSDK.onGetServerList += delegate(List<SparkSDK.Server> serverList) {
				StartCoroutine(CreateList(klusername,serverList));
			};
		
			SparkSDK.Login();
		}

		void ExecuteSDKLogin(){
			SparkSDK.Login();
		}

		public void SDKSwitchLogIn(){
			SparkSDK.SwitchAccount();
		}
		
		public void SDKReLogIn()
		{
			ExecuteSDKLogin();
		}
		
		private IEnumerator CreateList(string username,List<SparkSDK.Server> serverList)
		{
			yield return new WaitForSeconds(0.1f);
			// A null server list is treated as empty, so Lua still receives empty tables.
			if(serverList == null){
				serverList = new List<SparkSDK.Server>();
			}
			// Servers go to Lua in a table indexed from 1.
			LuaTable table = new LuaTable(LuaVM.luaSvr.luaState);
			for(int i = 0; i < serverList.Count; i++){
				table[i + 1] = serverList[i];
			}
			LuaVM.GetFunction("storage.SetServers").call(table);

			LuaTable lastServers = new LuaTable(LuaVM.luaSvr.luaState);
			List<SparkSDK.Server> lastServerList = new List<SparkSDK.Server>();
			for(int i = 0; i < serverList.Count; i++){
			    if(serverList[i].inited){
					lastServerList.Add(serverList[i]);
				}
			}
			// The recent servers are the inited ones, newest initedtime first, at most two; for
			// example, times 5, 9 and 7 give 9 then 7. With none inited, the first server is used.
			lastServerList.Sort(delegate (SparkSDK.Server t1, SparkSDK.Server t2) {
				return t2.initedtime.CompareTo(t1.initedtime);
			});
			for(int i = 0; i < lastServerList.Count; i++){
				if(i < 2){
					lastServers[i + 1] = lastServerList[i];
				}
			}
			if(lastServerList.Count == 0 && serverList.Count > 0){
				lastServers[1] = serverList[0];
			}
			LuaVM.GetFunction("storage.SetLastServers").call(lastServers);
			LuaVM.GetFunction("storage.SetLogin").call(username,lastServers[1]);

			//最新的一个服务器地址
			if(serverList.Count > 0){
				AnnounceManager.SetServer(serverList[0].serverUrl);
			}

			// The waiting indicator is shown only while the announcement loads, and the
			// announcement itself is shown only when it is not empty.
			LuaVM.GetFunction("storage.ShowWaiting").call(true);
			yield return SparkTools.StartCoroutine(AnnounceManager.LoadAnnounceMent());
			LuaVM.GetFunction("storage.ShowWaiting").call(false);
			if(!string.IsNullOrEmpty(AnnounceManager.announce)){
				LuaVM.GetFunction("storage.ShowAnounce").call(AnnounceManager.announce);
			}

		}
		
		public void SDKInitServer(SparkSDK.Server s)
		{
			SparkSDK.InitServer(s.regionId);
			// Marks login as complete only after the server has been initialised with its region
			// id.
			SDKLogInSuccess = true;
		}
		
		public void SDKSwitchAccout()
		{
			SparkSDK.SwitchAccount();
		}
		
		public void CheckAssetInfo()
		{
			UpdateManager.instance.CheckNetType();
		}
		
		//如果判断是wifi则调用此接口进行热更新
		public void StartDownloadAsset()
		{
			UpdateManager.instance.StartHotUpdate();
		}

		void Update() {
			if (Application.platform == RuntimePlatform.Android) {
				// The back key is forwarded to Lua only once InitGameOver is set.
				if (Input.GetKeyDown(KeyCode.Escape) && InitGameOver){
					//通知 LUA 部分 Android 的返回键被触发了.
					LuaVM.GetFunction ("Profile.AndroidHandleReturn").call ();
				}
			}
		}

		/// <summary>
		/// 重置分辨率
		/// </summary>
		public void ResolutionReset(){
			if(PlayerPrefs.HasKey("resolution")){
				resolutionInfo.setDesignContentScale(PlayerPrefs.GetInt("resolution"));
			} else {
				// With no saved choice, the reset uses type 2.
				resolutionInfo.setDesignContentScale(2);
			}
		}

		/// <summary>
		/// 变换分辨率
		/// </summary>
		/// <param name="type">类型 1为低分辨率 2为中分辨率 3为高分辨率</param>
		public void ResolutionSwitch(int type,bool save = true){
			resolutionInfo.setDesignContentScale(type,save);
		}

		Font baseFont = null;
		/// <summary>
		/// Unsubscribes from the previous font first, so repeated calls leave a single callback on
		/// a single font.
		/// </summary>
		public void FixBrokenWord () {
			if(null != baseFont){
				baseFont.textureRebuildCallback -= FontRebuildCallback;
			}
			baseFont = Util.GetTextFont ();

			Debug.Log ("font" + baseFont.name);
			baseFont.textureRebuildCallback += FontRebuildCallback;
		}

		void FontRebuildCallback() {
			StartCoroutine (FontTextureChangedCallback ());
		}

		/// <summary>
		/// Defers to the end of the frame, then tells every active Text in the scene to refresh its
		/// font texture.
		/// </summary>
		IEnumerator FontTextureChangedCallback () {
			yield return new WaitForEndOfFrame ();
			Text[] txts = GameObject.FindObjectsOfType<Text> ();
			for (int i = 0; i < txts.Length; i++) {
				txts [i].FontTextureChanged ();
			}
		}

		void InitAndroidAssetManager() {
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
			// Fetches the current Activity's AssetManager through JNI and passes the reference to
			// the native Lua layer; on other platforms the method returns at once.
			System.IntPtr classID = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
			System.IntPtr fieldID = AndroidJNI.GetStaticFieldID(classID, "currentActivity", "Landroid/app/Activity;");
			System.IntPtr obj = AndroidJNI.GetStaticObjectField(classID, fieldID);
			System.IntPtr cls = AndroidJNI.GetObjectClass(obj);
			System.IntPtr m_GetAssetssMethod = AndroidJNI.GetMethodID(cls, "getAssets", "()Landroid/content/res/AssetManager;");

			jvalue[] args = new jvalue[2];
			System.IntPtr ret = AndroidJNI.CallObjectMethod(obj, m_GetAssetssMethod, args);			
			
			LuaDLL.luaX_setAssetManager(ret);
		}
	}
}
