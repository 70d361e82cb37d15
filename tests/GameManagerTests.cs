using System;
using System.IO;
using System.IO.Compression;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// GameManager's jobs as the program joins them: the start's scene boots, load_first.startload (the
// test's Lua) drives GameManager through its wrap, and the results show in the log or in what was stored.
public class GameManagerTests
{
    const string Gm = "gm = LuaFramework.LuaHelper.GetGameManager()\n";


    // A new start of the program on the same persistent folder (the old scene is gone).
    static void StartAgain(TestScene scene)
    {
        TestScene.DestroyScene();
        Start.BuildScene();
        scene.Run(2f);
    }

    // Lua reaches GameManager through its wrap (which wants every argument, and a bad one is a Lua error
    // that pcall catches) and any other object by reflection; C# calls Lua functions by name and gets their results.
    [Fact]
    public void LuaAndCSharpCallEachOther()
    {
        using var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function()
  gm:SetMusicOn(false)
  print('music', gm.bMusicON, UnityEngine.GameObject.Find('GameManager'):GetComponent('MusicManager').bMusicOn)
  print('bad', pcall(gm.SetMusicOn, gm, 'on'))
  print('count', pcall(gm.SetDataToDB, gm, 'k', 'v'))
  print('db', UnityEngine.GameObject.Find('GameManager'):GetComponent('DBManager').name)
end }
calc = { add = function(a, b) return a + b, 'sum' end }
function fail() error('lua fault') end"));
        scene.Run(2f);
        Assert.Contains("music\tfalse\tfalse", scene.Log);
        Assert.Contains("bad argument #2 (boolean expected, got string)", scene.Log);
        Assert.Contains("count\tfalse\tno overload for method takes '3' arguments", scene.Log);
        Assert.Contains("db\tGameManager", scene.Log);
        Assert.Equal(new object[] { 5.0, "sum" }, Util.CallMethod("calc", "add", 2, 3));
        Assert.Null(Util.CallGlobalMethod("nothere"));
        Assert.Contains("lua fault", Assert.Throws<LuaException>(() => Util.CallGlobalMethod("fail")).Message);
    }

    // A panel made by LoadingFirst carries a LuaBehaviour that hands Awake, Start, its button clicks,
    // slider changes and OnDestroy to the Lua module of the panel's name; RemoveClick unbinds a button;
    // SetEffect puts the named effect under a parent.
    [Fact]
    public void LuaBehaviourForwardsPanelEventsToItsModule()
    {
        using var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function()
  require 'panel_login'
  gm:LoadingFirst({ { name = 'panel_login', fun = 2 } })
end }
noviceguide = { checkwait = function(n) print('checkwait', n) end }"), ("panel_login", @"panel_login = {}
function panel_login.Awake(go)
  lb = go:GetComponent('LuaBehaviour')
  local b = UnityEngine.GameObject('ok')
  b.transform:SetParent(go.transform)
  b:AddComponent(UnityEngine.UI.Button)
  lb:AddClick(b, function(o) print('click', o.name) end)
  local s = UnityEngine.GameObject('vol')
  s.transform:SetParent(go.transform)
  s:AddComponent(UnityEngine.UI.Slider)
  print('Awake', go.name)
end
function panel_login.Start()
  print('Start', lb:GetUIType())
  lb:addSliderChange('panel_login/vol', function(o, v) print('slide', o.name, v) end)
  lb:SetEffect('fx_star', lb.transform)
