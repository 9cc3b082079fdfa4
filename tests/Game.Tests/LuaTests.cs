/*
 * Runs a small Lua module in the VM and checks calls in both directions: setting and reading a
 * UITextCounter through its wrapper, Lua tables passed into and read out of Lua, and errors routed
 * to a recording function. The constructor installs a loader that serves only "test" and an
 * errorFunc that records messages, then runs "test". Both hooks are static on LuaState, so Dispose
 * clears them before the base cleanup.
 */
using System.Collections.Generic;
using System.Text;
using LorroVia;
using LuaInterface;
using SLua;
using Spark.Lua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LuaTests : EngineTest
{
	const string Script = @"
Test = { config = { name = 'gold', count = 3 } }
function Test.setCounter(counter, value)
	counter.data = value
	return counter.data
end
function Test.reset(counter, value)
	counter:ResetData(value)
end
function Test.sum(list)
	local total = 0
	for _, v in ipairs(list) do total = total + v end
	return total
end
function Test.fail()
	error('boom')
end
";

	readonly List<string> errors = new List<string>();
	readonly List<int> done = new List<int>();

	public LuaTests()
	{
		// Any name other than "test" gets null, which the missing-module test depends on.
		LuaState.loaderDelegate = name => name == "test" ? Encoding.UTF8.GetBytes(Script) : null;
		// Records the message at stack index 1 and returns 0 results.
		LuaState.errorFunc = l => { errors.Add(LuaDLL.lua_tostring(l, 1)); return 0; };
		// Run reports to its callback: 0 for this successful load, 1 for the missing module below.
		LuaVM.Run(done.Add, "test");
	}

	public override void Dispose()
	{
		LuaState.loaderDelegate = null;
		LuaState.errorFunc = null;
		base.Dispose();
	}

	static UITextCounter Counter()
	{
		GameObject go = new GameObject("score");
		go.AddComponent<Text>();
		return go.AddComponent<UITextCounter>();
	}

	[Fact]
	public void AScriptDrivesAComponentThroughItsWrapper()
	{
		UITextCounter counter = Counter();
		Text label = counter.GetComponent<Text>();

		object read = LuaVM.GetFunction("Test.setCounter").call(counter, 42);
		// Setting data through the wrapper updates the label, and reading it back gives a Lua
		// number, which arrives as a double.
		Assert.Equal(42.0, read);
		Assert.Equal("42", label.text);

		LuaVM.GetFunction("Test.reset").call(counter, 7);
		Assert.Equal("7", label.text);

		LuaTable config = LuaVM.GetObject("Test.config") as LuaTable;
		Assert.Equal("gold", config["name"]);
		Assert.Equal(3.0, config["count"]);
		Assert.Equal(new[] { 0 }, done);
		Assert.Empty(errors);
	}

	[Fact]
	public void TablesCrossBothWays()
	{
		LuaTable list = new LuaTable(LuaVM.luaSvr.luaState);
		// Lua sequences start at index 1, so ipairs sees both entries, and 2 + 3.5 = 5.5.
		list[1] = 2;
		list[2] = 3.5f;
		Assert.Equal(5.5, LuaVM.GetFunction("Test.sum").call(list));

		Dictionary<object, object> config = new Dictionary<object, object>();
		// Enumerating the table yields each key and value as a TablePair: two keys here.
		foreach (LuaTable.TablePair pair in (LuaTable)LuaVM.GetObject("Test.config"))
			config[pair.key] = pair.value;
		Assert.Equal(2, config.Count);
		Assert.Equal("gold", config["name"]);
	}

	[Fact]
	public void ALuaErrorReachesTheErrorFunction()
	{
		// When the Lua function raises an error, call returns null, and the message reaches
		// errorFunc once.
		Assert.Null(LuaVM.GetFunction("Test.fail").call());

		Assert.Contains("boom", Assert.Single(errors));
	}

	[Fact]
	public void AWrongArgumentTypeIsALuaErrorAndChangesNothing()
	{
		UITextCounter counter = Counter();
		counter.data = 5;

		// "many" is not an Int32, so the first call errors and counter.data stays 5. The second
		// errors because a string is passed where the counter should be.
		Assert.Null(LuaVM.GetFunction("Test.setCounter").call(counter, "many"));
		Assert.Null(LuaVM.GetFunction("Test.reset").call("not a counter", 1));

		Assert.Equal(2, errors.Count);
		Assert.Contains("Int32 expected", errors[0]);
		Assert.Equal(5, counter.data);
	}

	[Fact]
	public void AModuleTheLoaderCanNotFindIsReported()
	{
		// With false as the third argument, the failed load is reported to the callback as 1 and
		// to errorFunc. The module loaded earlier, Test, stays in place.
		LuaVM.Run(done.Add, "missing", false);

		Assert.Equal(new[] { 0, 1 }, done);
		Assert.Contains("module 'missing' not found", Assert.Single(errors));
		Assert.NotNull(LuaVM.GetObject("Test"));
	}
}
