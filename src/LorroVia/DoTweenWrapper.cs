using DG.Tweening;
using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Tweens of a transform's local position and scale that call back when done.
	/// </summary>
	public class DoTweenWrapper
	{
		public static Tweener Domove(Transform target, TweenCallback onComplete, Vector3 localPosition, float duration)
		{
			return Finish(target.DOLocalMove(localPosition, duration), onComplete);
		}

		public static Tweener DoScale(Transform target, TweenCallback onComplete, Vector3 scale, float duration)
		{
			return Finish(target.DOScale(scale, duration), onComplete);
		}

		private static Tweener Finish(Tweener tween, TweenCallback onComplete)
		{
			return onComplete != null ? tween.OnComplete(onComplete) : tween;
		}
	}
}
