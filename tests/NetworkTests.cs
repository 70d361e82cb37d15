using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using LuaFramework;
using UnityEngine;
using Xunit;

// Issue 7: NetworkManager from the start, driven by the test's own Lua (load_first.lua) as the game's Lua
// would drive it, against the stand-in game server (stubs/Server), which echoes what it receives.
// The Lua frames a packet as a big-endian u16 length and a body; gs_recv pulls whole packets with GetMsg.
public class NetworkTests : IDisposable
{
    const string Common = @"
nm = UnityEngine.GameObject.Find('GameManager'):GetComponent('NetworkManager')
function pkt(s) return string.pack('>s2', s) end
function send(...) for _, s in ipairs({...}) do nm:SendMessage(pkt(s)) end end
function gs_recv()
  while true do
    local h = nm:GetMsg(2)
    if h == nil then nm:SetReciveFlag(false) return end
    local n = string.unpack('>I2', h)
    local body = nm:GetMsg(n)
    if body == nil then print('short read') nm:InsertMsg(h) nm:SetReciveFlag(false) return end
    print('recv ' .. body)
    if on_packet then on_packet(body) end
  end
end
";
    readonly Server.Ports ports = Server.Start(Path.GetTempPath());
    TestScene scene;

    public void Dispose()
    {
        Server.Stop();
        scene?.Dispose();
    }

    // The start with the test's Lua: load_first.startload calls the Lua function start().
    NetworkManager Boot(string lua, int port = 0)
    {
        scene = new TestScene(("load_first", "PORT = " + (port == 0 ? ports.Game : port) + "\n" + Common + lua +
            "\nload_first = { startload = function() start() end }"));
        TestScene.FramesWithServer(2f);
        return AppFacade.Instance.GetManager<NetworkManager>("NetworkManager");
    }

    static object[] Lua(string func, params object[] args) => Util.CallGlobalMethod(func, args);

    string Log => scene.Log;

    // Job 1: ConnectSever from Lua; the connect check hands over to Lua's isconnectserver.
    [Fact]
    public void ConnectsAndAsksLua()
    {
        NetworkManager nm = Boot("function isconnectserver() print('isconnectserver asked') return true, 0 end\n" +
            "function start() nm:ConnectSever('127.0.0.1', PORT) end");
        Assert.Contains("connectIP:127.0.0.1:" + ports.Game, Log);
        Assert.Contains("isconnectserver asked", Log);
        Assert.Equal("127.0.0.1", nm.GetCurServerIP());
    }

    // Job 1, error path: nothing listens on the port, so the packet is dropped, never sent.
    [Fact]
    public void RefusedConnectionDropsPackets()
    {
        int closed = TestScene.ClosedPort();
        Boot("function start() nm:ConnectSever('127.0.0.1', PORT) end", closed);
        Lua("send", "lost");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("Socket Not Connected", Log);
        Assert.DoesNotContain("recv lost", Log);
    }

    // Job 2: packets built in Lua go out one a frame, in order (logged in hex with bPostInfoToServer, the
    // setting SelServer's hidden clicks turn on), and come back in order.
    [Fact]
    public void SendsPacketsInOrder()
    {
        Boot("function start() nm:ConnectSever('127.0.0.1', PORT) end");
        AppConst.bPostInfoToServer = true;
        Lua("send", "one", "two", "three");
        TestScene.FramesWithServer(1f);
        AppConst.bPostInfoToServer = false;
        string s = Log;
        Assert.True(TestScene.Index(s, "Send:00036F6E65") < TestScene.Index(s, "Send:000374776F"));
        Assert.True(TestScene.Index(s, "recv one") < TestScene.Index(s, "recv two") && TestScene.Index(s, "recv two") < TestScene.Index(s, "recv three"));
        Assert.Contains("server game echo", s);
    }

    // Job 3: GetMsg gives exactly n bytes across reads, or nil without consuming (short read, header pushed
    // back with InsertMsg); CoverMsgToList puts bytes in the buffer that gs_recv then reads.
    [Fact]
    public void ReceivesWholePacketsAcrossShortReads()
    {
        Boot("function start() nm:ConnectSever('127.0.0.1', PORT) end\n" +
            "function part() nm:SendMessage(string.pack('>I2', 11) .. 'hello') end\nfunction rest() nm:SendMessage(' world') end\n" +
            "function cover() nm:CoverMsgToList(pkt('covered')) nm:SetReciveFlag(true) end");
        Lua("part");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("short read", Log);
        Assert.DoesNotContain("recv hello", Log);
        Lua("rest");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("recv hello world", Log);
        Lua("cover");
        TestScene.FramesWithServer(0.2f);
        Assert.Contains("recv covered", Log);
    }

    // Job 4: StartHeartMsg calls Lua SendHeart every 5 s; the echoed reply is recorded with ReciveHeartMsg;
    // StopHeartMsg ends it. Silence past 10 s (wall clock) calls call_reconnect_message_box.
    [Fact]
    public void HeartbeatAndWatchdog()
    {
        Boot("function SendHeart() print('send heart') nm:SendMessage(pkt('heart')) end\n" +
            "function on_packet(b) if b == 'heart' and answer then nm:ReciveHeartMsg() print('heart reply') end end\n" +
            "function call_reconnect_message_box() print('reconnect box') end\n" +
            "function start() answer = true nm:ConnectSever('127.0.0.1', PORT) nm:StartHeartMsg() end\n" +
            "function silent() answer = false end\nfunction stop() nm:StopHeartMsg() end");
        TestScene.FramesWithServer(11f, 0.1f);
        Assert.Equal(4, Log.Split("send heart").Length);
        Assert.Contains("heart reply", Log);
        Assert.DoesNotContain("reconnect box", Log);
        Lua("silent");
        Thread.Sleep(10500);
        TestScene.FramesWithServer(7f, 0.1f);
        Assert.Contains("Check Is No Connect", Log);
        Assert.Contains("reconnect box", Log);
        Lua("stop");
        int n = Log.Split("Heart Msg!").Length;
        TestScene.FramesWithServer(6f, 0.1f);
        Assert.Equal(n, Log.Split("Heart Msg!").Length);
    }

