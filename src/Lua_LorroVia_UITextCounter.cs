/*
 * Registers the Lua type table for LorroVia.UITextCounter, exposing ResetData with an int maximum
 * and the prefix, speed, tag and data members. Each instance callback resolves the object with
 * checkSelf and reads its argument from slot 2. Getters return the flag plus the value, and
 * setters return the flag alone. Exceptions are caught and reported through error instead of being
 * left to cross the native boundary.
 */
using System;
using UnityEngine.UI;
using LuaInterface;
using SLua;
using UnityEngine;
using LorroVia;
/// <summary>
/// Lua binding for LorroVia.UITextCounter: ResetData plus prefix, speed, tag and data properties.
/// </summary>
public class Lua_LorroVia_UITextCounter : LuaObject
{
	static public void reg(IntPtr l)
	{
		getTypeTable(l,"LorroVia.UITextCounter");
		// ResetData becomes an instance method on the type table, called with the object in slot
		// 1.
		addMember(l,ResetData);
		addMember(l, "prefix", get_prefix, set_prefix,true);
		addMember(l, "speed", get_speed, set_speed,true);
		addMember(l, "tag", get_tag, set_tag,true);
		addMember(l, "data", get_data, set_data,true);
		createTypeMetatable(l, null, typeof(LorroVia.UITextCounter), typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ResetData(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			int max;
			// The maximum is converted to an int before the call, matching this counter's integer
			// data member.
			checkType(l,2,out max);
			self.ResetData(max);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_prefix(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			pushValue(l,true);
			// prefix is pushed back as a string value behind the success flag.
			pushValue(l,self.prefix);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_prefix(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			string v;
			// The new prefix arrives in slot 2 as a C# string and replaces the old value.
			checkType(l,2,out v);
			self.prefix=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_speed(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.speed);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_speed(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.speed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_tag(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.tag);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_tag(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			UnityEngine.UI.Image v;
			// As on the image counter, tag expects an Image object, not text.
			checkType(l,2,out v);
			self.tag=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_data(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.data);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_data(IntPtr l)
	{
		try
		{
			LorroVia.UITextCounter self=(LorroVia.UITextCounter)checkSelf(l);
			int v;
			checkType(l,2,out v);
			// The integer from slot 2 is assigned directly to data. Only the success flag is sent
			// back to the script.
			self.data=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}
}
