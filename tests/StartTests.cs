using System.IO;
using LuaFramework;
using Xunit;

public class StartTests
{
    // The start as the example joins it: Main registers the managers and runs GameManager.Init;
    // the boot checks the DB, copies and opens it, starts Lua and the update check; a restart
    // resets the managers and boots again.
    [Fact]
    public void StartBootsAndRestarts()
    {
        using var scene = new TestScene(("load_first", "load_first = { startload = function() print('startload') end }"));
        scene.Run(2f);
        string first = scene.Log;
        Assert.True(File.Exists(Path.Combine(scene.Dir, "persistent", "DataFile.db")));
        foreach (string step in new[] { "Game_CheckDB", "Game_RePlaceDB", "Game_LoadBaseLua", "Game_LoadLUADll", "startload" })
            Assert.Contains(step, first);

        AppFacade.RestartApp();
        scene.Run(2f);
        string again = scene.Log.Substring(first.Length);
        foreach (string step in new[] { "Game_Start", "Game_CheckDB", "dbopenok", "Game_LoadBaseLua", "startload" })
            Assert.Contains(step, again);
    }
}
