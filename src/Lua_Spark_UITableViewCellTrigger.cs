/// <summary>
/// Lets Lua scripts call the pointer and drag handlers of a Spark.UITableViewCellTrigger directly.
/// Seven wrappers share one shape: checkSelf pulls the component from slot 1, checkType reads a
/// UnityEngine.EventSystems.PointerEventData from slot 2, the matching handler runs, and only the
/// true flag is pushed, giving a count of 1. Exceptions from the handler or the argument reads go
/// to SLua.LuaObject.error. reg adds the seven handlers under the type name and builds the
/// metatable with no constructor and UnityEngine.MonoBehaviour as the parent type.
/// </summary>
public class Lua_Spark_UITableViewCellTrigger : SLua.LuaObject
{
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnInitializePotentialDrag(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCellTrigger self=(Spark.UITableViewCellTrigger)SLua.LuaObject.checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			// The event data must arrive from Lua already as a PointerEventData object; the
			// wrapper does not build one.
			SLua.LuaObject.checkType(l,2,out a1);
			self.OnInitializePotentialDrag(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnBeginDrag(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCellTrigger self=(Spark.UITableViewCellTrigger)SLua.LuaObject.checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			SLua.LuaObject.checkType(l,2,out a1);
			// Each drag stage is its own wrapper, so a Lua caller runs begin, drag and end as
			// separate calls.
			self.OnBeginDrag(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnDrag(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCellTrigger self=(Spark.UITableViewCellTrigger)SLua.LuaObject.checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			SLua.LuaObject.checkType(l,2,out a1);
			self.OnDrag(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnEndDrag(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCellTrigger self=(Spark.UITableViewCellTrigger)SLua.LuaObject.checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			SLua.LuaObject.checkType(l,2,out a1);
			self.OnEndDrag(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnPointerClick(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCellTrigger self=(Spark.UITableViewCellTrigger)SLua.LuaObject.checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			SLua.LuaObject.checkType(l,2,out a1);
			// Same shape as the drag wrappers: the click data from slot 2 goes straight to
			// OnPointerClick and only the flag is returned.
			self.OnPointerClick(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnPointerDown(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCellTrigger self=(Spark.UITableViewCellTrigger)SLua.LuaObject.checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			SLua.LuaObject.checkType(l,2,out a1);
			self.OnPointerDown(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnPointerUp(System.IntPtr l)
	{
		try
		{
			Spark.UITableViewCellTrigger self=(Spark.UITableViewCellTrigger)SLua.LuaObject.checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			SLua.LuaObject.checkType(l,2,out a1);
			self.OnPointerUp(a1);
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
		SLua.LuaObject.getTypeTable(l,"Spark.UITableViewCellTrigger");
		// Methods are added by delegate alone; no property accessors are registered for this type.
		SLua.LuaObject.addMember(l,OnInitializePotentialDrag);
		SLua.LuaObject.addMember(l,OnBeginDrag);
		SLua.LuaObject.addMember(l,OnDrag);
		SLua.LuaObject.addMember(l,OnEndDrag);
		SLua.LuaObject.addMember(l,OnPointerClick);
		SLua.LuaObject.addMember(l,OnPointerDown);
		SLua.LuaObject.addMember(l,OnPointerUp);
		// Passing null for the constructor gives Lua no constructor for this component, and
		// UnityEngine.MonoBehaviour is named as its parent type.
		SLua.LuaObject.createTypeMetatable(l,null, typeof(Spark.UITableViewCellTrigger),typeof(UnityEngine.MonoBehaviour));
	}
}
