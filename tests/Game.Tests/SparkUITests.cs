/*
 * Drives UI components on a canvas rendered by its own camera, feeding mouse input through `Input`
 * and stepping the engine with `Player.Frame` and `Player.Run`. `Press`, `Click` and `Drag` set
 * the mouse position and button, then advance one frame per step, so the event system sees each
 * state. Script-backed views use `StartLua`, which serves a small Lua script under the name "ui"
 * and runs it. `Dispose` clears that loader.
 */
using System.Collections.Generic;
using System.Text;
using LorroVia;
using SLua;
using Spark;
using Spark.Lua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SparkUITests : EngineTest
{
	/// <summary>
	/// Every view records its lifecycle callbacks as "name event" strings in the global `Log`, so a
	/// test can read back their exact order. `Test.spin` hands its game object to
	/// `UIRotateImage.Begin` with 90.
	/// </summary>
	const string Script = @"
Log = {}
local function view(name)
	local v = { name = name }
	function v:OnCreate() table.insert(Log, name .. ' create') end
	function v:OnOpen() table.insert(Log, name .. ' open') end
	function v:OnFocus(focused) table.insert(Log, name .. ' focus ' .. tostring(focused)) end
	function v:OnClose() table.insert(Log, name .. ' close') end
	return v
end
ViewA = view('A')
ViewB = view('B')
Test = {}
function Test.spin(go) return LorroVia.UIRotateImage.Begin(go, 90) end
";

	readonly Canvas canvas;
	/// <summary>
	/// Screen point where a box at anchored position zero on the canvas is hit, so offsets from it
	/// reach boxes placed at the same offsets.
	/// </summary>
	readonly Vector2 center = new Vector2(375, 667);

	public SparkUITests()
	{
		// A canvas drawn by its own camera, as the scenes have it.
		GameObject canvasObject = new GameObject("Canvas");
		// Components are added while the object is inactive, and the canvas is enabled only after
		// its render mode and camera are set.
		canvasObject.SetActive(false);
		canvas = canvasObject.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvasObject.AddComponent<Camera>().orthographic = true;
		canvasObject.SetActive(true);
		GameObject events = new GameObject("EventSystem");
		events.AddComponent<EventSystem>();
		// This input module reads the mouse state that `Press` writes to `Input`.
		events.AddComponent<StandaloneInputModuleCustom>();
	}

	public override void Dispose()
	{
		LuaState.loaderDelegate = null;
		base.Dispose();
	}

	Image Box(string name, Transform parent, Vector2 size, Vector2 position)
	{
		Image image = new GameObject(name).AddComponent<Image>();
		image.rectTransform.SetParent(parent, false);
		image.rectTransform.sizeDelta = size;
		image.rectTransform.anchoredPosition = position;
		return image;
	}

	/// <summary>
	/// Each call is one frame, so a click takes two frames: button down, then button up.
	/// </summary>
	static void Press(Vector2 at, bool down)
	{
		Input.mousePosition = at;
		Input.SetMouseButton(0, down);
		Player.Frame();
	}

	static void Click(Vector2 at)
	{
		Press(at, true);
		Press(at, false);
	}

	/// <summary>
	/// Presses at `from`, moves through five held steps at 20% intervals, then releases at `to`. A
	/// 90-pixel drag moves 18 pixels per frame.
	/// </summary>
	static void Drag(Vector2 from, Vector2 to)
	{
		Press(from, true);
		for (int i = 1; i <= 5; i++)
			Press(Vector2.Lerp(from, to, i / 5f), true);
		Press(to, false);
	}

	static void StartLua()
	{
		LuaState.loaderDelegate = name => name == "ui" ? Encoding.UTF8.GetBytes(Script) : null;
		LuaVM.Run(code => { }, "ui");
	}

	static List<string> LuaLog()
	{
		List<string> log = new List<string>();
		// Rebuilds the Lua `Log` as a C# list in table iteration order.
		foreach (LuaTable.TablePair pair in (LuaTable)LuaVM.GetObject("Log"))
			log.Add((string)pair.value);
		return log;
	}

	[Fact]
	public void AScriptViewOpensTakesFocusAndGivesItBackWhenTheViewAboveCloses()
	{
		StartLua();
		SparkViewManager.root = canvas.gameObject;

		// Opening B deactivates A's game object. Closing B reactivates A and gives focus back to
		// A.
		LuaTable a = SparkViewManager.Open((LuaTable)LuaVM.GetObject("ViewA"));
		SparkViewManager.Open((LuaTable)LuaVM.GetObject("ViewB"));
		GameObject viewA = (GameObject)a["gameObject"];
		Assert.False(viewA.activeSelf);

		SparkViewManager.Close((LuaTable)LuaVM.GetObject("ViewB"));
		Assert.True(viewA.activeSelf);
		Assert.True(SparkViewManager.IsFocused("A"));
		SparkViewManager.Close(a);
		// The frame lets the closed view's game object be destroyed. `viewA == null` then holds
		// through Unity's equality for destroyed objects.
		Player.Frame();

		// Focus arrives before `OnOpen`, and a view loses focus before it closes.
		Assert.Equal(new[] { "A create", "A focus true", "A open", "B create", "B focus true", "A focus false", "B open",
			"B focus false", "B close", "A focus true", "A focus false", "A close" }, LuaLog());
		Assert.True(viewA == null);
		Assert.False(SparkViewManager.Exist("A"));
	}

	[Fact]
	public void ClosingEveryViewWithoutDestroyingThemEnds()
	{
		StartLua();
		SparkViewManager.root = canvas.gameObject;
		LuaTable a = SparkViewManager.Open((LuaTable)LuaVM.GetObject("ViewA"));
		LuaTable b = SparkViewManager.Open((LuaTable)LuaVM.GetObject("ViewB"));

		// Passing false only deactivates the views and keeps them. The later `CloseAll()` removes
		// them, so `Exist` turns false.
		SparkViewManager.CloseAll(false);

		Assert.False(((GameObject)a["gameObject"]).activeSelf);
		Assert.False(((GameObject)b["gameObject"]).activeSelf);
		SparkViewManager.CloseAll();
		Assert.False(SparkViewManager.Exist("A"));
	}

	[Fact]
	public void AScrollViewMakesPagesFromItsDataAsItIsDraggedAndKeepsThem()
	{
		// The template is built inactive and activated only after its `Image` and
		// `UIScrollViewCell` are in place.
		GameObject template = new GameObject("page");
		template.SetActive(false);
		Image templateImage = template.AddComponent<Image>();
		templateImage.rectTransform.sizeDelta = new Vector2(200, 300);
		template.AddComponent<UIScrollViewCell>();
		template.SetActive(true);
		UIScrollView scroll = Box("scroll", canvas.transform, new Vector2(200, 300), Vector2.zero).gameObject.AddComponent<UIScrollView>();
		scroll.AddCellPrefab(template);
		List<object> made = new List<object>();
		scroll.onInit = (view, cell, data) => made.Add(data);
		foreach (string page in new[] { "a", "b", "c", "d", "e" })
			scroll.AddData(page);

		// After the first frame, `onInit` has run only for the visible page "a", though all five
		// items are counted.
		Player.Frame();
		Assert.Equal(new object[] { "a" }, made);
		Assert.Equal(5, scroll.dataCount);

		// A 90-pixel drag to the left, followed by 30 settling frames, moves to page 1 and builds
		// a cell for "b". Dragging back returns to page 0 without another `onInit`, so the cell
		// for "a" was kept.
		Drag(center, center - new Vector2(90, 0));
		Player.Run(30);
		Assert.Equal(1, scroll.pageIndex);
		Assert.Equal(new object[] { "a", "b" }, made);
		// Looking a cell up by index and by its data yields the same object.
		Assert.Same(scroll.GetCell(1), scroll.GetCell("b"));

		Drag(center, center + new Vector2(90, 0));
		Player.Run(30);
		Assert.Equal(0, scroll.pageIndex);
		Assert.Equal(new object[] { "a", "b" }, made);
	}

	[Fact]
	public void AGroupOfCellsSelectsTheCellClicked()
	{
		GameObject groupObject = Box("group", canvas.transform, new Vector2(300, 100), Vector2.zero).gameObject;
		// The group stays inactive while both cells enter `m_Cells` and is enabled with them in
		// place.
		groupObject.SetActive(false);
		UIGroup group = groupObject.AddComponent<UIGroup>();
		group.m_Cells.Add(Box("left", groupObject.transform, new Vector2(100, 100), new Vector2(-100, 0)).gameObject);
		group.m_Cells.Add(Box("right", groupObject.transform, new Vector2(100, 100), new Vector2(100, 0)).gameObject);
		groupObject.SetActive(true);
		List<string> events = new List<string>();
		group.onClick = (g, cell, target) => events.Add("click " + g.GetIndex(cell));
		group.onSelected = (g, index) => events.Add("select " + index);
		group.onDeselected = (g, index) => events.Add("deselect " + index);
		Player.Frame();

		Click(center + new Vector2(100, 0));
		Click(center + new Vector2(-100, 0));

		// `onClick` fires before any selection change. Choosing a new cell deselects the old index
		// before selecting the new one.
		Assert.Equal(new[] { "click 1", "select 1", "click 0", "deselect 1", "select 0" }, events);
	}

	[Fact]
	public void ATapOnATableCellReachesTheTablesOnClickWithThatCell()
	{
		UITableView table = Box("table", canvas.transform, new Vector2(200, 300), Vector2.zero).gameObject.AddComponent<UITableView>();
		table.content = Box("content", table.transform, new Vector2(200, 300), Vector2.zero).rectTransform;
		UITableViewCell lower = Box("lower", table.content, new Vector2(200, 100), new Vector2(0, -100)).gameObject.AddComponent<UITableViewCell>();
		List<UITableViewCell> clicked = new List<UITableViewCell>();
		table.onClick = (view, cell, target) => clicked.Add(cell);
		Player.Frame();

		// The tap lands on the lower cell, placed at anchored (0, -100) inside the content.
		Click(center + new Vector2(0, -100));

		Assert.Equal(new[] { lower }, clicked);
	}

	[Fact]
	public void AnImageCounterShowsANumberAsDigitImages()
	{
		UIImageCounter counter = new GameObject("score").AddComponent<UIImageCounter>();
		counter.transform.SetParent(canvas.transform);
		counter.numberSprites = new Sprite[10];
		for (int i = 0; i < 10; i++)
			counter.numberSprites[i] = new Sprite { name = "n" + i, rect = new Rect(0, 0, 20, 30) };

		// Setting `data` builds one `Image` child per digit of 305.
		counter.data = 305;

		Assert.Equal(3, counter.transform.childCount);
		string shown = "";
		// The children are read from last to first, so child 2 holds the leading digit and child 0
		// the last.
		for (int i = counter.transform.childCount - 1; i >= 0; i--)
			shown += counter.transform.GetChild(i).GetComponent<Image>().sprite.name;
		Assert.Equal("n3n0n5", shown);
		// The leading digit sits at -40, which is two 20-pixel sprite widths.
		Assert.Equal(-40f, ((RectTransform)counter.transform.GetChild(2)).anchoredPosition.x);
	}

	[Fact]
	public void ALuaScriptStartsAnImageTurningThroughItsWrapper()
	{
		StartLua();
		GameObject wheel = new GameObject("wheel");

		// The call returns the component that `Begin` put on the wheel. After 60 frames, the z
		// angle is compared to 270 at zero decimal places.
		object rotate = LuaVM.GetFunction("Test.spin").call(wheel);
		Player.Run(60);

		Assert.IsType<UIRotateImage>(rotate);
		Assert.Equal(270f, wheel.transform.localEulerAngles.z, 0);
	}
}
