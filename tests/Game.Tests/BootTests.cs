/*
 * Boots the client through the boot scene and checks what Main sets up: Lua modules, settings read
 * from PlayerPrefs, the SDK sign-in with its server lists and announcement, screen resolution,
 * asset downloads and notification scheduling. Tests read results from Lua globals and from static
 * state such as Util, SparkSDK and Application, which the constructor and Dispose reset because it
 * outlives a test. Boot loads the scene and then collects log lines for the failure test.
 */
using System.Collections.Generic;
using System.Linq;
using LorroVia;
using SLua;
using Spark.External;
using Spark.Lua;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot scene as the host builds it: Main and Game on one object, the boot Lua, and the login
/// button that signs in against the run's own game server on 127.0.0.1.
/// </summary>
public class BootTests : EngineTest
{
	/// <summary>
	/// Filled by the callback Boot registers, so only messages logged after the scene load land
	/// here.
	/// </summary>
	readonly List<string> logs = new List<string>();

	public BootTests()
	{
		ForgetSignIn();
	}

	/// <summary>The SDK's handlers outlive a Main: a new Main attaches its own on its first sign-in.</summary>
	static void ForgetSignIn()
	{
		SparkSDK.onLoginSuccess = null;
		SparkSDK.onLoginError = null;
		SparkSDK.onGetServerList = null;
		// The server list is emptied too, so the next sign-in starts from nothing.
		SparkSDK.servers.Clear();
	}

	public override void Dispose()
	{
		// Restores the statics tests change so the next test starts on a LAN connection in the
		// editor, with every setting on and move speed 5.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.platform = RuntimePlatform.WindowsEditor;
		Util.musicOn = Util.soundOn = Util.vibrateOn = true;
		Util.moveSpeed = 5;
		SparkSDK.servers.Clear();
		base.Dispose();
	}

	void Boot()
	{
		Player.LoadScene("boot");
		Application.RegisterLogCallback((text, trace, type) => logs.Add(text));
	}

	static object Lua(string name)
	{
		return LuaVM.GetObject(name);
	}

	static SparkSDK.Server[] LastServers()
	{
		LuaTable table = (LuaTable)Lua("storage.lastServers");
		// Lua arrays start at 1; the first two slots are read and missing ones dropped, giving
		// zero, one or two servers.
		return Enumerable.Range(1, 2).Select(i => table[i] as SparkSDK.Server).Where(s => s != null).ToArray();
	}

	[Fact]
	public void TheClientBoots()
	{
		// SystemSetting1 at 1 turns music off, and SystemSetting10 is read as the move speed, 3.
		PlayerPrefs.SetInt("SystemSetting1", 1);
		PlayerPrefs.SetInt("SystemSetting10", 3);
		Boot();

		Assert.NotNull(Lua("storage.SetServers"));
		Assert.NotNull(Lua("Profile.CallArray"));
		Assert.NotEqual("net_Fail", Localization.Get("net_Fail"));
		Assert.False(Util.musicOn);
		Assert.Equal(3, Util.moveSpeed);
		// Main and Game share one object, and Game.instance is that object's Game.
		Assert.Same(Main.instance.GetComponent<Game>(), Game.instance);
	}

	[Fact]
	public void SignInFillsTheServerListsAndShowsTheAnnouncement()
	{
		Boot();
		// The game server's reply is seen within frames, however fast the machine runs them.
		Player.Run(10);

		// The first SDK server is the same object in Lua's servers and lastServers and as the
		// chosen server.
		SparkSDK.Server server = SparkSDK.servers[0];
		Assert.Same(server, ((LuaTable)Lua("storage.servers"))[1]);
		Assert.Equal(new[] { server }, LastServers());
		Assert.Same(server, Lua("storage.server"));
		Assert.Equal(System.Environment.UserName, Lua("storage.userName"));
		Assert.Equal("Welcome\nThe servers are open.\n\n", Lua("storage.announce"));
		Assert.Equal(false, Lua("storage.waiting"));
	}

	[Fact]
	public void AFailedSignInReachesOnLoginError()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Boot();
		Player.Run(10);

