// Stand-in for UnityEngine.PlayerPrefs: values kept in a file under persistentDataPath, one
// "key<TAB>type<TAB>value" line each.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string Path
		{
			get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string[]> Read()
		{
			Dictionary<string, string[]> values = new Dictionary<string, string[]>();
			if (File.Exists(Path))
			{
				foreach (string line in File.ReadAllLines(Path))
				{
					string[] parts = line.Split('\t');
					if (parts.Length == 3)
						values[parts[0]] = parts;
				}
			}
			return values;
		}

		static string Get(string key, string type)
		{
			string[] entry;
			return Read().TryGetValue(key, out entry) && entry[1] == type ? entry[2] : null;
		}

		/// <summary>
		/// Every call rewrites the whole file at once, so a value persists with no Save call,
		/// whereas Unity keeps values in memory until PlayerPrefs.Save or a normal quit.
		/// </summary>
		static void Set(string key, string type, string value)
		{
			Dictionary<string, string[]> values = Read();
			values[key] = new[] { key, type, value };
			List<string> lines = new List<string>();
			foreach (string[] entry in values.Values)
				lines.Add(string.Join("\t", entry));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(Path, lines);
		}

		public static bool HasKey(string key)
		{
			return Read().ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			string value = Get(key, "int");
			return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key)
		{
			string value = Get(key, "float");
			return value == null ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key)
		{
			return Get(key, "string") ?? "";
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		}
	}
}
