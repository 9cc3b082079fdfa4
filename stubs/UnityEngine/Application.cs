// Stand-in for UnityEngine.Application: scene loading through the host's scene builder, and the
// player's paths and flags. The project runs from its sources, as in the Editor's play mode.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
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
