/*
 * Registers Base for Lua as a class whose base class table is MonoBehaviour's, with Reset and an
 * __eq metamethod as its own entries. Each callback checks the argument count, reads its arguments
 * off the Lua stack, calls into C# and returns how many values it pushed. Any exception is
 * returned through LuaDLL.toluaL_exception, so it never leaves the callback.
 */
using System;
using LuaInterface;

/// <summary>
/// Binding of Base, the base of the managers: Reset, and == with UnityEngine.Object equality.
/// Its other members, and MonoBehaviour's, are reached by reflection.
/// </summary>
public class BaseWrap
{
    public static void Register(LuaState L)
    {
        L.BeginClass(typeof(Base), typeof(UnityEngine.MonoBehaviour));
        L.RegFunction("Reset", new LuaCSFunction(Reset));
        L.RegFunction("__eq", new LuaCSFunction(op_Equality));
        L.EndClass();
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Reset(IntPtr L)
    {
        try
        {
            ToLua.CheckArgsCount(L, 1);
            Base obj = (Base)ToLua.CheckObject(L, 1, typeof(Base));
            obj.Reset();
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int op_Equality(IntPtr L)
    {
        try
        {
            ToLua.CheckArgsCount(L, 2);
            // A value that is not a UnityEngine.Object reads as null, so two such values compare
            // equal. Unity's == also makes a destroyed object equal to null.
            UnityEngine.Object arg0 = ToLua.ToObject(L, 1) as UnityEngine.Object;
            UnityEngine.Object arg1 = ToLua.ToObject(L, 2) as UnityEngine.Object;
            LuaDLL.lua_pushboolean(L, arg0 == arg1);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }
}
