using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using LorroVia;
using SLua;
using Spark.Lua;
using UnityEngine;
using Xunit;

/// <summary>
/// A double battle in the main scene, hosting over loopback, with a second NetWorkRender as the
/// partner that joins it; the Lua side drives both links through the wrapper, as the room screen
/// would.
/// </summary>
public class DoubleBattleTests : EngineTest
{
	const string Formation = @"return {
		plane = { EntityId = 'plane_1' }, bird = { EntityId = 'character_1', Hp = 100 },
		gun = { EntityId = 'basic_weapon_1', gunAttackRatio = '0,0,0,0,0' }, gunsec = { gunAttackRatio = '0,0,0,0,0' },
		pets = { {}, {}, {}, {} }, dropChanceInc = { 0, 0, 0, 0 }, dropChanceIncEx = { 0, 0, 0, 0 },
		dropIncAttack = { { inc = 0, limit = 0 }, { inc = 0, limit = 0 }, { inc = 0, limit = 0 }, { inc = 0, limit = 0 } } }";

	readonly int savedPort = NetWorkRender.port;

	public DoubleBattleTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		NetWorkRender.port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
	}

	public override void Dispose()
	{
		NetWorkRender.port = savedPort;
		base.Dispose();
	}

	static void Lua(string code, params object[] args)
	{
		((LuaFunction)LuaVM.GetFunction("load").call(code)).call(args);
	}

	[Fact]
	public void PartnersShareMovesAndHpAndNoticeALostLink()
	{
		Player.LoadScene("main");
		Object.DestroyImmediate(GameObject.Find("MainScreenFinger"));
		Game game = Game.instance;
		// The data loads as the Lua has it load after the boot.
		XMLStaticData.xmlLoaded = false;
		Game.InitXml("", null);
		RunUntil(() => XMLStaticData.xmlLoaded);
		LuaTable friend = (LuaTable)((LuaFunction)LuaVM.GetFunction("load").call(Formation)).call();
		Dictionary<string, string> room = new Dictionary<string, string> { { "roomId", "7" }, { "pwd", "x" }, { "isClient", "false" }, { "partner", "42" }, { "userId", "41" }, { "dashTime", "0" } };
		game.StartBattle((int)CONSTANT.BATTLE_TYPE.DOUBLE, null, 1, 0, room, friend);
		RunUntil(() => game.network != null);

		NetWorkRender partner = new GameObject("Partner").AddComponent<NetWorkRender>();
		Lua("local host, partner = ... host:StartServer() partner:JoinServer()", game.network, partner);
		Player.Run(30);
		Lua("local host, partner = ... host:JoinRoomSucess() partner:JoinRoomSucess()", game.network, partner);
		Assert.NotNull(game.plane);
		Assert.NotNull(game.friendPlane);

		// The queue goes once the link is up; the partner sends it each frame, as its battle would.
		Lua("local partner, position, hp = ... partner:SendToOther(position, false, 120, 640) partner:SendToOther(hp, true, 37)",
			partner, NetWorkRender.Command.Position, NetWorkRender.Command.PlaneHealth);
		RunUntil(() => { partner.SendDoubleMsg(); return game.friendPlane.hp == 37; });
		Assert.Equal(new Vector2(120, 640), game.friendPlane.position);
		Assert.False(game.network.isPartnerDisconnect);

		// A monster hit on the partner's side: the partner names the monster's chapter as any
		// process would, and the host's monster takes the hp. The planes hold fire meanwhile.
		game.plane.SetWeaponEnabled(false);
		game.friendPlane.SetWeaponEnabled(false);
		EntityController monster = null;
		RunUntil(() => (monster = game.entitys.Find(e => e.chapter != null && e.hp > 1)) != null);
		float hit = monster.hp - 1;
		partner.SendToOther(NetWorkRender.Command.Health, true, Animator.StringToHash(monster.chapter.info.category), monster.chapter.lastProgress, monster.chapterIndex, hit);
		RunUntil(() => { partner.SendDoubleMsg(); return monster.hp == hit; });
		// The partner's kill: the host's monster dies too.
		partner.SendToOther(NetWorkRender.Command.Health, true, Animator.StringToHash(monster.chapter.info.category), monster.chapter.lastProgress, monster.chapterIndex, 0f);
		RunUntil(() => { partner.SendDoubleMsg(); return monster.hp <= 0; });
		Assert.True(monster.isDie);

		// The partner's link drops: the host notices.
		partner.Disconnect();
		RunUntil(() => game.network.isPartnerDisconnect);

		// Both reconnect and rejoin the room; messages flow again.
		Lua("local host, partner = ... host:ClientReconnect() partner:ClientReconnectJoinRoom()", game.network, partner);
		Player.Run(30);
		game.network.JoinRoomSucess();
		partner.SendToOther(NetWorkRender.Command.Position, false, 300f, 500f);
		RunUntil(() => { partner.SendDoubleMsg(); return game.friendPlane.position == new Vector2(300, 500); });
		Assert.False(game.network.isPartnerDisconnect);
	}
}
