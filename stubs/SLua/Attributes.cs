// Stand-in for SLua's attributes: CustomLuaClass marks a class for the generated Lua wrappers,
// DoNotToLua keeps a member out of them, MonoPInvokeCallback marks a function Lua calls.
using System;

namespace SLua
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
	public class CustomLuaClassAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	public class DoNotToLuaAttribute : Attribute
	{
	}
}

namespace LuaInterface
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
