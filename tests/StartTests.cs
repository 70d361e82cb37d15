using System;
using System.IO;
using LuaFramework;
using UnityEngine;
using Xunit;

public class StartTests
{
    // The start as the example joins it: Main registers the managers and runs GameManager.Init;
    // the boot checks the DB, copies and opens it, starts Lua and the update check; a restart
    // resets the managers and boots again.
    [Fact]
    public void StartBootsAndRestarts()
    {
        string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Lua"));
        File.WriteAllText(Path.Combine(dir, "Lua", "load_first.lua"), "load_first = { startload = function() print('startload') end }");
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Start.Configure(Path.Combine(dir, "persistent"), Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), dir);
            Start.BuildScene();
            Player.Run(2f, 1f / 30f);
            string first = log.ToString();
            Assert.True(File.Exists(Path.Combine(dir, "persistent", "DataFile.db")));
            foreach (string step in new[] { "Game_CheckDB", "Game_RePlaceDB", "Game_LoadBaseLua", "Game_LoadLUADll", "startload" })
                Assert.Contains(step, first);

            AppFacade.RestartApp();
            Player.Run(2f, 1f / 30f);
            string again = log.ToString().Substring(first.Length);
            foreach (string step in new[] { "Game_Start", "Game_CheckDB", "Game_LoadBaseLua", "startload" })
                Assert.Contains(step, again);
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
