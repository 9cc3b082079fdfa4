/*
 * Exposes a networking MonoBehaviour, LorroVia.NetWorkRender, to Lua through SLua. reg builds a
 * type table holding eleven method wrappers and five instance properties, then attaches it to a
 * metatable whose parent is MonoBehaviour. Every wrapper takes its target from slot 1 via
 * checkSelf, converts any further slots to C# types, calls the matching member, and pushes true
 * before any result. Void calls return a count of 1, while value-returning calls and getters
 * return 2, so the flag always comes first. Any exception thrown while converting or calling is
 * caught, and error's result becomes the return count.
 */
using System;
using LuaInterface;
using SLua;
/// <summary>
/// Lua binding for LorroVia.NetWorkRender. Every wrapper reads the target object from stack slot 1,
/// so Lua calls must use colon syntax.
/// </summary>
public class Lua_LorroVia_NetWorkRender : LuaObject {
	/// <summary>
	/// getTypeTable opens the table named LorroVia.NetWorkRender, the addMember calls fill it, and
	/// createTypeMetatable finishes it, so new members belong between those calls.
	/// </summary>
	static public void reg(IntPtr l) {
		getTypeTable(l,"LorroVia.NetWorkRender");
		addMember(l,OnDestroy);
		addMember(l,SendToOther);
		addMember(l,SendDoubleMsg);
		addMember(l,ProcessDoubleMsgs);
		addMember(l,IsDisconnecting);
		addMember(l,ClientReconnect);
		addMember(l,ClientReconnectJoinRoom);
		addMember(l,JoinRoomSucess);
		addMember(l,JoinServer);
		addMember(l,StartServer);
		addMember(l,Disconnect);
		// Each property entry pairs a getter and setter under the given Lua name; the trailing
		// true registers them as instance members read from an object rather than the type.
		addMember(l,"isClient",get_isClient,set_isClient,true);
		addMember(l,"isStart",get_isStart,set_isStart,true);
		addMember(l,"relayTime",get_relayTime,set_relayTime,true);
		addMember(l,"bDisconnect",get_bDisconnect,set_bDisconnect,true);
		addMember(l,"isPartnerDisconnect",get_isPartnerDisconnect,set_isPartnerDisconnect,true);
		// null is passed where a constructor function would go, so Lua gets no constructor for
		// this type.
		createTypeMetatable(l,null, typeof(LorroVia.NetWorkRender),typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int OnDestroy(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.OnDestroy();
			// Only the success flag is pushed, and the count of 1 says one value was left on the
			// stack.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SendToOther(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			LorroVia.NetWorkRender.Command a1;
			// Slot 2 must convert to the Command enum and slot 3 to a boolean.
			checkEnum(l,2,out a1);
			System.Boolean a2;
			checkType(l,3,out a2);
			System.Object[] a3;
			// checkParams gathers slot 4 and every later argument into one object array, so
			// obj:SendToOther(cmd, true, 5, 7) yields a3 holding 5 and 7.
			checkParams(l,4,out a3);
			self.SendToOther(a1,a2,a3);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// All three conversions run before the call, so a bad value in any slot throws here
			// before SendToOther is reached.
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SendDoubleMsg(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.SendDoubleMsg();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ProcessDoubleMsgs(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.ProcessDoubleMsgs();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int IsDisconnecting(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			// The boolean result is pushed after the flag, hence a count of 2.
			System.Boolean v=self.IsDisconnecting();
			pushValue(l,true);
			pushValue(l,v);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ClientReconnect(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.ClientReconnect();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ClientReconnectJoinRoom(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.ClientReconnectJoinRoom();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int JoinRoomSucess(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.JoinRoomSucess();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int JoinServer(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.JoinServer();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int StartServer(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			// The wrapper reads nothing past slot 1, so extra Lua arguments are ignored.
			self.StartServer();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Disconnect(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			self.Disconnect();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isClient(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			pushValue(l,true);
			// Getters use the same flag-then-value layout and return 2.
			pushValue(l,self.isClient);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isClient(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			System.Boolean v;
			// Setters read the new value from slot 2, since slot 1 holds the object.
			checkType(l,2,out v);
			self.isClient=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isStart(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isStart);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isStart(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.isStart=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_relayTime(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.relayTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_relayTime(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			System.Single v;
			// relayTime is a Single, so the Lua number is narrowed to float precision; 0.1 is
			// stored as about 0.100000001.
			checkType(l,2,out v);
			self.relayTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_bDisconnect(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.bDisconnect);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_bDisconnect(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// The wrapper does no checking beyond converting slot 2 to a boolean before assigning
			// it.
			self.bDisconnect=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isPartnerDisconnect(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isPartnerDisconnect);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isPartnerDisconnect(IntPtr l) {
		try {
			LorroVia.NetWorkRender self=(LorroVia.NetWorkRender)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.isPartnerDisconnect=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
}
