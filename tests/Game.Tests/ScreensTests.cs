/*
 * Loads the main scene and drives its screens the way a player and the Lua screens would. Touch
 * moves a finger that the mouse follows, RunLua passes C# objects to Lua chunks, and Lua reads
 * globals by dotted path. Most asserts read Lua state, such as Profile.MainUI.opened,
 * Profile.ui.*.instance or GuideUIController, so they follow the scripts the scene boots. Other
 * checks cover the stage select, the chest exchange, tips, scaling of the main-screen buildings,
 * locked buildings and pausing a battle started under main.
 */
using System.Linq;
using LorroVia;
using SLua;
using Spark.Lua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screens of the main scene as the host builds it, driven by a finger and by Lua calls
/// through the wrappers, as the Lua screens would make them.
/// </summary>
public class ScreensTests : EngineTest
{
	/// <summary>The main scene, without the host's demo finger.</summary>
	static void LoadMain()
	{
		Player.LoadScene("main");
		// DestroyImmediate removes the demo finger before the next frame rather than at the end of
		// this one.
		Object.DestroyImmediate(GameObject.Find("MainScreenFinger"));
	}

	static object Lua(string name)
	{
		return LuaVM.GetObject(name);
	}

	/// <summary>Runs a Lua chunk with the arguments as ..., as a Lua screen would call.</summary>
	static object RunLua(string code, params object[] args)
	{
		// load only compiles the code; the chunk runs at chunk.call, where the arguments become
		// "...".
		LuaFunction chunk = (LuaFunction)LuaVM.GetFunction("load").call(code);
		return chunk.call(args);
	}

	/// <summary>A finger on the screen, which the mouse follows as on a phone.</summary>
	static void Touch(Vector3 position, bool down)
	{
		// The phase is read before the button changes: a finger already down is Moved, otherwise
		// it Began. Lifting the finger leaves no touches at all.
		TouchPhase phase = Input.GetMouseButton(0) ? TouchPhase.Moved : TouchPhase.Began;
		Input.mousePosition = position;
		Input.SetMouseButton(0, down);
		Input.SetTouches(down ? new[] { new UnityEngine.Touch { fingerId = 0, phase = phase, position = position } } : new UnityEngine.Touch[0]);
	}

	[Fact]
	public void TheMainScreenSlidesAndABuildingOpensItsScreen()
	{
		// Unlike the other tests this keeps the host's finger, which slides the screen and opens
		// the building without further input. By the time the Lua flag is set, the building has
		// moved more than 2 units right.
		Player.LoadScene("main");
		Transform building = GameObject.Find("zhaohuanjingling").transform;
		float x = building.position.x;

		RunUntil(() => Lua("Profile.MainUI.opened") != null);

		Assert.Equal("zhaohuanjingling", Lua("Profile.MainUI.opened"));
		Assert.NotNull(Lua("Profile.ui.SummonUI.instance"));
		Assert.True(building.position.x > x + 2);
		Assert.NotNull(Lua("Profile.MainUI.offset"));
	}

	[Fact]
	public void AGuideStepWaitsForItsClickThenMovesOn()
	{
		LoadMain();
		// Sets guide step 6 and hands the guide a SummonCell object to point at.
		RunLua("Profile.guideProcess = 6; Profile.cells.SummonCell = ...", new GameObject("SummonCell"));
		LuaTable guide = (LuaTable)Lua("GuideUIController");
		RunUntil(() => guide["buttonSize"] != null);

		// The first step shows a 300×550 button. Without a click, 60 frames go by and the summon
		// screen stays closed.
		Assert.Equal(new Vector2(300, 550), guide["buttonSize"]);
		Player.Run(60);
		Assert.Null(Lua("Profile.ui.SummonUI.instance"));

		// The click advances the guide: the button becomes 350×890, the building opens and the
		// jump is recorded.
		GuideManager.instance.click = true;
		RunUntil(() => Equals(guide["buttonSize"], new Vector2(350, 890)));
		Assert.Equal("zhaohuanjingling", Lua("Profile.MainUI.opened"));
		Assert.Equal("SummonJumpToGodSummonCell", Lua("Profile.lastJump"));
	}

