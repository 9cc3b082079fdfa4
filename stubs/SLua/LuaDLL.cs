// Stand-in for SLua's LuaDLL: the Lua C API calls the project makes, mapped onto Lua 5.4 through
// KeraLua. luaX_initKey and luaX_setAssetManager only keep what they are given.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int LuaCSFunction(IntPtr luaState);

	public static class LuaDLL
	{
		/// <summary>The keys handed to luaX_initKey, by index.</summary>
		public static readonly Dictionary<int, int> keys = new Dictionary<int, int>();

		/// <summary>The asset manager handed to luaX_setAssetManager.</summary>
		public static IntPtr assetManager;

		public static void luaX_initKey(int index, int key)
		{
			keys[index] = key;
		}

		public static void luaX_setAssetManager(IntPtr manager)
		{
			assetManager = manager;
		}

		static Lua S(IntPtr l)
		{
			return Lua.FromIntPtr(l);
		}

		public static int lua_gettop(IntPtr l) { return S(l).GetTop(); }
		public static void lua_settop(IntPtr l, int top) { S(l).SetTop(top); }
		public static void lua_pop(IntPtr l, int n) { S(l).Pop(n); }
		public static void lua_pushvalue(IntPtr l, int index) { S(l).PushCopy(index); }
		public static void lua_pushnumber(IntPtr l, double n) { S(l).PushNumber(n); }
		public static void lua_pushstring(IntPtr l, string s) { SLua.LuaObject.pushValue(l, s); }
		public static void lua_getglobal(IntPtr l, string name) { S(l).GetGlobal(name); }
		public static void lua_getfield(IntPtr l, int index, string name) { S(l).GetField(index, name); }
		public static void lua_rawget(IntPtr l, int index) { S(l).RawGet(index); }
		public static void lua_remove(IntPtr l, int index) { S(l).Remove(index); }
		public static bool lua_istable(IntPtr l, int index) { return S(l).IsTable(index); }
		public static void lua_getref(IntPtr l, int reference) { S(l).RawGetInteger(LuaRegistry.Index, reference); }

		public static string lua_tostring(IntPtr l, int index)
		{
			return SLua.LuaObject.ToText(S(l), index);
		}

		/// <summary>
		/// Calls in protected mode: a Lua error comes back as a LuaException, which the wrapper
		/// that called this turns into a Lua error of its own.
		/// </summary>
		public static void lua_call(IntPtr l, int nArgs, int nResults)
		{
			Lua lua = S(l);
			if (lua.PCall(nArgs, nResults, 0) != LuaStatus.OK)
			{
				string message = SLua.LuaObject.ToText(lua, -1);
				lua.Pop(1);
				throw new SLua.LuaException(message);
			}
		}
	}
}
