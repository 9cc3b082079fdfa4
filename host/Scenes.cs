using UnityEngine;

/// <summary>
/// The scenes of the build, as the scene files would hold them: the root objects, their components
/// and the field values the scene sets. Each object is built inactive and woken once its fields
/// are set, as the engine does when it loads a scene.
/// </summary>
public static class Scenes
{
	public static void Build(string name)
	{
		System.Console.WriteLine("[host] building scene '" + name + "'");
		switch (name)
		{
			case "login":
				Add<LoginContro>("LoginContro");
				break;
			case "loading":
				LoadController load = Add<LoadController>("LoadController", false);
				// 3 s over 30 steps, as LoadController's comments give it.
				load.m_maxTime = 3f;
				load.m_loadMaxStep = 30;
				load.m_loadBeginStep = 1;
				load.gameObject.SetActive(true);
				break;
			case "battle":
				// The stage the Editor last played, which the battle starts on its own.
				if (!PlayerPrefs.HasKey("stageId"))
					PlayerPrefs.SetInt("stageId", 1);
				AddCameras();
				Add<LorroVia.Game>("Game");
				Add<BattleReport>("BattleReport");
				Add<BattleInput>("BattleInput");
				break;
			case "boot":
				AddMain();
				Add<LoginButton>("LoginButton");
				break;
			case "main":
				AddMain();
				Add<UnityEngine.EventSystems.EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModuleCustom>();
				AddTips();
				Add<Camera>("EffectCam").orthographic = true;
				AddMainWorldTitle();
				// The main screen's own camera, whose 2D colliders the pointer reaches.
				Camera mainUI = Add<Camera>("MainUI", false);
				mainUI.orthographic = true;
				mainUI.transform.localPosition = new Vector3(0, 0, -10);
				mainUI.gameObject.AddComponent<UnityEngine.EventSystems.Physics2DRaycaster>();
				mainUI.gameObject.AddComponent<LorroVia.MainUIController>().enabledScroll = true;
				mainUI.gameObject.SetActive(true);
				Spark.Lua.LuaVM.GetFunction("Profile.ShowMainUI").call();
				// The stage select's camera, shown when its Lua screen opens.
				Camera stageUI = Add<Camera>("StageUI", false);
				stageUI.orthographic = true;
				stageUI.transform.localPosition = new Vector3(0, 0, -10);
				stageUI.gameObject.AddComponent<LorroVia.StageUIcontroller>();
				stageUI.gameObject.AddComponent<LorroVia.StageStarcontroller>();
				Add<LorroVia.GuideManager>("GuideManager");
				Add<MainScreenFinger>("MainScreenFinger");
				break;
			default:
				Debug.LogError("Scene '" + name + "' is not in the build");
				break;
		}
	}

	static LocalHttpServer gameServer;

	/// <summary>The game server's answer to Index.conf: no update, one notice of the day.</summary>
	const string Announcement = "{\"update\":\"0\",\"announ\":[{\"startTime\":\"0\",\"endTime\":\"2000000000\","
		+ "\"title_2\":\"Welcome\",\"content\":\"The servers are open.\"}]}";

	/// <summary>The asset server's index of the hot update: two small files, sizes in bytes.</summary>
	const string AssetIndex = "{\"notice.assetbundle\":{\"url\":\"Android/notice.assetbundle\",\"md5\":\"n1\",\"size\":6},"
		+ "\"texts.assetbundle\":{\"url\":\"Android/texts.assetbundle\",\"md5\":\"t1\",\"size\":5}}";

	/// <summary>
	/// The game server, answering the announcement, and the asset server of the hot update (its
	/// index, the two files and the opening video every update fetches, a blank placeholder): a
	/// small server of the run's own. Then the cameras and one object with Main and Game; under
	/// Main, Game waits for the Lua to start a battle.
	/// </summary>
	static void AddMain()
	{
		if (gameServer == null)
		{
			gameServer = new LocalHttpServer();
			gameServer.Serve("", Announcement);
			gameServer.Serve("Android/__index.txt", AssetIndex);
			gameServer.Serve("Android/notice.assetbundle", "notice");
			gameServer.Serve("Android/texts.assetbundle", "texts");
			gameServer.Serve("welsatro-air-resource/open.mp4", "");
			Spark.External.SparkSDK.serverAddress = gameServer.url;
			LorroVia.UpdateManager.baseAssetURL = gameServer.url;
		}
		AddCameras();
		GameObject main = new GameObject("Main");
		main.SetActive(false);
		main.AddComponent<LorroVia.Main>();
		main.AddComponent<LorroVia.Game>();
		main.SetActive(true);
	}

	/// <summary>
	/// What the Lua main screen opens over the main screen: the titles of its buildings, on the
	/// canvas, handed to the Lua side as Profile.mainWorldTitle.
	/// </summary>
	static void AddMainWorldTitle()
	{
		GameObject title = new GameObject("MainWorldTitle");
		title.AddComponent<RectTransform>();
		title.transform.SetParent(GameObject.Find("Canvas").transform, false);
		string[] names = { "Layer1/title_gonghui", "Layer3/title_jingling", "Layer2/title_jiayuan", "Layer1/title_huishou", "Layer3/title_zhaohunjingling", "Layer3/title_xiaoniaoxueyuan", "Layer3/title_xiaoniaoshangdian", "Layer3/title_xilian" };
		foreach (string path in names)
		{
			string[] parts = path.Split('/');
			Transform layer = title.transform.Find(parts[0]);
			if (layer == null)
			{
				layer = new GameObject(parts[0]).AddComponent<RectTransform>();
				layer.SetParent(title.transform, false);
			}
			UnityEngine.UI.Text label = new GameObject(parts[1]).AddComponent<UnityEngine.UI.Text>();
			label.text = parts[1];
			label.raycastTarget = false;
			label.transform.SetParent(layer, false);
		}
		SLua.LuaTable profile = (SLua.LuaTable)Spark.Lua.LuaVM.GetObject("Profile");
		profile["mainWorldTitle"] = title;
	}

