/*
 * Lets Lua scripts drive a chest UI component: one method call that starts its movement, and
 * get/set access to the transforms it moves, a center point and the per-phase times and speeds.
 * The reg method must run once against a Lua state before any of this is visible to Lua. After
 * that, each binding follows the same protocol. It takes the component from stack slot 1 and reads
 * arguments from slot 2 onward. It pushes true as a success flag before any result, and turns any
 * thrown exception into a Lua error result.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine;
/// <summary>
/// Exposes LorroVia.UIChestController to Lua, registering one method and seven read-write fields
/// under that full type name.
/// </summary>
public class Lua_LorroVia_UIChestController : LuaObject {
	/// <summary>
	/// Order matters here. getTypeTable opens the type table that each addMember call fills, and
	/// createTypeMetatable closes it, so any member added after the last call would not be
	/// registered.
	/// </summary>
	static public void reg(IntPtr l) {
		getTypeTable(l,"LorroVia.UIChestController");
		// A method registered without an explicit name is exposed under its C# method name, so Lua
		// calls it as StartMove.
		addMember(l,StartMove);
		// Each property pairs a getter and a setter bound to the same field; the trailing true
		// registers it as an instance member, read and written through a component object rather
		// than the type table.
		addMember(l,"elements",get_elements,set_elements,true);
		addMember(l,"center",get_center,set_center,true);
		addMember(l,"phase1Time",get_phase1Time,set_phase1Time,true);
		addMember(l,"phase1Speed",get_phase1Speed,set_phase1Speed,true);
		addMember(l,"phase2Time",get_phase2Time,set_phase2Time,true);
		addMember(l,"phase2Speed",get_phase2Speed,set_phase2Speed,true);
		addMember(l,"phase3Time",get_phase3Time,set_phase3Time,true);
		// Naming MonoBehaviour as the parent lets lookups that miss these members fall through to
		// the base type's binding, so Lua still reaches inherited members.
		createTypeMetatable(l,null, typeof(LorroVia.UIChestController),typeof(UnityEngine.MonoBehaviour));
	}

	/// <summary>
	/// Takes no arguments beyond the receiver, forwards to the component and returns one value,
	/// true, so a Lua caller sees success rather than a result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int StartMove(IntPtr l) {
		try {
			// checkSelf reads the receiver at stack slot 1; a wrong or missing receiver throws
			// here and lands in the catch below.
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			self.StartMove();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// The exception is not rethrown. error converts it into the Lua-side failure result
			// and returns the count of values it pushed.
			return error(l,e);
		}
	}

	/// <summary>
	/// Getters return 2: the success flag first, then the field value, so Lua code reading the
	/// property gets the value in second position of the raw result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_elements(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.elements);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_elements(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			UnityEngine.Transform[] v;
			// checkArray builds a Transform array from the Lua value in slot 2, and the whole
			// field is replaced by that array rather than merged element by element.
			checkArray(l,2,out v);
			self.elements=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_center(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.center);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_center(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			UnityEngine.Vector3 v;
			// The Vector3 is a struct, so the component receives its own copy and later changes on
			// the Lua side do not reach it.
			checkType(l,2,out v);
			self.center=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_phase1Time(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.phase1Time);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_phase1Time(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			float v;
			// Slot 2 holds the assigned value because slot 1 is the receiver; with obj.phase1Time
			// = 0.5 the setter reads 0.5 from slot 2.
			checkType(l,2,out v);
			self.phase1Time=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_phase1Speed(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.phase1Speed);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_phase1Speed(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.phase1Speed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_phase2Time(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.phase2Time);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_phase2Time(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.phase2Time=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_phase2Speed(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.phase2Speed);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_phase2Speed(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.phase2Speed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_phase3Time(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.phase3Time);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// The last setter follows the same one-value protocol as the others, returning only the
	/// success flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_phase3Time(IntPtr l) {
		try {
			LorroVia.UIChestController self=(LorroVia.UIChestController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.phase3Time=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
}
