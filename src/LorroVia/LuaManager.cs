/*
 * A single shared LuaManager prepares the Lua VM: InitLuaVM installs LoadFile as the script loader
 * and errorReport as the error handler, then runs the boot module. LoadFile turns a module name
 * into a path and reads it either from the SparkAssets folder, in the editor with local Lua on, or
 * from the Lua asset bundle. Lua errors are logged and appended to luaError, which keeps growing
 * for the life of the process.
 */
namespace LorroVia
{
    using UnityEngine;
    using SLua;
    using LuaInterface;
    using System;
	using System.IO;
	using Spark.Lua;

	public class LuaManager {
    private bool _useLocalLua = false;
    public string luaError = string.Empty;

    private AssetBundle luaAssetBundle;

    private AssetBundle localLuaAssetBundle;

    static private Action<int> rd;
    private static LuaManager manager = new LuaManager();

    public static LuaManager GetLuaManager() {
      return manager;
    }

    public void InitLuaVM() {
      // In the editor local sources are forced on; elsewhere the flag keeps its current value.
      if (Util.IsEditor())
        UseLocalLua(true);
      InitLuaLoader();
      // Loader and handler are set before Run, so loading the boot module already uses them.
      LuaState.errorFunc = errorReport;
      LuaDLL.luaX_initKey(1, 14678905);
      LuaDLL.luaX_initKey(2, 14678905);

      LuaVM.Run((int p) => { }, "Welsatro.boot");
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    int errorReport(IntPtr L) {
      // Calls debug.traceback(error, 2) on the value in stack slot 1: lua_call replaces the
      // function and its two arguments with the traceback, and removing index -2 drops the debug
      // table.
      LuaDLL.lua_getglobal(L, "debug");
      LuaDLL.lua_getfield(L, -1, "traceback");
      LuaDLL.lua_pushvalue(L, 1);
      LuaDLL.lua_pushnumber(L, (double)2);
      LuaDLL.lua_call(L, 2, 1);
      LuaDLL.lua_remove(L, -2);
      string str = LuaDLL.lua_tostring(L, -1);
      Debug.LogError(str);
      luaError += str + "\n";
      // Popping the string leaves the stack as it was; returning 0 pushes no results.
      LuaDLL.lua_pop(L, 1);
      return 0;
    }

    public void  UseLocalLua(bool use)
    {
        _useLocalLua = use;
        Util.Log("UseLocalLua:" + use);
    }

    bool LoadFromLocal()
    {
        return _useLocalLua;
    }

    void InitLuaLoader()
    {
        Util.Log("LuaManager.InitLuaLoader");
        LuaState.loaderDelegate = LoadFile;
    }

    byte[] LoadFile(string filename)
    {
        // "Welsatro.boot" becomes "Welsatro/boot.lua"; in bundle mode it then becomes
        // "Welsatro/boot.lua.bytes".
        if (filename.IndexOf(".") >= 0)
            filename = filename.Replace('.', '/');

        if (!filename.EndsWith(".lua"))
            filename = filename + ".lua";
        // Local files are read only when the flag is set and the code runs in the editor.
        if (LoadFromLocal() && Util.IsEditor()) return LoadFromSparkDir(filename);
        if (!filename.EndsWith(".bytes"))
            filename = filename + ".bytes";
        return LoadFromAB(filename);
    }

		byte[] LoadFromSparkDir(string filename) {
			var fullpath = GetFullPath(filename);
			if(File.Exists(fullpath)) {
				return Spark.FileUtil.ReadBytes(fullpath);
			}
			else {
				return null;
			}
		}

		byte[] LoadFromAB(string filename)
		{
			LoadLuaAB();

			if (luaAssetBundle == null)
				return null;

			var fullpath = GetFullPath(filename);

			TextAsset luaCode = luaAssetBundle.Load(filename, typeof(TextAsset)) as TextAsset;
			// Fallback retries with the bare file name and without ".bytes":
			// "Welsatro/boot.lua.bytes" becomes "boot.lua".
			if (luaCode == null)
			{
				var index = filename.LastIndexOf("/");
				filename = filename.Substring(index > 0 ? index + 1 : 0);
				if (filename.Contains(".bytes"))
					filename = filename.Substring(0,filename.LastIndexOf("."));
				luaCode = luaAssetBundle.Load(filename, typeof(TextAsset)) as TextAsset;
			}

			return luaCode != null ? luaCode.bytes : null;
		}

    void LoadLuaAB()
    {
		luaAssetBundle = Spark.Assets.GetLuaAssetBundle();
		// The bundle from Spark.Assets is preferred; only when it is absent is a bundle built from
		// the platform's LuaAB text asset, once, and then reused.
		if (luaAssetBundle == null)
        {
            if (localLuaAssetBundle == null)
            {
                var text = Spark.Assets.Load<TextAsset>("AssetBundle/" + Util.GetPlatform() + "/" + "LuaAB", null);
                if (text != null)
                {
                    localLuaAssetBundle = AssetBundle.CreateFromMemoryImmediate(text.bytes);
                }
            }
            luaAssetBundle = localLuaAssetBundle;
        }
        else
        {
            // The local copy is dropped once Spark.Assets provides a bundle.
            localLuaAssetBundle = null;
        }
    }

    /// <summary>
    /// Local mode gives an absolute path under Application.dataPath; otherwise a relative path
    /// under "Lua/".
    /// </summary>
    string GetFullPath(string filename)
    {
        if (LoadFromLocal())
        {
            return Application.dataPath + "/" + "SparkAssets" + "/" + filename;
        }
        else
        {
            return "Lua" + "/" + filename;
        }
    }

	}

}
