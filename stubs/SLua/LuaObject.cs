// Stand-in for SLua's LuaObject, the base of the generated wrappers: C# objects travel to Lua as
// userdata holding an id into an object cache, with one metatable per registered type; values are
// checked and pushed across; a wrapper function returns true and its results, or false and a
// message, which the Lua side turns into a Lua error.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;
using LuaInterface;

namespace SLua
{
	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}

	public partial class LuaObject
	{
		const string Plumbing = @"
local registry, gc, tostr, loader, log = ...
print = function(...)
	local parts = {}
	for i = 1, select('#', ...) do parts[i] = tostring((select(i, ...))) end
	log(table.concat(parts, '\t'))
end
local types = {}
local function unwrap(ok, ...)
	if ok == false then error((...), 2) end
	return ...
end
local function wrap(f)
	return function(...) return unwrap(f(...)) end
end
local function find(t, field, key)
	while t do
		local v = t[field][key]
		if v ~= nil then return v end
		t = types[t.base]
	end
end
local function meta(name, t)
	return {
		__slua = true, __name = name, __gc = gc, __tostring = tostr,
		__index = function(obj, key)
			local m = find(t, 'methods', key)
			if m ~= nil then return m end
			local g = find(t, 'getters', type(key) == 'number' and '[]' or key)
			if g ~= nil then return g(obj, key) end
		end,
		__newindex = function(obj, key, value)
			local s = find(t, 'setters', key)
			if s == nil then error(name .. '.' .. tostring(key) .. ' can not be set', 2) end
			s(obj, value)
		end,
	}
end
local function wrapAll(src)
	local dst = {}
	for k, f in pairs(src) do dst[k] = wrap(f) end
	return dst
end
registry['slua:object'] = meta('object', {methods = {}, getters = {}, setters = {}})
registry['slua.objects'] = setmetatable({}, {__mode = 'v'})
registry['slua.get'] = function(t, k) return t[k] end
registry['slua.set'] = function(t, k, v) t[k] = v end
registry['slua.define'] = function(name, methods, statics, getters, setters, sgetters, ssetters, ctor, base)
	local t = {methods = wrapAll(methods), getters = wrapAll(getters), setters = wrapAll(setters), base = base}
	types[name] = t
	local class = wrapAll(statics)
	class.__typename = name
	sgetters, ssetters = wrapAll(sgetters), wrapAll(ssetters)
	setmetatable(class, {
		__call = ctor and wrap(ctor),
		__index = function(c, key) local g = sgetters[key]; if g then return g(c) end end,
		__newindex = function(c, key, value) local s = ssetters[key]; if s then s(c, value) else rawset(c, key, value) end end,
	})
	local parent, last = _G, nil
	for part in name:gmatch('[^%.]+') do
		if last then
			if type(parent[last]) ~= 'table' then parent[last] = {} end
			parent = parent[last]
		end
		last = part
	end
	if type(parent[last]) == 'table' then
		for k, v in pairs(parent[last]) do rawset(class, k, v) end
	end
	parent[last] = class
	registry['slua:' .. name] = meta(name, t)
end
table.insert(package.searchers, 2, function(name)
	local source = loader(name)
	if source == nil then return '\n\tno file for ' .. name .. ' from the loader' end
	return assert(load(source, '@' .. name)), name
end)
";

		static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
		static readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<Type, string> registered = new Dictionary<Type, string>();
		static readonly Dictionary<Delegate, KeraLua.LuaFunction> functions = new Dictionary<Delegate, KeraLua.LuaFunction>();
		static readonly KeraLua.LuaFunction gcFunction = Collect;
		static readonly KeraLua.LuaFunction toStringFunction = ObjectToString;
		static readonly KeraLua.LuaFunction loaderFunction = Load;
		static readonly KeraLua.LuaFunction logFunction = Log;
		static int nextId;

		static TypeBuilder building;

		class TypeBuilder
		{
			public string name;
			public readonly Dictionary<string, LuaCSFunction> methods = new Dictionary<string, LuaCSFunction>();
			public readonly Dictionary<string, LuaCSFunction> statics = new Dictionary<string, LuaCSFunction>();
			public readonly Dictionary<string, LuaCSFunction> getters = new Dictionary<string, LuaCSFunction>();
			public readonly Dictionary<string, LuaCSFunction> setters = new Dictionary<string, LuaCSFunction>();
			public readonly Dictionary<string, LuaCSFunction> staticGetters = new Dictionary<string, LuaCSFunction>();
			public readonly Dictionary<string, LuaCSFunction> staticSetters = new Dictionary<string, LuaCSFunction>();
		}

		/// <summary>
		/// Installs the type plumbing, the module searcher that asks LuaState.loaderDelegate, and
		/// print.
		/// </summary>
		internal static void Init(Lua lua)
		{
			registered.Clear();
			named.Clear();
			lua.LoadString(Plumbing, "slua");
			lua.PushCopy((int)LuaRegistry.Index);
			lua.PushCFunction(gcFunction);
			lua.PushCFunction(toStringFunction);
			lua.PushCFunction(loaderFunction);
			lua.PushCFunction(logFunction);
			if (lua.PCall(5, 0, 0) != LuaStatus.OK)
				throw new LuaException(ToText(lua, -1));
		}

		/// <summary>Lua's print, as SLua has it: the line goes to the engine's log.</summary>
		static int Log(IntPtr l)
		{
			UnityEngine.Debug.Log(ToText(Lua.FromIntPtr(l), 1));
			return 0;
		}

		/// <summary>Keeps the KeraLua delegate of a C# function alive while Lua may call it.</summary>
		internal static void PushFunction(Lua lua, LuaCSFunction f)
		{
			KeraLua.LuaFunction native;
			if (!functions.TryGetValue(f, out native))
			{
				native = new KeraLua.LuaFunction(f);
				functions[f] = native;
			}
			lua.PushCFunction(native);
		}

		static int Collect(IntPtr l)
		{
			try
			{
				int id = Marshal.ReadInt32(Lua.FromIntPtr(l).ToUserData(1));
				object o;
				if (objects.TryGetValue(id, out o))
				{
					objects.Remove(id);
					int current;
					if (ids.TryGetValue(o, out current) && current == id)
						ids.Remove(o);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e);
			}
			return 0;
		}

		static int ObjectToString(IntPtr l)
		{
			Lua lua = Lua.FromIntPtr(l);
			object o = ToObject(lua, 1);
			pushValue(l, o == null ? "null" : o.ToString());
			return 1;
		}

		static int Load(IntPtr l)
		{
			Lua lua = Lua.FromIntPtr(l);
			byte[] source = null;
			try
			{
				if (LuaState.loaderDelegate != null)
					source = LuaState.loaderDelegate(ToText(lua, 1));
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e);
			}
			if (source == null)
				lua.PushNil();
			else
				lua.PushBuffer(source);
			return 1;
		}

		/// <summary>A string or number at the index as text, without changing the value on the stack.</summary>
		internal static string ToText(Lua lua, int index)
		{
			LuaType type = lua.Type(index);
			if (type != LuaType.String && type != LuaType.Number)
				return null;
			lua.PushCopy(index);
			byte[] bytes = lua.ToBuffer(-1, false);
			lua.Pop(1);
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}

		internal static object ToObject(Lua lua, int index)
		{
			switch (lua.Type(index))
			{
				case LuaType.Boolean:
					return lua.ToBoolean(index);
				case LuaType.Number:
					return lua.ToNumber(index);
				case LuaType.String:
					return ToText(lua, index);
				case LuaType.Table:
					return new LuaTable(lua, index);
				case LuaType.Function:
					return new LuaFunction(lua, index);
				case LuaType.UserData:
					return FromUserData(lua, index);
				default:
					return null;
			}
		}

		static object FromUserData(Lua lua, int index)
		{
			if (!lua.GetMetaTable(index))
				return null;
			bool ours = lua.GetField(-1, "__slua") == LuaType.Boolean;
			lua.Pop(2);
			object o;
			return ours && objects.TryGetValue(Marshal.ReadInt32(lua.ToUserData(index)), out o) ? o : null;
		}

		static void PushObject(Lua lua, object o)
		{
			int id;
			lua.GetField(LuaRegistry.Index, "slua.objects");
			if (ids.TryGetValue(o, out id))
			{
				if (lua.RawGetInteger(-1, id) != LuaType.Nil)
				{
					lua.Remove(-2);
					return;
				}
				lua.Pop(1);
			}
			id = ++nextId;
			objects[id] = o;
			if (!o.GetType().IsValueType)
				ids[o] = id;
			Marshal.WriteInt32(lua.NewUserData(4), id);
			if (lua.GetField(LuaRegistry.Index, "slua:" + TypeName(o.GetType())) == LuaType.Nil)
			{
				lua.Pop(1);
				lua.GetField(LuaRegistry.Index, "slua:object");
			}
			lua.SetMetaTable(-2);
			lua.PushCopy(-1);
			lua.RawSetInteger(-3, id);
			lua.Remove(-2);
		}

		static string TypeName(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				string name;
				if (registered.TryGetValue(t, out name))
					return name;
			}
			return "object";
		}

		public static void pushValue(IntPtr l, object o)
		{
			Lua lua = Lua.FromIntPtr(l);
			if (o == null)
				lua.PushNil();
			else if (o is bool)
				lua.PushBoolean((bool)o);
			else if (o is string)
				lua.PushBuffer(Encoding.UTF8.GetBytes((string)o));
			else if (o is byte[])
				lua.PushBuffer((byte[])o);
			else if (o is Enum)
				lua.PushInteger(System.Convert.ToInt64(o));
			else if (o is LuaVar)
				((LuaVar)o).Push(lua);
			else if (o.GetType().IsPrimitive && !(o is char) && !(o is IntPtr))
			{
				// Whole numbers go as Lua integers, so scripts see 3 and not 3.0, as on Lua 5.1.
				double d = System.Convert.ToDouble(o);
				if (Math.Floor(d) == d && Math.Abs(d) < 9e15)
					lua.PushInteger((long)d);
				else
					lua.PushNumber(d);
			}
			else
				PushObject(lua, o);
		}

		public static void pushEnum(IntPtr l, int e)
		{
			Lua.FromIntPtr(l).PushInteger(e);
		}

		public static int error(IntPtr l, Exception e)
		{
			Lua lua = Lua.FromIntPtr(l);
			lua.PushBoolean(false);
			pushValue(l, (e.InnerException ?? e).Message);
			return 2;
		}

		public static object checkSelf(IntPtr l)
		{
			object o = FromUserData(Lua.FromIntPtr(l), 1);
			if (o == null)
				throw new LuaException("argument 1 is not a C# object: call the method with ':'");
			return o;
		}

		public static bool checkType<T>(IntPtr l, int p, out T v)
		{
			v = (T)Convert(Lua.FromIntPtr(l), p, typeof(T));
			return true;
		}

		/// <summary>A C# type, or a registered type's class table, as its Type; false for anything else.</summary>
		public static bool checkType(IntPtr l, int p, out Type t)
		{
			Lua lua = Lua.FromIntPtr(l);
			t = null;
			if (lua.Type(p) == LuaType.Table)
			{
				lua.GetField(p, "__typename");
				string name = ToText(lua, -1);
				lua.Pop(1);
				foreach (KeyValuePair<Type, string> pair in registered)
				{
					if (pair.Value == name)
						t = pair.Key;
				}
			}
			else
			{
				t = FromUserData(lua, p) as Type;
			}
			return t != null;
		}

		public static bool checkEnum<T>(IntPtr l, int p, out T v) where T : struct
		{
			v = (T)Convert(Lua.FromIntPtr(l), p, typeof(T));
			return true;
		}

		public static bool checkArray<T>(IntPtr l, int p, out T[] v)
		{
			v = (T[])Convert(Lua.FromIntPtr(l), p, typeof(T[]));
			return true;
		}

		public static bool checkParams<T>(IntPtr l, int p, out T[] v)
		{
			Lua lua = Lua.FromIntPtr(l);
			int n = Math.Max(0, lua.GetTop() - p + 1);
			v = new T[n];
			for (int i = 0; i < n; i++)
				v[i] = (T)Convert(lua, p + i, typeof(T));
			return true;
		}

		/// <summary>True when the arguments from 'from' to 'total' are as many as the types, and each fits its type.</summary>
		public static bool matchType(IntPtr l, int total, int from, params Type[] types)
		{
			if (total - from + 1 != types.Length)
				return false;
			Lua lua = Lua.FromIntPtr(l);
			for (int i = 0; i < types.Length; i++)
			{
				if (!Fits(lua, from + i, types[i]))
					return false;
			}
			return true;
		}

		static bool Fits(Lua lua, int p, Type t)
		{
			switch (lua.Type(p))
			{
				case LuaType.Nil:
				case LuaType.None:
					return !t.IsValueType;
				case LuaType.Number:
					return IsNumber(t) || t.IsEnum || t == typeof(object);
				case LuaType.String:
					return t == typeof(string) || t == typeof(object);
				case LuaType.Boolean:
					return t == typeof(bool) || t == typeof(object);
				case LuaType.Table:
					return t == typeof(LuaTable) || t.IsArray || t == typeof(object);
				case LuaType.Function:
					return t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object);
				default:
					object o = FromUserData(lua, p);
					return o != null && t.IsInstanceOfType(o);
			}
		}

		static bool IsNumber(Type t)
		{
			return t.IsPrimitive && t != typeof(bool) && t != typeof(char) && t != typeof(IntPtr);
		}

		/// <summary>The Lua value at p as a C# value of type t; a LuaException when it does not fit.</summary>
		internal static object Convert(Lua lua, int p, Type t)
		{
			LuaType type = lua.Type(p);
			if (t == typeof(object))
				return ToObject(lua, p);
			if (t == typeof(bool))
				return lua.ToBoolean(p);
			if (type == LuaType.Function && typeof(Delegate).IsAssignableFrom(t))
				return LuaDelegation.For(lua, p, t);
			if (t == typeof(string) && (type == LuaType.String || type == LuaType.Number))
				return ToText(lua, p);
			if ((IsNumber(t) || t.IsEnum) && type == LuaType.Number)
			{
				double d = lua.ToNumber(p);
				if (t.IsEnum)
					return Enum.ToObject(t, (long)d);
				return t == typeof(float) || t == typeof(double) ? System.Convert.ChangeType(d, t) : System.Convert.ChangeType(Math.Truncate(d), t);
			}
			if (t.IsArray && type == LuaType.Table)
			{
				int n = (int)lua.RawLen(p);
				Array a = Array.CreateInstance(t.GetElementType(), n);
				for (int i = 1; i <= n; i++)
				{
					lua.RawGetInteger(p, i);
					a.SetValue(Convert(lua, lua.GetTop(), t.GetElementType()), i - 1);
					lua.Pop(1);
				}
				return a;
			}
			if (type == LuaType.Nil || type == LuaType.None)
			{
				if (!t.IsValueType)
					return null;
			}
			else
			{
				object o = ToObject(lua, p);
				if (t.IsInstanceOfType(o))
					return o;
			}
			throw new LuaException(string.Format("argument {0}: {1} expected, got {2}", p, t.Name, lua.TypeName(type)));
		}

		public static void getTypeTable(IntPtr l, string name)
		{
			// This stub only records the name and pushes nothing onto the Lua stack. SLua's
			// getTypeTable leaves the type's tables on the stack for the addMember and
			// createTypeMetatable calls that follow.
			building = new TypeBuilder { name = name };
		}

		/// <summary>A method; one whose name ends in _s is static and goes on the class without the suffix.</summary>
		public static void addMember(IntPtr l, LuaCSFunction func)
		{
			string name = func.Method.Name;
			if (name.EndsWith("_s"))
				building.statics[name.Substring(0, name.Length - 2)] = func;
			else
				building.methods[name] = func;
		}

		public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
		{
			if (get != null)
				(instance ? building.getters : building.staticGetters)[name] = get;
			if (set != null)
				(instance ? building.setters : building.staticSetters)[name] = set;
		}

		public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self)
		{
			createTypeMetatable(l, con, self, null);
		}

		/// <summary>Closes the type opened by getTypeTable: its class goes at its dotted global name.</summary>
		public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent)
		{
			if (parent != null)
				named.Add(parent);
			Define(l, con, self, parent == null ? null : TypeName(parent) != "object" ? TypeName(parent) : parent.FullName.Replace('+', '.'));
		}

		static void Define(IntPtr l, LuaCSFunction con, Type self, string baseName)
		{
			Lua lua = Lua.FromIntPtr(l);
			int top = lua.GetTop();
			lua.GetField(LuaRegistry.Index, "slua.define");
			pushValue(l, building.name);
			foreach (Dictionary<string, LuaCSFunction> members in new[] { building.methods, building.statics, building.getters, building.setters, building.staticGetters, building.staticSetters })
			{
				lua.NewTable();
				foreach (KeyValuePair<string, LuaCSFunction> m in members)
				{
					PushFunction(lua, m.Value);
					lua.SetField(-2, m.Key);
				}
			}
			if (con == null)
				lua.PushNil();
			else
				PushFunction(lua, con);
			pushValue(l, baseName);
			registered[self] = building.name;
			if (lua.PCall(9, 0, 0) != LuaStatus.OK)
				throw new LuaException(ToText(lua, -1));
			lua.SetTop(top);
			building = null;
		}
	}
}