	[Fact]
	public void TheStageSelectSnapsToOpenChaptersAndShowsStars()
	{
		LoadMain();
		// The stage select starts inactive, and FindObjectsOfTypeAll also finds inactive objects,
		// unlike GameObject.Find.
		StageUIcontroller select = (StageUIcontroller)Resources.FindObjectsOfTypeAll(typeof(StageUIcontroller))[0];
		GameObject stage = select.gameObject;
		stage.SetActive(true);
		// Chapter 2 is the last open one; dragging past it is what brings up the lock screen
		// below.
		select.SetMaxChapter(2);
		Player.Frame();
		Vector3 center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

		// A slow drag of a stage and a half to the left snaps to chapter 2, the last open one.
		Touch(center, true);
		// Thirty frames of 20 pixels each come to 600 pixels left, where the finger lifts.
		for (int i = 1; i <= 30; i++)
		{
			Player.Frame();
			Touch(center - new Vector3(i * 20, 0, 0), true);
		}
		Touch(center - new Vector3(600, 0, 0), false);
		Player.Run(60);
		Assert.Equal(2, select.GetChapter());
		Assert.True(select.inPosition);

		// Dragging on to the end of the open chapters shows the lock screen.
		Touch(center, true);
		Player.Frame();
		// A 2000-pixel drag in a single frame runs past chapter 2 and opens StageLockUI.
		Touch(center - new Vector3(2000, 0, 0), true);
		Player.Frame();
		Assert.NotNull(Lua("Profile.ui.StageLockUI.instance"));
		Touch(center, false);

		// Asks for two stars at the given positions. After 36 frames (0.6 s) one pet_tanchishe
		// child exists; after 24 more (1.0 s) there are two.
		RunLua("local stars, a, b, c = ... stars:SetStar(2, a, b, c)", stage.GetComponent<StageStarcontroller>(), Vector3.zero, new Vector3(1, 0, 0), Vector3.up);
		// The first star after 0.5 s, the next 0.4 s later.
		Player.Run(36);
		Assert.Single(stage.transform.Cast<Transform>(), t => t.name.StartsWith("pet_tanchishe"));
		Player.Run(24);
		Assert.Equal(2, stage.transform.Cast<Transform>().Count(t => t.name.StartsWith("pet_tanchishe")));

		// A mouse alone, with no touch, drags the map back to chapter 1.
		Input.mousePosition = center;
		Input.SetMouseButton(0, true);
		for (int i = 1; i <= 30; i++)
		{
			Player.Frame();
			Input.mousePosition = center + new Vector3(i * 20, 0, 0);
		}
		Input.SetMouseButton(0, false);
		Player.Run(60);
		Assert.Equal(1, select.GetChapter());
	}

	[Fact]
	public void TheChestExchangeGathersShakesAndSpreadsBack()
	{
		LoadMain();
		GameObject chests = new GameObject("Chests");
		UIChestExChangeController exchange = chests.AddComponent<UIChestExChangeController>();
		Transform[] elements = Enumerable.Range(0, 5).Select(i => new GameObject("chest" + i).transform).ToArray();
		for (int i = 0; i < 5; i++)
		{
			elements[i].SetParent(chests.transform, false);
			// The chests start in a row at x = -200, -100, 0, 100 and 200.
			elements[i].localPosition = new Vector3(100 * (i - 2), 0, 0);
		}
		// The Lua table is filled from index 1, the start of a Lua sequence.
		LuaTable table = new LuaTable(LuaVM.luaSvr.luaState);
		for (int i = 0; i < 5; i++)
			table[i + 1] = elements[i];

		RunLua("local chests, elements = ... chests:SetElement(elements) chests:StartMove()", exchange, table);
		// After 70 frames the exchange is in phase 1 with every chest within 1 unit of the centre.
		Player.Run(70);
		Assert.Equal(1, exchange.phase);
		Assert.True(elements.All(e => e.localPosition.magnitude < 1));

		// By phase 3 each chest is back within 1 unit of its starting spot, with no rotation left.
		RunUntil(() => exchange.phase == 3);
		for (int i = 0; i < 5; i++)
			Assert.True((elements[i].localPosition - new Vector3(100 * (i - 2), 0, 0)).magnitude < 1);
		Assert.True(elements.All(e => e.eulerAngles == Vector3.zero));
	}

	[Fact]
	public void ATipMadeThroughTipsHandlerFadesInOnAClickAndHidesOnAPressElsewhere()
	{
		LoadMain();
		Transform canvas = GameObject.Find("Canvas").transform;
		Image tip = GameObject.Find("Tips").GetComponentInChildren<Image>();
		GameObject item = new GameObject("item");
		item.AddComponent<Image>().rectTransform.SetParent(canvas, false);
		// The item sits at the canvas centre with a tip handler attached from Lua. The other image
		// is 200 pixels to its right.
		RunLua("TipsHandler.CreateTipHander(...)", item);
		Image elsewhere = new GameObject("elsewhere").AddComponent<Image>();
		elsewhere.rectTransform.SetParent(canvas, false);
		elsewhere.rectTransform.anchoredPosition = new Vector2(200, 0);
		Player.Frame();
		// The tip is hidden until the item is clicked.
		Assert.Equal(0f, tip.color.a);

		Vector3 center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		// A press and release over the item fades the tip fully in within 10 frames.
		Touch(center, true);
		Player.Frame();
		Touch(center, false);
		Player.Run(10);
		Assert.Equal(1f, tip.color.a);

		// A press over the other image hides the tip again within one frame.
		Touch(center + new Vector3(200, 0, 0), true);
		Player.Frame();
		Assert.Equal(0f, tip.color.a);
	}

