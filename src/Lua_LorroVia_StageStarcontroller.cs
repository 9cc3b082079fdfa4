/*
 * Exposes LorroVia.StageStarcontroller's SetStar to Lua, registering it as the only member of a
 * type whose metatable parent is MonoBehaviour.
 */
using System;
using LuaInterface;
using SLua;
/// <summary>
/// Lua binding for LorroVia.StageStarcontroller.
/// </summary>
public class Lua_LorroVia_StageStarcontroller : LuaObject {
	static public void reg(IntPtr l) {
		getTypeTable(l,"LorroVia.StageStarcontroller");
		addMember(l,SetStar);
		createTypeMetatable(l,null, typeof(LorroVia.StageStarcontroller),typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetStar(IntPtr l) {
		try {
			LorroVia.StageStarcontroller self=(LorroVia.StageStarcontroller)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			UnityEngine.Vector3 a2;
			checkType(l,3,out a2);
			UnityEngine.Vector3 a3;
			checkType(l,4,out a3);
			UnityEngine.Vector3 a4;
			checkType(l,5,out a4);
			// An int comes from slot 2 and three Vector3 values from slots 3 to 5, so a Lua call
			// passes the object plus four arguments.
			self.SetStar(a1,a2,a3,a4);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
}
