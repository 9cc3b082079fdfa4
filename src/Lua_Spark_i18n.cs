/// <summary>
/// Exposes the static Spark.i18n.@_ call to Lua, passing a string and any extra arguments and
/// returning its result.
/// </summary>
public class Lua_Spark_i18n : SLua.LuaObject
{
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int __s(System.IntPtr l)
	{
		try
		{
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.Object[] a2;
			// With no self, the string sits in slot 1, and checkParams gathers every argument from
			// slot 2 onward into the array.
			SLua.LuaObject.checkParams(l,2,out a2);
			var ret=Spark.i18n.@_(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,ret);
			return 2;
		}
		catch(System.Exception e)
		{
			return SLua.LuaObject.error(l,e);
		}
	}

	static public void reg(System.IntPtr l)
	{
		SLua.LuaObject.getTypeTable(l,"Spark.i18n");
		SLua.LuaObject.addMember(l,__s);
		SLua.LuaObject.createTypeMetatable(l,null, typeof(Spark.i18n));
	}
}
