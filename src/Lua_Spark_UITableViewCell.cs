/// <summary>
/// Exposes Spark.UITableViewCell to Lua through SLua: a constructor, the SetSize method, and
/// getter/setter wrappers for its properties, all registered by reg. Each wrapper takes the Lua
/// state, reads the target cell from stack slot 1 with checkSelf and any arguments from slot 2
/// onward, then pushes true followed by any result and returns how many values it pushed. Any
/// exception is caught and handed to SLua.LuaObject.error, so failures are reported through SLua's
/// error path instead of escaping the native callback. reg must run against a live Lua state before
/// scripts can use the type.
/// </summary>
public class Lua_Spark_UITableViewCell : SLua.LuaObject
{
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l)
	{
		try
		{
			// Takes no Lua arguments; the new cell is pushed after the true flag, so the call
			// reports 2 values.
			Spark.UITableViewCell o=new Spark.UITableViewCell();
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,o);
			return 2;
		}
		catch(System.Exception e)
		{
			// error receives the Lua state and the exception, and its return value becomes this
			// callback's result count.
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetSize(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			System.Single a1;
			// The two floats come from slots 2 and 3 in call order, so cell:SetSize(100, 40) gives
			// a1 = 100 and a2 = 40.
			SLua.LuaObject.checkType(l,2,out a1);
			System.Single a2;
			SLua.LuaObject.checkType(l,3,out a2);
			self.SetSize(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			// Only the true flag is pushed because SetSize gives Lua no result, so the count is 1.
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_selectable(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.selectable);
			// Getters return 2: the true flag plus the property value.
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_selectable(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			System.Boolean v;
			// The new value is read from slot 2, the slot after self, as a Boolean.
			SLua.LuaObject.checkType(l,2,out v);
			self.selectable=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_identifier(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.identifier);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_dataIndex(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.dataIndex);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_sizeMode(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			// The enum goes to Lua as its integer value through pushEnum rather than as an object.
			SLua.LuaObject.pushEnum(l,(int)self.sizeMode);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_sizeMode(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			Spark.UITableViewCell.SizeMode v;
			// checkEnum reads slot 2 as Spark.UITableViewCell.SizeMode, the counterpart of the
			// integer form get_sizeMode pushes.
			SLua.LuaObject.checkEnum<Spark.UITableViewCell.SizeMode>(l,2,out v);
			self.sizeMode=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_bounds(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.bounds);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_size(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.size);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_size(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			UnityEngine.Vector2 v;
			// size is read as a UnityEngine.Vector2 from slot 2; width and height have their own
			// single-float setters below.
			SLua.LuaObject.checkType(l,2,out v);
			self.size=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_width(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.width);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_width(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			System.Single v;
			SLua.LuaObject.checkType(l,2,out v);
			self.width=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_height(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.height);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_height(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCell self=(Spark.UITableViewCell)SLua.LuaObject.checkSelf(l);
			System.Single v;
			SLua.LuaObject.checkType(l,2,out v);
			self.height=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	static public void reg(System.IntPtr l)
	{
		// Members are added after getTypeTable opens the type's table and before
		// createTypeMetatable, so this order has to be kept.
		SLua.LuaObject.getTypeTable(l,"Spark.UITableViewCell");
		// SetSize is registered by delegate alone, unlike the properties below, which pair a name
		// with a getter and a setter.
		SLua.LuaObject.addMember(l,SetSize);
		SLua.LuaObject.addMember(l,"selectable",get_selectable,set_selectable,true);
		// Passing null for the setter leaves identifier, dataIndex and bounds with no setter, so
		// Lua can read them but not assign them.
		SLua.LuaObject.addMember(l,"identifier",get_identifier,null,true);
		SLua.LuaObject.addMember(l,"dataIndex",get_dataIndex,null,true);
		SLua.LuaObject.addMember(l,"sizeMode",get_sizeMode,set_sizeMode,true);
		SLua.LuaObject.addMember(l,"bounds",get_bounds,null,true);
		SLua.LuaObject.addMember(l,"size",get_size,set_size,true);
		SLua.LuaObject.addMember(l,"width",get_width,set_width,true);
		SLua.LuaObject.addMember(l,"height",get_height,set_height,true);
		// Links constructor as the Lua constructor and passes Spark.UITableViewCellTrigger as the
		// parent type, tying this Lua type to the trigger binding's members.
		SLua.LuaObject.createTypeMetatable(l,constructor, typeof(Spark.UITableViewCell),typeof(Spark.UITableViewCellTrigger));
	}
}
