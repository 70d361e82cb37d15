using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 8: UpdateManager from the start with AppConst.UpdateMode on, driven by the test's own update_check.lua
// (the boot runs it and calls update_check.connectserver) against the stand-in gateway (TCP) and CDN (HTTP)
// of stubs/Server, both serving a content folder. Lua's callbacks print their name and arguments.
public class UpdateTests : IDisposable
{
    const string Callbacks = @"
panel_tongzhi = { InitData = function(k) print('tongzhi ' .. k) end }
for _, f in ipairs({ 'addtodonelist', 'addtoerrorlist', 'saveserverversion', 'savelocalversion', 'retrydownload', 'tonext', 'onGatewayReqFinish' }) do
  update_check[f] = update_check[f] or function(...) print(f, ...) end
end";
    readonly string content = Path.Combine(Path.GetTempPath(), "cdn-" + Guid.NewGuid().ToString("N"));
    Server.Ports ports;
    TestScene scene;

    public void Dispose()
    {
        Server.Stop();
        scene?.Dispose();
        AppConst.UpdateMode = false;
        AppConst.LuaServerMode = false;
        Directory.Delete(content, true);
    }

    // The start with update_check.lua (GATE and HTTP the stand-in's ports, URL its http root, um the
    // UpdateManager; the test's lua defines update_check.connectserver) and the content files.
    void Boot(string lua, int http = 0, params (string path, byte[] data)[] files)
    {
        Put(files);
        ports = Server.Start(content, 0, 0, http);
        AppConst.UpdateMode = true;
        scene = new TestScene(("update_check", "GATE = " + ports.Gate + " HTTP = " + ports.Http + " URL = 'http://127.0.0.1:' .. HTTP .. '/'" +
            "\num = UnityEngine.GameObject.Find('GameManager'):GetComponent('UpdateManager')\nupdate_check = {}\n" + lua + Callbacks),
            ("load_first", "load_first = { startload = function() print('startload') if onload then onload() end end }"));
        TestScene.FramesWithServer(2f);
    }

