// Stand-in for SLua's attribute that marks a class for the generated Lua wrappers.
using System;

namespace SLua
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
	public class CustomLuaClassAttribute : Attribute
	{
	}
}
