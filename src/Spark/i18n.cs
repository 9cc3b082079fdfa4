using LorroVia;

namespace Spark
{
	/// <summary>
	/// The game's text for a key in the current language, with the arguments put in.
	/// </summary>
	public static class i18n
	{
		public static string _(string key, params object[] args)
		{
			string text = Localization.Get(key);
			return args != null && args.Length > 0 ? string.Format(text, args) : text;
		}
	}
}
