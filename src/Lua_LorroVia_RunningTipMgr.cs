/*
 * Exposes LorroVia.RunningTipMgr to Lua with three instance methods, each taking the manager from
 * slot 1, converting the remaining slots and pushing only the true flag.
 */
using System;
using LuaInterface;
using SLua;
/// <summary>
/// Lua binding for LorroVia.RunningTipMgr. Slot 1 is always the manager itself.
/// </summary>
public class Lua_LorroVia_RunningTipMgr : LuaObject {
	static public void reg(IntPtr l) {
		getTypeTable(l,"LorroVia.RunningTipMgr");
		addMember(l,clearAll);
		addMember(l,AddElems);
		addMember(l,AddElem);
		createTypeMetatable(l,null, typeof(LorroVia.RunningTipMgr),typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int clearAll(IntPtr l) {
		try {
			LorroVia.RunningTipMgr self=(LorroVia.RunningTipMgr)checkSelf(l);
			self.clearAll();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int AddElems(IntPtr l) {
		try {
			LorroVia.RunningTipMgr self=(LorroVia.RunningTipMgr)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			UnityEngine.GameObject a2;
			// The generic checkType converts slot 3 to a UnityEngine.GameObject, after the string
			// in slot 2.
			checkType<UnityEngine.GameObject>(l,3,out a2);
			self.AddElems(a1,a2);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int AddElem(IntPtr l) {
		try {
			LorroVia.RunningTipMgr self=(LorroVia.RunningTipMgr)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			System.Single a2;
			checkType(l,3,out a2);
			UnityEngine.GameObject a3;
			// Arguments arrive in slot order: an int in slot 2, a float in slot 3, a GameObject in
			// slot 4, as in mgr:AddElem(2, 1.5, go).
			checkType<UnityEngine.GameObject>(l,4,out a3);
			self.AddElem(a1,a2,a3);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
}
