// Stand-in for SLua's LuaVar, LuaTable and LuaFunction: C# handles on Lua values, kept in the
// Lua registry by reference. Table reads and writes and function calls run in protected mode.
using System;
using System.Collections;
using System.Collections.Generic;
using KeraLua;

namespace SLua
{
	public class LuaVar
	{
		public IntPtr L { get; private set; }
		public int Ref { get; private set; }

		internal LuaVar(Lua lua, int index)
		{
			L = lua.Handle;
			lua.PushCopy(index);
			Ref = lua.Ref(LuaRegistry.Index);
		}

		internal void Push(Lua lua)
		{
			lua.RawGetInteger(LuaRegistry.Index, Ref);
		}
	}

	public class LuaTable : LuaVar, IEnumerable<LuaTable.TablePair>
	{
		public struct TablePair
		{
			public object key;
			public object value;
		}

		internal LuaTable(Lua lua, int index) : base(lua, index)
		{
		}

		public LuaTable(LuaState state) : this(NewTable(state.lua), -1)
		{
			state.lua.Pop(1);
		}

		static Lua NewTable(Lua lua)
		{
			lua.NewTable();
			return lua;
		}

		public object this[string key]
		{
			get { return Get(key); }
			set { Set(key, value); }
		}

		public object this[int key]
		{
			get { return Get(key); }
			set { Set(key, value); }
		}

		object Get(object key)
		{
			Lua lua = Lua.FromIntPtr(L);
			int top = lua.GetTop();
			lua.GetField(LuaRegistry.Index, "slua.get");
			Push(lua);
			LuaObject.pushValue(L, key);
			object value = LuaState.PCall(lua, 2) ? LuaObject.ToObject(lua, -1) : null;
			lua.SetTop(top);
			return value;
		}

		void Set(object key, object value)
		{
			Lua lua = Lua.FromIntPtr(L);
			int top = lua.GetTop();
			lua.GetField(LuaRegistry.Index, "slua.set");
			Push(lua);
			LuaObject.pushValue(L, key);
			LuaObject.pushValue(L, value);
			LuaState.PCall(lua, 3);
			lua.SetTop(top);
		}

		public IEnumerator<TablePair> GetEnumerator()
		{
			Lua lua = Lua.FromIntPtr(L);
			int top = lua.GetTop();
			List<TablePair> pairs = new List<TablePair>();
			Push(lua);
			lua.PushNil();
			while (lua.Next(top + 1))
			{
				pairs.Add(new TablePair { key = LuaObject.ToObject(lua, -2), value = LuaObject.ToObject(lua, -1) });
				lua.Pop(1);
			}
			lua.SetTop(top);
			return pairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class LuaFunction : LuaVar
	{
		internal LuaFunction(Lua lua, int index) : base(lua, index)
		{
		}

		/// <summary>Calls the function: null for no result or a failure (errorFunc reports why), the value for one, an array for more.</summary>
		public object call(params object[] args)
		{
			Lua lua = Lua.FromIntPtr(L);
			int top = lua.GetTop();
			Push(lua);
			if (args != null)
			{
				foreach (object arg in args)
					LuaObject.pushValue(L, arg);
			}
			LuaState.PCall(lua, args == null ? 0 : args.Length, -1);
			// As SLua gives them: no result is null, one is the value, more are an array.
			int count = lua.GetTop() - top;
			object result = null;
			if (count == 1)
				result = LuaObject.ToObject(lua, -1);
			else if (count > 1)
			{
				object[] results = new object[count];
				for (int i = 0; i < count; i++)
					results[i] = LuaObject.ToObject(lua, top + 1 + i);
				result = results;
			}
			lua.SetTop(top);
			return result;
		}
	}
}