    void Put(params (string path, byte[] data)[] files)
    {
        Directory.CreateDirectory(content);
        foreach (var (path, data) in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(content, path)));
            File.WriteAllBytes(Path.Combine(content, path), data);
        }
    }

    static byte[] T(string s) => Encoding.UTF8.GetBytes(s);

    // Frames until the log shows part: the stand-in answers HTTP on its own threads, in real time (bounded).
    void Until(string part, int ms = 10000)
    {
        for (DateTime end = DateTime.Now.AddMilliseconds(ms); !Log.Contains(part) && DateTime.Now < end; )
            TestScene.FramesWithServer(0.1f);
    }

    string Log => scene.Log;

    // Job 1: GetLocalVersion runs update_check and calls connectserver with "" on a fresh DB; what the first
    // run stores (proto_all, the version saved by DBManager.SaveVerSion) comes back on the next boot.
    [Fact]
    public void LocalVersionGoesToConnectServer()
    {
        Boot(@"function update_check.connectserver(s)
  print('connectserver [' .. s .. ']')
  if s ~= '' then return end
  local db = UnityEngine.GameObject.Find('GameManager'):GetComponent('DBManager')
  db:SetDBCtr(2, 'proto_all', 'print(""proto_all ran"")', nil, nil, false)
  db:SaveVerSion({ gameversion = '1.0.1', fileversion = 3 })
end");
        Assert.Contains("connectserver []", Log);
        Assert.DoesNotContain("proto_all ran", Log);
        AppFacade.RestartApp();
        TestScene.FramesWithServer(2f);
        Assert.Contains("proto_all ran", Log);
        Assert.Contains("connectserver [{\"gameversion\":\"1.0.1\",\"fileversion\":3}]", Log);
    }

    // Job 2: the gateway over TCP on one kept connection: a "file" reply is run as Lua, then the callback;
    // another command's reply goes to the callback as text; a missing file (empty reply) fails with the
    // notice; after CloseGateWaySocket the next request connects again.
    [Fact]
    public void GatewayOverTcp()
    {
        Boot(@"function update_check.connectserver(s)
  print('file', um:ConnectGateWayByIp('127.0.0.1', GATE, 'localhost', GATE, 'update_ver', function() print('file callback', VER) end))
  print('data', um:GetDataFromGate('version', '127.0.0.1', GATE, 'localhost', GATE, 'android', function(t) print('text [' .. t .. ']') end))
  print('miss', um:ConnectGateWayByIp('127.0.0.1', GATE, 'localhost', GATE, 'nothere', nil))
  um:CloseGateWaySocket()
  print('again', um:GetDataFromGate('version', '127.0.0.1', GATE, 'localhost', GATE, 'android', nil))
end", 0, ("update_ver.txt", T("VER = 7 --" + new string('-', 120))), ("version/android", T("v=7")));
        string s = Log;
        Assert.True(TestScene.Index(Log, "file callback\t7") < TestScene.Index(Log, "file\ttrue"));
        Assert.Contains("text [v=7]", s);
        Assert.Contains("data\ttrue", s);
        Assert.Contains("miss\tfalse", s);
        Assert.Contains("getnotherefail", s);
        Assert.Contains("tongzhi nonet", s);
        Assert.Contains("again\ttrue", s);
        Assert.Equal(2, TestScene.Count(s, "delay "));
        Assert.Contains("server gate file nothere.txt 0 bytes", s);
    }

    // A gateway of the test's own that answers each connection as told: a 3-byte reply, a header that
    // promises 10 bytes and sends 4 before closing, a reset, an answer that closes at the next request
    // (keep), a close with no answer.
    static int FakeGate(params string[] answers)
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        new Thread(() =>
        {
            List<Socket> keep = new List<Socket>();
            foreach (string a in answers)
            {
                Socket s = l.AcceptSocket();
                s.Receive(new byte[1024]);
                if (a == "short")
                    s.Send(new byte[] { 0, 7, 0, 0 });
                else if (a == "cut")
                    s.Send(new byte[] { 0, 14, 0, 0, 0, 10, 1, 2, 3, 4 });
                else if (a == "keep")
                {
                    s.Send(new byte[] { 0, 7, 0, 0, 0, 3, 118, 61, 56 });
                    s.Receive(new byte[1024]);
                }
                else if (a == "reset")
                    s.LingerState = new LingerOption(true, 0);
                if (a == "short")
                    keep.Add(s);
                else
                    s.Close();
            }
            Thread.Sleep(2000);
            l.Stop();
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    // Job 2, error paths: refused on both ports, or on the first port with a domain that does not
    // resolve, gives connect_error; refused on the first port goes on to the domain's; a short header gives len_error, a cut body read_error2, a reset read_error, and the next
    // request after the reset connects again. A kept connection that the gateway closed is tried once more
    // on a new one; a new one that the gateway closes gives read_error at once.
    [Fact]
    public void GatewayErrorsGiveTheirCodes()
    {
        int closed = TestScene.ClosedPort();
        int fake = FakeGate("short", "cut", "reset"), fake2 = FakeGate("keep", "keep", "close", "close", "close");
        Boot(@"function get(p, p2, d) print('got', um:GetDataFromGate('version', '127.0.0.1', p, d or 'localhost', p2, 'android', nil)) end
function update_check.connectserver(s)
  get(CLOSED, CLOSED, 'nohost.invalid') get(CLOSED, CLOSED) get(CLOSED, GATE) um:CloseGateWaySocket()
  get(FAKE, FAKE) um:CloseGateWaySocket() get(FAKE, FAKE) um:CloseGateWaySocket() get(FAKE, FAKE) get(GATE, GATE)
  um:CloseGateWaySocket() get(FAKE2, FAKE2) get(FAKE2, FAKE2) um:CloseGateWaySocket() get(FAKE2, FAKE2)
end".Replace("CLOSED", closed.ToString()).Replace("FAKE2", fake2.ToString()).Replace("FAKE", fake.ToString()), 0, ("version/android", T("v=7")));
        string s = Log;
        string[] codes = { "connect_error", "connect_error", "ok", "len_error", "read_error2", "read_error", "ok", "ok", "ok", "read_error" };
        int at = 0;
        foreach (string code in codes)
            Assert.True((at = s.IndexOf("download " + code + "\n", at) + 1) > 0, code);
        Assert.Equal(6, TestScene.Count(s, "got\tfalse"));
        Assert.Equal(6, TestScene.Count(s, "connectgatefail"));
        Assert.Equal(8, TestScene.Count(s, "delay "));
    }

    // Job 3: parallel HTTP gateway requests; onGatewayReqFinish once all are done; GetGatewayReq gives the
    // text ("" for a failed one, index_error out of range); DoGatewayFile runs one as Lua; ParseProtoCol
    // takes proto_all (at least 100 bytes) and keeps it in the DB, where the next boot finds it.
    [Fact]
    public void GatewayOverHttp()
    {
        Boot(@"function update_check.connectserver(s)
  if s ~= '' then return end
  for _, f in ipairs({ 'ver.txt', 'conf.lua', 'proto_all.lua', 'gone.txt' }) do um:AddGatewayReq(URL .. 'gate/' .. f) end
  um:StartGatewayReq()
end
function update_check.onGatewayReqFinish()
  print('finish [' .. um:GetGatewayReq(0) .. '] [' .. um:GetGatewayReq(3) .. '] ' .. um:GetGatewayReq(4))
  print('do', um:DoGatewayFile('conf', 1), CONF)
  print('proto', um:ParseProtoCol(0), um:ParseProtoCol(2), um:ParseProtoCol(5))
  um:ClearGateWayRea()
  print('cleared', um:GetGatewayReq(0))
  local db = UnityEngine.GameObject.Find('GameManager'):GetComponent('DBManager')
  db:SaveVerSion({ gameversion = '1' })
end", 0, ("gate/ver.txt", T("1.0.2")), ("gate/conf.lua", T("CONF = 'set'")),
            ("gate/proto_all.lua", T("print('proto from gate') --" + new string('-', 100))));
        Until("cleared");
        Assert.Equal(1, TestScene.Count(Log, "finish [1.0.2] [] index_error"));
        Assert.Contains("do\tok\tset", Log);
        Assert.Contains("proto\tfalse\ttrue\tfalse", Log);
        Assert.Contains("cleared\tindex_error", Log);
        TestScene.FramesWithServer(1f);
        int before = Log.Length;
        AppFacade.RestartApp();
        Until("proto from gate");
        Assert.Contains("proto from gate", Log.Substring(before));
    }

    // Job 4: StartUpdateData + StartUpdateByHash download each bundle from CDN/android/AB/<folder>/<name> to
    // persistentDataPath/Assetbundles, reload lua (its files become loadable) and ui3, call addtodonelist,
    // saveserverversion, and go on to OnInitialize (load_first.startload).
    [Fact]
    public void CdnUpdatesBundlesAndGoesOn()
    {
        byte[] lua = TestScene.Zip(("news.lua", "print('news from cdn')"));
        Boot(@"function update_check.connectserver(s) um:StartUpdateData(URL, 2, false) um:StartUpdateByHash({ lua = 1, ui3 = 2 }) end
function onload() require('news') end", 0, ("android/AB/1/lua", lua), ("android/AB/2/ui3", TestScene.Zip(("a.txt", "ui3 v2"))));
        Until("news from cdn");
        string s = Log;
        Assert.Contains("addtodonelist\tlua\t1", s);
        Assert.Contains("addtodonelist\tui3\t2", s);
        Assert.True(TestScene.Index(Log, "saveserverversion") < TestScene.Index(Log, "startload"));
        Assert.DoesNotContain("savelocalversion", s);
        Assert.Equal(lua, File.ReadAllBytes(Path.Combine(scene.Dir, "persistent", "Assetbundles", "lua")));
        string ui3 = null;
        AppFacade.Instance.GetManager<DBManager>("DBManager").SetDBCtr(DBCtrlType.Type_Get, "ui3", null, null, ab => ui3 = ab.LoadAsset<TextAsset>("a").text, true);
        TestScene.FramesWithServer(0.5f);
        Assert.Equal("ui3 v2", ui3);
    }

    // Job 4, a missing CDN file: tried twice (the retry), then addtoerrorlist, savelocalversion, and the game
    // goes on when the update is not mandatory.
    [Fact]
    public void CdnMissingFileRetriedOnceThenGoesOn()
    {
        Boot("function update_check.connectserver(s) um:StartUpdateData(URL, 2, false) um:StartUpdateByHash({ lua = 1, gone = 1 }) end",
            0, ("android/AB/1/lua", TestScene.Zip(("x.lua", ""))));
        Until("startload");
        string s = Log;
        Assert.Equal(2, TestScene.Count(s, "GET /android/AB/1/gone -> 404"));
        Assert.Equal(1, TestScene.Count(s, "addtoerrorlist\tgone\t1"));
        Assert.Contains("addtodonelist\tlua\t1", s);
        Assert.True(TestScene.Index(Log, "savelocalversion") < TestScene.Index(Log, "startload"));
        Assert.DoesNotContain("saveserverversion", s);
        Assert.DoesNotContain("retrydownload", s);
    }

    // Job 4, mandatory: a failed update calls retrydownload and does not go on; the retry Lua starts, once
    // the file is there, downloads it once, saves the server version and goes on.
    [Fact]
    public void MandatoryUpdateRetriesUntilDone()
    {
        Boot(@"function update_check.connectserver(s) retry() end
function retry() um:StartUpdateData(URL, 1, true) um:StartUpdateByHash({ gone = 1 }) end", 0);
        Until("retrydownload");
        TestScene.FramesWithServer(1f);
        Assert.DoesNotContain("startload", Log);
        Put(("android/AB/1/gone", TestScene.Zip(("x.txt", ""))));
        Util.CallGlobalMethod("retry");
        Until("startload");
        Assert.Equal(1, TestScene.Count(Log, "addtodonelist\tgone\t1"));
        Assert.Contains("saveserverversion", Log);
    }

    // Job 4: DownLoadDataByName stores a data file from CDN/android/AB/<folder>/<name> in the DB under its
    // name and calls tonext; a missing one calls addtoerrorlist and stores nothing.
    [Fact]
    public void DataFileStoredInDbUnderItsName()
    {
        Boot(@"function update_check.connectserver(s) um:StartUpdateData(URL, 2, false) um:DownLoadDataByName('cfg', '3') um:DownLoadDataByName('gone', '3') end
local db = UnityEngine.GameObject.Find('GameManager'):GetComponent('DBManager')
function check() for _, k in ipairs({ 'cfg', 'gone' }) do db:SetDBCtr(0, k, nil, function(d) print('db', k, d.bSucces, d.ByteData) end, nil, false) end end",
            0, ("android/AB/3/cfg", T("cfg data")));
        Until("addtoerrorlist\tgone");
        Until("tonext");
        TestScene.FramesWithServer(0.5f);
        Util.CallGlobalMethod("check");
        TestScene.FramesWithServer(1f);
        string s = Log;
        Assert.Contains("db\tcfg\ttrue\tcfg data", s);
        Assert.Contains("db\tgone\tfalse\tnil", s);
        Assert.Equal(1, TestScene.Count(s, "tonext"));
    }

    // Job 5: AppConst.LuaServerMode: after the update, FileList.txt and each Lua file come from the developer
    // server at "http://" + strLocalIP + ":9999/" (the setting points it at 127.0.0.1; the stand-in serves
    // HTTP on 9999 in this test), then InitEnd runs the fetched load_first.
    [Fact]
    public void LuaServerModeFetchesLuaThenInitEnd()
    {
        AppConst.LuaServerMode = true;
        Boot("function update_check.connectserver(s) um:StartUpdateData(URL, 0, false) um:StartUpdateByHash({}) end", 9999,
            ("FileList.txt", T("load_first.lua,extra.lua,")),
            ("load_first.lua", T("load_first = { startload = function() require('extra') print('server startload') end }")),
            ("extra.lua", T("print('extra from server')")));
        Until("server startload");
        string s = Log;
        Assert.Contains("GET /FileList.txt -> 200", s);
        Assert.Contains("GET /extra.lua -> 200", s);
        Assert.Contains("extra from server", s);
        Assert.True(TestScene.Index(Log, "extra.luais Download ok") < TestScene.Index(Log, "InitEnd"));
    }

    // Job 6: the loading bar on the scene's placeholders: ShowUpdateUI empties it; RefreshProcess fills it
    // toward cur/total, 0.005 a frame, and ignores a lower value; SetProcessText; SetTimeProcess steps once a
    // second and calls back when done; EndTimeProcess lets a lower value in again; HideUpDateUI destroys it
    // and later calls pass.
    [Fact]
    public void LoadingBar()
    {
        Boot(@"function update_check.connectserver(s) end
function step(f, ...) um[f](um, ...) end
function timed() um:SetTimeProcess('wait', 2, function() print('timed done') end) end");
        Image bar = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Image/Image/Image").GetComponent<Image>();
        Text text = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Image/Text").GetComponent<Text>();
        Util.CallGlobalMethod("step", "ShowUpdateUI");
        Assert.Equal((0f, ""), (bar.fillAmount, text.text));
        Util.CallGlobalMethod("step", "RefreshProcess", 60, 100);
        Util.CallGlobalMethod("step", "RefreshProcess", 40, 100);
        TestScene.FramesWithServer(5f);
        Assert.InRange(bar.fillAmount, 0.6f, 0.606f);
        Assert.Equal("60 / 100", text.text);
        Util.CallGlobalMethod("step", "SetProcessText", "hello");
        Assert.Equal("hello", text.text);
        Util.CallGlobalMethod("timed");
        TestScene.FramesWithServer(1.5f);
        Assert.DoesNotContain("timed done", Log);
        TestScene.FramesWithServer(5f);
        Assert.Equal(1, TestScene.Count(Log, "timed done"));
        Assert.Equal("100 / 100", text.text);
        Util.CallGlobalMethod("step", "ShowUpdateUI");
        Util.CallGlobalMethod("step", "EndTimeProcess");
        Util.CallGlobalMethod("step", "RefreshProcess", 30, 100);
        TestScene.FramesWithServer(3f);
        Assert.InRange(bar.fillAmount, 0.3f, 0.306f);
        Util.CallGlobalMethod("step", "HideUpDateUI");
        TestScene.FramesWithServer(0.1f);
        Assert.Null(GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading"));
        Util.CallGlobalMethod("step", "RefreshProcess", 90, 100);
        Util.CallGlobalMethod("step", "ShowUpdateUI");
        TestScene.FramesWithServer(0.5f);
        Assert.DoesNotContain("Exception", Log);
    }
}
