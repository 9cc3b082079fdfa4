using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// The game's texts in the current language, read from Resources/Localization/LANGUAGE.txt as
	/// "key=value" lines ("\n" in a value is a line break).
	/// </summary>
	public class Localization
	{
		public const string LanguageCHN = "Chinese_Simplified";
		public const string LanguageCHN_TW = "Chinese_Traditional";
		public const string LanguageEN = "English";

		public static string language = LanguageCHN;

		private static Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>
		/// Loads the texts of the current language.
		/// </summary>
		public static void InitLocalization()
		{
			texts = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
			if (asset == null)
			{
				Debug.LogError("No texts for language " + language);
				return;
			}
			foreach (string line in asset.text.Split('\n'))
			{
				int at = line.IndexOf('=');
				if (at > 0)
				{
					texts[line.Substring(0, at).Trim()] = line.Substring(at + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}

		/// <summary>
		/// The text for the key; the key itself when the language has none.
		/// </summary>
		public static string Get(string key)
		{
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}

		/// <summary>
		/// The font the UI uses for every language.
		/// </summary>
		public static Font GetMultiUIFontDefault()
		{
			return Resources.Load<Font>(FontConfig.NanumBarunGothicPath);
		}
	}
}