	[Fact]
	public void RunningTipsRiseFadeAndAreClearedAtTheEnd()
	{
		LoadMain();
		RunningTipMgr tips = new GameObject("RunningTips").AddComponent<RunningTipMgr>();
		// The text holds two entries separated by ';'. Each has a number before its comma and the
		// text shown after it.
		RunLua("local tips, owner = ... tips:AddElems('1,+5 attack;4,-1 hp', owner)", tips, new GameObject("Owner"));
		Player.Frame();

		Transform first = tips.transform.GetChild(0);
		Assert.Equal("+5 attack", first.GetComponentInChildren<Text>().text);
		float y = first.localPosition.y;
		// Eighteen frames later the first tip has risen and the second has appeared below it in
		// child order.
		Player.Run(18);
		Assert.Equal(2, tips.transform.childCount);
		Assert.True(first.localPosition.y > y);
		Assert.Equal("-1 hp", tips.transform.GetChild(1).GetComponentInChildren<Text>().text);

		// Each tip ends 0.75 s after it began; clearAll then removes it.
		Player.Run(60);
		RunLua("local tips = ... tips:clearAll()", tips);
		Player.Frame();
		Assert.Equal(0, tips.transform.childCount);
	}

	[Fact]
	public void ChestRulesPickTwoFreeChestsAndAcceptOneFastMoveInTime()
	{
		// No scene is loaded here; the rules work only on the five element transforms.
		UIChestExChangeController exchange = new GameObject("Chests").AddComponent<UIChestExChangeController>();
		for (int i = 0; i < 5; i++)
			exchange.elements[i] = new GameObject("chest" + i).transform;

		// GetTarget picks two different free chests, and ExChange starts them moving. After two
		// exchanges four chests are busy and one is free.
		int[] pair = exchange.GetTarget();
		Assert.NotEqual(pair[0], pair[1]);
		exchange.ExChange(pair[0], pair[1], 1f);
		pair = exchange.GetTarget();
		exchange.ExChange(pair[0], pair[1], 1f);
		// Four are moving: one is free, so there is no pair.
		Assert.Equal(new[] { -1, -1 }, exchange.GetTarget());

		// SetFastMove is refused outside phase 1, and in phase 1 it is refused for 5 but accepted
		// for 0.8.
		exchange.SetFastMove(0.8f);
		Assert.False(exchange.fastMove);
		exchange.phase = 1;
		exchange.SetFastMove(5f);
		Assert.False(exchange.fastMove);
		exchange.SetFastMove(0.8f);
		Assert.True(exchange.fastMove);
	}

	[Fact]
	public void MainScreenBuildingsShrinkAwayFromTheCenter()
	{
		LoadMain();
		Player.Frame();
		// Scrolls the main screen to 3.5 and lets it settle for 60 frames before the scales are
		// read.
		MainUIController.instance.SetTargetPos(3.5f);
		Player.Run(60);

		// Scale is 1 - x² / 64 for a building x world units from the center, and 0 from 8 on.
		foreach (string name in new[] { "zhaohuanjingling", "xilian", "hecheng" })
		{
			Transform building = GameObject.Find(name).transform;
			float x = building.position.x;
			// For example, a building 4 units from the centre gets 1 - 16 / 64 = 0.75; at 8 units
			// or more, Clamp gives 0.
			Assert.Equal(Mathf.Clamp(1 - x * x / 64, 0, 1), building.localScale.x, 3);
		}
		// xilian sits off the centre, so at least one building shows a scale other than 1.
		Assert.NotEqual(1f, GameObject.Find("xilian").transform.localScale.x);
	}

	[Fact]
	public void ShownTheMainScreenHasEachBuildingLockedOrOpen()
	{
		LoadMain();
		Transform main = GameObject.Find("jiemian_main").transform;
		// Before ShowMainUI, gonghui_m is hidden and the gonghui title is shown.
		Assert.False(main.Find("Layer1/gonghui_m").gameObject.activeSelf);
		Assert.True(GameObject.Find("title_gonghui").activeSelf);

		// Marks system 5 locked. After ShowMainUI, gonghui_m shows, all of gonghui's children are
		// hidden and its title can no longer be found. jingling_m stays hidden.
		RunLua("Profile.lockedSystems[5] = true Profile.ShowMainUI()");

		Assert.True(main.Find("Layer1/gonghui_m").gameObject.activeSelf);
		Assert.All(main.Find("Layer1/gonghui").GetComponentsInChildren<Transform>(true).Skip(1), child => Assert.False(child.gameObject.activeSelf));
		Assert.Null(GameObject.Find("title_gonghui"));
		Assert.False(main.Find("Layer3/jingling_m").gameObject.activeSelf);
	}

	[Fact]
	public void APauseDuringABattleUnderMainStopsTheBattlesTime()
	{
		LoadMain();
		Game game = StartStageUnderMain();

		// Player.Pause(true) stops the battle's time across 60 frames and sets
		// BattleUIController.paused in Lua.
		Player.Pause(true);
		Player.Frame();
		float time = game.time;
		Player.Run(60);

		Assert.Equal(time, game.time);
		Assert.Equal(true, Lua("BattleUIController.paused"));
	}
}