    // Job 5: ReconnectGame makes a new connection and hides the wait panel; with the server gone, three
    // tries end in the error box. The wait panel is a prefab (art): its placeholder carries no WaitPanel,
    // so the test gives GameManager one.
    [Fact]
    public void ReconnectsAndGivesUpAfterThreeTries()
    {
        NetworkManager nm = Boot("function start() nm:ConnectSever('127.0.0.1', PORT) end\n" +
            "function reconnect() nm:ReconnectGame() end\n" +
            "function call_message_box(k, code) print('message box ' .. k .. ' ' .. code) end");
        GameObject wait = new GameObject("waitpanel");
        wait.transform.SetParent(GameObject.Find("GUIRoot").transform);
        typeof(GameManager).GetField("waitscr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(AppFacade.Instance.GetManager<GameManager>("GameManager"), wait.AddComponent<WaitPanel>());
        Lua("reconnect");
        TestScene.FramesWithServer(1f);
        Assert.True(wait.activeSelf);
        TestScene.FramesWithServer(10f, 0.25f);
        Assert.False(wait.activeSelf);
        nm.SetIsReconnect(false);
        Lua("send", "again");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("recv again", Log);

        Server.Stop();
        Lua("reconnect");
        TestScene.FramesWithServer(32f, 0.25f);
        Assert.Contains("The 2  time", Log);
        Assert.Contains("message box net_work_error 10053", Log);
        Assert.False(nm.bReconnecting);
    }

    // Job 5: a server picked in the list (SetNewSelIP) differs from the current one, so the game resets,
    // Lua ReSetGame runs and the picked server is dialled on port 2016; GetServerIp reads the stored IP back.
    [Fact]
    public void SwitchesServerAndStoresIt()
    {
        NetworkManager nm = Boot("function start() nm:ConnectSever('127.0.0.1', PORT) LuaFramework.LuaHelper.GetGameManager():SetHash({ national_flag = 1 }) end\n" +
            "function ReSetGame() print('lua ReSetGame') end\n" +
            "function pick() LuaFramework.LuaHelper.GetGameManager().CurState = GameState.Game_ChangeSever nm:SetNewSelIP('127.0.0.2') end\n" +
            "function readip() LuaFramework.LuaHelper.GetGameManager():GetServerIp(function(ip) print('stored ip ' .. ip) end) end");
        Lua("pick");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("SelServer 127.0.0.2", Log);
        Assert.Contains("lua ReSetGame", Log);
        Assert.Contains("connectIP:127.0.0.2:2016", Log);
        Assert.Equal("127.0.0.2", nm.strNewIP);
        Lua("readip");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("stored ip 127.0.0.2", Log);
    }

    // Job 6: ParseUrlToIp, Closed (the link is gone for sending), and a restart after Reset still receives.
    [Fact]
    public void ResolvesClosesAndReceivesAfterRestart()
    {
        Boot("function start() print('resolved ' .. nm:ParseUrlToIp('localhost')) nm:ConnectSever('127.0.0.1', PORT) end\n" +
            "function close() nm:Closed() send('after close') end");
        Lua("send", "boot");
        TestScene.FramesWithServer(0.5f);
        string resolved = Log.Split('\n').First(x => x.StartsWith("resolved ")).Substring(9).Trim();
        Assert.True(IPAddress.IsLoopback(IPAddress.Parse(resolved)));
        Assert.Contains("recv boot", Log);
        Lua("close");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("Socket Not Connected", Log);
        Assert.DoesNotContain("recv after close", Log);

        int before = Log.Split("recv boot").Length;
        AppFacade.RestartApp();
        TestScene.FramesWithServer(2.5f);
        Lua("send", "boot");
        TestScene.FramesWithServer(0.5f);
        Assert.Equal(before + 1, Log.Split("recv boot").Length);
    }

    // Error path: the server closing the link ends reading; later packets are dropped.
    [Fact]
    public void ServerClosingTheLink()
    {
        Boot("function start() nm:ConnectSever('127.0.0.1', PORT) end");
        Lua("send", "first");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("recv first", Log);
        Server.Stop();
        TestScene.FramesWithServer(0.5f);
        Lua("send", "late");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("Socket Not Connected", Log);
        Assert.Equal(2, Log.Split("ReciveData is null").Length);
    }

    // Job 7: Converter's byte-order helpers build a big-endian header in Lua and read it back.
    [Fact]
    public void ConverterBuildsBigEndianHeaders()
    {
        Boot("local C = LuaFramework.Converter\n" +
            "function start() nm:ConnectSever('127.0.0.1', PORT) end\nfunction go() send(string.pack('<i4', C.GetBigEndian(0x01020304))) end\n" +
            "function on_packet(b) print(string.format('big endian %08x', C.GetBigEndian((string.unpack('<i4', b))))) end");
        Lua("go");
        TestScene.FramesWithServer(0.5f);
        Assert.Contains("000401020304", Log);
        Assert.Contains("big endian 01020304", Log);
    }
}
