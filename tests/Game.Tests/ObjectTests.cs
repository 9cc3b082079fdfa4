/*
 * Checks how three components change the scene. TitleScreen clones its background under itself
 * when activated and brings up a GameObjectControl. UIRichImage resolves sprite names through a
 * copied UIAtlas and falls back when a name is unknown. GameControl.ClearData destroys the kept
 * controller objects and sets the time scale back to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ObjectTests : EngineTest
{
	[Fact]
	public void TitleScreenPutsACopyOfItsBackgroundUnderItself()
	{
		GameObject background = new GameObject("bg");
		new GameObject("stars").transform.SetParent(background.transform);
		GameObject title = new GameObject("title");
		// The title starts inactive so that its background is assigned before the component's
		// activation code runs.
		title.SetActive(false);
		title.AddComponent<TitleScreen>().background = background;
		title.SetActive(true);

		Transform copy = title.transform.GetChild(0);
		// The child is a new copy, named with Unity's "(Clone)" suffix and carrying the
		// background's own children.
		Assert.Equal("bg(Clone)", copy.name);
		Assert.Equal("stars", copy.GetChild(0).name);
		Assert.NotSame(background.transform, copy);
		Assert.NotNull(GameObject.Find("GameObjectControl"));
	}

	[Fact]
	public void RichImageTakesItsSpriteFromACopiedAtlasAndFallsBackToTheDefault()
	{
		Sprite a = new Sprite { name = "a" }, b = new Sprite { name = "b" };
		UIAtlas prefab = new GameObject("atlas").AddComponent<UIAtlas>();
		prefab.spriteDic = new Dictionary<string, Sprite> { { "a", a }, { "b", b } };
		// The image uses a copy made with Object.Instantiate rather than the prefab itself, and
		// still finds both sprites.
		UIAtlas atlas = Object.Instantiate(prefab);
		UIRichImage image = new GameObject("icon").AddComponent<UIRichImage>();
		image.atlas = atlas;

		image.spriteName = "b";
		Assert.Same(b, image.sprite);

		image.spriteName = "missing";
		// An unknown name falls back to sprite a, and spriteName then reads "a" too.
		Assert.Same(a, image.sprite);
		Assert.Equal("a", image.spriteName);
	}

	[Fact]
	public void ClearDataDestroysTheKeptObjectsAndResumesTime()
	{
		GameControl control = GameControl.GetInstance();
		GameObjectControl.GetInstance();
		// The scale is set to 0 first so that ClearData's return to 1 can be seen. The frame after
		// it lets the destroyed objects go, since Unity's Destroy finishes at the end of a frame.
		Time.timeScale = 0f;

		control.ClearData();
		Player.Frame();

		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("GameControl"));
		Assert.Null(GameObject.Find("GameObjectControl"));
	}
}
