/*
 * Drives EffectPreviewRenderer, which shows effects in a RawImage through a RenderTexture. Preview
 * builds a Canvas holding a 200×100 RawImage and calls Begin on it. The tests check several
 * things: that effects appear after the delay and one interval apart at positions offset from the
 * preview's camera; that animations play and stop; and that deactivating, restarting or destroying
 * the preview hides, replaces or removes its effects.
 */
using System.Collections.Generic;
using LorroVia;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectPreviewTests : EngineTest
{
	static EffectPreviewRenderer Preview(float interval, float delay)
	{
		Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
		RawImage image = new GameObject("Preview").AddComponent<RawImage>();
		image.rectTransform.SetParent(canvas.transform, false);
		image.rectTransform.sizeDelta = new Vector2(200, 100);
		// The 1000 and 0 show up again in the effect positions below: an effect placed at (1,2)
		// ends at (1001,2,50).
		return EffectPreviewRenderer.Begin(image.gameObject, 1000, 0, 3, interval, delay);
	}

	[Fact]
	public void StartEffectShowsTheEffectsAfterTheDelayOneIntervalApart()
	{
		EffectPreviewRenderer preview = Preview(0.5f, 0.25f);
		preview.effectIDs = new List<string> { "define_effect_a", "define_effect_b" };
		preview.AddEffectPos(new Vector3(1, 2, 0));
		preview.StartEffect();

		// Twelve frames (0.2 s) is still short of the 0.25 s delay, so no effect exists yet, but
		// the image already holds a RenderTexture.
		Player.Run(12);
		Assert.Empty(preview.GetEffectTransforms());
		Assert.IsType<RenderTexture>(preview.GetComponent<RawImage>().texture);

		// 0.3 s: the first effect (missing art: a blank object), under the camera at its position.
		Player.Run(6);
		Transform first = Assert.Single(preview.GetEffectTransforms());
		Assert.Equal(new Vector3(1001, 2, 50), first.position);
		Assert.True(first.gameObject.activeInHierarchy);

		// 0.8 s: the second, without a position, at the camera's centre.
		Player.Run(24);
		Assert.Single(preview.GetEffectTransforms());
		Player.Run(6);
		Transform[] shown = preview.GetEffectTransforms();
		Assert.Equal(2, shown.Length);
		Assert.Equal(new Vector3(1000, 0, 50), shown[1].position);
		Assert.True(shown[1].gameObject.activeInHierarchy);
	}

	[Fact]
	public void AnimationsPlayAndStopAndClearingRemovesTheEffects()
	{
		EffectPreviewRenderer preview = Preview(0, 0);
		preview.SetEffect("define_bossbaojing", Vector3.zero, null);
		preview.StartEffect();
		Player.Frame();
		Transform effect = Assert.Single(preview.GetEffectTransforms());
		SkeletonAnimation anim = effect.GetComponent<SkeletonAnimation>();

		// Plays "in" on track 0. StopAnimation on the same track then leaves AnimationName null.
		preview.SetAnimation(0, "in");
		Player.Run(30);
		Assert.Equal("in", anim.AnimationName);
		preview.StopAnimation(0);
		Assert.Null(anim.AnimationName);

		// Clearing activiated deactivates the shown effects on the next frame.
		preview.activiated = false;
		Player.Frame();
		Assert.False(effect.gameObject.activeSelf);

		// Starting again without additional replaces the effects shown.
		preview.StartEffect();
		Player.Frame();
		// Unity's == reports the destroyed old effect as null.
		Assert.True(effect == null);
		Assert.True(Assert.Single(preview.GetEffectTransforms()).gameObject.activeSelf);

		// Destroying the preview's GameObject removes its effects within two frames.
		Object.Destroy(preview.gameObject);
		Player.Run(2);
		Assert.Empty(preview.GetEffectTransforms());
	}
}
