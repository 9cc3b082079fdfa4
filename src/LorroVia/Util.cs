using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Shared helpers: the build's settings (Resources/Config.txt, "key=value" lines), the visual
	/// id table (Resources/Vid.txt, "id=asset path" lines), sound and music, sprites from atlases,
	/// and clearing memory.
	/// </summary>
	public class Util
	{
		public static bool musicOn = true;
		public static bool soundOn = true;
		public static bool vibrateOn = true;
		/// <summary>
		/// The player's touch speed setting; 5 moves the plane one to one with the finger.
		/// </summary>
		public static int moveSpeed = 5;

		private static Dictionary<string, string> config;
		private static Dictionary<string, string> vids;
		private static Dictionary<string, UIAtlas> spritePrefabDic = new Dictionary<string, UIAtlas>();

		private static Dictionary<string, string> ReadTable(string path)
		{
			Dictionary<string, string> table = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>(path);
			if (asset != null)
			{
				foreach (string line in asset.text.Split('\n'))
				{
					int at = line.IndexOf('=');
					if (at > 0)
					{
						table[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
					}
				}
			}
			return table;
		}

		private static string Config(string key, string fallback)
		{
			if (config == null)
			{
				config = ReadTable("Config");
			}
			string value;
			return config.TryGetValue(key, out value) ? value : fallback;
		}

		public static string version
		{
			get { return Config("version", "1.0.0"); }
		}

		public static string assetVersion
		{
			get { return Config("assetVersion", "0"); }
		}

		/// <summary>
		/// The asset path of a visual id; an id the table lacks is taken as a path already.
		/// </summary>
		public static string GetVid(string id)
		{
			if (vids == null)
			{
				vids = ReadTable("Vid");
			}
			string path;
			return vids.TryGetValue(id, out path) ? path : id;
		}

		public static bool IsEditor()
		{
			return Application.isEditor;
		}

		/// <summary>
		/// The internal test network (1) sends every request to its own address with a Host
		/// header; the public network is 4.
		/// </summary>
		public static int GetNetType()
		{
			return int.Parse(Config("netType", "4"));
		}

		public static bool isDebug()
		{
			return GetNetType() == 1;
		}

		/// <summary>
		/// The address of the network's server and the headers its requests need.
		/// </summary>
		public static void GetNetInfo(out string url, out Hashtable headers)
		{
			url = Config("netUrl", "");
			headers = new Hashtable();
			string host = Config("netHost", "");
			if (host != "")
			{
				headers["Host"] = host;
			}
		}

		public static string GetProductID()
		{
			return Config("productId", "0");
		}

		/// <summary>
		/// Whether the client checks the asset server for a newer version at start.
		/// </summary>
		public static bool EnableUpdate()
		{
			return Config("update", "false") == "true";
		}

		public static string GetPlatform()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer ? "IOS" : "Android";
		}

		/// <summary>
		/// The folder of this product's files on the asset server.
		/// </summary>
		public static string GetAssetDirectory()
		{
			return Config("assetDirectory", GetPlatform());
		}

		public static void Log(string message)
		{
			if (isDebug())
			{
				Debug.Log(message);
			}
		}

		public static Transform Find(string path, Transform parent)
		{
			return parent.Find(path);
		}

		public static void SetLayerAll(Transform root, int layer)
		{
			root.gameObject.layer = layer;
			foreach (Transform child in root)
			{
				SetLayerAll(child, layer);
			}
		}

		/// <summary>
		/// "1,2,3" as numbers; empty parts are skipped.
		/// </summary>
		public static int[] IntSplit(string text)
		{
			List<int> list = new List<int>();
			if (!string.IsNullOrEmpty(text))
			{
				foreach (string part in text.Split(','))
				{
					if (part.Trim() != "")
					{
						list.Add(int.Parse(part));
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// How far the plane moves for a finger's move, from the touch speed setting.
		/// </summary>
		public static float GetMoveSpeedScale()
		{
			return moveSpeed / 5f;
		}

		public static void SetTimeScale(float scale)
		{
			TimeUtil.SetTimeScale(scale);
		}

		public static Shader GetShder(string name)
		{
			return Shader.Find(name);
		}

		public static Font GetTextFont()
		{
			return Localization.GetMultiUIFontDefault();
		}

		/// <summary>
		/// A sound under Prefabs/; an Audio/ path without extension is an .ogg.
		/// </summary>
		public static AudioClip GetAutioClip(string path)
		{
			return GameAssetManager.Load(path) as AudioClip;
		}

		/// <summary>
		/// A sprite of the atlas prefab at atlasPath; the atlas is kept until ClearSpritePrefabDic.
		/// </summary>
		public static Sprite LoadSprite(string atlasPath, string spriteName)
		{
			UIAtlas atlas;
			if (!spritePrefabDic.TryGetValue(atlasPath, out atlas) || atlas == null)
			{
				GameObject prefab = Spark.Assets.Load<GameObject>(atlasPath);
				atlas = prefab != null ? prefab.GetComponent<UIAtlas>() : null;
				if (atlas == null)
				{
					return null;
				}
				spritePrefabDic[atlasPath] = atlas;
			}
			Sprite sprite;
			return atlas.spriteDic.TryGetValue(spriteName, out sprite) ? sprite : null;
		}

		public static void ClearSpritePrefabDic()
		{
			spritePrefabDic.Clear();
		}

		/// <summary>
		/// Lets go of loaded assets nothing uses any more.
		/// </summary>
		public static void ClearMem()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		/// <summary>
		/// Drops the battle assets not protected (all of them when clearProtected) and the sprite
		/// atlases, then clears memory.
		/// </summary>
		public static void ClearResMem(bool clearProtected)
		{
			if (clearProtected)
			{
				GameAssetManager.ClearProtect();
			}
			GameAssetManager.ClearAll();
			ClearSpritePrefabDic();
			ClearMem();
		}

		public static void PlaySound(string path)
		{
			if (soundOn)
			{
				BGMManager.GetInstance().PlaySound(GetAutioClip(path));
			}
		}

		public static void PlayBGM(string path, bool loop, float volume = 1f, int priority = 128, float tween = 0f, float loopStartTime = 0f)
		{
			BGMManager.GetInstance().Play(new[] { path }, 0, loop, volume, priority, tween, loopStartTime);
		}

		/// <summary>
		/// Plays the comma separated list from index on, one after another, round again if loop.
		/// </summary>
		public static void PlayBGMList(string paths, int index, bool loop, float volume = 1f, float tween = 0f)
		{
			BGMManager.GetInstance().Play(paths.Split(','), index, loop, volume, 128, tween, 0f);
		}

		public static void StopBGM()
		{
			BGMManager.GetInstance().Stop();
		}

		public static float GetBGMVolume()
		{
			return BGMManager.GetInstance().volume;
		}

		/// <summary>
		/// Moves the music's volume to the value over tween seconds.
		/// </summary>
		public static void SetBGMVolume(float volume, float tween)
		{
			BGMManager.GetInstance().SetVolume(volume, tween);
		}
	}
}
