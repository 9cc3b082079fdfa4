/*
 * Binds a chest-swapping UI component to Lua. The bindings cover seven methods and twelve
 * read-write fields: the element transforms, total, exchange, base exchange and interval times, a
 * fast-move flag with its start time and duration, an integer phase, and two phase times. reg must
 * run once on a Lua state and builds the type table before scripts use it. Every binding takes the
 * component from stack slot 1 and its arguments from slot 2 upward. Each pushes true first and
 * then any return value. Exceptions become Lua error results instead of escaping into the native
 * call.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine;
/// <summary>
/// Exposes LorroVia.UIChestExChangeController to Lua: seven methods for moving, swapping and
/// reading chest order, plus twelve read-write fields.
/// </summary>
public class Lua_LorroVia_UIChestExChangeController : LuaObject {
	/// <summary>
	/// All addMember calls must sit between getTypeTable and createTypeMetatable, which open and
	/// finalise the same type table.
	/// </summary>
	static public void reg(IntPtr l) {
		getTypeTable(l,"LorroVia.UIChestExChangeController");
		// These seven methods are exposed under their C# names. The four that return values
		// (MoveTogether, MoveBack, GetTarget) push one result after the flag; the rest push only
		// the flag.
		addMember(l,StartMove);
		addMember(l,SetElement);
		addMember(l,ExChange);
		addMember(l,MoveTogether);
		addMember(l,MoveBack);
		addMember(l,GetTarget);
		addMember(l,SetFastMove);
		// Each named entry below wires a getter/setter pair onto instances; a name missing here
		// stays unreachable from Lua even though a binding method for it exists in this class.
		addMember(l,"elements",get_elements,set_elements,true);
		addMember(l,"totalTime",get_totalTime,set_totalTime,true);
		addMember(l,"exchangeTime",get_exchangeTime,set_exchangeTime,true);
		addMember(l,"baseExchangeTime",get_baseExchangeTime,set_baseExchangeTime,true);
		addMember(l,"intervalTime",get_intervalTime,set_intervalTime,true);
		addMember(l,"fastMove",get_fastMove,set_fastMove,true);
		addMember(l,"fastStartTime",get_fastStartTime,set_fastStartTime,true);
		addMember(l,"fastDuration",get_fastDuration,set_fastDuration,true);
		addMember(l,"phase",get_phase,set_phase,true);
		addMember(l,"phase1Time",get_phase1Time,set_phase1Time,true);
		addMember(l,"phase2Time",get_phase2Time,set_phase2Time,true);
		// With MonoBehaviour as parent, members not found in this table are looked up in the base
		// type's binding.
		createTypeMetatable(l,null, typeof(LorroVia.UIChestExChangeController),typeof(UnityEngine.MonoBehaviour));
	}

	/// <summary>
	/// Forwards to the component with no arguments and returns only the success flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int StartMove(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			self.StartMove();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetElement(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			SLua.LuaTable elements;
			checkType(l,2,out elements);
			self.SetElement(elements);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Expects three arguments after the receiver: obj:ExChange(1, 3, 0.4) places 1 in slot 2, 3 in
	/// slot 3 and 0.4 in slot 4. A missing or non-numeric argument throws in checkType before the
	/// component is called.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ExChange(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			int index1;
			checkType(l,2,out index1);
			int index2;
			checkType(l,3,out index2);
			float t;
			checkType(l,4,out t);
			// The component runs only after all three arguments have been read, so a bad third
			// argument leaves it untouched.
			self.ExChange(index1,index2,t);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Takes one float from slot 2 and returns two values, the flag and whatever MoveTogether
	/// produced, which pushValue converts to its Lua form.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int MoveTogether(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float spaceTime;
			checkType(l,2,out spaceTime);
			var ret=self.MoveTogether(spaceTime);
			pushValue(l,true);
			// The result follows the flag, so from Lua it is the second value of the raw return.
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Same two-value pattern as MoveTogether, with the single float read from slot 2.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int MoveBack(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float time;
			checkType(l,2,out time);
			var ret=self.MoveBack(time);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Needs no arguments. The flag is pushed only after GetTarget returns, so a throwing call
	/// yields an error result rather than a partial one.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetTarget(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			var ret=self.GetTarget();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Reads one float from slot 2 and hands it to the component, returning only the flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetFastMove(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float beginDuration;
			checkType(l,2,out beginDuration);
			self.SetFastMove(beginDuration);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_elements(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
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
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			UnityEngine.Transform[] v;
			// The Lua array in slot 2 becomes a new Transform array that replaces the field
			// outright.
			checkArray(l,2,out v);
			self.elements=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Float getters push the flag and then the value, which arrives in Lua as a number.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_totalTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.totalTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Float setters read the new value from slot 2 and return only the flag; a value that is not a
	/// number makes checkType throw and the field keeps its old value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_totalTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.totalTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_exchangeTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.exchangeTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_exchangeTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.exchangeTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_baseExchangeTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.baseExchangeTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_baseExchangeTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.baseExchangeTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_intervalTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.intervalTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_intervalTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.intervalTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_fastMove(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fastMove);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// The field is a bool, so slot 2 must hold a Lua boolean for checkType to succeed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_fastMove(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.fastMove=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_fastStartTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fastStartTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_fastStartTime(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.fastStartTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_fastDuration(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fastDuration);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_fastDuration(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.fastDuration=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_phase(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.phase);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// phase is an int, so checkType reads slot 2 as an integer before assignment.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_phase(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			int v;
			checkType(l,2,out v);
			self.phase=v;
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
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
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
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.phase1Time=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// Read by the same two-value getter pattern as the other floats.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_phase2Time(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.phase2Time);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	/// <summary>
	/// The final setter, like the others, assigns only after a successful read of slot 2.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_phase2Time(IntPtr l) {
		try {
			LorroVia.UIChestExChangeController self=(LorroVia.UIChestExChangeController)checkSelf(l);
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
}
