/// <summary>
/// Exposes Spark.UIScrollView to Lua scripts through SLua. Each static function here is a
/// LuaCSFunction that takes the view from stack index 1 and reads any further arguments from index
/// 2 onward. It then calls the matching member and pushes a success flag, followed by any result.
/// The int it returns is the number of values pushed, so a call with a result returns 2 and one
/// without returns 1. Methods with two C# overloads pick one by testing the type of the argument at
/// index 2 in a fixed order. Delegate fields get setters only, and reg must run against a Lua state
/// to build the type table before Lua code can reach any of these members.
/// </summary>
public class Lua_Spark_UIScrollView : SLua.LuaObject {
    /// <summary>
    /// Holds no state: every binding below is static and works only on the Lua stack it is handed.
    /// </summary>
    public Lua_Spark_UIScrollView() {
    }
    /// <summary>
    /// MonoPInvokeCallback marks the static method as a native callback of the LuaCSFunction
    /// delegate type, which ahead-of-time compiled platforms need before Lua can call into it;
    /// every binding in this class carries the same attribute for that reason.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int constructor(System.IntPtr l) {
        // Unlike the other functions, nothing is read from the stack here, so any arguments given
        // to the Lua constructor call are ignored.
        try {
            Spark.UIScrollView o;
            o=new Spark.UIScrollView();
            // The success flag is pushed before the new object, giving the two values counted by
            // the return.
            SLua.LuaObject.pushValue(l,true);
            SLua.LuaObject.pushValue(l,o);
            return 2;
        }
        catch(System.Exception e) {
            // Any exception, whether from reading arguments or from the wrapped member, is caught
            // here so it never unwinds into the native Lua caller. LuaObject.error reports it, and
            // its return value becomes the count of values left for Lua. Every function below ends
            // the same way.
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int OnInitializePotentialDrag(System.IntPtr l) {
        try {
            // checkSelf reads the receiver at stack index 1. If it holds some other type, the cast
            // throws InvalidCastException. If it yields null, the cast passes and the member call
            // below throws NullReferenceException. Both end in the catch.
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            // Arguments start at index 2 because index 1 is taken by self: with colon syntax,
            // view:OnInitializePotentialDrag(data) puts view at 1 and data at 2.
            SLua.LuaObject.checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
            self.OnInitializePotentialDrag(a1);
            // A void method leaves only the success flag on the stack, hence a return of 1.
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int OnBeginDrag(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            SLua.LuaObject.checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
            // Called from Lua, the view's drag handler runs directly with whatever
            // PointerEventData Lua passed; the EventSystem plays no part in this path.
            self.OnBeginDrag(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int OnDrag(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            SLua.LuaObject.checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
            // Same shape as OnBeginDrag: one PointerEventData at index 2 and no result.
            self.OnDrag(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int OnEndDrag(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            SLua.LuaObject.checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
            // This binding enforces no call order between OnBeginDrag, OnDrag and OnEndDrag; any
            // ordering the view relies on is left to the Lua caller.
            self.OnEndDrag(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int OnPointerClick(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            SLua.LuaObject.checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
            // The click, down and up handlers each take a single PointerEventData and return
            // nothing, matching the drag handlers above.
            self.OnPointerClick(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int OnPointerDown(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            SLua.LuaObject.checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
            self.OnPointerDown(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int OnPointerUp(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            SLua.LuaObject.checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
            self.OnPointerUp(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int HandleClick(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollViewCell a1;
            // HandleClick takes two arguments after self: the cell at index 2 and a GameObject at
            // index 3.
            SLua.LuaObject.checkType<Spark.UIScrollViewCell>(l,2,out a1);
            UnityEngine.GameObject a2;
            SLua.LuaObject.checkType<UnityEngine.GameObject>(l,3,out a2);
            self.HandleClick(a1,a2);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int HandlePress(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            System.Boolean a1;
            // The Boolean comes first here, at index 2. The cell and the GameObject therefore sit
            // one slot later than in HandleClick, at indexes 3 and 4.
            SLua.LuaObject.checkType(l,2,out a1);
            Spark.UIScrollViewCell a2;
            SLua.LuaObject.checkType<Spark.UIScrollViewCell>(l,3,out a2);
            UnityEngine.GameObject a3;
            SLua.LuaObject.checkType<UnityEngine.GameObject>(l,4,out a3);
            self.HandlePress(a1,a2,a3);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int GetData(System.IntPtr l) {
        try {
            // lua_gettop returns the number of values on the stack, self included, so
            // view:GetData(3) gives argc 2. That count is passed to matchType along with the
            // starting index 2.
            int argc = LuaInterface.LuaDLL.lua_gettop(l);
            // The cell type is tested first, and the Int32 test runs only when that fails. Tracing
            // view:GetData(3): the number fails the cell test, passes the Int32 test and reaches
            // GetData(int).
            if(SLua.LuaObject.matchType(l,argc,2,typeof(Spark.UIScrollViewCell))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                Spark.UIScrollViewCell a1;
                SLua.LuaObject.checkType<Spark.UIScrollViewCell>(l,2,out a1);
                // Lua receives whatever GetData returns, typed only as Object, as the second value
                // after the flag.
                System.Object o=self.GetData(a1);
                SLua.LuaObject.pushValue(l,true);
                SLua.LuaObject.pushValue(l,o);
                return 2;
            }
            else if(SLua.LuaObject.matchType(l,argc,2,typeof(System.Int32))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                System.Int32 a1;
                SLua.LuaObject.checkType(l,2,out a1);
                System.Object o=self.GetData(a1);
                SLua.LuaObject.pushValue(l,true);
                SLua.LuaObject.pushValue(l,o);
                return 2;
            }
            // When the argument matches neither type, the function pushes false and a message
            // instead of throwing, so the caller gets two values rather than an error.
            SLua.LuaObject.pushValue(l,false);
            LuaInterface.LuaDLL.lua_pushstring(l,"No matched override function to call");
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int GetCell(System.IntPtr l) {
        try {
            int argc = LuaInterface.LuaDLL.lua_gettop(l);
            // Object is tested before Int32 here, the reverse of GetData's order. A number argument
            // is kept out of the Object branch so it reaches the index overload.
            if(SLua.LuaObject.matchType(l,argc,2,typeof(System.Object)) && !SLua.LuaObject.matchType(l,argc,2,typeof(System.Int32))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                System.Object a1;
                SLua.LuaObject.checkType<System.Object>(l,2,out a1);
                // The argument is read untyped and handed to the Object overload; which Lua values
                // count as a match is decided by matchType for System.Object.
                Spark.UIScrollViewCell o=self.GetCell(a1);
                SLua.LuaObject.pushValue(l,true);
                SLua.LuaObject.pushValue(l,o);
                return 2;
            }
            else if(SLua.LuaObject.matchType(l,argc,2,typeof(System.Int32))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                System.Int32 a1;
                SLua.LuaObject.checkType(l,2,out a1);
                // A number lands here, so view:GetCell(0) reaches GetCell(int) with 0.
                Spark.UIScrollViewCell o=self.GetCell(a1);
                SLua.LuaObject.pushValue(l,true);
                SLua.LuaObject.pushValue(l,o);
                return 2;
            }
            // Reached only when the argument fails the Object test and is not an Int32 either.
            SLua.LuaObject.pushValue(l,false);
            LuaInterface.LuaDLL.lua_pushstring(l,"No matched override function to call");
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int GetIndex(System.IntPtr l) {
        try {
            int argc = LuaInterface.LuaDLL.lua_gettop(l);
            // Cells are checked first. Any other value that matches System.Object, numbers
            // included, goes to the Object overload, because this method has no Int32 branch of
            // its own.
            if(SLua.LuaObject.matchType(l,argc,2,typeof(Spark.UIScrollViewCell))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                Spark.UIScrollViewCell a1;
                SLua.LuaObject.checkType<Spark.UIScrollViewCell>(l,2,out a1);
                // Both overloads produce an Int32, which is pushed after the flag.
                System.Int32 o=self.GetIndex(a1);
                SLua.LuaObject.pushValue(l,true);
                SLua.LuaObject.pushValue(l,o);
                return 2;
            }
            else if(SLua.LuaObject.matchType(l,argc,2,typeof(System.Object))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                System.Object a1;
                SLua.LuaObject.checkType<System.Object>(l,2,out a1);
                System.Int32 o=self.GetIndex(a1);
                SLua.LuaObject.pushValue(l,true);
                SLua.LuaObject.pushValue(l,o);
                return 2;
            }
            // Same no-match reply as GetData: false, then the message, two values in all.
            SLua.LuaObject.pushValue(l,false);
            LuaInterface.LuaDLL.lua_pushstring(l,"No matched override function to call");
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int AddData(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            System.Object a1;
            // The data object is read at index 2 and a string at index 3. InsertData below takes
            // the same pair, shifted one slot by a leading Int32.
            SLua.LuaObject.checkType<System.Object>(l,2,out a1);
            System.String a2;
            SLua.LuaObject.checkType(l,3,out a2);
            self.AddData(a1,a2);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int RemoveData(System.IntPtr l) {
        try {
            int argc = LuaInterface.LuaDLL.lua_gettop(l);
            // The first branch tests for Spark.UIListViewCell, and the call resolves to the
            // RemoveData overload for that type. A number fails this test and falls through to the
            // Int32 overload.
            if(SLua.LuaObject.matchType(l,argc,2,typeof(Spark.UIListViewCell))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                Spark.UIListViewCell a1;
                SLua.LuaObject.checkType<Spark.UIListViewCell>(l,2,out a1);
                self.RemoveData(a1);
                SLua.LuaObject.pushValue(l,true);
                return 1;
            }
            else if(SLua.LuaObject.matchType(l,argc,2,typeof(System.Int32))){
                Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
                System.Int32 a1;
                SLua.LuaObject.checkType(l,2,out a1);
                self.RemoveData(a1);
                SLua.LuaObject.pushValue(l,true);
                return 1;
            }
            // Both matched branches return 1, the flag only, while this path returns 2: false and
            // the message.
            SLua.LuaObject.pushValue(l,false);
            LuaInterface.LuaDLL.lua_pushstring(l,"No matched override function to call");
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int InsertData(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            System.Int32 a1;
            // Stack layout for view:InsertData(2, obj, s) is self at 1, the Int32 2 at index 2,
            // obj at 3 and s at 4.
            SLua.LuaObject.checkType(l,2,out a1);
            System.Object a2;
            SLua.LuaObject.checkType<System.Object>(l,3,out a2);
            System.String a3;
            SLua.LuaObject.checkType(l,4,out a3);
            self.InsertData(a1,a2,a3);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int LookAt(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            System.Int32 a1;
            // One Int32 is read from index 2 and passed to LookAt unchanged; this binding does no
            // range check on it.
            SLua.LuaObject.checkType(l,2,out a1);
            self.LookAt(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int RemoveAll(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            // No arguments are read past self, so any extra values Lua passes are left unread.
            self.RemoveAll();
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int AddCellPrefab(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            UnityEngine.GameObject a1;
            // The GameObject at index 2 is passed as is to AddCellPrefab, and nothing is returned
            // to Lua beyond the flag.
            SLua.LuaObject.checkType<UnityEngine.GameObject>(l,2,out a1);
            self.AddCellPrefab(a1);
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int get_pageIndex(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            // Property getters follow the method pattern: the flag, then the current value, so 2
            // is returned.
            SLua.LuaObject.pushValue(l,true);
            SLua.LuaObject.pushValue(l,self.pageIndex);
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_pageIndex(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            System.Int32 v;
            // The assigned value sits at index 2 with the view at 1, so view.pageIndex = 3 reads 3
            // here and stores it through the C# member.
            SLua.LuaObject.checkType(l,2,out v);
            self.pageIndex=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int get_isOptimization(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l,true);
            // Returns the current isOptimization value as a Lua boolean after the flag.
            SLua.LuaObject.pushValue(l,self.isOptimization);
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_isOptimization(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            System.Boolean v;
            // A Boolean is read at index 2 and assigned. Like every setter here, this pushes only
            // the flag.
            SLua.LuaObject.checkType(l,2,out v);
            self.isOptimization=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onInit(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnInit v;
            // checkDelegate turns the Lua value at index 2 into an OnInit delegate and returns an
            // op code that picks how it is applied to the field.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            // Op 0 replaces the field, dropping handlers attached earlier; 1 appends with += and 2
            // removes with -=. Any other op leaves the field unchanged yet still pushes true.
            if(op==0) self.onInit=v;
            else if(op==1) self.onInit+=v;
            else if(op==2) self.onInit-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onClick(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnTouchEvent v;
            // onClick, onPress and onLongPress take the same OnTouchEvent delegate type; each
            // setter touches only its own field.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            // Worked case: op 0 with f and then op 1 with g leave a field that calls f and then g.
            // A later op 0 with h leaves only h.
            if(op==0) self.onClick=v;
            else if(op==1) self.onClick+=v;
            else if(op==2) self.onClick-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onPress(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnTouchEvent v;
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            // Same op handling as set_onClick, applied to the onPress field.
            if(op==0) self.onPress=v;
            else if(op==1) self.onPress+=v;
            else if(op==2) self.onPress-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onLongPress(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnTouchEvent v;
            // Same op handling, applied to onLongPress; a handler added here is separate from any
            // added to onPress.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            if(op==0) self.onLongPress=v;
            else if(op==1) self.onLongPress+=v;
            else if(op==2) self.onLongPress-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onSelected(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnSelectEvent v;
            // onSelected and onDeselected share the OnSelectEvent delegate type; the op codes work
            // as in set_onInit.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            if(op==0) self.onSelected=v;
            else if(op==1) self.onSelected+=v;
            else if(op==2) self.onSelected-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onDeselected(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnSelectEvent v;
            // Removing with op 2 takes off one matching delegate from onDeselected; other handlers
            // stay attached.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            if(op==0) self.onDeselected=v;
            else if(op==1) self.onDeselected+=v;
            else if(op==2) self.onDeselected-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onSelectionChanged(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnSelectionChanged v;
            // Same three op codes, here with the OnSelectionChanged delegate type.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            if(op==0) self.onSelectionChanged=v;
            else if(op==1) self.onSelectionChanged+=v;
            else if(op==2) self.onSelectionChanged-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onPageChange(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnPageChange v;
            // onPageChange takes the OnPageChange delegate type and follows the same replace,
            // append or remove rule.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            if(op==0) self.onPageChange=v;
            else if(op==1) self.onPageChange+=v;
            else if(op==2) self.onPageChange-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_onPageDragPress(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            Spark.UIScrollView.OnPageDragPress v;
            // onPageDragPress uses its own OnPageDragPress delegate type, with the same op
            // handling as the other event setters.
            int op=SLua.LuaDelegation.checkDelegate(l,2,out v);
            if(op==0) self.onPageDragPress=v;
            else if(op==1) self.onPageDragPress+=v;
            else if(op==2) self.onPageDragPress-=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int get_canvasScaler(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l,true);
            // Registered without a setter in reg, so Lua can read canvasScaler but cannot assign
            // it.
            SLua.LuaObject.pushValue(l,self.canvasScaler);
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int get_disableScroll(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l,true);
            // Returns the current disableScroll flag after the success flag.
            SLua.LuaObject.pushValue(l,self.disableScroll);
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int set_disableScroll(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            System.Boolean v;
            // The Boolean at index 2 is written straight to disableScroll; no other state is
            // touched by this binding.
            SLua.LuaObject.checkType(l,2,out v);
            self.disableScroll=v;
            SLua.LuaObject.pushValue(l,true);
            return 1;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    public static int get_dataCount(System.IntPtr l) {
        try {
            Spark.UIScrollView self=(Spark.UIScrollView)SLua.LuaObject.checkSelf(l);
            SLua.LuaObject.pushValue(l,true);
            // Read-only from Lua: reg registers no setter for dataCount, so assigning it from a
            // script has no setter to reach.
            SLua.LuaObject.pushValue(l,self.dataCount);
            return 2;
        }
        catch(System.Exception e) {
            return SLua.LuaObject.error(l,e);
        }
    }
    /// <summary>
    /// Registers every binding on the type table for Spark.UIScrollView. getTypeTable opens the
    /// table, the addMember calls fill it and createTypeMetatable completes it, so the calls must
    /// stay in this order.
    /// </summary>
    public static void reg(System.IntPtr l) {
        SLua.LuaObject.getTypeTable(l,"Spark.UIScrollView");
        // Method bindings are added by delegate alone, and the Lua-side name comes from the
        // delegate's method name, so renaming a static function above renames the Lua method.
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(OnInitializePotentialDrag));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(OnBeginDrag));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(OnDrag));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(OnEndDrag));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(OnPointerClick));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(OnPointerDown));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(OnPointerUp));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(HandleClick));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(HandlePress));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(GetData));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(GetCell));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(GetIndex));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(AddData));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(RemoveData));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(InsertData));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(LookAt));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(RemoveAll));
        SLua.LuaObject.addMember(l,new LuaInterface.LuaCSFunction(AddCellPrefab));
        // Named members pair a getter with a setter, and the trailing true marks them as instance
        // members. A null getter leaves a member write-only, and a null setter leaves it
        // read-only.
        SLua.LuaObject.addMember(l,"pageIndex",new LuaInterface.LuaCSFunction(get_pageIndex),new LuaInterface.LuaCSFunction(set_pageIndex),true);
        SLua.LuaObject.addMember(l,"isOptimization",new LuaInterface.LuaCSFunction(get_isOptimization),new LuaInterface.LuaCSFunction(set_isOptimization),true);
        // Event delegates get setters only, so Lua can assign or combine handlers but cannot read
        // the current delegate back.
        SLua.LuaObject.addMember(l,"onInit",null,new LuaInterface.LuaCSFunction(set_onInit),true);
        SLua.LuaObject.addMember(l,"onClick",null,new LuaInterface.LuaCSFunction(set_onClick),true);
        SLua.LuaObject.addMember(l,"onPress",null,new LuaInterface.LuaCSFunction(set_onPress),true);
        SLua.LuaObject.addMember(l,"onLongPress",null,new LuaInterface.LuaCSFunction(set_onLongPress),true);
        SLua.LuaObject.addMember(l,"onSelected",null,new LuaInterface.LuaCSFunction(set_onSelected),true);
        SLua.LuaObject.addMember(l,"onDeselected",null,new LuaInterface.LuaCSFunction(set_onDeselected),true);
        SLua.LuaObject.addMember(l,"onSelectionChanged",null,new LuaInterface.LuaCSFunction(set_onSelectionChanged),true);
        SLua.LuaObject.addMember(l,"onPageChange",null,new LuaInterface.LuaCSFunction(set_onPageChange),true);
        SLua.LuaObject.addMember(l,"onPageDragPress",null,new LuaInterface.LuaCSFunction(set_onPageDragPress),true);
        // canvasScaler and dataCount are the only members here with a getter and no setter.
        SLua.LuaObject.addMember(l,"canvasScaler",new LuaInterface.LuaCSFunction(get_canvasScaler),null,true);
        SLua.LuaObject.addMember(l,"disableScroll",new LuaInterface.LuaCSFunction(get_disableScroll),new LuaInterface.LuaCSFunction(set_disableScroll),true);
        SLua.LuaObject.addMember(l,"dataCount",new LuaInterface.LuaCSFunction(get_dataCount),null,true);
        // The constructor function is what Lua calls to make a new instance. UIBehaviour is passed
        // as the base type, which is how its inherited members are reached without being added
        // here.
        SLua.LuaObject.createTypeMetatable(l,constructor, typeof(Spark.UIScrollView),typeof(UnityEngine.EventSystems.UIBehaviour));
    }
}
