// Stand-in for UnityEngine.Resources, TextAsset and AssetBundle: Resources reads the copied
// assets/Resources folder; text files load as TextAsset, and pictures and any missing art as
// blank placeholders, and .prefab files (JSON, see Prefab) as object trees. An asset bundle is a zip
// archive of asset files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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

	/// <summary>
	/// An asset bundle: a zip archive of asset files, loaded by name (with or without extension)
	/// as Resources loads them.
	/// </summary>
	public class AssetBundle : Object
	{
		readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();

		/// <summary>Null when the file is not there or is no bundle.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			return File.Exists(path) ? CreateFromMemoryImmediate(File.ReadAllBytes(path)) : null;
		}

		/// <summary>Null when the bytes are no bundle.</summary>
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			try
			{
				AssetBundle bundle = new AssetBundle();
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.Name == "")
							continue;
						MemoryStream data = new MemoryStream();
						using (Stream s = entry.Open())
							s.CopyTo(data);
						bundle.entries.Add(new KeyValuePair<string, byte[]>(entry.FullName, data.ToArray()));
					}
				}
				return bundle;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		public Object Load(string name, Type type)
		{
			foreach (KeyValuePair<string, byte[]> entry in entries)
			{
				string file = entry.Key;
				if (file == name || Path.GetFileName(file) == name || Path.GetFileNameWithoutExtension(file) == name || file.Substring(0, file.Length - Path.GetExtension(file).Length) == name)
					return Resources.Asset(file, entry.Value, type);
			}
			return null;
		}

		public Object[] LoadAll()
		{
			List<Object> all = new List<Object>();
			foreach (KeyValuePair<string, byte[]> entry in entries)
				all.Add(Resources.Asset(entry.Key, entry.Value, typeof(Object)));
			return all.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}

	/// <summary>A load in progress: the asset once done.</summary>
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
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
			return Asset(file ?? path, file != null ? File.ReadAllBytes(file) : null, type);
		}

		/// <summary>A file as an asset of the type: text as TextAsset, the rest a blank placeholder.</summary>
		internal static Object Asset(string file, byte[] bytes, Type type)
		{
			if (bytes != null && Path.GetExtension(file) == ".prefab")
				return Prefab.Build(Encoding.UTF8.GetString(bytes));
			if (bytes != null && Array.IndexOf(TextExtensions, Path.GetExtension(file)) >= 0)
				return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(Path.GetFileNameWithoutExtension(file), bytes) : null;
			return Placeholder(file.Substring(0, file.Length - Path.GetExtension(file).Length), type);
		}

		/// <summary>
		/// The asset at a path of the project (Assets/...), or an absolute path; null when there
		/// is no such file.
		/// </summary>
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			string file = Path.IsPathRooted(assetPath) ? assetPath : Path.Combine(Path.GetDirectoryName(Application.dataPath), assetPath);
			return File.Exists(file) ? Asset(file, File.ReadAllBytes(file), type) : null;
		}

		/// <summary>Loads in the background: the request is done in the frame after.</summary>
		public static ResourceRequest LoadAsync(string path)
		{
			ResourceRequest request = new ResourceRequest();
			request.asset = Load(path);
			Player.Complete(request);
			return request;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.AllOfType(type);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			Player.Complete(op);
			return op;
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
			else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				asset = (Object)Activator.CreateInstance(type);
				asset.name = name;
			}
			placeholders[key] = asset;
			return asset;
		}
	}
}
