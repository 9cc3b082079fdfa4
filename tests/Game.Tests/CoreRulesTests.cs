/*
 * Checks small engine-wide helpers one test at a time: the CONSTANT conversions between names and
 * enums, SmoothCurve path parsing and lookup by distance, Util.IntSplit, Localization switching
 * language, and TimeUtil's clock and time scale. The class derives from EngineTest, whose Player
 * advances engine frames. Localization.language is global state shared by later tests, so the
 * localization test puts it back in finally.
 */
using LorroVia;
using UnityEngine;
using Xunit;

public class CoreRulesTests : EngineTest
{
	[Fact]
	public void BattleTypesAndCategoriesConvertToTheirNamesAndBack()
	{
		Assert.Equal("endless", CONSTANT.GetStringFormBattleType(CONSTANT.BATTLE_TYPE.ENDLESS));
		Assert.Equal(CONSTANT.BATTLE_TYPE.FRIEND_BATTLE, CONSTANT.GetBattleTypeByString("friend_battle"));
		// A name with no match gives BATTLE_TYPE.NULL rather than throwing, and a null category
		// string below gives CATEGORY.NOT_INITED.
		Assert.Equal(CONSTANT.BATTLE_TYPE.NULL, CONSTANT.GetBattleTypeByString("nowhere"));

		Assert.Equal("monster_attack", CONSTANT.GetStringFromCategory(CONSTANT.CATEGORY.MONSTER_ATTACK));
		Assert.Equal(CONSTANT.CATEGORY.DROP_ITEM, CONSTANT.GetEnmuFromCategoryStr("drop_item"));
		Assert.Equal(CONSTANT.CATEGORY.NOT_INITED, CONSTANT.GetEnmuFromCategoryStr(null));
	}

	[Fact]
	public void SmoothCurveMeasuresItsSegmentsAndFindsPointsByDistance()
	{
		// Start (0,0); a straight run to (100,0), then a quarter bend up to (100,100).
		SmoothCurve curve = new SmoothCurve(false);
		// After the start pair (0,0), each segment takes four numbers, and each group's first pair
		// is that segment's end point, (100,0) then (100,100). Two groups give the two beziers
		// asserted below.
		curve.createFromPathString("0,0,100,0,50,0,100,100,100,50");

		Assert.Equal(2, curve.beziers.Count);
		Assert.Equal(100f, curve.beziers[0].length, 2);
		// Each segment spans 100 units, so the whole curve measures 200 within a tolerance of 0.1.
		Assert.Equal(200f, curve.length(), 1);

		float angle = 0;
		Vector2 half = curve.getPointByDistance(50, ref angle);
		Assert.Equal(50f, half.x, 2);
		// Distance 50 lies halfway along the first segment, which runs along x, so the point is x
		// = 50 and the angle is 0.
		Assert.Equal(0f, angle, 3);

		// A distance far past the end, 1000 against a length of 200, clamps to the last point. The
		// angle is that of the last segment, heading straight up: π/2 radians.
		Vector2 end = curve.getPointByDistance(1000, ref angle);
		Assert.Equal(new Vector2(100, 100), end);
		Assert.Equal(Mathf.PI / 2, angle, 3);
	}

	[Fact]
	public void IntSplitReadsCommaListsSkippingEmptyParts()
	{
		// Spaces around numbers are accepted and the empty piece between ",," is skipped, so four
		// pieces give three ints. Empty and null input both give an empty result.
		Assert.Equal(new[] { 1, 2, 3 }, Util.IntSplit("1, 2,,3"));
		Assert.Empty(Util.IntSplit(""));
		Assert.Empty(Util.IntSplit(null));
	}

	[Fact]
	public void LocalizationGivesTheTextOfTheChosenLanguageOrTheKey()
	{
		string before = Localization.language;
		try
		{
			Localization.language = Localization.LanguageEN;
			// InitLocalization has to run after the language changes before Get returns that
			// language's text. A key with no entry comes back as the key itself.
			Localization.InitLocalization();
			Assert.Equal("A new version is out. Please update to play.", Localization.Get("upgrade_Info"));
			Assert.Equal("no_such_text", Localization.Get("no_such_text"));

			Localization.language = Localization.LanguageCHN_TW;
			Localization.InitLocalization();
			// The same key now gives the Traditional Chinese text.
			Assert.Equal("發現新版本，請更新後進入遊戲", Localization.Get("upgrade_Info"));
		}
		finally
		{
			Localization.language = before;
			Localization.InitLocalization();
		}
	}

	[Fact]
	public void TimeUtilReadsTheClockAndSetsTheGameSpeed()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.InRange(TimeUtil.GetNowInt(), now - 1, now + 1);

		// With the scale at 0, ten frames leave Time.time unchanged.
		TimeUtil.SetTimeScale(0f);
		float before = Time.time;
		Player.Run(10);
		Assert.Equal(before, Time.time);
	}
}
