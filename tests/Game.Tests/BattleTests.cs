/*
 * Tests the battle scene through the engine's Player: loading the XML data, the JSON export round
 * trip, a whole stage, damage, chain lightning, drops, spawners and the plane's death. StartBattle
 * loads the scene and runs frames until Game.instance has a plane whose weapon is enabled, which
 * the later tests need before spawning; RunFrames is the frame-bounded wait it uses. Spawn builds
 * an entity from a template in XMLStaticData with a given profile, position and angle, and
 * AddTemplates parses extra entity_template XML into the same static tables, so tests can add
 * templates the data files lack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using LorroVia;
using SLua;
using Spark.Lua;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle scene as the host builds it: Game loads the XML data and plays the stored stage,
/// the host's finger drags the plane.
/// </summary>
public class BattleTests : EngineTest
{
	/// <summary>
	/// Gives the scene up to 600 frames to load its data and ready the plane.
	/// </summary>
	static Game StartBattle()
	{
		Player.LoadScene("battle");
		RunFrames(() => Game.instance != null && Game.instance.plane != null && Game.instance.plane.weaponEnabled, 600);
		return Game.instance;
	}

	/// <summary>
	/// Stops as soon as done holds or limit frames ran, then asserts, so a timeout fails with the
	/// limit in the message.
	/// </summary>
	static void RunFrames(Func<bool> done, int limit)
	{
		for (int i = 0; i < limit && !done(); i++)
			Player.Frame();
		Assert.True(done(), "not within " + limit + " frames");
	}

	/// <summary>
	/// Create comes last, after profile, position and angle are set, so the entity starts with
	/// them.
	/// </summary>
	static EntityController Spawn(string id, Vector2 position, EntityProfile profile, float angle = 0)
	{
		EntityController entity = XMLStaticData.GetEntity(id).CreateController();
		entity.CreateRandom(null);
		entity.entityProfile = profile;
		entity.position = position;
		entity.angle = angle;
		entity.Create();
		return entity;
	}

	/// <summary>
	/// Wraps the fragment in root and entity_template_list so XmlToHashtable sees the shape of a
	/// data file; AddData merges it into the loaded tables.
	/// </summary>
	static void AddTemplates(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<root><entity_template_list>" + xml + "</entity_template_list></root>");
		XMLStaticData.AddData(XMLDataLoader.XmlToHashtable(doc.DocumentElement));
	}

	[Fact]
	public void TheDataLoadsTheBaseTables()
	{
		Player.LoadScene("battle");
		// One frame is enough for the base tables to be loaded.
		Player.Frame();

		Assert.True(XMLStaticData.xmlLoaded);
		foreach (string id in new[] { "character_1", "plane_1", "basic_weapon_1", "bullet_1", "monster_bat", "drop_item_gold_lv1" })
			Assert.True(XMLStaticData.entitys.ContainsKey(id), id);
		Assert.Equal("drop_item_gold_lv1", XMLStaticData.dropItems["drop_gold"].drop_item[0].drop_item_entity_template_id);
		// Stage files wait until their stage starts.
		Assert.Contains("monster_spawn_groups_n_0", XMLDataLoader.m_stageXmlName);
		Assert.Empty(XMLStaticData.monsterGroup);

		// A comment is no child, and a template that inherits one loads too.
		AddTemplates("<entity_template id='commented'><!-- note --><trigger_list><trigger><or><!-- either --><condition type='hp' /></or></trigger></trigger_list>"
			+ "</entity_template><entity_template id='inherits' src_id='commented' />");
		Assert.Single(XMLStaticData.GetEntity("inherits").trigger_list[0].conditions[0].children);
	}

	[Fact]
	public void TheExportToJsonLoadsBackTheSameTables()
	{
		Player.LoadScene("battle");
		Player.Frame();
		// Entity keys are sorted before comparing, drop group keys are compared in their order;
		// both are captured before the export.
		string[] entities = XMLStaticData.entitys.Keys.OrderBy(k => k).ToArray();
		string[] groups = XMLStaticData.dropItems.Keys.ToArray();
		// The exported JSON lands under Resources and is deleted in finally, even when the export
		// or the load throws.
		string json = Path.Combine(Application.dataPath, "Resources", "jsonData.json");
		try
		{
			ExportTool.ExportXmlToJson();
			new JsonDataLoader().Init();
		}
		finally
		{
			File.Delete(json);
		}

		Assert.Equal(entities, XMLStaticData.entitys.Keys.OrderBy(k => k).ToArray());
		Assert.Equal(groups, XMLStaticData.dropItems.Keys.ToArray());
		// Stage 1's spawn tables: phase 1 for the battle scene, phase 101 under Main.
		Assert.Equal(6, XMLStaticData.monsterGroup.Count);
		Assert.Equal(30, XMLStaticData.GetEntity("monster_boss").attacker.damage);
	}

	[Fact]
	public void AStagePlaysToItsEnd()
	{
		Player.LoadScene("battle");
		// A stage runs until its result popup opens, within 4000 frames.
		RunFrames(() => Game.instance != null && Game.instance.popupOpened, 4000);
		Game game = Game.instance;

		Assert.True(game.idDieCount["monster_bat"] > 0);
		Assert.True(game.gold > 0);
		Assert.True(game.score > 0);
		Assert.True(game.chapter.isFinish);
		Assert.False(game.plane.isDie);
	}

	[Fact]
	public void TheDataAlsoLoadsFromAServerThroughInitAsyn()
	{
		StartBattle();
		// The storage chunk here records only SetLoadProcess, so the progress the loader reports
		// can be read back.
		LuaState.loaderDelegate = name => name == "storage" ? Encoding.UTF8.GetBytes("storage = {} function storage.SetLoadProcess(p) storage.progress = p end") : null;
		LuaVM.Run(done => { }, "storage", false);
		using (LocalHttpServer http = new LocalHttpServer())
		{
			string xml = Path.Combine(Application.dataPath, "Resources", "Xml");
			// list.txt names two data files; each is served under resource/Xml with the contents
			// of the local copy.
			http.Serve("resource/Xml/list.txt", "Assets/Resources/Xml/entity_templates_etc.xml\nAssets/Resources/Xml/drop_item_group_table.xml\n");
			http.Serve("resource/Xml/entity_templates_etc.xml", File.ReadAllText(Path.Combine(xml, "entity_templates_etc.xml")));
			http.Serve("resource/Xml/drop_item_group_table.xml", File.ReadAllText(Path.Combine(xml, "drop_item_group_table.xml")));
			// Empties the tables first so what is checked after InitXml came from the server.
			new XMLDataLoader().ClearAll();

			// The server's url without its trailing slash.
			Game.InitXml(http.url.TrimEnd('/'), null);
			RunUntil(() => XMLStaticData.xmlLoaded);
		}
		LuaState.loaderDelegate = null;

		Assert.True(XMLStaticData.entitys.ContainsKey("monster_boss"));
		Assert.True(XMLStaticData.dropItems.ContainsKey("drop_gold"));
		Assert.Empty(XMLStaticData.monsterGroup);
		Assert.True((double)LuaVM.GetObject("storage.progress") > 0.6);
	}

	[Fact]
	public void DamageFollowsTheElementsTheAttackAndTheLevelGap()
	{
		StartBattle();
		Vector2 at = new Vector2(375, 900);
		// A fresh bat per hit starts at full hp; the bullet with the given profile attacks it once
		// and the hp lost is returned.
		float Hit(EntityProfile shot, EntityProfile monster)
		{
			EntityController target = Spawn("monster_bat", at, monster);
			float before = target.hp;
			Spawn("bullet_1", at, shot).Attack(target);
			return before - target.hp;
		}

		// Base damage is 10; fireAttack 2 with normalAttack 0 gives 20; attack 1.5 gives 15;
		// fightLevel 2 on the target gives 10 * 40 / 48, about 8.333; attack 10 would give 100 but
		// stops at the 30 hp the bat has.
		Assert.Equal(10f, Hit(new EntityProfile(), new EntityProfile()));
		Assert.Equal(20f, Hit(new EntityProfile { normalAttack = 0, fireAttack = 2 }, new EntityProfile()));
		Assert.Equal(15f, Hit(new EntityProfile { attack = 1.5f }, new EntityProfile()));
		// A target two levels up takes 1 - 8 / 48 of the damage.
		Assert.Equal(10f * 40 / 48, Hit(new EntityProfile(), new EntityProfile { fightLevel = 2 }), 3);
		// Damage stops at the hp left.
		Assert.Equal(30f, Hit(new EntityProfile { attack = 10 }, new EntityProfile()));
	}

	[Fact]
	public void AChainLightningSearchesOnFromEachTargetInItsDirection()
	{
		StartBattle();
		// The chain may jump twice, within 60 degrees of its direction and 250 units; each link is
		// an entity with the chain as parent.
		AddTemplates("<entity_template id='chain' category='player_attack'><chain_lightning_control_data lightning_cascading_count='2' search_angle='60' "
			+ "max_distance='250'><lightning_template id='link' lightning_height='1000' /></chain_lightning_control_data></entity_template>"
			+ "<entity_template id='link' category='player_attack' />");
		// Bats at (300,300), (500,300) and (300,500); the chain at (100,300) with angle 90 hits
		// the first, 200 units away, then the one 200 further right, not the one 200 up.
		EntityController first = Spawn("monster_bat", new Vector2(300, 300), new EntityProfile());
		EntityController along = Spawn("monster_bat", new Vector2(500, 300), new EntityProfile());
		Spawn("monster_bat", new Vector2(300, 500), new EntityProfile());
		EntityController chain = Spawn("chain", new Vector2(100, 300), new EntityProfile(), 90);

		// From the first target, the second link looks on to the right, not up.
		Assert.Equal(new[] { first, along }, Game.instance.entitys.Where(e => e.parent == chain).Select(e => e.targetEntity));
	}

	[Fact]
	public void APlaneTemplateMakesAnEntity()
	{
		StartBattle();
		// A plane template spawned as an ordinary entity must survive a frame.
		EntityController plane = Spawn("plane_1", new Vector2(375, 600), new EntityProfile());
		Player.Frame();
		Assert.False(plane.isDestory);
	}

	[Fact]
	public void ADropGroupRollsItsItemsByChance()
	{
		Game game = StartBattle();
		// A fixed seed makes the counts repeatable. The ranges center on 400, 600 and 1000 of 2000
		// draws, that is 0.2, 0.3 and the remaining 0.5, so at most one item per draw is expected;
		// independent rolls would leave about 0.8 * 0.7 * 2000 = 1120 empty draws.
		game.dropRandom = new System.Random(7);
		DropItemData gold = new DropItemData { drop_item_entity_template_id = "gold", probability = 0.2f };
		DropItemData score = new DropItemData { drop_item_entity_template_id = "score", probability = 0.3f };
		DropItemGroupData group = new DropItemGroupData { drop_item = new List<DropItemData> { gold, score } };
		Dictionary<string, int> counts = new Dictionary<string, int> { { "gold", 0 }, { "score", 0 } };
		int none = 0;
		for (int i = 0; i < 2000; i++)
		{
			List<DropItemData> drops = group.GetRandoms();
			if (drops.Count == 0)
				none++;
			foreach (DropItemData d in drops)
				counts[d.drop_item_entity_template_id]++;
		}
		Assert.InRange(counts["gold"], 320, 480);
		Assert.InRange(counts["score"], 520, 680);
		Assert.InRange(none, 900, 1100);

		// Items that do not repeat are rolled once each, and num gives copies.
		gold.repeat = score.repeat = false;
		gold.probability = score.probability = 0.5f;
		score.num = 3;
		// With count 2 and no repeats both items come out once each, and score's num 3 gives three
		// copies.
		group.count = 2;
		List<DropItemData> both = group.GetRandoms();
		Assert.Equal(1, both.Count(d => d == gold));
		Assert.Equal(3, both.Count(d => d == score));
	}

	[Fact]
	public void ASpawnerWaitsThenRepeatsUntilItsCount()
	{
		Game game = StartBattle();
		// Each update adds 0.25 s: count reaches 1 at the third update (0.75 s), then rises every
		// third update, 0.75 s = 0.5 + 0.25, and stops at repeat_count 3.
		SpawnerData data = new SpawnerData { spawn_template_id = "bullet_1", delay_before = 0.5f, delay_after = 0.25f, repeat_count = 3 };
		SpawnerController spawner = new SpawnerController(data, game.plane);
		List<int> counts = new List<int>();
		spawner.SetEnabled(true);
		for (int i = 0; i < 12; i++)
		{
			spawner.Update(0.25f);
			counts.Add(spawner.count);
		}
		// The first shot comes after delay_before, the next ones every delay_before + delay_after.
		Assert.Equal(new[] { 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 3, 3 }, counts);
		Assert.True(spawner.IsFinish());

		// Without delays an endless spawner fires once as it is enabled and once each update.
		SpawnerController endless = new SpawnerController(new SpawnerData { spawn_template_id = "bullet_1", repeat_count = -1 }, game.plane);
		endless.SetEnabled(true);
		Assert.Equal(1, endless.count);
		endless.Update(0.25f);
		Assert.Equal(2, endless.count);
	}

	[Fact]
	public void AHitAtZeroHpDownsThePlaneAndEndsTheRun()
	{
		Game game = StartBattle();
		PlayerController plane = game.plane;

		// A hit beyond the hp left stops hp at 0 without dying; only a further hit at 0 hp kills,
		// and the next frame opens the popup while the chapter stays unfinished.
		plane.Hurt(null, plane.hp + 50);
		Assert.Equal(0, plane.hp);
		Assert.False(plane.isDie);

		plane.Hurt(null, 1);
		Assert.True(plane.isDie);
		Player.Frame();
		Assert.True(game.popupOpened);
		Assert.False(game.chapter.isFinish);
	}
}
