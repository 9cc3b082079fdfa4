// Stand-in for SLua's LuaDelegation: a Lua function handed to C# becomes a delegate of the type
// asked for, one per function and type, so removing it again finds the same delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;

namespace SLua
{
	public static class LuaDelegation
	{
		static readonly Dictionary<string, Delegate> delegates = new Dictionary<string, Delegate>();

		/// <summary>
		/// Reads the delegate at p and tells what the script asked for: 0 to set it (a function or
		/// nil), 1 to add it and 2 to remove it ({"+=", f} or {"-=", f}).
		/// </summary>
		public static int checkDelegate<T>(IntPtr l, int p, out T ua) where T : Delegate
		{
			Lua lua = Lua.FromIntPtr(l);
			int op = 0;
			int index = p;
			if (lua.Type(p) == LuaType.Table)
			{
				lua.RawGetInteger(p, 1);
				string what = LuaObject.ToText(lua, -1);
				lua.Pop(1);
				op = what == "+=" ? 1 : what == "-=" ? 2 : throw new LuaException("argument " + p + ": {\"+=\", f} or {\"-=\", f} expected");
				lua.RawGetInteger(p, 2);
				index = lua.GetTop();
			}
			switch (lua.Type(index))
			{
				case LuaType.Nil:
					ua = null;
					break;
				case LuaType.Function:
					ua = (T)For(lua, index, typeof(T));
					break;
				default:
					ua = (T)LuaObject.Convert(lua, index, typeof(T));
					break;
			}
			if (index != p)
				lua.Pop(1);
			return op;
		}

		internal static Delegate For(Lua lua, int index, Type type)
		{
			string key = lua.ToPointer(index) + ":" + type.FullName;
			Delegate d;
			if (!delegates.TryGetValue(key, out d))
			{
				LuaFunction f = new LuaFunction(lua, index);
				MethodInfo invoke = type.GetMethod("Invoke");
				ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
				Expression call = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod("call"),
					Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
				Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(
					Expression.Call(typeof(LuaDelegation).GetMethod("Result", BindingFlags.NonPublic | BindingFlags.Static), call, Expression.Constant(invoke.ReturnType)), invoke.ReturnType);
				d = Expression.Lambda(type, body, ps).Compile();
				delegates[key] = d;
			}
			return d;
		}

		static object Result(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
			return type.IsEnum ? Enum.ToObject(type, Convert.ToInt64(value)) : Convert.ChangeType(value, type);
		}
	}
}
