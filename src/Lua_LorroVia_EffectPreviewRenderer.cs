/*
 * Exposes the LorroVia.EffectPreviewRenderer component to Lua scripts through SLua. Each static
 * wrapper reads its arguments from the Lua stack by position and converts them to the C# types the
 * component expects. It then forwards the call or field access to the component and reports back
 * on the stack. The reg method ties the wrappers together: it opens the type table, adds every
 * method wrapper and every getter/setter pair, then builds the metatable with MonoBehaviour as the
 * parent type. The wrappers keep no state of their own; all state lives in the component instance
 * taken from the stack.
 */
using LuaInterface;
using SLua;

/// <summary>
/// Lua binding for LorroVia.EffectPreviewRenderer. Every wrapper follows one stack protocol: it
/// pushes true first, then any results, and returns the count including that flag. An exception is
/// passed to error instead, so scripts get a Lua error rather than a crash across the native
/// boundary.
/// </summary>
public class Lua_LorroVia_EffectPreviewRenderer : LuaObject
{
    /// <summary>
    /// Reads the instance from slot 1 and a Lua table from slot 2, then hands the table as it is to
    /// the component's SetEffectIDs, so any reading of its contents happens in that method, not
    /// here. set_effectIDs further down is the other route: it converts the value to
    /// List&lt;string&gt; before assigning the field.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int SetEffectIDs(System.IntPtr l)
    {
        try {
            // Slot 1 holds the receiver when Lua calls with colon syntax. For example,
            // renderer:SetEffectIDs(t) puts renderer at 1 and t at 2, which is why every instance
            // wrapper in this class reads its arguments from slot 2 upward.
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            SLua.LuaTable a1;
            checkType(l, 2, out a1);
            self.SetEffectIDs(a1);
            pushValue(l, true);
            // Returning 1 counts only the status flag, because the forwarded method's result is
            // not used and nothing else is pushed.
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Takes one Vector3 from slot 2 per call, so building a list of positions this way takes one
    /// call per point. SetEffectPos instead passes a whole table at once.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int AddEffectPos(System.IntPtr l)
    {
        LorroVia.EffectPreviewRenderer self;
        UnityEngine.Vector3 a1;
        try {
            self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            // If slot 2 does not convert to a Vector3, the exception skips AddEffectPos, so
            // nothing is added on bad input.
            checkType(l, 2, out a1);
            self.AddEffectPos(a1);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Same shape as SetEffectIDs: the table in slot 2 goes to the component without conversion to
    /// a List of Vector3 here. set_effectPos is the route that converts before assigning.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int SetEffectPos(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            SLua.LuaTable a1;
            checkType(l, 2, out a1);
            self.SetEffectPos(a1);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Same shape again: the table in slot 2 is passed unchanged to the component's
    /// SetEffectSounds, and set_effectSounds is the converting alternative.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int SetEffectSounds(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            SLua.LuaTable a1;
            checkType(l, 2, out a1);
            self.SetEffectSounds(a1);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Takes nothing beyond the receiver. The component's result is pushed after the status flag,
    /// which is why this wrapper reports 2 values instead of 1.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int GetEffectTransforms(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            var ret = self.GetEffectTransforms();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Checks no state before forwarding. Calling it before the IDs, positions or sounds are set is
    /// passed straight to the component, which alone decides what happens then.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int StartEffect(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            self.StartEffect();
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads one System.Single from slot 2 and calls the component's SetSize method. set_size
    /// further down writes the size field directly and bypasses that method and anything it does
    /// beyond the assignment.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int SetSize(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Single a1;
            checkType(l, 2, out a1);
            self.SetSize(a1);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads three arguments in fixed order: a string from slot 2, a Vector3 from slot 3 and a
    /// string from slot 4. A call renderer:SetEffect(x, p, y) maps x, p, y to a1, a2, a3.
    /// Conversion runs slot by slot, so a bad value in slot 3 throws before slot 4 is read and
    /// SetEffect is never called.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int SetEffect(System.IntPtr l)
    {
        LorroVia.EffectPreviewRenderer self;
        System.String a1;
        UnityEngine.Vector3 a2;
        System.String a3;
        try {
            self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            checkType(l, 2, out a1);
            checkType(l, 3, out a2);
            checkType(l, 4, out a3);
            self.SetEffect(a1,a2,a3);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Slot 2 is read as Int32 and slot 3 as a string, and they are passed in that order. Swapping
    /// them in a Lua call fails the Int32 conversion and goes to the error path.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int SetAnimation(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Int32 a1;
            checkType(l, 2, out a1);
            System.String a2;
            checkType(l, 3, out a2);
            self.SetAnimation(a1,a2);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads only the Int32 from slot 2. It takes no string, unlike SetAnimation.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int StopAnimation(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Int32 a1;
            checkType(l, 2, out a1);
            self.StopAnimation(a1);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Static entry with no receiver, so reading starts at slot 1 instead of 2. Slot 1 must be a
    /// GameObject and slots 2 to 6 five floats; a call with those six values fills a1 to a6 in
    /// order. If any slot fails to convert, Begin is never called and the error path runs instead.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int Begin_s(System.IntPtr l)
    {
        try {
            UnityEngine.GameObject a1;
            checkType(l, 1, out a1);
            System.Single a2;
            checkType(l, 2, out a2);
            System.Single a3;
            checkType(l, 3, out a3);
            System.Single a4;
            checkType(l, 4, out a4);
            System.Single a5;
            checkType(l, 5, out a5);
            System.Single a6;
            checkType(l, 6, out a6);
            var ret = LorroVia.EffectPreviewRenderer.Begin(a1,a2,a3,a4,a5,a6);
            pushValue(l, true);
            // The value Begin returns follows the status flag, giving the count of 2.
            pushValue(l, ret);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Each getter pushes the flag and then the field's current value and reports 2. Each setter
    /// reads the new value from slot 2, assigns it and reports 1. Every property pair below repeats
    /// this pattern.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_offestX(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.offestX);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_offestX(System.IntPtr l)
    {
        // Writes the field directly with no component method in between. A value that fails to
        // convert to System.Single leaves the field unchanged, because the assignment comes after
        // the conversion.
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Single v;
            checkType(l, 2, out v);
            self.offestX = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Same float pattern as offestX, for the Y field.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_offestY(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.offestY);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_offestY(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Single v;
            checkType(l, 2, out v);
            self.offestY = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads the size field that both set_size and, possibly, the SetSize wrapper above affect.
    /// This getter only reports the field and does not call SetSize.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_size(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.size);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Assigns size directly. Unlike the SetSize wrapper, it does not call the component's SetSize
    /// method.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_size(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Single v;
            checkType(l, 2, out v);
            self.size = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Float field following the offestX pattern; the wrapper places no range check on the value.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_interval(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.interval);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_interval(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Single v;
            checkType(l, 2, out v);
            self.interval = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Float field following the same pattern; a negative or zero value from Lua is assigned as
    /// given, since the wrapper adds no check.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_delay(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.delay);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_delay(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Single v;
            checkType(l, 2, out v);
            self.delay = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Pushes the component's current effectIDs list after the flag; a null field is pushed as it
    /// is.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_effectIDs(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.effectIDs);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Converts slot 2 to a List&lt;string&gt; and assigns it, so the field is replaced as a whole
    /// rather than appended to. SetEffectIDs above is the call that passes a raw LuaTable to the
    /// component instead.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_effectIDs(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Collections.Generic.List<System.String> v;
            checkType(l, 2, out v);
            self.effectIDs = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reports the effectSounds list after the flag, in the same way as get_effectIDs.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_effectSounds(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.effectSounds);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Replaces effectSounds as a whole from the converted slot 2 value; SetEffectSounds is the
    /// table-taking alternative.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_effectSounds(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Collections.Generic.List<System.String> v;
            checkType(l, 2, out v);
            self.effectSounds = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reports the effectPos list after the flag.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_effectPos(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.effectPos);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Replaces effectPos with a List of Vector3 converted from slot 2. AddEffectPos adds one point
    /// per call, and SetEffectPos passes a raw table.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_effectPos(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Collections.Generic.List<UnityEngine.Vector3> v;
            checkType(l, 2, out v);
            self.effectPos = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_soundTrack(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.soundTrack);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// String field; the value in slot 2 is converted to System.String and assigned directly.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_soundTrack(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.String v;
            checkType(l, 2, out v);
            self.soundTrack = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_additional(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.additional);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Boolean field read from slot 2 and assigned directly.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_additional(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Boolean v;
            checkType(l, 2, out v);
            self.additional = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_activiated(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.activiated);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Boolean field under the name activiated, spelled here as the component field is.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_activiated(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Boolean v;
            checkType(l, 2, out v);
            self.activiated = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int get_clearMem(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.clearMem);
            return 2;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Boolean field read from slot 2; like the others, it is assigned directly with no component
    /// method involved.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static public int set_clearMem(System.IntPtr l)
    {
        try {
            LorroVia.EffectPreviewRenderer self = (LorroVia.EffectPreviewRenderer)checkSelf(l);
            System.Boolean v;
            checkType(l, 2, out v);
            self.clearMem = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Builds the Lua-side type. Order matters here: getTypeTable opens the table, every addMember
    /// attaches to it, and createTypeMetatable finishes it, so a new wrapper must be added between
    /// the first and last calls.
    /// </summary>
    static public void reg(System.IntPtr l)
    {
        // The string is the full type name under which Lua scripts find this type.
        getTypeTable(l,"LorroVia.EffectPreviewRenderer");
        // Each method wrapper is registered by delegate, so adding a wrapper above has no effect
        // in Lua until it is also listed here.
        addMember(l,SetEffectIDs);
        addMember(l,AddEffectPos);
        addMember(l,SetEffectPos);
        addMember(l,SetEffectSounds);
        addMember(l,GetEffectTransforms);
        addMember(l,StartEffect);
        addMember(l,SetSize);
        addMember(l,SetEffect);
        addMember(l,SetAnimation);
        addMember(l,StopAnimation);
        addMember(l,Begin_s);
        // Property entries pair a Lua-visible name with its getter and setter. The name strings
        // match the component's field spellings, such as offestX, and renaming a field means
        // changing both the wrapper and this string.
        addMember(l,"offestX",get_offestX,set_offestX,true);
        addMember(l,"offestY",get_offestY,set_offestY,true);
        addMember(l,"size",get_size,set_size,true);
        addMember(l,"interval",get_interval,set_interval,true);
        addMember(l,"delay",get_delay,set_delay,true);
        addMember(l,"effectIDs",get_effectIDs,set_effectIDs,true);
        addMember(l,"effectSounds",get_effectSounds,set_effectSounds,true);
        addMember(l,"effectPos",get_effectPos,set_effectPos,true);
        addMember(l,"soundTrack",get_soundTrack,set_soundTrack,true);
        addMember(l,"additional",get_additional,set_additional,true);
        addMember(l,"activiated",get_activiated,set_activiated,true);
        addMember(l,"clearMem",get_clearMem,set_clearMem,true);
        // Completes the metatable for EffectPreviewRenderer with UnityEngine.MonoBehaviour passed
        // as the parent type, after all members have been added.
        createTypeMetatable(l,null, typeof(LorroVia.EffectPreviewRenderer),typeof(UnityEngine.MonoBehaviour));
    }
}
