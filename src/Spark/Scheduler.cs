using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spark
{
	/// <summary>
	/// Calls made later in game time, once or over and over, on the main thread, by a hidden object
	/// kept across scene loads. Each call has a handle, by which it can be removed.
	/// </summary>
	public static class Scheduler
	{
		private static Runner runner;
		private static int lastHandle;

		private class Timer
		{
			public int handle;
			public Action callback;
			public float due;
			/// <summary>
			/// The seconds between repeats; 0 for a call made once.
			/// </summary>
			public float interval;
		}

		private class Runner : MonoBehaviour
		{
			public readonly List<Timer> timers = new List<Timer>();

			private void Update()
			{
				foreach (Timer timer in timers.ToArray())
				{
					if (Time.time >= timer.due && timers.Contains(timer))
					{
						if (timer.interval > 0)
						{
							timer.due += timer.interval;
						}
						else
						{
							timers.Remove(timer);
						}
						timer.callback();
					}
				}
			}
		}

		private static int Add(Action callback, int delayMilliseconds, int intervalMilliseconds)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("Scheduler");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			Timer timer = new Timer();
			timer.handle = ++lastHandle;
			timer.callback = callback;
			timer.due = Time.time + delayMilliseconds / 1000f;
			timer.interval = intervalMilliseconds / 1000f;
			runner.timers.Add(timer);
			return timer.handle;
		}

		/// <summary>
		/// Calls callback once, delayMilliseconds of game time from now; with replace, a pending call
		/// of the same callback is dropped first.
		/// </summary>
		public static int Timeout(Action callback, int delayMilliseconds, bool replace = false)
		{
			if (replace && runner != null)
			{
				runner.timers.RemoveAll(t => t.callback == callback);
			}
			return Add(callback, delayMilliseconds, 0);
		}

		/// <summary>
		/// Calls callback every intervalMilliseconds of game time, starting one interval from now.
		/// </summary>
		public static int Interval(Action callback, int intervalMilliseconds)
		{
			return Add(callback, intervalMilliseconds, Math.Max(1, intervalMilliseconds));
		}

		/// <summary>
		/// Drops the call of the handle, if still pending, and clears the handle.
		/// </summary>
		public static void Remove(ref int handle)
		{
			int h = handle;
			if (runner != null)
			{
				runner.timers.RemoveAll(t => t.handle == h);
			}
			handle = 0;
		}
	}
}