end
function panel_login.clearUI() print('clearUI') end
function panel_login.unbind() lb:RemoveClick(lb.transform:Find('ok').gameObject) end"), ("Main", "function Main() lb:Enable() end"));
        scene.Bundle("panel_login", ("panel_login.prefab", ""));
        File.WriteAllText(Path.Combine(scene.Dir, "Resources", "fx_star.prefab"), "spark: UnityEngine.Transform");
        scene.Run(2f);
        GameObject panel = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/MainRoot/panel_login");
        Assert.NotNull(panel.transform.Find("fx_star(Clone)/spark"));
        Button ok = panel.transform.Find("ok").GetComponent<Button>();
        ok.onClick.Invoke();
        panel.transform.Find("vol").GetComponent<Slider>().value = 0.5f;
        Util.CallMethod("panel_login", "unbind");
        ok.onClick.Invoke();
        UnityEngine.Object.Destroy(panel);
        Player.Frame(1f / 30f);
        string log = scene.Log;
        string[] steps = { "Awake\tpanel_login", "Start\t2", "checkwait\tpanel_login", "click\tok", "slide\tvol\t0.5", "clearUI" };
        int at = 0;
        foreach (string step in steps)
            Assert.True((at = log.IndexOf(step, at)) >= 0, step);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "click"));
    }

    // The state machine (a server switch answers what NetworkManager.CompareIP says), the server clock
    // and the player record that Lua hands over.
    [Fact]
    public void GameStateClockAndPlayerRecord()
    {
        using var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function()
  print('boot', gm:GetGameState())
  print('states', gm:SetCurGameState(4), gm:GetGameState(), gm:SetCurGameState(9), gm:GetGameState(), gm:SetCurGameState(13), gm:GetGameState())
  gm:SetSystemTime(1000000, 0)
  gm:SetHash({ id = 42, name = 'bob', national_flag = 3, alliance = { id = 7 } })
  print('record', gm:GetUserDataByKey('name'), gm:GetUserDataByKey('none'), gm:GetUserDataByKeyArray('alliance', 'id'), gm:GetFlagId())
  print('me', gm:IsMe(42), gm:IsMe(41), gm:IsMe('bob'), gm:IsMe('ann'), gm:IsAllianceMember(7), gm:IsAllianceMember(8), gm:IsAllianceMember(0))
  UnityEngine.GameObject.Find('GameManager'):GetComponent('NetworkManager'):SetNewSelIP('127.0.0.1')
  print('switch', gm:SetCurGameState(6), gm:GetGameState(), gm:GetHash(), gm:SetCurGameState(6))
end }
function ReSetGame() print('ReSetGame') end
function getStringTranslation(k) return k end
function start_city_effects() print('start_city_effects') end
function clock() return gm:GetCurServerTime() end"));
        scene.Bundle("city_root", ("city_root.prefab", ""));
        scene.Run(2f);
        double t0 = (double)Util.CallGlobalMethod("clock")[0];
        scene.Run(1f);
        double t1 = (double)Util.CallGlobalMethod("clock")[0];
        Assert.Contains("boot\t3", scene.Log);
        Assert.Contains("start_city_effects\nstates\ttrue\t4\ttrue\t9\ttrue\t9", scene.Log);
        Assert.Contains("record\tbob\tnil\t7\t3", scene.Log);
        Assert.Contains("me\ttrue\tfalse\ttrue\tfalse\ttrue\tfalse\tfalse\nSelServer 127.0.0.1\nReSetGame", scene.Log);
        Assert.Contains("switch\tfalse\t4\tnil\ttrue", scene.Log);
        Assert.InRange(t0, 1000000, 1002000);
        Assert.InRange(t1 - t0, 990, 1010);
    }

    // Settings, account, country, the officer flag and the resource reminder are kept in PlayerPrefs:
    // Awake loads them at the next start of the program, and Lua gets the account through getuseid and GetUserAccount.
    [Fact]
    public void LocalSettingsAndAccountOutliveTheProgram()
    {
        using var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function()
  print('loaded', gm.bMusicON, gm.bSoundON, gm.ItemOrderON, gm.nLang, gm:GetPhoneLevel(), gm:GetContry(), gm:GetFirstShowOfficer(), gm.bNewPlayer, UnityEngine.PlayerPrefs.HasKey('newplayer'))
  gm:GetRecordAccount()
  gm:SetSystemTime(5000000, 0)
  if not UnityEngine.PlayerPrefs.HasKey('contry') then
    gm:SetMusicOn(false); gm:SetItemOrder(true); gm:SetPhoneLevel(2); gm:SaveSeting(1); gm:SetLanguage(5)
    UnityEngine.PlayerPrefs.SetInt('newplayer', 1)
    gm:SetLocalData('acc', 'pw', '77', '3', '4', 'fb') gm:GetRecordAccount()
    gm:SetContry('cn')
    gm:SetFirstShowOfficer(false)
    gm:SetRemindResType(2, 60000)
  else
    gm:LoadRemindResData()
    print('remind', gm.mRemindResType, gm.mRemindResExpireTime)
    gm:SetCancelRemind()
    gm:SetRemindResType(1, 1000)
    print('cancelled', gm.mRemindResType, UnityEngine.PlayerPrefs.GetInt('RemindResType', 0))
  end
end }
function getuseid(...) print('getuseid', gm:GetUserAccount(), ...) end
panel_main = { set_resguide_active = function(b) print('resguide', b) end }"));
        scene.Run(2f);
        Assert.Contains("loaded\ttrue\ttrue\tfalse\t3\t3\t\ttrue\tfalse\tfalse", scene.Log);
        Assert.Contains("getuseid\t\t\t\t\t\t\t\n", scene.Log);
        Assert.Contains("getuseid\tacc\tacc\tpw\t77\t3\t4\tfb", scene.Log);
        Assert.Contains("resguide\ttrue", scene.Log);
        int first = scene.Log.Length;
        StartAgain(scene);
        string again = scene.Log.Substring(first);
        Assert.Contains("loaded\tfalse\ttrue\ttrue\t5\t2\tcn\tfalse\ttrue\tfalse", again);
        Assert.Contains("getuseid\tacc\tacc\tpw\t77\t3\t4\tfb", again);
        Assert.Matches("resguide\ttrue\nremind\t2\t50600\\d\\d\nresguide\tfalse\ncancelled\t-1\t-1", again);
    }

    // Lua's key/value blobs go to SQLite and come back to its callbacks, also at the next start: chat,
    // black list, any key, the version, the server IP (as NetworkManager stores it: the IP alone) and the
    // "loginout" mark, which CheckIsCreateNewAccount reads once and deletes.
    [Fact]
    public void KeyValueBlobsRoundTripThroughSqlite()
    {
        using var scene = new TestScene(("load_first", Gm + @"local function show(tag) return function(...) print(tag, ...) end end
load_first = { startload = function()
  if not UnityEngine.PlayerPrefs.HasKey('second') then
    UnityEngine.PlayerPrefs.SetInt('second', 1)
    gm:LoadPrivateChatList(show('chat0'))
    gm:GetServerIp(show('ip0'))
    gm:CheckIsCreateNewAccount(show('new0'))
    gm:SavePrivateChatList('hello')
    gm:SaveBlackList('b1,b2', 'black_7')
    gm:SetDataToDB('versionid', '1.2.3', show('stored'))
    gm:SetDataToDB('loginout', '1', nil)
    UnityEngine.GameObject.Find('GameManager'):GetComponent('NetworkManager'):SetNewSelIP('127.0.0.1')
    UnityEngine.GameObject.Find('GameManager'):GetComponent('NetworkManager'):ConnectSever('127.0.0.2', 1)
  end
  gm:LoadPrivateChatList(show('chat'))
  gm:LoadBlackList(show('black'), 'black_7')
  gm:GetVersionNum(show('version'))
  gm:GetServerIp(show('ip'))
  gm:CheckIsCreateNewAccount(show('new'))
end }
function getStringTranslation(k) return k end"));
        scene.Run(3f);
        string log = scene.Log;
        foreach (string s in new[] { "chat0\t\n", "ip0\tnone\tnone", "new0\tfalse", "stored", "chat\thello", "black\tb1,b2", "version\t1.2.3", "ip\t127.0.0.1\t\n", "new\ttrue" })
            Assert.Contains(s, log);
        StartAgain(scene);
        string again = scene.Log.Substring(log.Length);
        foreach (string s in new[] { "chat\thello", "black\tb1,b2", "version\t1.2.3", "ip\t127.0.0.1\t\n", "new\tfalse" })
            Assert.Contains(s, again);
    }

    // The login form's checks: a name of 4-32 word characters, else an e-mail address; a password of
    // 4-32 word characters; any pattern Lua gives.
    [Fact]
    public void LoginInputChecks()
    {
        using var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function()
  print('name', gm:CheckUserName('ab_1'), gm:CheckUserName('abc'), gm:CheckUserName(string.rep('a', 33)), gm:CheckUserName('name.x@mail.com'), gm:CheckUserName('name@mail'))
  print('pass', gm:CheckPassword('pw_12'), gm:CheckPassword('pw 12'), gm:CheckPassword('pw1'))
  print('regexp', gm:CheckNameRegexp('abc', '^a'), gm:CheckNameRegexp('abc', '^b'))
end }"));
        scene.Run(1.5f);
        Assert.Contains("name\ttrue\tfalse\tfalse\ttrue\tfalse", scene.Log);
        Assert.Contains("pass\ttrue\tfalse\tfalse", scene.Log);
        Assert.Contains("regexp\ttrue\tfalse", scene.Log);
    }

    // The boot after Lua starts, with UpdateMode off: OnInitialize and InitEnd run load_first.startload,
    // whose LoadingFirst makes the panels, loads the images and runs the game's Main.lua; with UpdateMode
    // on, the update check (update_check.lua) takes over instead and load_first is not run.
    [Fact]
    public void BootHandsOverToLuaThenToTheGame()
    {
        using (var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function()
  print('startload', gm:GetGameState(), gm.bInitGame)
  gm:LoadingFirst({ { name = 'panel_login', fun = 1 } })
end }"), ("Main", "function Main() print('Main', gm:GetGameState(), UnityEngine.GameObject.Find('GUIRoot/Canvas1/GuiCamera1/MainRoot').transform.childCount) end")))
        {
            scene.Bundle("panel_login", ("panel_login.prefab", ""));
            scene.Run(2f);
            string log = scene.Log;
            string[] steps = { "Game_LoadBaseLua", "Game_LoadLUADll", "startload\t3\tfalse", "Game_LoadGameLua", "Start Game!", "Main\t4\t1", "Game_RequireLua" };
            int at = 0;
            foreach (string step in steps)
                Assert.True((at = log.IndexOf(step, at)) >= 0, step);
            Assert.True(LuaHelper.GetGameManager().bInitGame);
        }
        AppConst.UpdateMode = true;
        try
        {
            using var scene = new TestScene(("load_first", "load_first = { startload = function() print('startload') end }"),
                ("update_check", "update_check = { connectserver = function(v) print('connectserver', v, LuaFramework.LuaHelper.GetGameManager():GetGameState()) end }"));
            scene.Run(2f);
            Assert.Contains("connectserver\t\t2", scene.Log);
            Assert.DoesNotContain("startload", scene.Log);
        }
        finally
        {
            AppConst.UpdateMode = false;
        }
    }

    // RestartApp from Lua: Main.Update resets every manager on the next frame (the record and the state
    // are cleared, Lua starts anew) and boots again. Focus changes drop the frame rate to 1 and back;
    // QuitGame ends the frame loop.
    [Fact]
    public void RestartFocusAndQuit()
    {
        using var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function()
  local runs = UnityEngine.PlayerPrefs.GetInt('runs', 0) + 1
  UnityEngine.PlayerPrefs.SetInt('runs', runs)
  print('run', runs, gm:GetGameState(), gm:GetHash(), lua_mark, gm.nLang)
  lua_mark = true
  if runs == 1 then
    gm:SetLanguage(5)
    gm:SetHash({ id = 1, national_flag = 2 })
    gm:SetCurGameState(9)
    gm:RestartApp()
    print('asked', gm:GetGameState())
  end
end }
function quit() gm:QuitGame() end"));
        scene.Run(3f);
        string log = scene.Log;
        int at = 0;
        foreach (string step in new[] { "run\t1\t3\tnil\tnil\t3", "asked\t9", "~GameManager was destroyed", "Game_Start", "run\t2\t3\tnil\tnil\t5" })
            Assert.True((at = log.IndexOf(step, at)) >= 0, step);
        Player.Send("OnApplicationFocus", false);
        Assert.Equal(1, Application.targetFrameRate);
        Player.Send("OnApplicationFocus", true);
        Player.Send("OnApplicationFocus", true);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(scene.Log, "Applicaton is focus"));
        var quitting = typeof(Application).GetField("quitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        try
        {
            Util.CallGlobalMethod("quit");
            int frame = Time.frameCount;
            scene.Run(1f);
            Assert.Equal(frame, Time.frameCount);
        }
        finally
        {
            quitting.SetValue(null, false);
        }
    }

    // The city / world switch behind the cover: each switch fades the cover in (iTween) and does its work
    // in the fade's oncomplete; the city (and here the world panel's Lua) fades it out again; SetWorldActive
    // shows or hides the current map and the UI layers, and a city shown again tells panel_cityeffect.
    [Fact]
    public void CityAndWorldSwitchBehindTheCover()
    {
        using var scene = new TestScene(("load_first", Gm + @"load_first = { startload = function() end }
local function rec(n) return function(...) print('CALL', n, ...) end end
panel_main = { Enable = rec('main') } panel_serverlist = { clearcurserver = rec('clearcurserver') }
panel_cityeffect = { CloseBuildClick = rec('closebuild') }
panel_world = { Enable = function() print('CALL world', gm.nGameState) gm:HideCoverImage(rec('hidden'), 0.2) end }
function city() gm:SetHash({ id = 1, national_flag = 2 }) gm:preCreateCity() gm:CreateCity() end
function world() gm:preCreateMap() gm:CreateMap('world') end
function layers(w) gm:SetWorldActive(w, w, true, w) end"));
        scene.Bundle("city_root", ("city_root.prefab", ""));
        Transform root = GameObject.Find("GUIRoot").transform;
        scene.Run(1.5f);
        GameManager gm = LuaHelper.GetGameManager();
        Image cover = root.Find("Canvas1/GuiCamera1/Cover/Down").GetComponent<Image>();
        Util.CallGlobalMethod("city");
        scene.Run(0.4f);
        Assert.True(cover.gameObject.activeSelf);
        Assert.Equal(-10000f, gm.GuideRoot.localPosition.x);
        scene.Run(1.6f);
        Assert.Matches("CALL\tclearcurserver\n(.*\n)*CALL\tmain\nCALL\tclearcurserver", scene.Log);
        Assert.False(cover.gameObject.activeSelf);
        Assert.Equal(0f, gm.GuideRoot.localPosition.x);
        Util.CallGlobalMethod("layers", false);
        Assert.False(gm.Canvascr.gameObject.activeSelf || gm.WindowRoot.gameObject.activeSelf || gm.BottomRoot.gameObject.activeSelf);
        Util.CallGlobalMethod("layers", true);
        scene.Run(1.1f);
        Assert.True(gm.Canvascr.gameObject.activeSelf && gm.WindowRoot.gameObject.activeSelf);
        Assert.Contains("CALL\tclosebuild", scene.Log);
        Util.CallGlobalMethod("world");
        scene.Run(0.4f);
        Assert.InRange(cover.color.a, 0.5f, 1f);
        Assert.DoesNotContain("CALL world", scene.Log);
        scene.Run(0.5f);
        Assert.Contains("CALL world\t1\nCALL\thidden", scene.Log);
        Assert.False(cover.gameObject.activeSelf);
        Util.CallGlobalMethod("layers", false);
        Assert.False(gm.WorldObj.gameObject.activeSelf || gm.Canvascr.gameObject.activeSelf);
    }
}
