using System;
using SLua;
using UnityEngine;

namespace Spark.Lua
{
	/// <summary>
	/// The game's Lua machine: one LuaSvr, started by Run, and access by dotted name to what the
	/// scripts define ("storage.ShowMessage", "Profile").
	/// </summary>
	public static class LuaVM
	{
		private static string packagePath = "";

		public static LuaSvr luaSvr { get; private set; }

		/// <summary>
		/// Lets require find modules in Assets/SparkAssets/path, as plain Lua files.
		/// </summary>
		public static void AddPackagePath(string path)
		{
			packagePath += ";" + Application.dataPath + "/SparkAssets/" + path + "/?.lua";
			if (luaSvr != null)
				AppendPackagePath(packagePath);
		}

		private static void AppendPackagePath(string path)
		{
			LuaTable package = luaSvr.luaState["package"] as LuaTable;
			package["path"] = package["path"] + path;
		}

		/// <summary>
		/// Requires the module, on a new machine unless restart is false and one runs already;
		/// done gets 0 when the module ran and 1 when it failed (LuaState.errorFunc tells why).
		/// </summary>
		public static void Run(Action<int> done, string module, bool restart = true)
		{
			if (restart || luaSvr == null)
			{
				luaSvr = new LuaSvr();
				AppendPackagePath(packagePath);
			}
			object loaded = GetFunction("require").call(module);
			done(loaded != null ? 0 : 1);
		}

		public static LuaFunction GetFunction(string name)
		{
			return GetObject(name) as LuaFunction;
		}

		public static object GetObject(string name)
		{
			return luaSvr != null ? luaSvr.luaState[name] : null;
		}

		/// <summary>Calls table[name] with the arguments; its first result.</summary>
		public static object CallMethod(LuaTable table, string name, params object[] args)
		{
			LuaFunction function = table[name] as LuaFunction;
			return function != null ? function.call(args) : null;
		}
	}
}
