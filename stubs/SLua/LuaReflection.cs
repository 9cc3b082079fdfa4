// Stand-in for what SLua's generator writes, which can't run here: a [CustomLuaClass] type that has
// no Lua_* wrapper, and a base type that a registered type names and nothing registers, is
// registered by reflection under its full name, with its base chain: public constructors, static
// and instance methods (the overload chosen by the arguments' count and types), fields and
// properties read and written. A C# array reads its items (from 0) and its Length.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using KeraLua;
using LuaInterface;

namespace SLua
{
	public partial class LuaObject
	{
		/// <summary>The base types the wrappers name.</summary>
		static readonly HashSet<Type> named = new HashSet<Type>();

		internal static void RegisterUnwrapped(IntPtr l, IEnumerable<Type> marked)
		{
			Queue<Type> pending = new Queue<Type>(marked.Concat(named).Append(typeof(Array)));
			while (pending.Count > 0)
			{
				Type type = pending.Dequeue();
				if (type == null || type == typeof(object) || type.ContainsGenericParameters || registered.ContainsKey(type))
					continue;
				Reflect(l, type);
				if (!type.IsValueType)
					pending.Enqueue(type.BaseType);
			}
		}

		static string NameOf(Type type)
		{
			string name;
			return registered.TryGetValue(type, out name) ? name : type.FullName.Replace('+', '.');
		}

		static void Reflect(IntPtr l, Type type)
		{
			const BindingFlags instance = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			const BindingFlags statics = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			getTypeTable(l, NameOf(type));
			foreach (string name in type.GetMethods(instance).Where(m => !m.IsSpecialName).Select(m => m.Name).Distinct())
				building.methods[name] = Invoker(type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name && !m.ContainsGenericParameters).ToArray(), 2, type.FullName + "." + name);
			foreach (IGrouping<string, MethodInfo> group in type.GetMethods(statics).Where(m => !m.IsSpecialName && !m.ContainsGenericParameters).GroupBy(m => m.Name))
				building.statics[group.Key] = Invoker(group.ToArray(), 1, type.FullName + "." + group.Key);
			foreach (FieldInfo field in type.GetFields(instance | statics).Where(f => !f.IsSpecialName))
				Accessors(field.IsStatic, field.Name, field.FieldType, field.GetValue, field.IsInitOnly || field.IsLiteral ? null : field.SetValue);
			foreach (PropertyInfo property in type.GetProperties(instance | statics).Where(p => p.GetIndexParameters().Length == 0))
			{
				MethodInfo get = property.GetGetMethod(), set = property.GetSetMethod();
				if (get != null || set != null)
					Accessors((get ?? set).IsStatic, property.Name, property.PropertyType, get == null ? null : property.GetValue, set == null ? null : property.SetValue);
			}
			if (type == typeof(Array))
				building.getters["[]"] = Function(l2 => ((Array)checkSelf(l2)).GetValue((int)Lua.FromIntPtr(l2).ToInteger(2)));
			ConstructorInfo[] constructors = type.IsAbstract ? new ConstructorInfo[0] : type.GetConstructors();
			Type parent = type.BaseType;
			Define(l, constructors.Length == 0 ? null : Invoker(constructors, 2, type.FullName), type, parent == null || parent == typeof(object) ? null : NameOf(parent));
		}

		/// <summary>A getter and a setter: an instance's at argument 1, the value at argument 2.</summary>
		static void Accessors(bool isStatic, string name, Type valueType, Func<object, object> get, Action<object, object> set)
		{
			if (get != null)
				(isStatic ? building.staticGetters : building.getters)[name] = Function(l => get(isStatic ? null : checkSelf(l)));
			if (set != null)
				(isStatic ? building.staticSetters : building.setters)[name] = Function(l =>
				{
					set(isStatic ? null : checkSelf(l), Convert(Lua.FromIntPtr(l), 2, valueType));
					return Nothing;
				});
		}

		/// <summary>What a function gives back when it has no result.</summary>
		static readonly object Nothing = new object();

		/// <summary>A wrapper's function: true and the result, or false and the message.</summary>
		static LuaCSFunction Function(Func<IntPtr, object> body)
		{
			return l =>
			{
				try
				{
					object result = body(l);
					pushValue(l, true);
					if (result == Nothing)
						return 1;
					pushValue(l, result);
					return 2;
				}
				catch (Exception e)
				{
					return error(l, e);
				}
			};
		}

		static bool IsParams(ParameterInfo p)
		{
			return p.IsDefined(typeof(ParamArrayAttribute), false);
		}

		/// <summary>True when the parameters take that many arguments.</summary>
		static bool Takes(ParameterInfo[] ps, int given)
		{
			int required = ps.Count(p => !p.IsOptional && !IsParams(p));
			return given >= required && (given <= ps.Length || (ps.Length > 0 && IsParams(ps[ps.Length - 1])));
		}

		/// <summary>
		/// Calls the overload that takes the arguments from 'first' on (the instance, or a
		/// constructor's class table, is argument 1): the only one of that count, or the first whose
		/// parameters they fit; a missing optional argument takes its default, and a params array
		/// takes the rest.
		/// </summary>
		static LuaCSFunction Invoker(MethodBase[] overloads, int first, string name)
		{
			return Function(l =>
			{
				Lua lua = Lua.FromIntPtr(l);
				int given = Math.Max(0, lua.GetTop() - first + 1);
				MethodBase[] counted = overloads.Where(m => Takes(m.GetParameters(), given)).ToArray();
				MethodBase method = counted.Length == 1 ? counted[0] : counted.FirstOrDefault(m => m.GetParameters().Select((p, i) => i >= given || IsParams(p) || Fits(lua, first + i, p.ParameterType)).All(fits => fits));
				if (method == null)
					throw new LuaException(name + ": no overload takes these " + given + " argument(s)");
				ParameterInfo[] ps = method.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					if (IsParams(ps[i]))
					{
						Array rest = Array.CreateInstance(ps[i].ParameterType.GetElementType(), Math.Max(0, given - i));
						for (int j = 0; j < rest.Length; j++)
							rest.SetValue(Convert(lua, first + i + j, rest.GetType().GetElementType()), j);
						args[i] = rest;
					}
					else
						args[i] = i < given ? Convert(lua, first + i, ps[i].ParameterType) : ps[i].DefaultValue;
				}
				if (method.IsConstructor)
					return ((ConstructorInfo)method).Invoke(args);
				object result = method.Invoke(method.IsStatic ? null : checkSelf(l), args);
				return ((MethodInfo)method).ReturnType == typeof(void) ? Nothing : result;
			});
		}
	}
}
