namespace LorroVia
{
	/// <summary>
	/// The buffs the battle UI shows an icon and a timer for; Lua receives them as numbers.
	/// </summary>
	public enum BuffType
	{
		Power,
		Fury,
		Shield,
		ReviveShield,
		Magnet,
		Dash
	}
}
