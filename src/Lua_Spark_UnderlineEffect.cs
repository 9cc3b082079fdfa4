/// <summary>
/// Binds Spark.UnderlineEffect for Lua with a one-argument constructor and a read-write color
/// property, each wrapper pushing true before any result and routing exceptions to
/// SLua.LuaObject.error.
/// </summary>
public class Lua_Spark_UnderlineEffect : SLua.LuaObject
{
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l)
	{
		try
		{
			UnityEngine.Color a1;
			// The constructor's Color is read from slot 2; slot 1 is not read here.
			SLua.LuaObject.checkType(l,2,out a1);
			Spark.UnderlineEffect o=new Spark.UnderlineEffect(a1);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,o);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_color(System.IntPtr l)
	{
		try
		{
			Spark.UnderlineEffect self=(Spark.UnderlineEffect)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.color);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_color(System.IntPtr l)
	{
		try
		{
			Spark.UnderlineEffect self=(Spark.UnderlineEffect)SLua.LuaObject.checkSelf(l);
			UnityEngine.Color v;
			SLua.LuaObject.checkType(l,2,out v);
			// color is replaced as a whole UnityEngine.Color value read from slot 2.
			self.color=v;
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
		SLua.LuaObject.getTypeTable(l,"Spark.UnderlineEffect");
		SLua.LuaObject.addMember(l,"color",get_color,set_color,true);
		// No parent type is passed, unlike the table-cell bindings, so only color and the
		// constructor are defined for this type.
		SLua.LuaObject.createTypeMetatable(l,constructor, typeof(Spark.UnderlineEffect));
	}
}
