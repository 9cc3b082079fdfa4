/*
 * Registers the Lua type table for LorroVia.UIImageCounter and binds seven read/write members:
 * speed, numberSprites, tag, ImageName, toLeft, useTween and data. Each accessor follows the same
 * pattern. It resolves the instance with checkSelf, converts the script value to the member's C#
 * type, and replies with a success flag. Any exception goes to error, whose result becomes the
 * callback's return count, so failures reach Lua instead of escaping into native code.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using LuaInterface;
using SLua;
using UnityEngine;
using LorroVia;
/// <summary>
/// Lua binding for LorroVia.UIImageCounter, exposing its speed, sprite set, tag image, name,
/// direction, tween flag and data value.
/// </summary>
public class Lua_LorroVia_UIImageCounter : LuaObject
{
	static public void reg(IntPtr l)
	{
		// The type table is fetched or created under the full dotted name, which is how scripts
		// address this class.
		getTypeTable(l,"LorroVia.UIImageCounter");
		addMember(l, "speed", get_speed, set_speed,true);
		// The sprite list is bound as a property, so scripts can replace the whole array at once.
		// The setter reads it with checkArray rather than checkType.
		addMember(l, "numberSprites", get_numberSprites, set_numberSprites,true);
		addMember(l, "tag", get_tag, set_tag,true);
		addMember(l, "ImageName", get_ImageName, set_ImageName,true);
		addMember(l, "toLeft", get_toLeft, set_toLeft,true);
		addMember(l, "useTween", get_useTween, set_useTween,true);
		addMember(l, "data", get_data, set_data,true);
		// UnityEngine.MonoBehaviour is passed as the parent type, so members not bound here are
		// looked up through the parent's binding.
		createTypeMetatable(l, null, typeof(LorroVia.UIImageCounter), typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_speed(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			// The leading true tells the script side the call succeeded. The value pushed after it
			// is the second return value.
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
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			float v;
			// Slot 1 is the instance resolved by checkSelf, and the new value sits in slot 2. The
			// number is read as a float to match speed.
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
	static public int get_numberSprites(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.numberSprites);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_numberSprites(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			UnityEngine.Sprite[] v;
			// checkArray turns the Lua value in slot 2 into a Sprite array, and the setter then
			// assigns that array to numberSprites in one step.
			checkArray(l,2,out v);
			self.numberSprites=v;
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
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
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
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			UnityEngine.UI.Image v;
			// tag is typed as an Image here, not a string, so the script must pass an Image object
			// for the conversion to succeed.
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
	static public int get_ImageName(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.ImageName);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_ImageName(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			string v;
			// ImageName is read as a C# string from slot 2 and stored as given.
			checkType(l,2,out v);
			self.ImageName=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_toLeft(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.toLeft);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_toLeft(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.toLeft=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_useTween(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.useTween);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_useTween(IntPtr l)
	{
		try
		{
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.useTween=v;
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
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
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
			LorroVia.UIImageCounter self=(LorroVia.UIImageCounter)checkSelf(l);
			int v;
			// data is an int on this counter, so the script value is converted to an integer
			// before it is assigned.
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
