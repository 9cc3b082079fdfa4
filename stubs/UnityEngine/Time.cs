// Stand-in for UnityEngine.Time: the clock moves a fixed 1/60 s a frame times timeScale, so every
// run is repeatable.
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;
		static float s_LevelLoadTime;

		public static float fixedDeltaTime = 0.02f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		public static float timeSinceLevelLoad
		{
			get { return time - s_LevelLoadTime; }
		}

		internal static void NextFrame()
		{
			frameCount++;
			unscaledDeltaTime = Player.FrameTime;
			// Grows by the simulated frame time rather than the wall clock that Unity reads.
			realtimeSinceStartup += unscaledDeltaTime;
			deltaTime = unscaledDeltaTime * s_TimeScale;
			time += deltaTime;
		}

		internal static void LevelLoaded()
		{
			s_LevelLoadTime = time;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = s_LevelLoadTime = 0;
			frameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
