/// <summary>
/// Exposes several Spark SDK, file, gradient and HTTP-loader types to Lua through SLua, with one
/// wrapper class per C# type. Each wrapper has static callbacks that read arguments from the Lua
/// stack `l`, call the matching C# member and push the results. On success every callback first
/// pushes `true`, then any return value, and returns how many values it pushed; any exception goes
/// to `LuaObject.error`, whose result is returned instead. Each `reg` opens the type table named
/// after the C# type, adds the callbacks, and finishes with `createTypeMetatable`. Callbacks that
/// choose between overloads test the argument count or type, and when nothing matches they push
/// `false` and a message rather than raising an error.
/// </summary>
public class Lua_Spark_External_SparkSDK_Android : SLua.LuaObject {
	public Lua_Spark_External_SparkSDK_Android() {}
	/// <summary>
	/// The `MonoPInvokeCallback` attribute with the `LuaCSFunction` delegate type marks the static
	/// method as a callback native Lua code can invoke directly, which every wrapper below relies
	/// on.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int HasSimCard_s(System.IntPtr l) {
		try {
			bool o = Spark.External.SparkSDK.Android.HasSimCard();
			// The success flag is pushed before the result, so Lua receives two values, `true` and
			// the SIM presence bool; the `return 2` must match the number of pushes.
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,o);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetSimCardType_s(System.IntPtr l) {
		try {
			Spark.External.SparkSDK.SimCardType o = Spark.External.SparkSDK.Android.GetSimCardType();
			SLua.LuaObject.pushValue(l,true);
			// The enum is pushed as its integer value through `pushEnum`, so Lua scripts compare
			// against the numeric `SimCardType` value, not a name.
			SLua.LuaObject.pushEnum(l,(int)o);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Purchase_s(System.IntPtr l) {
		try {
			System.String a1;
			// Arguments are read by fixed stack position 1 to 7 in the order `Purchase` declares
			// them; an exception thrown by any of these reads skips the SDK call and is reported
			// through the catch.
			SLua.LuaObject.checkType(l,1,out a1);
			System.String a2;
			SLua.LuaObject.checkType(l,2,out a2);
			System.Int32 a3;
			SLua.LuaObject.checkType(l,3,out a3);
			System.Int32 a4;
			SLua.LuaObject.checkType(l,4,out a4);
			System.String a5;
			SLua.LuaObject.checkType(l,5,out a5);
			Spark.External.SparkSDK.PurchaseCompleteDelegate a6;
			// The Lua values at positions 6 and 7 are turned into C# delegates by `checkDelegate`,
			// which lets the SDK call back into Lua on completion or error.
			SLua.LuaDelegation.checkDelegate(l,6,out a6);
			Spark.External.SparkSDK.PurchaseErrorDelegate a7;
			SLua.LuaDelegation.checkDelegate(l,7,out a7);
			Spark.External.SparkSDK.Android.Purchase(a1,a2,a3,a4,a5,a6,a7);
			SLua.LuaObject.pushValue(l,true);
			// `Purchase` returns nothing, so only the success flag is pushed and counted.
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SMSPay_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.String a2;
			SLua.LuaObject.checkType(l,2,out a2);
			System.Int32 a3;
			SLua.LuaObject.checkType(l,3,out a3);
			Spark.External.SparkSDK.SMSPaySuccessDelegate a4;
			// `SMSPay` takes three callbacks at positions 4, 5 and 6: a success delegate, an error
			// delegate and a parameterless `VoidDelegate`, after two strings and an int.
			SLua.LuaDelegation.checkDelegate(l,4,out a4);
			Spark.External.SparkSDK.ErrorDelegate a5;
			SLua.LuaDelegation.checkDelegate(l,5,out a5);
			Spark.External.SparkSDK.VoidDelegate a6;
			SLua.LuaDelegation.checkDelegate(l,6,out a6);
			Spark.External.SparkSDK.Android.SMSPay(a1,a2,a3,a4,a5,a6);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Exit_s(System.IntPtr l) {
		try{
			// The overload is chosen only by argument count, not by type: 2 picks the two-string
			// `Exit`, 4 picks the four-string one. For example, a call with 3 arguments matches
			// neither branch and gets the no-match result.
			int argc = LuaInterface.LuaDLL.lua_gettop(l);
			if(argc==2){
				                        System.String a1;
				SLua.LuaObject.checkType(l,1,out a1);
				System.String a2;
				SLua.LuaObject.checkType(l,2,out a2);
				Spark.External.SparkSDK.Android.Exit(a1,a2);
				SLua.LuaObject.pushValue(l,true);
				return 1;
			}
			else if(argc==4){
				                        System.String a1;
				SLua.LuaObject.checkType(l,1,out a1);
				System.String a2;
				SLua.LuaObject.checkType(l,2,out a2);
				System.String a3;
				SLua.LuaObject.checkType(l,3,out a3);
				System.String a4;
				SLua.LuaObject.checkType(l,4,out a4);
				Spark.External.SparkSDK.Android.Exit(a1,a2,a3,a4);
				SLua.LuaObject.pushValue(l,true);
				return 1;
			}
			// For an unmatched count, two values are returned, `false` and a message, instead of
			// raising a Lua error, so callers must check the first result to detect the failure.
			SLua.LuaObject.pushValue(l,false);
			LuaInterface.LuaDLL.lua_pushstring(l,"No matched override function to call");
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ShowAchievements_s(System.IntPtr l) {
		try {
			Spark.External.SparkSDK.Android.ShowAchievements();
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UnlockAchievements_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			// The single argument is a string achievement id, passed straight through.
			Spark.External.SparkSDK.Android.UnlockAchievements(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IncrementAchievements_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.Int32 a2;
			SLua.LuaObject.checkType(l,2,out a2);
			// The id is read at position 1 and an integer amount at position 2; both go to the SDK
			// unchanged.
			Spark.External.SparkSDK.Android.IncrementAchievements(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	/// <summary>
	/// `getTypeTable` must run first because it opens the table the following `addMember` calls
	/// fill, and `createTypeMetatable` must run last. Here it gets `null` where `GradientEffect`
	/// and `HTTPLoader` pass a constructor.
	/// </summary>
	static public void reg(System.IntPtr l) {
		SLua.LuaObject.getTypeTable(l,"Spark.External.SparkSDK.Android");
		SLua.LuaObject.addMember(l, HasSimCard_s);
		SLua.LuaObject.addMember(l, GetSimCardType_s);
		SLua.LuaObject.addMember(l, Purchase_s);
		SLua.LuaObject.addMember(l, SMSPay_s);
		SLua.LuaObject.addMember(l, Exit_s);
		SLua.LuaObject.addMember(l, ShowAchievements_s);
		SLua.LuaObject.addMember(l, UnlockAchievements_s);
		SLua.LuaObject.addMember(l, IncrementAchievements_s);
		SLua.LuaObject.createTypeMetatable(l,null, typeof(Spark.External.SparkSDK.Android));
	}
}
/// <summary>
/// Wraps the nested `Android.MZW` type; its table name uses the full dotted nesting path.
/// </summary>
public class Lua_Spark_External_SparkSDK_Android_MZW : SLua.LuaObject {
	public Lua_Spark_External_SparkSDK_Android_MZW() {}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UseGiftCode_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			// The gift code string from position 1 is forwarded as is; only the success flag is
			// returned.
			Spark.External.SparkSDK.Android.MZW.UseGiftCode(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	static public void reg(System.IntPtr l) {
		SLua.LuaObject.getTypeTable(l,"Spark.External.SparkSDK.Android.MZW");
		SLua.LuaObject.addMember(l, UseGiftCode_s);
		SLua.LuaObject.createTypeMetatable(l,null, typeof(Spark.External.SparkSDK.Android.MZW));
	}
}
/// <summary>
/// Wraps the nested `Android.QQ` type, exposing one static setter that takes an integer login type.
/// </summary>
public class Lua_Spark_External_SparkSDK_Android_QQ : SLua.LuaObject {
	public Lua_Spark_External_SparkSDK_Android_QQ() {}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetLoginType_s(System.IntPtr l) {
		try {
			System.Int32 a1;
			SLua.LuaObject.checkType(l,1,out a1);
			// The integer is passed through unchecked, so any range rule belongs to `SetLoginType`
			// itself.
			Spark.External.SparkSDK.Android.QQ.SetLoginType(a1);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	static public void reg(System.IntPtr l) {
		SLua.LuaObject.getTypeTable(l,"Spark.External.SparkSDK.Android.QQ");
		SLua.LuaObject.addMember(l, SetLoginType_s);
		SLua.LuaObject.createTypeMetatable(l,null, typeof(Spark.External.SparkSDK.Android.QQ));
	}
}
/// <summary>
/// Wraps the iOS side, exposing only `Purchase`, a separate callback registered in its own
/// `Spark.External.SparkSDK.IOS` table.
/// </summary>
public class Lua_Spark_External_SparkSDK_IOS : SLua.LuaObject {
	public Lua_Spark_External_SparkSDK_IOS() {}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Purchase_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.String a2;
			SLua.LuaObject.checkType(l,2,out a2);
			System.Int32 a3;
			SLua.LuaObject.checkType(l,3,out a3);
			Spark.External.SparkSDK.PurchaseCompleteDelegate a4;
			SLua.LuaDelegation.checkDelegate(l,4,out a4);
			Spark.External.SparkSDK.PurchaseErrorDelegate a5;
			SLua.LuaDelegation.checkDelegate(l,5,out a5);
			// Compared with the Android `Purchase`, the fourth int and fifth string are absent, so
			// the two callbacks move to positions 4 and 5.
			Spark.External.SparkSDK.IOS.Purchase(a1,a2,a3,a4,a5);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	static public void reg(System.IntPtr l) {
		SLua.LuaObject.getTypeTable(l,"Spark.External.SparkSDK.IOS");
		SLua.LuaObject.addMember(l, Purchase_s);
		SLua.LuaObject.createTypeMetatable(l,null, typeof(Spark.External.SparkSDK.IOS));
	}
}
/// <summary>
/// Wraps static file helpers: MD5 hashing, directory creation and reading or writing bytes and
/// strings.
/// </summary>
public class Lua_Spark_FileUtil : SLua.LuaObject {
	public Lua_Spark_FileUtil() {}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetMD5Hash_s(System.IntPtr l) {
		try{
			int argc = LuaInterface.LuaDLL.lua_gettop(l);
			// `matchType` tests argument 1 against `byte[]` before `string`, so a value accepted
			// by both tests goes to the byte-array `GetMD5Hash` overload.
			if(SLua.LuaObject.matchType(l,argc,1,typeof(System.Byte[]))){
				System.Byte[] a1;
				SLua.LuaObject.checkType(l,1,out a1);
				System.String o = Spark.FileUtil.GetMD5Hash(a1);
				SLua.LuaObject.pushValue(l,true);
				SLua.LuaObject.pushValue(l,o);
				return 2;
			}
			else if(SLua.LuaObject.matchType(l,argc,1,typeof(string))){
				System.String a1;
				SLua.LuaObject.checkType(l,1,out a1);
				System.String o = Spark.FileUtil.GetMD5Hash(a1);
				SLua.LuaObject.pushValue(l,true);
				SLua.LuaObject.pushValue(l,o);
				return 2;
			}
			// Any other argument type reaches this point and returns `false` plus a message as two
			// values.
			SLua.LuaObject.pushValue(l,false);
			LuaInterface.LuaDLL.lua_pushstring(l,"No matched override function to call");
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int MakeDirs_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.Boolean a2;
			// The second argument is a bool that `MakeDirs` receives after the path; no result is
			// pushed.
			SLua.LuaObject.checkType(l,2,out a2);
			Spark.FileUtil.MakeDirs(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ReadBytes_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.Byte[] o = Spark.FileUtil.ReadBytes(a1);
			SLua.LuaObject.pushValue(l,true);
			// The byte array is pushed as returned; how Lua sees it depends on SLua's `pushValue`
			// for `byte[]`.
			SLua.LuaObject.pushValue(l,o);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ReadString_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			// Reads a file's text by path; the string result follows the success flag.
			System.String o = Spark.FileUtil.ReadString(a1);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,o);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int WriteBytes_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.Byte[] a2;
			SLua.LuaObject.checkType(l,2,out a2);
			// The path is read at position 1 and the data at 2; an exception thrown by the write
			// reaches the catch and becomes a Lua error.
			Spark.FileUtil.WriteBytes(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int WriteString_s(System.IntPtr l) {
		try {
			System.String a1;
			SLua.LuaObject.checkType(l,1,out a1);
			System.String a2;
			SLua.LuaObject.checkType(l,2,out a2);
			// Same shape as `WriteBytes_s`, but with string content at position 2.
			Spark.FileUtil.WriteString(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}

	static public void reg(System.IntPtr l) {
		SLua.LuaObject.getTypeTable(l,"Spark.FileUtil");
		SLua.LuaObject.addMember(l, GetMD5Hash_s);
		SLua.LuaObject.addMember(l, MakeDirs_s);
		SLua.LuaObject.addMember(l, ReadBytes_s);
		SLua.LuaObject.addMember(l, ReadString_s);
		SLua.LuaObject.addMember(l, WriteBytes_s);
		SLua.LuaObject.addMember(l, WriteString_s);
		SLua.LuaObject.createTypeMetatable(l,null, typeof(Spark.FileUtil));
	}
}
/// <summary>
/// Wraps `GradientEffect`, exposing a two-colour constructor and read-write `top` and `Bottom`
/// colour properties.
/// </summary>
public class Lua_Spark_GradientEffect : SLua.LuaObject {
	public Lua_Spark_GradientEffect() {}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			Spark.GradientEffect o;
			UnityEngine.Color a1;
			// Constructor arguments start at position 2 and position 1 is left unread; the colours
			// go to `new GradientEffect` in stack order.
			SLua.LuaObject.checkType(l, 2, out a1);
			UnityEngine.Color a2;
			SLua.LuaObject.checkType(l, 3, out a2);
			
			o=new Spark.GradientEffect(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			// The new instance is pushed after the flag, so Lua receives `true` and the object.
			SLua.LuaObject.pushValue(l,o);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_top(System.IntPtr l) {
		try {
			// `checkSelf` fetches the C# object the Lua call was made on; the cast to
			// `GradientEffect` throws for another type, and the catch reports it.
			Spark.GradientEffect self=(Spark.GradientEffect)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.top);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_top(System.IntPtr l) {
		try {
			Spark.GradientEffect self=(Spark.GradientEffect)SLua.LuaObject.checkSelf(l);
			UnityEngine.Color v;
			// The new value is read at position 2 because position 1 holds the instance.
			SLua.LuaObject.checkType(l,2,out v);
			self.top=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Bottom(System.IntPtr l) {
		try {
			Spark.GradientEffect self=(Spark.GradientEffect)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.Bottom);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Bottom(System.IntPtr l) {
		try {
			Spark.GradientEffect self=(Spark.GradientEffect)SLua.LuaObject.checkSelf(l);
			UnityEngine.Color v;
			SLua.LuaObject.checkType(l,2,out v);
			self.Bottom=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	static public void reg(System.IntPtr l) {
		SLua.LuaObject.getTypeTable(l,"Spark.GradientEffect");
		// Both properties are registered with a getter and a setter, so Lua can read and assign
		// them; property names match the C# member names, including their differing
		// capitalization.
		SLua.LuaObject.addMember(l,"top",get_top,set_top,true);
		SLua.LuaObject.addMember(l,"Bottom",get_Bottom,set_Bottom,true);
		SLua.LuaObject.createTypeMetatable(l,constructor, typeof(Spark.GradientEffect));
	}
}
/// <summary>
/// Wraps `HTTPLoader`: an int-taking constructor, `Load`, `Start` and `Stop` methods, a writable
/// `threadCount` and read-only progress and state values.
/// </summary>
public class Lua_Spark_HTTPLoader : SLua.LuaObject {
	public Lua_Spark_HTTPLoader() {}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			Spark.HTTPLoader o;
			System.Int32 a1;
			// The single constructor argument is an int read at position 2, and position 1 is left
			// unread, as in the `GradientEffect` constructor.
			SLua.LuaObject.checkType(l, 2, out a1);
			
			o=new Spark.HTTPLoader(a1);
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,o);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Load(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			System.String a1;
			SLua.LuaObject.checkType(l,2,out a1);
			System.Int32 a2;
			SLua.LuaObject.checkType(l,3,out a2);
			// `Load` is called with a string at position 2 and an int at position 3, following the
			// instance at position 1.
			self.Load(a1,a2);
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Start(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			// `Start` and `Stop` take no arguments beyond the instance and push only the success
			// flag.
			self.Start();
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Stop(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			self.Stop();
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_threadCount(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.threadCount);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_threadCount(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			System.Int32 v;
			SLua.LuaObject.checkType(l,2,out v);
			// Assigns the loader's `threadCount` directly; any limit on the value is left to
			// `HTTPLoader`.
			self.threadCount=v;
			SLua.LuaObject.pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_errorCount(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			// `errorCount` and the counters below have getters only, matching the `null` setters
			// passed for them in `reg`.
			SLua.LuaObject.pushValue(l,self.errorCount);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_requestLoaded(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.requestLoaded);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_requestTotal(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.requestTotal);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_bytesLoaded(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.bytesLoaded);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_bytesTotal(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.bytesTotal);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_running(System.IntPtr l) {
		try {
			Spark.HTTPLoader self=(Spark.HTTPLoader)SLua.LuaObject.checkSelf(l);
			
			SLua.LuaObject.pushValue(l,true);
			SLua.LuaObject.pushValue(l,self.running);
			return 2;
		}
		catch(System.Exception e) {
			return SLua.LuaObject.error(l,e);
		}
	}
	static public void reg(System.IntPtr l) {
		SLua.LuaObject.getTypeTable(l,"Spark.HTTPLoader");
		SLua.LuaObject.addMember(l,Load);
		SLua.LuaObject.addMember(l,Start);
		SLua.LuaObject.addMember(l,Stop);
		// `threadCount` is the one `HTTPLoader` property registered with a setter; the six that
		// follow pass `null`, so Lua can read but not assign them.
		SLua.LuaObject.addMember(l,"threadCount",get_threadCount,set_threadCount,true);
		SLua.LuaObject.addMember(l,"errorCount",get_errorCount,null,true);
		SLua.LuaObject.addMember(l,"requestLoaded",get_requestLoaded,null,true);
		SLua.LuaObject.addMember(l,"requestTotal",get_requestTotal,null,true);
		SLua.LuaObject.addMember(l,"bytesLoaded",get_bytesLoaded,null,true);
		SLua.LuaObject.addMember(l,"bytesTotal",get_bytesTotal,null,true);
		SLua.LuaObject.addMember(l,"running",get_running,null,true);
		// `Spark.EventDispatcher` is passed as an extra type argument, the only `reg` in this
		// class set that passes one, together with the constructor callback.
		SLua.LuaObject.createTypeMetatable(l,constructor, typeof(Spark.HTTPLoader),typeof(Spark.EventDispatcher));
	}
}
