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
				// The game camera shows the design height of 13.34 world units.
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
				Add<LorroVia.Game>("Game");
				break;
			case "boot":
				Add<LorroVia.Main>("Main");
				break;
			case "main":
				// The main screen's objects come into the build with the screens.
				break;
			default:
				Debug.LogError("Scene '" + name + "' is not in the build");
				break;
		}
	}

	static T Add<T>(string objectName, bool active = true) where T : Component
	{
		GameObject go = new GameObject(objectName);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		go.SetActive(active);
		return component;
	}
}
