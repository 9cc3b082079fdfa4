/*
 * Exposes LorroVia.UIRotateImage to Lua: a static Begin call that takes a GameObject and a float,
 * and a read/write speed member. Begin's result is pushed back to the script behind a success
 * flag.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using LuaInterface;
using SLua;
using UnityEngine;
using LorroVia;
/// <summary>
/// Lua binding for LorroVia.UIRotateImage: a static Begin factory plus a read/write speed.
/// </summary>
public class Lua_LorroVia_UIRotateImage : LuaObject
{
	static public void reg(IntPtr l)
	{
		getTypeTable(l,"LorroVia.UIRotateImage");
		// Registering Begin_s without a property name adds it as a callable function on the type
		// table, not as a property.
		addMember(l,Begin_s);
		addMember(l, "speed", get_speed, set_speed,true);
		createTypeMetatable(l, null, typeof(LorroVia.UIRotateImage), typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Begin_s(IntPtr l)
	{
		try
		{
				UnityEngine.GameObject go;
				// A static call has no instance on the stack, so its arguments start at slot 1:
				// the GameObject first, then the damp float in slot 2.
				checkType(l,1,out go);
				float damp;
				checkType(l,2,out damp);
				LorroVia.UIRotateImage o;
				o=LorroVia.UIRotateImage.Begin(go,damp);
				pushValue(l,true);
				// Whatever UIRotateImage.Begin returns is pushed as the second return value, after
				// the success flag.
				pushValue(l,o);
				return 2;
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
			LorroVia.UIRotateImage self=(LorroVia.UIRotateImage)checkSelf(l);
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
			LorroVia.UIRotateImage self=(LorroVia.UIRotateImage)checkSelf(l);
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
}
