using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide player, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests that run frames: each starts from an empty player, with the host's scenes
/// and a persistent data folder of its own.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Player.Reset();
		Player.sceneBuilder = Scenes.Build;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	public virtual void Dispose()
	{
		Player.Reset();
		if (Directory.Exists(Application.persistentDataPath))
			Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>
	/// Runs frames until done holds; sockets and HTTP are real, so this waits up to 5 s of wall time.
	/// </summary>
	protected static void RunUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
			Player.Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// Under the scene's Main, loads the XML data as the Lua has it load after the boot and plays
	/// stage 1 until its battle has run a second.
	/// </summary>
	protected static LorroVia.Game StartStageUnderMain()
	{
		LorroVia.Game game = LorroVia.Game.instance;
		LorroVia.XMLStaticData.xmlLoaded = false;
		LorroVia.Game.InitXml("", null);
		RunUntil(() => LorroVia.XMLStaticData.xmlLoaded);
		game.StartBattle((int)LorroVia.CONSTANT.BATTLE_TYPE.STAGE, null, 1, 0);
		RunUntil(() => game.time > 1);
		return game;
	}
}
