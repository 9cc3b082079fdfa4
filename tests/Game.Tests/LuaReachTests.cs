/*
 * Boots the "boot" scene and calls C# from Lua chunks. The calls pause the battle, give a Lua
 * function to a Spark.Connection, read an int array from UIChestExChangeController, pass a wrongly
 * typed argument, and start the VM again while Lua still holds C# objects. RunLua compiles a chunk
 * with Lua's load and then calls it, passing its arguments as "...".
 */
using LorroVia;
using SLua;
using Spark.Lua;
using UnityEngine;
using Xunit;

/// <summary>
/// The Lua that Main boots reaches the classes marked for it that have no wrapper, registered in
/// the wrappers' place.
/// </summary>
public class LuaReachTests : EngineTest
{
	static object RunLua(string code, params object[] args)
	{
		return ((LuaFunction)LuaVM.GetFunction("load").call(code)).call(args);
	}

	[Fact]
	public void ALuaChunkPausesTheBattleHandsOverAFunctionAndReadsAnArray()
	{
		Player.LoadScene("boot");
		Game game = StartStageUnderMain();

		// The colon call passes Game.instance as self. After the pause, 60 frames leave game.time
		// where it was.
		RunLua("LorroVia.Game.instance:PauseGame()");
		float time = game.time;
		Player.Run(60);
		Assert.Equal(time, game.time);

		// The Lua function stored in luaProcessData is called by simReceivePacket. It gets the
		// very Hashtable passed in and keeps it in the Lua global "received".
		Spark.Connection connection = (Spark.Connection)RunLua("local c = Spark.Connection() c.luaProcessData = function(data) received = data end return c");
		System.Collections.Hashtable packet = new System.Collections.Hashtable { { "op", 5 } };
		connection.simReceivePacket(packet);
		Assert.Same(packet, LuaVM.GetObject("received"));

		// The chunk returns four values, so the call gives an object[]. Lua numbers come back as
		// double, hence 2.0 for the two-element array's Length and the casts of each int.
		// read[1..] skips the array itself.
		object[] read = (object[])RunLua("local chest = ... local t = chest:GetTarget() return t, t.Length, t[0], t[1]", new GameObject("chest").AddComponent<UIChestExChangeController>());
		int[] target = (int[])read[0];
		Assert.Equal(new object[] { 2.0, (double)target[0], (double)target[1] }, read[1..]);
	}

	[Fact]
	public void AWrongArgumentTypeIsALuaErrorNamingIt()
	{
		Player.LoadScene("boot");

		// The first argument is a string where an Int32 is expected. pcall catches the error, so
		// the result is false followed by the message.
		object[] result = (object[])RunLua("return pcall(function() LorroVia.Game.instance:StartBattle('stage', nil, 1, 0) end)");

		Assert.Equal(false, result[0]);
		Assert.Contains("Int32 expected, got string", (string)result[1]);
	}

	[Fact]
	public void StartingTheVMAgainLeavesNoErrorsFromTheOldState()
	{
		Player.LoadScene("boot");
		// The global "kept" holds Game and Main while the VM starts again. Collecting and running
		// finalizers releases the old state's references, and the captured console must then show
		// no "Error".
		RunLua("kept = { LorroVia.Game.instance, LorroVia.Main.instance }");
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(output);
		try
		{
			LuaManager.GetLuaManager().InitLuaVM();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}
		finally
		{
			System.Console.SetOut(console);
		}

		Assert.DoesNotContain("Error", output.ToString());
		// The new VM still reaches the same Game.instance.
		Assert.Equal(Game.instance, RunLua("return LorroVia.Game.instance"));
	}
}