	/// <summary>
	/// The tip on the canvas, which TipsHandler's taps show: a background and its text, hidden
	/// until a tip is shown.
	/// </summary>
	static void AddTips()
	{
		GameObject tips = new GameObject("Tips");
		tips.SetActive(false);
		tips.AddComponent<RectTransform>().SetParent(GameObject.Find("Canvas").transform, false);
		foreach (UnityEngine.UI.MaskableGraphic graphic in new UnityEngine.UI.MaskableGraphic[] { new GameObject("bg").AddComponent<UnityEngine.UI.Image>(), new GameObject("text").AddComponent<UnityEngine.UI.Text>() })
		{
			graphic.raycastTarget = false;
			graphic.transform.SetParent(tips.transform, false);
		}
		tips.AddComponent<TipsManager>();
		tips.SetActive(true);
	}

	/// <summary>The game camera, showing the design height of 13.34 world units, and the UI canvas.</summary>
	static void AddCameras()
	{
		Camera camera = Add<Camera>("Main Camera", false);
		camera.tag = "MainCamera";
		camera.orthographic = true;
		camera.orthographicSize = 6.67f;
		camera.transform.localPosition = new Vector3(0, 0, -10);
		camera.gameObject.SetActive(true);
		Canvas canvas = Add<Canvas>("Canvas", false);
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.gameObject.AddComponent<Camera>().orthographic = true;
		canvas.gameObject.SetActive(true);
	}

	static T Add<T>(string objectName, bool active = true) where T : Component
	{
		GameObject go = new GameObject(objectName);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		go.SetActive(active);
		return component;
	}

	/// <summary>
	/// The player's finger on the main screen: it drags the view to the right, and once it has
	/// settled taps the summoning building, which opens its screen; it prints what it did.
	/// </summary>
	class MainScreenFinger : MonoBehaviour
	{
		float start;
		int step;

		void Start()
		{
			start = Time.time;
		}

		void Update()
		{
			float t = Time.time - start;
			if (step == 0 && t >= 0.5f)
			{
				Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
				Input.SetMouseButton(0, true);
				step = 1;
			}
			else if (step == 1)
			{
				Input.mousePosition += new Vector3(10, 0, 0);
				if (t >= 1f)
				{
					Input.SetMouseButton(0, false);
					step = 2;
				}
			}
			else if (step == 2 && t >= 2f)
			{
				Transform building = GameObject.Find("zhaohuanjingling").transform;
				Debug.Log("[main] dragged right: the summoning building moved to x = " + building.position.x.ToString("0.00"));
				Input.mousePosition = GameObject.Find("MainUI").GetComponent<Camera>().WorldToScreenPoint(building.position);
				Input.SetMouseButton(0, true);
				step = 3;
			}
			else if (step == 3)
			{
				Input.SetMouseButton(0, false);
				Debug.Log("[main] tapped the summoning building");
				step = 4;
			}
		}
	}

	/// <summary>The login screen's button, which the player taps once the client has booted.</summary>
	class LoginButton : MonoBehaviour
	{
		void Start()
		{
			LorroVia.Main.instance.SDKLogIn();
		}
	}

	/// <summary>
	/// The player's finger: once the plane fires, it holds the screen and drags the plane slowly
	/// from side to side, so its shots sweep across the monsters' lanes.
	/// </summary>
	class BattleInput : MonoBehaviour
	{
		float start = -1;

		void Update()
		{
			LorroVia.Game game = LorroVia.Game.instance;
			if (game == null || game.plane == null || !game.plane.weaponEnabled)
				return;
			if (start < 0)
			{
				start = Time.time;
				Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 4f, 0);
			}
			Input.SetMouseButton(0, true);
			float x = Screen.width / 2f + Screen.width / 6f * Mathf.Sin((Time.time - start) * 0.5f);
			Input.mousePosition = new Vector3(x, Screen.height / 4f, 0);
		}
	}

	/// <summary>
	/// Prints what a player would read off the battle screen: the stage, then once a second the
	/// score, gold and the plane's hp when they change, and the end.
	/// </summary>
	class BattleReport : MonoBehaviour
	{
		string last;
		float nextTime;
		bool begun, ended;

		void Update()
		{
			LorroVia.Game game = LorroVia.Game.instance;
			if (game == null || game.chapter == null || game.plane == null || ended)
				return;
			if (!begun)
			{
				begun = true;
				Debug.Log("[battle] stage " + game.stageId + " begins");
			}
			if (Time.time >= nextTime)
			{
				nextTime = Time.time + 1;
				string line = "score " + Mathf.FloorToInt(game.score) + ", gold " + Mathf.FloorToInt(game.gold) + ", hp " + Mathf.CeilToInt(Mathf.Max(0, game.plane.hp)) + "/" + Mathf.CeilToInt(game.plane.GetMaxHp());
				if (line != last)
					Debug.Log("[battle] " + Mathf.FloorToInt(game.time) + " s: " + line);
				last = line;
			}
			if (game.popupOpened)
			{
				ended = true;
				Debug.Log("[battle] the end: " + (game.plane.isDie ? "the plane is down" : "stage clear") + " at " + Mathf.FloorToInt(game.time) + " s, score " + Mathf.FloorToInt(game.score) + ", gold " + Mathf.FloorToInt(game.gold));
			}
		}
	}
}
