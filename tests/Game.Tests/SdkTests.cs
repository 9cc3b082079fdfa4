/*
 * Runs a Lua shop script on the engine's VM and checks what the platform store binding reports
 * when that script buys. The constructor installs a loader that serves the script text under the
 * name "shop" and runs it, so `Shop.Buy` exists before each test. `Dispose` clears the loader
 * before the base cleanup.
 */
using System.Collections.Generic;
using System.Text;
using SLua;
using Spark.Lua;
using Xunit;

/// <summary>The platform SDK's store through its Lua binding, as the shop screen calls it.</summary>
public class SdkTests : EngineTest
{
	const string Shop = @"
Shop = { answers = {} }
local function paid(id, receipt) table.insert(Shop.answers, 'paid ' .. id) end
local function unpaid(code, message) table.insert(Shop.answers, code .. ' ' .. message) end
function Shop.Buy()
	Spark.External.SparkSDK.Android.Purchase('gems', 'Gems', 600, 1, '', paid, unpaid)
	Spark.External.SparkSDK.IOS.Purchase('gold', 'Gold', 300, paid, unpaid)
	Spark.External.SparkSDK.Android.SMSPay('vip', 'VIP', 100, paid, unpaid, function() end)
	return Spark.External.SparkSDK.Android.HasSimCard()
end
";

	public SdkTests()
	{
		LuaState.loaderDelegate = name => name == "shop" ? Encoding.UTF8.GetBytes(Shop) : null;
		LuaVM.Run(done => { }, "shop");
	}

	public override void Dispose()
	{
		LuaState.loaderDelegate = null;
		base.Dispose();
	}

	[Fact]
	public void APurchaseThroughTheLuaBindingAnswersUnpaid()
	{
		// `Shop.Buy` returns what `HasSimCard` gives, and the store calls all three purchases back
		// during this call.
		Assert.Equal(false, LuaVM.GetFunction("Shop.Buy").call());

		LuaTable answers = (LuaTable)LuaVM.GetObject("Shop.answers");
		// The unpaid callback joins code and message with a space, so each entry holds code 1
		// followed by the message for that item.
		Assert.Equal(new object[] { "1 unpaid: gems", "1 unpaid: gold", "1 unpaid: vip" }, new List<object> { answers[1], answers[2], answers[3] });
	}
}
