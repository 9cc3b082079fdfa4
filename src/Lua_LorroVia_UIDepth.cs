/*
 * Builds the Lua-side type table for LorroVia.UIDepth and supplies the native callbacks that read
 * and write its order and isUI members. Script code relies on reg having run first. After that,
 * each accessor resolves the target object from the Lua stack with checkSelf before touching it.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using LuaInterface;
using SLua;
using UnityEngine;
using LorroVia;
/// <summary>
/// Lua binding for LorroVia.UIDepth: exposes order and isUI as read/write properties on the
/// script-side type table.
/// </summary>
public class Lua_LorroVia_UIDepth : LuaObject
{
	static public void reg(IntPtr l)
	{
		// The property names given to addMember are the keys scripts use. Renaming one here
		// changes the script API, not the C# member.
		getTypeTable(l,"LorroVia.UIDepth");
		addMember(l, "order", get_order, set_order,true);
		addMember(l, "isUI", get_isUI, set_isUI, true);
		createTypeMetatable(l, null, typeof(LorroVia.UIDepth), typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_order(IntPtr l)
	{
		try
		{
			LorroVia.UIDepth self=(LorroVia.UIDepth)checkSelf(l);
			// Getters reply with two Lua values: a leading true as the success flag, then the
			// member value. That is why they return 2.
			pushValue(l,true);
			pushValue(l,self.order);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_order(IntPtr l)
	{
		try
		{
			LorroVia.UIDepth self=(LorroVia.UIDepth)checkSelf(l);
			int v;
			// Stack slot 1 holds the object itself, so the value to assign is read from slot 2.
			checkType(l,2,out v);
			self.order=v;
			// Setters push only the success flag and return 1, so a script receives no value back
			// from an assignment.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isUI(IntPtr l)
	{
		try
		{
			LorroVia.UIDepth self=(LorroVia.UIDepth)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isUI);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isUI(IntPtr l)
	{
		try
		{
			LorroVia.UIDepth self=(LorroVia.UIDepth)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.isUI=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}
}
