/*
 * Exposes TipsHandler to Lua through SLua by wrapping its instance methods, one static factory and
 * the type and data properties as Lua-callable functions. Each wrapper reads its arguments from
 * the Lua stack, calls the matching TipsHandler member, pushes a leading true and then any result,
 * and returns how many values it pushed. Any exception goes to error instead. reg must run to
 * attach these wrappers to the TipsHandler type table before Lua can call them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Lua_TipsHandler : SLua.LuaObject
{
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static public int SetItemDes(System.IntPtr l)
    {
        try
        {
            // Instance wrappers find the target object at stack index 1, so their arguments start
            // at index 2.
            TipsHandler self = (TipsHandler)checkSelf(l);
            System.String a1;
            checkType(l, 2, out a1);
            self.SetItemDes(a1);
            // The leading true is a status value, so a void call returns 1 value to Lua and a
            // getter returns 2.
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e)
        {
            // Exceptions are passed to error rather than escaping into the native Lua caller, and
            // its return value is handed back as the result count.
            return error(l, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static public int OnPointerClick(System.IntPtr l)
    {
        try
        {
            TipsHandler self = (TipsHandler)checkSelf(l);
            UnityEngine.EventSystems.PointerEventData a1;
            checkType<UnityEngine.EventSystems.PointerEventData>(l, 2, out a1);
            self.OnPointerClick(a1);
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e)
        {
            return error(l, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static public int CreateTipHander_s(System.IntPtr l)
    {
        try
        {
            UnityEngine.GameObject a1;
            // There is no self here, so the GameObject argument is read from index 1.
            checkType<UnityEngine.GameObject>(l, 1, out a1);
            var ret = TipsHandler.CreateTipHander(a1);
            pushValue(l, true);
            pushValue(l, ret);
            // Two values are returned: the status flag and the created handler.
            return 2;
        }
        catch (System.Exception e)
        {
            return error(l, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static public int get_type(System.IntPtr l)
    {
        try
        {
            TipsHandler self = (TipsHandler)checkSelf(l);
            pushValue(l, true);
            // The enum is pushed as its int value, and set_type reads it back with checkEnum.
            pushEnum(l, (int)self.type);
            return 2;
        }
        catch (System.Exception e)
        {
            return error(l, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static public int set_type(System.IntPtr l)
    {
        try
        {
            TipsHandler self = (TipsHandler)checkSelf(l);
            CommonTipsType v;
            checkEnum(l, 2, out v);
            self.type = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e)
        {
            return error(l, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static public int get_data(System.IntPtr l)
    {
        try
        {
            TipsHandler self = (TipsHandler)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.data);
            return 2;
        }
        catch (System.Exception e)
        {
            return error(l, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static public int set_data(System.IntPtr l)
    {
        try
        {
            TipsHandler self = (TipsHandler)checkSelf(l);
            object v;
            // Declaring v as object lets any Lua value be stored in data.
            checkType(l, 2, out v);
            self.data = v;
            pushValue(l, true);
            return 1;
        }
        catch (System.Exception e)
        {
            return error(l, e);
        }
    }

    static public void reg(System.IntPtr l)
    {
		getTypeTable(l, "TipsHandler");
        addMember(l, SetItemDes);
        addMember(l, OnPointerClick);
        addMember(l, CreateTipHander_s);
        // Each property is registered as a getter and setter pair under one Lua name.
        addMember(l, "type", get_type, set_type, true);
        addMember(l, "data", get_data, set_data, true);

        // The metatable is created after every member has been added, with MonoBehaviour given as
        // the parent type.
        createTypeMetatable(l, null, typeof(TipsHandler), typeof(UnityEngine.MonoBehaviour));
    }
}
