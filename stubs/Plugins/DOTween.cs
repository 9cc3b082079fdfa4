// Stand-in for DOTween (DG.Tweening): tweens that move values over the engine's frames. A hidden
// object kept across scene loads advances them each Update, by scaled time or, for independent
// tweens, unscaled time; a tween whose target is destroyed is killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<T>(T value);
	public delegate T DOGetter<T>();
	public delegate void DOSetter<T>(T value);

	/// <summary>The easings the project uses; tweens default to OutQuad.</summary>
	public enum Ease
	{
		OutQuad,
		InBack,
		OutBack,
		InOutExpo
	}

	public abstract class Tween
	{
		internal float duration;
		internal float elapsed;
		internal bool started;
		internal bool playing = true;
		internal bool killed;
		internal bool independent = DOTween.defaultTimeScaleIndependent;
		internal bool nested;
		internal TweenCallback onComplete;

		internal Tween(float duration)
		{
			this.duration = duration;
		}

		/// <summary>Moves the tween to time t (0 to duration) and reports whether it finished.</summary>
		internal bool Goto(float t)
		{
			if (!started)
			{
				started = true;
				Begin();
			}
			elapsed = Mathf.Min(t, duration);
			Apply(duration <= 0 ? 1f : elapsed / duration);
			if (elapsed < duration)
				return false;
			if (onComplete != null)
				onComplete();
			return true;
		}

		internal virtual void Begin()
		{
		}

		internal abstract void Apply(float ratio);

		internal virtual bool TargetGone
		{
			get { return false; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Pause()
		{
			playing = false;
		}

		public void Kill(bool complete = false)
		{
			if (killed)
				return;
			if (complete)
				Goto(duration);
			killed = true;
		}
	}

	public class Tweener : Tween
	{
		readonly Action begin;
		readonly Action<float> apply;
		readonly UnityEngine.Object target;
		internal Ease ease = Ease.OutQuad;

		internal Tweener(float duration, UnityEngine.Object target, Action begin, Action<float> apply) : base(duration)
		{
			this.target = target;
			this.begin = begin;
			this.apply = apply;
			DOTween.Add(this);
		}

		internal override void Begin()
		{
			if (begin != null)
				begin();
		}

		internal override void Apply(float ratio)
		{
			apply(DOTween.Evaluate(ease, ratio));
		}

		internal override bool TargetGone
		{
			get { return !ReferenceEquals(target, null) && target == null; }
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

		internal Sequence() : base(0)
		{
			DOTween.Add(this);
		}

		public Sequence Append(Tween t)
		{
			return Insert(duration, t);
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			t.nested = true;
			children.Add(new KeyValuePair<float, Tween>(atPosition, t));
			duration = Mathf.Max(duration, atPosition + t.duration);
			return this;
		}

		internal override void Apply(float ratio)
		{
			float time = ratio * duration;
			foreach (KeyValuePair<float, Tween> child in children)
			{
				Tween t = child.Value;
				if (time >= child.Key && !t.killed && !(t.started && t.elapsed >= t.duration))
					t.Goto(time - child.Key);
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// This stub only sets the ease on a Tweener and leaves a Sequence unchanged. DOTween
		/// instead applies an ease set on a Sequence to its whole timeline.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			Tweener tweener = t as Tweener;
			if (tweener != null)
				tweener.ease = ease;
			return t;
		}

		/// <summary>true: the tween runs on unscaled time, unaffected by Time.timeScale.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.independent = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class DOTween
	{
		/// <summary>New tweens run on unscaled time.</summary>
		public static bool defaultTimeScaleIndependent;

		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent component;

		internal static void Add(Tween t)
		{
			if (component == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				component = go.AddComponent<DOTweenComponent>();
				tweens.Clear();
			}
			tweens.Add(t);
		}

		internal static void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.killed && t.TargetGone)
					t.killed = true;
				if (t.killed || t.nested)
				{
					tweens.Remove(t);
					continue;
				}
				if (t.playing && t.Goto(t.elapsed + (t.independent ? Time.unscaledDeltaTime : Time.deltaTime)))
				{
					t.killed = true;
					tweens.Remove(t);
				}
			}
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>
		/// Shakes around the value the getter gives at the start: vibrato random offsets a second
		/// within strength, fading out over the duration; the setter gets start plus offset.
		/// </summary>
		public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato = 10)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(duration, null, () => start = getter(), ratio => setter(start + ShakeOffset(strength, vibrato, duration, ratio)));
		}

		internal static Vector3 ShakeOffset(Vector3 strength, int vibrato, float duration, float ratio)
		{
			if (ratio >= 1f)
				return Vector3.zero;
			int step = Mathf.FloorToInt(ratio * duration * vibrato);
			System.Random random = new System.Random(step * 7919 + vibrato);
			float fade = 1f - ratio;
			return new Vector3(strength.x * (float)(random.NextDouble() * 2 - 1), strength.y * (float)(random.NextDouble() * 2 - 1), strength.z * (float)(random.NextDouble() * 2 - 1)) * fade;
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const float back = 1.70158f;
			switch (ease)
			{
				case Ease.InBack:
					return t * t * ((back + 1) * t - back);
				case Ease.OutBack:
					t -= 1;
					return t * t * ((back + 1) * t + back) + 1;
				case Ease.InOutExpo:
					if (t <= 0 || t >= 1)
						return t <= 0 ? 0 : 1;
					return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
				default:
					return t * (2 - t);
			}
		}
	}

	/// <summary>The hidden object that advances the tweens each frame.</summary>
	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}

	public static class DOVirtual
	{
		/// <summary>Tweens a float from 'from' to 'to', handing each value to onVirtualUpdate.</summary>
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			return new Tweener(duration, null, null, ratio => onVirtualUpdate(from + (to - from) * ratio));
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener To(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(duration, target, () => start = get(), ratio => set(start + (endValue - start) * ratio));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.position, v => target.position = v, endValue);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
		}

		/// <summary>Shakes the local rotation around where it starts, back to it at the end.</summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(duration, target, () => start = target.localEulerAngles,
				ratio => target.localEulerAngles = start + DOTween.ShakeOffset(strength, vibrato, duration, ratio));
		}
	}
}
