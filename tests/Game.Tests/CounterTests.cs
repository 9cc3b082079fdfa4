/*
 * Drives the UI counters through engine frames. UITextCounter and UISliderCounter show the first
 * value assigned at once, then move toward each later value over several frames, unless
 * ActiveAnimation is off. Each counter sits on the same GameObject as the Text or Slider it writes
 * to. UIChestController moves five child transforms through phases after StartMove.
 */
using LorroVia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CounterTests : EngineTest
{
	[Fact]
	public void TextCounterShowsTheFirstValueThenCountsTowardTheNext()
	{
		GameObject go = new GameObject("gold");
		Text label = go.AddComponent<Text>();
		UITextCounter counter = go.AddComponent<UITextCounter>();
		counter.tag = new GameObject("icon").AddComponent<Image>();
		// prefix is a format string with {0} replaced by the number, so 100 shows as "x100".
		counter.prefix = "x{0}";

		counter.data = 100;
		Assert.Equal("x100", label.text);
		// The tag image is placed left of the text: its x equals minus the text's preferred width,
		// less a further 10 units.
		Assert.Equal(-label.preferredWidth - 10, counter.tag.rectTransform.anchoredPosition.x);

		counter.data = 200;
		Player.Frame();
		// Substring(1) drops the "x". One frame after the change, the shown number lies strictly
		// between 100 and 200, so the counter eased rather than jumped.
		int shown = int.Parse(label.text.Substring(1));
		Assert.InRange(shown, 101, 199);

		// After 120 frames the count has settled exactly on the target.
		Player.Run(120);
		Assert.Equal("x200", label.text);
	}

	[Fact]
	public void SliderCounterSlidesDownToALowerValueOverFrames()
	{
		GameObject go = new GameObject("hp");
		Slider slider = go.AddComponent<Slider>();
		UISliderCounter counter = go.AddComponent<UISliderCounter>();

		counter.data = 1f;
		Assert.Equal(1f, slider.value);

		counter.data = 0.2f;
		Player.Frame();
		Assert.InRange(slider.value, 0.21f, 0.99f);

		Player.Run(60);
		Assert.Equal(0.2f, slider.value);
	}

	[Fact]
	public void SliderCounterWithoutAnimationSetsTheValueAtOnce()
	{
		GameObject go = new GameObject("hp");
		Slider slider = go.AddComponent<Slider>();
		UISliderCounter counter = go.AddComponent<UISliderCounter>();
		// With animation off, each assignment lands immediately, so the second value shows with no
		// frames run.
		counter.ActiveAnimation = false;

		counter.data = 1f;
		counter.data = 0.4f;

		Assert.Equal(0.4f, slider.value);
	}

	[Fact]
	public void ChestSpinsThroughItsThreePhasesAndStops()
	{
		UIChestController chest = new GameObject("chest").AddComponent<UIChestController>();
		for (int i = 0; i < 5; i++)
		{
			chest.elements[i] = new GameObject("item" + i).transform;
			chest.elements[i].SetParent(chest.transform);
		}
		// Only element 0 is off the origin, 100 units out. The asserts below expect the circle to
		// have that same radius.
		chest.elements[0].localPosition = new Vector3(100, 0, 0);
		Player.Frame();

		chest.StartMove();
		Player.Run(180);
		// Phase 1 spreads the items 72 degrees apart and grows the fifth out to the circle.
		Assert.Equal(100f, chest.elements[4].localPosition.magnitude, 0);
		// Five items spread evenly sit 360 / 5 = 72 degrees apart.
		Assert.Equal(72f, Vector2.Angle(chest.elements[1].localPosition, chest.elements[2].localPosition), 0);

		Player.Run(370);
		// Phase 3 closes the four on the circle and pulls the fifth back into the centre.
		Assert.Equal(0f, chest.elements[4].localPosition.magnitude, 0);
		// The four left on the circle sit 360 / 4 = 90 degrees apart.
		Assert.Equal(90f, Vector2.Angle(chest.elements[0].localPosition, chest.elements[1].localPosition), 0);
		Vector3 stopped = chest.elements[0].localPosition;
		// Sixty more frames leave element 0 where it was, so the spin has stopped.
		Player.Run(60);
		Assert.Equal(stopped, chest.elements[0].localPosition);
	}
}
