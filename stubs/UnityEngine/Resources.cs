// Stand-in for UnityEngine.Resources, TextAsset and AssetBundle: Resources reads the copied
// assets/Resources folder; text files load as TextAsset, and pictures and any missing art as
// blank placeholders. An asset bundle is a file, loaded whole.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes); }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class AssetBundle : Object
	{
		internal readonly byte[] bytes;

		internal AssetBundle(string name, byte[] bytes)
		{
			this.name = name;
			this.bytes = bytes;
		}

		/// <summary>Null when the file is not there.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path))
				return null;
			return new AssetBundle(System.IO.Path.GetFileName(path), File.ReadAllBytes(path));
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}

	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".lua" };
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		static string Folder
		{
			get { return Path.Combine(Application.dataPath, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			string file = Find(path);
			if (file != null && Array.IndexOf(TextExtensions, Path.GetExtension(file)) >= 0)
				return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)) : null;
			return Placeholder(path, type);
		}

		public static Object[] LoadAll(string path)
		{
			List<Object> all = new List<Object>();
			string dir = Path.Combine(Folder, path);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					Object o = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)));
					if (o != null)
						all.Add(o);
				}
			}
			return all.ToArray();
		}

		static string Find(string path)
		{
			string full = Path.Combine(Folder, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			return files.Length > 0 ? files[0] : null;
		}

		/// <summary>Missing art: an empty texture or sprite, or an empty inactive GameObject named after the path.</summary>
		static Object Placeholder(string path, Type type)
		{
			Object asset;
			string key = type.Name + ":" + path;
			if (placeholders.TryGetValue(key, out asset) && asset != null)
				return asset;
			string name = Path.GetFileName(path);
			if (type == typeof(Sprite))
				asset = new Sprite { name = name };
			else if (type == typeof(Texture2D) || type == typeof(Texture))
				asset = new Texture2D(0, 0) { name = name };
			else if (type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject go = new GameObject(name);
				go.SetActive(false);
				go.isAsset = true;
				asset = go;
			}
			placeholders[key] = asset;
			return asset;
		}
	}
}
