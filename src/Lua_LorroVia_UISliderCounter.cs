/*
 * Binds LorroVia.UISliderCounter for Lua: a ResetData method taking a float maximum, plus
 * read/write ActiveAnimation (bool) and data (float) members. Every callback casts the instance
 * obtained from checkSelf to UISliderCounter before use. Success is signalled with a leading true,
 * and exceptions are routed through error.
 */
using System;
using UnityEngine.UI;
using LuaInterface;
using SLua;
using UnityEngine;
using LorroVia;
/// <summary>
/// Lua binding for LorroVia.UISliderCounter: ResetData plus ActiveAnimation and data properties.
/// </summary>
public class Lua_LorroVia_UISliderCounter : LuaObject
{
	static public void reg(IntPtr l)
	{
		getTypeTable(l,"LorroVia.UISliderCounter");
		// ResetData is registered as an instance method, so scripts call it on an object, which
		// places that object in slot 1.
		addMember(l,ResetData);
		addMember(l, "ActiveAnimation", get_ActiveAnimation, set_ActiveAnimation,true);
		addMember(l, "data", get_data, set_data,true);
		createTypeMetatable(l, null, typeof(LorroVia.UISliderCounter), typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ResetData(IntPtr l)
	{
		try
		{
			LorroVia.UISliderCounter self=(LorroVia.UISliderCounter)checkSelf(l);
			float max;
			// The maximum is read as a float here. The text counter's ResetData takes an int, so
			// the two bindings are not interchangeable.
			checkType(l,2,out max);
			self.ResetData(max);
			// ResetData's own result is not forwarded. The script receives only the success flag.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_ActiveAnimation(IntPtr l)
	{
		try
		{
			LorroVia.UISliderCounter self=(LorroVia.UISliderCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.ActiveAnimation);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_ActiveAnimation(IntPtr l)
	{
		try
		{
			LorroVia.UISliderCounter self=(LorroVia.UISliderCounter)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			// The boolean from slot 2 is written straight to ActiveAnimation. No other member is
			// touched by this setter.
			self.ActiveAnimation=v;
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
			LorroVia.UISliderCounter self=(LorroVia.UISliderCounter)checkSelf(l);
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
			LorroVia.UISliderCounter self=(LorroVia.UISliderCounter)checkSelf(l);
			float v;
			// data is a float on the slider, unlike the int data on the text and image counters.
			checkType(l,2,out v);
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
