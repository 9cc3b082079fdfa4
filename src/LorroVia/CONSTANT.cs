using System;

namespace LorroVia
{
	/// <summary>
	/// Battle types, entity categories and stage types, with the lower-case names the XML data
	/// and layers use for them ("endless", "monster_attack").
	/// </summary>
	public class CONSTANT
	{
		/// <summary>
		/// The folder under Assets holding the data the build packs into bundles.
		/// </summary>
		public const string AssetBundleDir = "SparkAssets";

		public enum BATTLE_TYPE
		{
			NULL = -1,
			BATTLE,
			STAGE,
			ENDLESS,
			CHALLENGE,
			ARENA,
			ARENA_LOG,
			FRIEND_BATTLE,
			DOUBLE,
			TOWER,
			TOWER_DEFENSE,
			SINGLE
		}

		public enum CATEGORY
		{
			NOT_INITED = -1,
			PLAYER,
			PLAYER_ATTACK,
			PLAYER_BOMB,
			MONSTER,
			MONSTER_ATTACK,
			MONSTER_DESTROY,
			DROP_ITEM,
			BACKGROUND
		}

		/// <summary>
		/// The stage types Lua starts a battle with (Game.stageType).
		/// </summary>
		public class STAGE_TYPE
		{
			public const int SPECIAL_EVENT_WEAPON_EXPERIENCE = 7;
		}

		public static string GetStringFormBattleType(BATTLE_TYPE type)
		{
			return type.ToString().ToLower();
		}

		/// <summary>
		/// The battle type a name stands for; NULL for a name that is none.
		/// </summary>
		public static BATTLE_TYPE GetBattleTypeByString(string name)
		{
			BATTLE_TYPE type;
			return Enum.TryParse(name.Trim(), true, out type) ? type : BATTLE_TYPE.NULL;
		}

		public static string GetStringFromCategory(CATEGORY category)
		{
			return category.ToString().ToLower();
		}

		/// <summary>
		/// The category a name stands for; NOT_INITED for a name that is none.
		/// </summary>
		public static CATEGORY GetEnmuFromCategoryStr(string name)
		{
			CATEGORY category;
			return name != null && Enum.TryParse(name.Trim(), true, out category) ? category : CATEGORY.NOT_INITED;
		}
	}
}