		// With no network the sign-in fails with code 1 and the error is logged; no server list
		// reaches Lua.
		Assert.Contains("1 , network not reachable", logs);
		Assert.Null(Lua("storage.servers"));
	}

	[Fact]
	public void TheLastServersAreTheTwoLatestInitedOrElseTheFirst()
	{
		Boot();
		RunUntil(() => Lua("storage.announce") != null);
		// Each sign-in replaces the SDK list and clears lastServers in Lua, so the wait sees only
		// the new value.
		SparkSDK.Server[] SignIn(params SparkSDK.Server[] servers)
		{
			SparkSDK.servers.Clear();
			SparkSDK.servers.AddRange(servers);
			LuaVM.GetFunction("storage.SetLastServers").call((object)null);
			Main.instance.SDKLogIn();
			RunUntil(() => Lua("storage.lastServers") != null);
			return LastServers();
		}
		SparkSDK.Server a = new SparkSDK.Server { regionId = 1, serverUrl = SparkSDK.serverAddress };
		SparkSDK.Server b = new SparkSDK.Server { regionId = 2, serverUrl = SparkSDK.serverAddress };
		SparkSDK.Server c = new SparkSDK.Server { regionId = 3, serverUrl = SparkSDK.serverAddress };

		// No server inited gives the first listed; only b inited gives b; all inited with times
		// 10, 30 and 20 gives the two latest, b then c.
		Assert.Equal(new[] { a }, SignIn(a, b, c));
		b.inited = true;
		Assert.Equal(new[] { b }, SignIn(a, b, c));
		a.inited = c.inited = true;
		a.initedtime = 10;
		b.initedtime = 30;
		c.initedtime = 20;
		Assert.Equal(new[] { b, c }, SignIn(a, b, c));

		// Choosing a server makes it current and marks the login as succeeded.
		Main.instance.SDKInitServer(a);
		Assert.Same(a, SparkSDK.currentServer);
		Assert.True(Main.instance.SDKLogInSuccess);
	}

	[Fact]
	public void ASavedResolutionWinsOverThePlatformDefault()
	{
		Application.platform = RuntimePlatform.Android;
		Screen.SetResolution(1080, 1920, true);
		Boot();
		// A tall Android screen picks medium, and keeps it unsaved.
		Assert.Equal(810, Screen.width);
		Assert.False(PlayerPrefs.HasKey("resolution"));

		// Player.Reset and ForgetSignIn give the second boot a fresh engine and SDK.
		Player.Reset();
		ForgetSignIn();
		Screen.SetResolution(1080, 1920, true);
		PlayerPrefs.SetInt("resolution", 1);
		Boot();
		// A saved resolution of 1 gives 540 wide, half of 1080, where the unsaved medium gave 810,
		// three quarters.
		Assert.Equal(540, Screen.width);

		// Switching to 3 gives the full 1080 and saves it; ResolutionReset then keeps it.
		Main.instance.ResolutionSwitch(3);
		Assert.Equal(1080, Screen.width);
		Main.instance.ResolutionReset();
		Assert.Equal(1080, Screen.width);
		Assert.Equal(3, PlayerPrefs.GetInt("resolution"));
	}

	[Fact]
	public void SettingsReadTwoAsOnAndKeepTheirDefaultsWhenUnset()
	{
		PlayerPrefs.SetInt("SystemSetting2", 2);
		PlayerPrefs.SetInt("SystemSetting4", 1);
		PlayerPrefs.SetInt("SystemSetting13", 0);
		Boot();

		Assert.True(Util.soundOn);
		Assert.True(Util.musicOn);
		Assert.False(Util.vibrateOn);
		Assert.True(Main.instance.hour6Push);
		Assert.False(Main.instance.hour12Push);
	}

	static string Saved(string file)
	{
		string path = System.IO.Path.Combine(Application.persistentDataPath, file);
		return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : null;
	}

	[Fact]
	public void TheBootDownloadsTheFilesItsServerListsAndTellsLuaItIsDone()
	{
		Boot();
		// firstBattles is set once the downloads are done.
		RunUntil(() => Lua("storage.firstBattles") != null);

		Assert.Equal("notice", Saved("notice.assetbundle"));
		Assert.Equal("texts", Saved("texts.assetbundle"));
		// progress reaches 1 and firstBattles was called once.
		Assert.Equal(1.0, Lua("storage.progress"));
		Assert.Equal(1.0, Lua("storage.firstBattles"));
	}

	[Fact]
	public void OffWiFiNothingIsDownloadedUntilTheLuaIsTold()
	{
		// A carrier connection is not WiFi.
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Boot();
		RunUntil(() => Lua("storage.wifi") != null);
		// Ten more frames show that no download starts on its own.
		Player.Run(10);
		Assert.Equal(false, Lua("storage.wifi"));
		Assert.Null(Saved("notice.assetbundle"));
		Assert.Null(Lua("storage.firstBattles"));

		((LuaFunction)LuaVM.GetFunction("load").call("LorroVia.Main.instance:StartDownloadAsset()")).call();
		RunUntil(() => Lua("storage.firstBattles") != null);
		Assert.Equal("notice", Saved("notice.assetbundle"));
		Assert.Equal(1.0, Lua("storage.firstBattles"));
	}

	[Fact]
	public void OnceTheMainScreenShowsAPauseSchedulesTheRemindersAndTheBackKeyReachesLua()
	{
		PlayerPrefs.SetInt("SystemSetting4", 1);
		// Collects the notification calls made through AndroidJavaObject as method name and first
		// argument, then empties the record so each read sees only new calls.
		string[] Notifications()
		{
			string[] calls = AndroidJavaObject.calls.Where(c => c.Key.Contains("LocalNotification")).Select(c => c.Key.Split('.').Last() + " " + c.Value[0]).ToArray();
			AndroidJavaObject.calls.Clear();
			return calls;
		}
		Boot();
		Player.Frame();
		Player.Pause(true);
		// Pausing on the boot scene schedules nothing.
		Assert.Empty(Notifications());

		Player.LoadScene("main");
		Object.DestroyImmediate(GameObject.Find("MainScreenFinger"));
		((LuaTable)Lua("Profile"))["energyRecoverTime"] = 600;
		Player.Frame();
		Player.Pause(true);
		// On the main screen a pause schedules reminders 1, 3 and 4.
		Assert.Equal(new[] { "AddLocalNotification 1", "AddLocalNotification 3", "AddLocalNotification 4" }, Notifications());
		Player.Pause(false);
		Player.Pause(false);
		// The two resumes together remove ids 1 to 9, each once.
		Assert.Equal(Enumerable.Range(1, 9).Select(i => "RemoveLocalNotification " + i), Notifications());

		Application.platform = RuntimePlatform.Android;
		// Escape is pressed with the platform set to Android, and Lua records returnPressed as 1.
		Input.SetKey(KeyCode.Escape, true);
		Player.Frame();
		Assert.Equal(1.0, Lua("Profile.returnPressed"));
	}
}
