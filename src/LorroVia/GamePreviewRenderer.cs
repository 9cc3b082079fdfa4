namespace LorroVia
{
	/// <summary>
	/// The preview of a battle from the menus: the weapon chosen to try, which the next preview
	/// battle equips.
	/// </summary>
	public class GamePreviewRenderer
	{
		public static string setWeaponId;
	}
}
