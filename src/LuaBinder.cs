using System;
using LuaInterface;

/// <summary>
/// Registers the wrapped classes: Base and the global enums the GameManager wrap takes (their
/// values are read by reflection) in the global table, GameManager in the LuaFramework module.
/// </summary>
public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        L.BeginModule(null);
        BaseWrap.Register(L);
        foreach (Type t in new Type[] { typeof(GameState), typeof(MsgType), typeof(Phone_Performance_Level), typeof(GameStartTimeNode), typeof(UIChatList) })
        {
            L.BeginClass(t, null);
            L.EndClass();
        }
        L.BeginModule("LuaFramework");
        LuaFramework_GameManagerWrap.Register(L);
        L.EndModule();
        L.EndModule();
    }
}
