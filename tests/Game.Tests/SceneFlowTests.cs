/*
 * Follows GameControl state changes through to scene loads. The constructor swaps in a
 * Player.sceneBuilder that records each scene name in built before Scenes.Build constructs the
 * scene, so the tests compare that list. In the calls shown, SetState with false loads the target
 * scene directly, while SetState with no flag builds "loading" first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneFlowTests : EngineTest
{
	readonly List<string> built = new List<string>();

	public SceneFlowTests()
	{
		Player.sceneBuilder = name => { built.Add(name); Scenes.Build(name); };
	}

	[Fact]
	public void LoginGoesToMainWithoutTheLoadingScene()
	{
		Player.LoadScene("login");
		// The login scene moves on to main by itself within two frames. It leaves state MAIN_MENU
		// and no LoginContro, but keeps the GameControl object.
		Player.Run(2);

		Assert.Equal(new[] { "login", "main" }, built);
		Assert.Equal(GameControl.STATE.MAIN_MENU, GameControl.GetInstance().GetState());
		Assert.Null(Object.FindObjectOfType<LoginContro>());
		Assert.NotNull(GameObject.Find("GameControl"));
	}

	[Fact]
	public void TheLoadingSceneHoldsTheTargetUntilItsCountAllowsIt()
	{
		GameControl.GetInstance().SetState(GameControl.STATE.MAIN_MENU);
		Player.Frame();
		Assert.Equal(new[] { "loading" }, built);
		float start = Time.time;

		// The load begins at step 1 (0.1 s) and the scene may activate one step later.
		while (Time.time - start < 0.19f)
		{
			Player.Frame();
			Assert.Equal("loading", Application.loadedLevelName);
		}
		// Allows up to 30 more frames for the loading scene to hand over to main.
		// LoadController.s_instance is cleared afterwards.
		for (int i = 0; i < 30 && Application.loadedLevelName != "main"; i++)
			Player.Frame();

		Assert.Equal(new[] { "loading", "main" }, built);
		Assert.Null(LoadController.s_instance);
	}

	[Fact]
	public void SettingTheCurrentStateAgainLoadsNothing()
	{
		GameControl control = GameControl.GetInstance();
		control.SetState(GameControl.STATE.MAIN_MENU, false);
		Player.Frame();
		// Asking again for the state already held builds nothing more.
		control.SetState(GameControl.STATE.MAIN_MENU, false);
		Player.Run(5);

		Assert.Equal(new[] { "main" }, built);
	}

	[Fact]
	public void GoingBackToLoginLoadsTheLoginScene()
	{
		GameControl control = GameControl.GetInstance();
		control.SetState(GameControl.STATE.MAIN_MENU, false);
		Player.Frame();
		// Going to LOGIN with false builds the login scene straight away.
		control.SetState(GameControl.STATE.LOGIN, false);
		Player.Frame();

		Assert.Equal(new[] { "main", "login" }, built);
	}
}
