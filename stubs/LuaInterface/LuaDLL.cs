// Stand-in for tolua's C# API (LuaInterface): the Lua C API on a state pointer (LuaDLL), the value
// type tags, the C# function delegate and the AOT callback attribute, handing on to Lua 5.4 (KeraLua).
using System;
using System.Reflection;
using KeraLua;

namespace LuaInterface
{
    public enum LuaTypes
    {
        LUA_TNONE = -1, LUA_TNIL = 0, LUA_TBOOLEAN = 1, LUA_TLIGHTUSERDATA = 2, LUA_TNUMBER = 3,
        LUA_TSTRING = 4, LUA_TTABLE = 5, LUA_TFUNCTION = 6, LUA_TUSERDATA = 7, LUA_TTHREAD = 8,
    }

    // A C# function callable from Lua. It returns the number of results it pushed.
    public delegate int LuaCSFunction(IntPtr luaState);

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg) { }
    }

    public static class Debugger
    {
        public static void Log(string str) => UnityEngine.Debug.Log(str);
    }

    // The Lua C API. A C# function never raises a Lua error itself (that would longjmp over .NET
    // frames): luaL_error and toluaL_exception push an error marker and the message, and the Lua-side
    // wrapper that every registered C# function goes through turns them into error(msg).
    public static class LuaDLL
    {
        internal static readonly IntPtr ErrorMark = (IntPtr)0x70AE;

        internal static Lua S(IntPtr L) => Lua.FromIntPtr(L);

        public static int luaL_error(IntPtr L, string message)
        {
            Lua l = S(L);
            l.CheckStack(2);
            l.PushLightUserData(ErrorMark);
            ToLua.PushStr(l, message);
            return 2;
        }

        public static int toluaL_exception(IntPtr L, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return luaL_error(L, e is LuaException ? e.Message : e.GetType().Name + ": " + e.Message);
        }

        public static bool luaL_checkboolean(IntPtr L, int stackPos)
        {
            if (lua_type(L, stackPos) != LuaTypes.LUA_TBOOLEAN) throw ToLua.ArgError(L, stackPos, "boolean");
            return S(L).ToBoolean(stackPos);
        }

        public static double luaL_checknumber(IntPtr L, int stackPos)
        {
            if (lua_type(L, stackPos) != LuaTypes.LUA_TNUMBER) throw ToLua.ArgError(L, stackPos, "number");
            return S(L).ToNumber(stackPos);
        }

        public static double lua_tonumber(IntPtr L, int idx) => S(L).ToNumber(idx);
        public static LuaTypes lua_type(IntPtr L, int index) => (LuaTypes)(int)S(L).Type(index);
        public static int lua_gettop(IntPtr L) => S(L).GetTop();
        public static void lua_pushboolean(IntPtr L, bool value) => S(L).PushBoolean(value);
        public static void lua_pushinteger(IntPtr L, long n) => S(L).PushInteger(n);
        public static void lua_pushnumber(IntPtr L, double number) => ToLua.PushNum(S(L), number);
        public static void lua_pushstring(IntPtr L, string str) => ToLua.PushStr(S(L), str);
        public static void lua_pushnil(IntPtr L) => S(L).PushNil();
    }
}
