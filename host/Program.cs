using System;
using UnityEngine;

/// <summary>
/// dotnet run --project host -- SCENE [--frames N]: builds the scene and runs N frames (3600 by
/// default, 60 s of game time).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: host SCENE [--frames N]");
			return 2;
		}
		int frames = 3600;
		int at = Array.IndexOf(args, "--frames");
		if (at >= 0 && at + 1 < args.Length)
			frames = int.Parse(args[at + 1]);

		// Each run starts as on a new install, so it gives the same result every time.
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
		Player.sceneBuilder = Scenes.Build;
		Player.LoadScene(args[0]);
		Player.Run(frames);
		Console.WriteLine("[host] ran " + frames + " frames; scene '" + Application.loadedLevelName + "'");
		if (System.IO.Directory.Exists(Application.persistentDataPath))
			System.IO.Directory.Delete(Application.persistentDataPath, true);
		return 0;
	}
}
