using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using LuaFramework;
using UnityEngine;
using Xunit;

public class DataTests
{
    // Lua's DBManager and a printer of each order's result: "tag key ok bytes".
    const string Db = @"local db = UnityEngine.GameObject.Find('GameManager'):GetComponent('DBManager')
local function show(tag) return function(d) print('#', tag, d.strKey, d.bSucces, d.ByteData) end end
";

    static string[] Results(TestScene scene) =>
        scene.Log.Split('\n').Where(l => l.StartsWith("#\t")).Select(l => string.Join(" ", l.TrimEnd('\r').Split('\t').Skip(1))).ToArray();

    // Job 1: orders queued from Lua (0 get, 1 del, 2 update) reach their callbacks: one or many at once,
    // keys lower-cased, a missing key comes back failed, and two orders on one key both take effect;
    // an order without its key or bytes is refused with a log line.
    [Fact]
    public void DbOrdersFromLuaReachTheirCallbacks()
    {
        using var scene = new TestScene(("load_first", Db + @"load_first = { startload = function()
  db:SetDBCtr(2, 'Hero', 'abc', show('w'), nil, false)
  db:SetDBCtr(0, 'hero', nil, show('r'), nil, false)
  db:SetDBCtr(2, 'k', 'v1', show('w1'), nil, false)
  db:SetDBCtr(2, 'k', 'v2', show('w2'), nil, false)
  db:SetDBCtr(0, 'k', nil, show('rk'))
  db:SetDBCtr(0, 'hero', nil, show('r2'))
  db:SetDBCtr(1, 'hero', nil, show('d'))
  db:SetDBCtr(0, 'hero', nil, show('r3'))
  db:SetDBCtr(0, 'none', nil, show('miss'))
  db:SetDBCtr(2, 'k', nil, show('nobytes'))
  db:SetDBCtr(0, nil, nil, show('nokey'))
end }"));
        scene.Run(4f);
        string[] r = Results(scene);
        foreach (string s in new[] { "w hero true abc", "r hero true abc", "w1 k true v1", "w2 k true v2", "rk k true v2",
            "r2 hero true abc", "d hero true nil", "r3 hero false nil", "miss none false nil" })
            Assert.Contains(s, r);
        Assert.Equal(9, r.Length);
        Assert.Contains("DB Order \"update\"is error", scene.Log);
        Assert.Contains("DB Order \"get\"is error", scene.Log);
    }

    // Orders on one key run in the order given even when the first result is handed out while later
    // orders for the key are still queued behind others: write a, write b, (others), delete -> gone.
    [Fact]
    public void OrdersOnOneKeyRunInTheOrderGiven()
    {
        using var scene = new TestScene(("load_first", Db + @"load_first = { startload = function()
  db:SetDBCtr(2, 'x', 'a', show('A'))
  db:SetDBCtr(2, 'x', 'b', show('B'))
  for i = 1, 4 do db:SetDBCtr(0, 'f'..i, nil, show('f')) end
  db:SetDBCtr(1, 'x', nil, show('C'))
  db:SetDBCtr(0, 'x', nil, show('G'))
end }"));
        scene.Run(4f);
        string[] r = Results(scene).Where(s => !s.StartsWith("f")).ToArray();
        Assert.Equal(new[] { "A x true a", "B x true b", "C x true nil", "G x false nil" }, r);
    }

    // Close, a failed open (every order then comes back failed), and a second open of the right file:
    // one processing coroutine uses the handle again, so a burst of orders all succeed. After a close,
    // InitDataByEdit opens the shipped DB in streamingAssetsPath, where a write succeeds.
    [Fact]
    public void FailedOpenFailsOrdersAndReopenWorks()
    {
        using var scene = new TestScene(("load_first", Db + @"load_first = { startload = function()
  local path = UnityEngine.Application.persistentDataPath .. '/DataFile.db'
  db:SetDBCtr(4, '', nil, function(d) print('#', 'close', d.bSucces)
    db:SetDBCtr(3, '/nonexistent/dir/x.db', nil, function(d) print('#', 'badopen', d.bSucces)
      db:SetDBCtr(0, 'x', nil, function(d) print('#', 'get', d.bSucces)
        db:SetDBCtr(3, path, nil, function(d) print('#', 'reopen', d.bSucces)
          for i = 1, 5 do db:SetDBCtr(2, 'k'..i, 'v'..i, show('w')) end
          for i = 1, 5 do db:SetDBCtr(0, 'k'..i, nil, show('r')) end
        end)
      end)
    end)
  end)
end }"));
        scene.Run(5f);
        string[] r = Results(scene);
        Assert.Equal(new[] { "close true", "badopen false", "get false", "reopen true" }, r.Take(4));
        for (int i = 1; i <= 5; i++)
            Assert.Contains("r k" + i + " true v" + i, r);
        Assert.Equal(14, r.Length);

        string shipped = Path.Combine(scene.Dir, "streaming", "DataFolder");
        Directory.CreateDirectory(shipped);
        File.Copy(Path.Combine(Application.streamingAssetsPath, "DataFolder", "DataFile.db"), Path.Combine(shipped, "DataFile.db"));
        Application.streamingAssetsPath = Path.GetDirectoryName(shipped);
        DBManager db = AppFacade.Instance.GetManager<DBManager>("DBManager");
        db.SetDBCtr(DBCtrlType.Type_Close, "");
        scene.Run(0.5f);
        db.InitDataByEdit();
        bool wrote = false;
        db.SetDBCtr(DBCtrlType.Type_Updata, "edit", new byte[] { 1 }, d => wrote = d.bSucces);
        scene.Run(0.5f);
        Assert.True(wrote);
    }

    // Job 2: the first run copies the shipped DB into a persistentDataPath with capitals and opens that
    // file; a restart with the same DB version opens the kept DB as it is; a DB-version change deletes
    // the DB and the bundles, copies it again and records the version. After each restart the orders
    // run on one coroutine again (a burst all succeeds). A shipped DB that cannot be read leaves no DB
    // and no recorded version behind.
    [Fact]
    public void DbIsCopiedOnFirstRunKeptAndReplacedOnVersionChange()
    {
        using var scene = new TestScene(("load_first", Db + @"load_first = { startload = function()
  db:SetDBCtr(0, 'mark', nil, function(d) print('#', 'mark', d.ByteData) db:SetDBCtr(2, 'mark', 'kept') end)
  for i = 1, 4 do db:SetDBCtr(2, 'k'..i, 'v'..i) db:SetDBCtr(0, 'k'..i, nil, show('r')) end
end }"));
        string persistent = Path.Combine(scene.Dir, "Persist", "Data");
        Start.Configure(persistent, Application.streamingAssetsPath, scene.Dir);
        scene.Run(3f);
        Assert.True(File.Exists(Path.Combine(persistent, "DataFile.db")));
        Assert.False(Directory.Exists(Path.Combine(scene.Dir, "persist")));
        Assert.Contains("Game_RePlaceDB", scene.Log);

        AppFacade.RestartApp();
        scene.Run(3f);
        Assert.Contains("dbopenok", scene.Log);

        Directory.CreateDirectory(Path.Combine(persistent, "Assetbundles"));
        PlayerPrefs.SetString("set_dbversion", "0");
        AppFacade.RestartApp();
        scene.Run(3f);
        Assert.Equal(new[] { "mark nil", "mark kept", "mark nil" }, Results(scene).Where(r => r.StartsWith("mark")));
        Assert.Equal(12, Results(scene).Count(r => r.StartsWith("r k") && r.EndsWith("true v" + r[3])));
        Assert.False(Directory.Exists(Path.Combine(persistent, "Assetbundles")));
        Assert.Equal(AppConst.strDBVersion, PlayerPrefs.GetString("set_dbversion"));

        PlayerPrefs.SetString("set_dbversion", "0");
        Start.Configure(persistent, Path.Combine(scene.Dir, "nostreaming"), scene.Dir);
        AppFacade.RestartApp();
        scene.Run(3f);
        Assert.False(File.Exists(Path.Combine(persistent, "DataFile.db")));
        Assert.NotEqual(AppConst.strDBVersion, PlayerPrefs.GetString("set_dbversion"));
    }

    static void Bundle(string folder, string name, string text)
    {
        Directory.CreateDirectory(Path.Combine(folder, "Assetbundles"));
        File.WriteAllBytes(Path.Combine(folder, "Assetbundles", name), TestScene.Zip(("a.txt", text)));
    }

    static string Text(AssetBundle ab) => ab == null ? null : ab.LoadAsset<TextAsset>("a").text;

    // Job 3: bundles by name (any case) from persistentDataPath/Assetbundles first, then
    // streamingAssetsPath/Assetbundles; cached, so a second request is answered at once; a missing one
    // reaches the callback as null; ReloadAB, RemoveBundle and ClearBundle replace, drop and clear the
    // cache; with small pictures "build" loads "build_small", which is not kept (a no-cache name).
    [Fact]
    public void BundlesLoadInOrderAreCachedAndReplaced()
    {
        using var scene = new TestScene(("load_first", "load_first = { startload = function() end }"));
        scene.Run(1f);
        string persistent = Application.persistentDataPath, streaming = Path.Combine(scene.Dir, "streaming");
        Application.streamingAssetsPath = streaming;
        Bundle(persistent, "b1", "p-b1");
        Bundle(streaming, "b1", "s-b1");
        Bundle(streaming, "b2", "s-b2");
        Bundle(streaming, "build_small", "small");
        DBManager db = AppFacade.Instance.GetManager<DBManager>("DBManager");
        var got = new List<(string name, AssetBundle ab, string text)>();
        void Get(string name) => db.SetDBCtr(DBCtrlType.Type_Get, name, null, null, ab => got.Add((name, ab, Text(ab))), true);
        string[] Seen() => got.Select(g => g.name + ":" + g.text).ToArray();

        foreach (string name in new[] { "B1", "b2", "b2", "nobundle" })
            Get(name);
        scene.Run(0.5f);
        Assert.Equal(new[] { "B1:p-b1", "b2:s-b2", "b2:s-b2", "nobundle:" }, Seen());
        Assert.Same(got[1].ab, got[2].ab);
        Assert.Null(got[3].ab);

        Bundle(persistent, "b1", "p2-b1");
        got.Clear();
        Get("b1");
        db.RemoveBundle("B1");
        Get("b1");
        db.ReloadAB("b2", TestScene.Zip(("a.txt", "r-b2")));
        Get("b2");
        AppFacade.Instance.AppGameManager.GetComponent<GameManager>().bUseSmallPic = true;
        Get("Build");
        scene.Run(0.5f);
        Get("build");
        db.ClearBundle();
        Get("b2");
        scene.Run(0.5f);
        Assert.Equal(new[] { "b1:p-b1", "b2:r-b2", "b1:p2-b1", "Build:small", "build:small", "b2:s-b2" }, Seen());
        Assert.NotSame(got[3].ab, got[4].ab);
    }

    // Job 4: the version JSON that SaveVerSion writes (with and without bundle versions) is what
    // GetLocalVersion hands to Lua's update_check.connectserver, and it parses.
    [Fact]
    public void SavedVersionIsTheJsonGetLocalVersionReads()
    {
        using var scene = new TestScene(
            ("load_first", Db + "load_first = { startload = function() db:SaveVerSion({gameversion = '1.0.2', fileversion = 7}) end }"),
            ("update_check", "update_check = { connectserver = function(s) print('connectserver:' .. s) end }"));
        scene.Run(1f);
        UpdateManager um = AppFacade.Instance.GetManager<UpdateManager>("UpdateManager");
        um.GetLocalVersion();
        scene.Run(1f);
        var abs = new Hashtable { { "lua", 3 } };
        AppFacade.Instance.GetManager<DBManager>("DBManager").SaveVerSion(new Hashtable { { "gameversion", "1.1" }, { "abversion", abs } });
        um.GetLocalVersion();
        scene.Run(1f);
        string[] json = scene.Log.Split('\n').Where(l => l.StartsWith("connectserver:")).Select(l => l.Substring(14).Trim()).ToArray();
        Assert.Equal(2, json.Length);
        JsonElement v1 = JsonDocument.Parse(json[0]).RootElement, v2 = JsonDocument.Parse(json[1]).RootElement;
        Assert.Equal("1.0.2", v1.GetProperty("gameversion").GetString());
        Assert.Equal(7, v1.GetProperty("fileversion").GetInt32());
        Assert.Equal(1, v2.GetProperty("fileversion").GetInt32());
        Assert.Equal(3, v2.GetProperty("abversion").GetProperty("lua").GetInt32());
    }

    // ParseByteToVerSion: a remote file (version line, group line, "name,version" lines) and a local one
    // (no group line); a version that does not parse counts as 1.
    [Fact]
    public void VersionFilesParse()
    {
        VersionData remote = DBManager.ParseByteToVerSion("ver:12\ngroups:a,b;c;\nlua,3\nui3,4\n");
        Assert.Equal(12, remote.nFileVerSion);
        Assert.Equal(new[] { new[] { "a", "b" }, new[] { "c" } }, remote.FileGroup.Select(g => g.ToArray()));
        Assert.Equal(new Dictionary<string, int> { { "lua", 3 }, { "ui3", 4 } }, remote.FileVersion);
        VersionData local = DBManager.ParseByteToVerSion("ver:x\nlua,2", true);
        Assert.Equal(1, local.nFileVerSion);
        Assert.Null(local.FileGroup);
        Assert.Equal(2, local.FileVersion["lua"]);
        Assert.Null(DBManager.ParseByteToVerSion(""));
    }

    // Job 5: Add runs func(param) once after delay seconds of game time; StopAllTimer drops what is
    // pending (StartAllTimer then runs only new timers); Reset clears.
    [Fact]
    public void TimersRunOnceAfterTheirDelay()
    {
        using var scene = new TestScene(("load_first", "load_first = { startload = function() end }"));
        scene.Run(0.5f);
        TimerManager tm = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        var fired = new List<(object p, float at)>();
        float t0 = Time.time;
        tm.Add(0.5f, p => fired.Add((p, Time.time)), "a");
        tm.Add(1f, p => fired.Add((p, Time.time)), "b");
        scene.Run(0.8f);
        Assert.Equal("a", Assert.Single(fired).p);
        Assert.InRange(fired[0].at - t0, 0.5f, 0.6f);
        tm.StopAllTimer();
        scene.Run(0.5f);
        tm.StartAllTimer();
        tm.Add(0.2f, p => fired.Add((p, Time.time)), "c");
        scene.Run(1f);
        Assert.Equal(new object[] { "a", "c" }, fired.Select(f => f.p));
        tm.Add(0.2f, p => fired.Add((p, Time.time)), "d");
        tm.Reset();
        scene.Run(1f);
        Assert.Equal(2, fired.Count);
    }
}
