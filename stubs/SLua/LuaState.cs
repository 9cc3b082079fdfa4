// Stand-in for SLua's LuaState and LuaSvr: a Lua 5.4 state from KeraLua, with modules found
// through LuaState.loaderDelegate, errors reported through LuaState.errorFunc, and every wrapper
// (a LuaObject subclass with a static reg(IntPtr)) registered when the server starts; then each
// [CustomLuaClass] type without a wrapper, and each base type a wrapper names, by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using KeraLua;
using LuaInterface;

namespace SLua
{
	public class LuaState
	{
		public delegate byte[] LoaderDelegate(string fn);

		/// <summary>Finds a module's source by name for require; null when there is none.</summary>
		public static LoaderDelegate loaderDelegate;

		/// <summary>The message handler of every protected call the C# side makes.</summary>
		public static LuaCSFunction errorFunc;

		internal readonly Lua lua;

		/// <summary>
		/// Every state made stays open while the program runs, so a function an older one handed
		/// to C# can still be called, and no finalizer closes a state behind the game's back.
		/// </summary>
		static readonly List<LuaState> states = new List<LuaState>();

		public LuaState()
		{
			lua = new Lua(true);
			states.Add(this);
			LuaObject.Init(lua);
		}

		public IntPtr L
		{
			get { return lua.Handle; }
		}

		/// <summary>The value at a dotted global path ("Profile.MainUI.OpenUI"), or null.</summary>
		public object this[string path]
		{
			get
			{
				lua.PushGlobalTable();
				object value = new LuaTable(lua, -1);
				lua.Pop(1);
				foreach (string part in path.Split('.'))
				{
					LuaTable table = value as LuaTable;
					if (table == null)
						return null;
					value = table[part];
				}
				return value;
			}
		}

		/// <summary>
		/// Calls the function below its arguments on the stack, in protected mode with errorFunc
		/// as message handler; leaves nResults results (all of them for LUA_MULTRET, -1), or one
		/// nil (none for LUA_MULTRET) when it failed.
		/// </summary>
		internal static bool PCall(Lua lua, int nArgs, int nResults = 1)
		{
			int func = lua.GetTop() - nArgs;
			if (errorFunc != null)
			{
				LuaObject.PushFunction(lua, errorFunc);
				lua.Insert(func);
			}
			LuaStatus status = lua.PCall(nArgs, nResults, errorFunc != null ? func : 0);
			if (status != LuaStatus.OK && errorFunc == null)
				UnityEngine.Debug.LogError(LuaObject.ToText(lua, -1));
			if (errorFunc != null)
				lua.Remove(func);
			if (status != LuaStatus.OK)
			{
				lua.Pop(1);
				if (nResults >= 0)
					lua.PushNil();
			}
			return status == LuaStatus.OK;
		}
	}

	public class LuaSvr
	{
		public LuaState luaState { get; private set; }

		public LuaSvr()
		{
			luaState = new LuaState();
			List<Type> marked = new List<Type>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = Array.FindAll(e.Types, t => t != null);
				}
				foreach (Type type in types)
				{
					MethodInfo reg = typeof(LuaObject).IsAssignableFrom(type) ? type.GetMethod("reg", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(IntPtr) }, null) : null;
					if (reg != null)
						reg.Invoke(null, new object[] { luaState.L });
				}
				marked.AddRange(Array.FindAll(types, t => t.IsDefined(typeof(CustomLuaClassAttribute), false)));
			}
			LuaObject.RegisterUnwrapped(luaState.L, marked);
		}
	}
}
