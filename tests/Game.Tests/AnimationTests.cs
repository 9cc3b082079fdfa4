/*
 * Checks three vertex and UV effects by driving the engine through Player: RawImageAnimation steps
 * its uvRect across a sprite sheet with time, FrameAnimation builds a quad whose vertex data
 * carries its frame range and timing and hides itself after a non-looping run, and Gradient
 * recolours UI vertices by height. Components are built on inactive objects so their fields can be
 * set before they first run.
 */
using PriraRa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimationTests : EngineTest
{
	/// <summary>
	/// The object starts inactive so the component's enable-time setup waits until the test calls
	/// SetActive(true), after setting any fields.
	/// </summary>
	static T Build<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void RawImageAnimationStepsThroughTheSheetWithTime()
	{
		RawImageAnimation anim = Build<RawImageAnimation>();
		anim.gameObject.SetActive(true);
		RawImage image = anim.GetComponent<RawImage>();

		// 16 frames a second on a 4x4 sheet: at 1/3 s it shows frame 5, column 1 of the second row.
		Player.Run(20);
		Assert.Equal(new Rect(0.25f, 0.5f, 0.25f, 0.25f), image.uvRect);

		// Another 20 frames makes 2/3 s, 10.67 frames at 16 a second, so frame 10: column 2 of the
		// third row, giving x 0.5 and y 1 - 3 × 0.25 = 0.25.
		Player.Run(20);
		Assert.Equal(new Rect(0.5f, 0.25f, 0.25f, 0.25f), image.uvRect);
	}

	[Fact]
	public void FrameAnimationBuildsItsQuadAndHidesAfterOneCycleUnlessLooping()
	{
		FrameAnimation anim = Build<FrameAnimation>();
		anim.loop = false;
		anim.cycles = 0.5f;
		anim.startFrame = 2;
		anim.frameCount = 4;
		anim.gameObject.SetActive(true);
		Mesh mesh = anim.GetComponent<MeshFilter>().mesh;
		MeshRenderer renderer = anim.GetComponent<MeshRenderer>();

		// Four vertices and six indices are two triangles, and the last vertex colour carries
		// startFrame in red and frameCount in green.
		Assert.Equal(4, mesh.vertexCount);
		Assert.Equal(6, mesh.triangles.Length);
		Assert.Equal(2, mesh.colors32[3].r);
		Assert.Equal(4, mesh.colors32[3].g);
		// uv2 holds (0, 0.5) here and (Time.time, 1) after the rebuild below, so its x tracks when
		// the quad was built and its y follows cycles.
		Assert.Equal(new Vector2(0f, 0.5f), mesh.uv2[0]);

		// With cycles 0.5 and no looping, the quad is still shown at 1/3 s and hidden by 2/3 s.
		Player.Run(20);
		Assert.True(renderer.enabled);
		Player.Run(20);
		Assert.False(renderer.enabled);

		// A changed setting rebuilds the quad from now and shows it again.
		anim.cycles = 1f;
		Player.Frame();
		Assert.True(renderer.enabled);
		Assert.Equal(new Vector2(Time.time, 1f), mesh.uv2[0]);
	}

	[Fact]
	public void GradientColoursVerticesFromBottomToTop()
	{
		Gradient gradient = new GameObject("label").AddComponent<Gradient>();
		var vertices = new System.Collections.Generic.List<UIVertex>
		{
			new UIVertex { position = new Vector3(0, 20) },
			new UIVertex { position = new Vector3(0, 0) },
			new UIVertex { position = new Vector3(4, 5) },
		};

		// The lowest vertex (y 0) gets black and the highest (y 20) white; y 5 sits a quarter of
		// the way up, and 0.25 × 255 = 63.75 comes out as 63.
		gradient.ModifyVertices(vertices);

		Assert.Equal(new Color32(255, 255, 255, 255), vertices[0].color);
		Assert.Equal(new Color32(0, 0, 0, 255), vertices[1].color);
		Assert.Equal(new Color32(63, 63, 63, 255), vertices[2].color);
	}

	[Fact]
	public void ADisabledGradientLeavesTheVerticesAlone()
	{
		Gradient gradient = new GameObject("label").AddComponent<Gradient>();
		gradient.enabled = false;
		var vertices = new System.Collections.Generic.List<UIVertex> { new UIVertex { position = Vector3.zero } };

		gradient.ModifyVertices(vertices);

		// All zeros is the default Color32, so the colour was never written.
		Assert.Equal(new Color32(0, 0, 0, 0), vertices[0].color);
	}
}
