// Stand-in for UnityEngine.Application: scene loading through the host's scene builder, and the
// player's paths and flags. The project runs from its sources, as in the Editor's play mode.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;

		/// <summary>The platform the player runs on: a setting, the Editor on Windows unless set.</summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;

		/// <summary>How the device reaches the internet: a setting, a local network unless set.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		/// <summary>Hands every message of the log to the handler as well.</summary>
		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}
		public static string loadedLevelName { get; internal set; }

		public static bool isEditor
		{
			get { return true; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		/// <summary>The assets folder copied next to the program.</summary>
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "assets");

		/// <summary>A folder the host or a test may set.</summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");

		/// <summary>A folder the host or a test may set.</summary>
		public static string streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets");

		public static void LoadLevel(string name)
		{
			Player.LoadLevel(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Player.LoadLevelAsync(name);
		}
	}
}
