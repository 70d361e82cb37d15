using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Issue 9: SDKManager and the channel SDKs from the start (AppConst.bUseVelroZoSDK on, nLoginType per channel),
// driven by the test's own Lua as the game's Lua drives them, against the stand-in server (stubs/Server) and the
// SDK, Android and billing stand-ins. The login UI (bundle panel_account) is art: the test's bundle holds the tree
// of the panel the code reads, as the art would.
public class SdkTests : IDisposable
{
    static readonly string[] Panel = {
        "ChooseLoginMode/AccountLoginBtn", "ChooseLoginMode/GuestLoginBtn", "Login/LoginBtn", "Login/CloseBtn",
        "Login/ForgetPasswordBtn", "Login/RegisterBtn", "Login/InputFieldName:InputField", "Login/InputFieldPassword:InputField",
        "Register/RegisterBtn", "Register/CloseBtn", "Register/UserAgreementBtn", "Register/InputFieldName:InputField",
        "Register/InputFieldPassword:InputField", "Register/InputFieldPassword2:InputField", "Register/UserAgreementToggle:Toggle",
        "UserAgreement/ConfirmBtn", "ForgetPasswordTip/ConfirmBtn", "PopupTip/Text:Text", "Pay/WeChat", "Pay/Alipay", "Pay/CloseBtn" };
    const string Key = "YOUR_PUBLIC_KEY";

    readonly Server.Ports ports;
    readonly string url;
    TestScene scene;

    public SdkTests()
    {
        ports = Server.Start(Path.GetTempPath());
        url = "http://127.0.0.1:" + ports.Http + "/";
        AppConst.strFunnelURL = url + "log.php";
        AppConst.strWeChatOrderURL = url + "pay/unifiedorder";
        AppConst.bUseVelroZoSDK = true;
        Server.Record.Clear();
        foreach (var l in new[] { TalkingDataGA.Calls, ReYunTrack.Calls, TuneSdk.Calls, AndroidJavaClass.Calls, Facebook.Unity.FB.Calls, LocalNotification.Pending })
            l.Clear();
    }

    public void Dispose()
    {
        scene?.Dispose();
        Object.DestroyImmediate(GameObject.Find("AndroidInAppPurchaseManager"));
        Server.Stop();
        AppConst.bUseVelroZoSDK = AppConst.bTestMode = AppConst.bPostInfoToServer = SDKManager.bInitSdk = channelSDK.bLogined = false;
        AppConst.nLoginType = (int)SDK_Type.BINDTYPE_FENGJI_BATTLESHIP;
        SDKManager._support = null;
        // FJSDK asks Lua for its server URLs once a process; each test has its own server.
        typeof(FJSDK).GetField("s_LoginServerURL", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "");
    }

    // The start with the channel and the test's Lua (load_first.startload calls the Lua function started()).
    void Boot(SDK_Type channel, string lua = "", string loginURL = null)
    {
        AppConst.nLoginType = (int)channel;
        scene = new TestScene(("load_first", "URL, LOGIN = '" + url + "', '" + (loginURL ?? url) + @"'
gm = LuaFramework.LuaHelper.GetGameManager()
sdk = UnityEngine.GameObject.Find('GameManager'):GetComponent('SDKManager')
function lua(c) return load(c)() end
function ValvoRioURLs() return LOGIN, URL, URL .. 'wx_notify', URL .. 'ali_notify' end
function ValvoRioLogin(id, token) print('ValvoRioLogin ' .. id .. ' ' .. token) end
panel_gift_pack = { closeUI = function() print('closeUI') end }
" + lua + "\nload_first = { startload = function() print('startload') if started then started() end end }"));
        scene.Bundle("panel_account", ("panel_account.prefab", string.Join("\n", Panel.Select(p => (p.Contains(':') ? p : p + ":Button").Replace(":", ": UnityEngine.UI.")))));
        Until(() => scene.Log.Contains("startload") && (Panels == 1 || !(scene.GameManager.GetComponent<SDKManager>().getChannelSDK() is FJSDK)));
    }

    // The panel_account objects under Canvas2, one more each time FJSDK.InitUI has loaded the bundle; the newest.
    Transform[] PanelsNow => GameObject.Find("GUIRoot").transform.Find("Canvas2").GetComponentsInChildren<Transform>(true).Where(t => t.name == "panel_account").ToArray();
    int Panels => PanelsNow.Length;
    Transform panel => PanelsNow.Last();

    // Frames until done (the stand-in server answers on its own threads), at most a few real seconds.
    static void Until(Func<bool> done, float seconds = 8)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done() && sw.Elapsed.TotalSeconds < seconds)
        {
            Player.Frame(1f / 30f);
            Thread.Sleep(2);
        }
    }

    static object Lua(string code) => Util.CallGlobalMethod("lua", code)?.FirstOrDefault();
    void Click(string path) => panel.Find(path).GetComponent<Button>().onClick.Invoke();
    bool Shown(string path) => panel.Find(path).gameObject.activeSelf;
    string Tip => panel.Find("PopupTip/Text").GetComponent<Text>().text;
    string[] Requests(string path) => Server.Record.Where(r => r.StartsWith("http ") && r.Contains(" /" + path)).ToArray();

    // The fields of a recorded request, decoded, in the order sent.
    static List<KeyValuePair<string, string>> Form(string record) =>
        record.Split(' ')[3].Split('&').Select(kv => kv.Split('=')).Select(kv => KeyValuePair.Create(kv[0], WebUtility.UrlDecode(kv[1]))).ToList();
    static string Field(string record, string name) => Form(record).First(kv => kv.Key == name).Value;

    // The sign FJSDK's server checks: over "prefix" + the fields (each once, in order) + "&" + key.
    static string Sign(string record, string prefix, bool md5)
    {
        string text = prefix + string.Join("&", Form(record).Where(kv => kv.Key != "sign").DistinctBy(kv => kv.Key).Select(kv => kv.Key + "=" + kv.Value)) + "&" + Key;
        byte[] hash = md5 ? MD5.HashData(Encoding.UTF8.GetBytes(text)) : HMACSHA1.HashData(Encoding.UTF8.GetBytes(Key), Encoding.UTF8.GetBytes(text));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }

    static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

    string Db(string key)
    {
        string got = null;
        bool done = false;
        AppFacade.Instance.GetManager<DBManager>("DBManager").SetDBCtr(DBCtrlType.Type_Get, key, null, d =>
        {
            got = d == null || d.ByteData == null ? null : Encoding.UTF8.GetString(d.ByteData);
            done = true;
        });
        Until(() => done);
        return got;
    }

    // A restart (by RestartApp, or by the Lua given), then frames until the boot's startload and InitUI's panel.
    void Restart(string lua = null)
    {
        if (lua == null) AppFacade.RestartApp(); else Lua(lua);
        int starts = TestScene.Count(scene.Log, "startload"), panels = Panels;
        Until(() => TestScene.Count(scene.Log, "startload") > starts && (Panels > panels || !(scene.GameManager.GetComponent<SDKManager>().getChannelSDK() is FJSDK)));
    }

    // Job 1: InitSDK / InitUI per channel; FJSDK posts each signed funnel event once.
    [Fact]
    public void InitSdkStartsTheChannelAndTracksEachEventOnce()
    {
        Boot(SDK_Type.BINDTYPE_FENGJI_BATTLESHIP);
        GameObject gm = scene.GameManager;
        Assert.True(gm.GetComponent<SDKManager>().getChannelSDK() is FJSDK && SDKManager.bInitSdk);
        Assert.Single(gm.GetComponentsInChildren<FJSDK>());
        Assert.Single(gm.GetComponentsInChildren<WeChatSdk>());
        Assert.Equal(new[] { "init YOUR_REYUN_APP_KEY 1" }, ReYunTrack.Calls);
        Assert.Equal(new[] { "OnStart YOUR_TALKINGDATA_APP_ID FENGJI" }, TalkingDataGA.Calls);
        Assert.Single(AndroidJavaClass.Calls, c => c.StartsWith("com.soldaren.gs.fj.WeChat.init YOUR_WECHAT_APP_ID,YOUR_WECHAT_MCH_ID"));
        Assert.Single(AndroidJavaClass.Calls, c => c.StartsWith("com.squid.platformsdk.Alipay.initAlipay"));

        Lua("sdk:Tracking(30004) sdk:Tracking(30001) sdk:Tracking(30001)");
        Until(() => Requests("log.php").Length >= 3);
        TestScene.FramesWithServer(0.5f);
        string[] posts = Requests("log.php");
        Assert.Equal(new[] { "Loading_End", "Loading_Start", "Press_Icon" }, posts.Select(r => Field(r, "tagname")).Order());
        Assert.All(posts, r => Assert.Equal(Sign(r, "", true), Field(r, "sign")));
        Assert.Contains("Tracking ok : Press_Icon", scene.Log);

        // The Google channel: the base channelSDK, Facebook started, no funnel; with the SDK off nothing starts.
        scene.Dispose();
        Server.Record.Clear();
        TalkingDataGA.Calls.Clear();
        Boot(SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE, "function started() sdk:Tracking(30001) sdk:InitUI() end");
        Assert.Equal(typeof(channelSDK), scene.GameManager.GetComponent<SDKManager>().getChannelSDK().GetType());
        Assert.Equal(new[] { "Init" }, Facebook.Unity.FB.Calls);
        Assert.Equal(new[] { "OnStart YOUR_TALKINGDATA_APP_ID GOOGLE" }, TalkingDataGA.Calls);
        Assert.Empty(Requests("log.php"));
        scene.Dispose();
        AppConst.bUseVelroZoSDK = SDKManager.bInitSdk = false;
        Boot(SDK_Type.BINDTYPE_FENGJI_BATTLESHIP);
        Assert.Null(scene.GameManager.GetComponent<SDKManager>().getChannelSDK());
        Assert.False(SDKManager.bInitSdk);
    }

    // Job 2: the analytics calls reach TalkingData only while the SDK is on; each mission id is reported once.
    [Fact]
    public void AnalyticsGoToTalkingDataOnlyWhileTheSdkIsOn()
    {
        Boot(SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE);
        TalkingDataGA.Calls.Clear();
        Lua(@"gm.SeverIP = 's1' gm:SetHash({ id = 42, name = 'bob', national_flag = 1 })
sdk:SetLV(7) sdk:BuyItem('gem', 2, 6.5) sdk:UseItem('gem', 1)
sdk:StartMission('m1') sdk:StartMission('m1') sdk:CompletedMission('m1') sdk:CompletedMission('m1')
sdk:FailMission('m2', 'boss') sdk:FailMission('m2', 'time')");
        Assert.Equal(new[] { "SetAccount 42", "Account.SetGameServer s1", "Account.SetAccountName bob", "Account.SetLevel 7",
            "Item.OnPurchase gem 2 6.5", "Item.OnUse gem 1", "Mission.OnBegin m1", "Mission.OnCompleted m1", "Mission.OnFailed m2 boss" }, TalkingDataGA.Calls);

        TalkingDataGA.Calls.Clear();
        AppConst.bUseVelroZoSDK = false;
        Lua("sdk:SetAccountid('43') sdk:SetLV(8) sdk:BuyItem('gem', 1, 1) sdk:UseItem('gem', 1) sdk:StartMission('m3')");
        AppConst.bUseVelroZoSDK = true;
        Lua("sdk:StartMission('m3')");
        Assert.Empty(TalkingDataGA.Calls);
    }

    // Job 3: device helpers through the Android stand-in; ParseURL waits for Android's SetIP (20 s at most), falls
    // back to the managed lookup, and hands one IP to update_check.setresult; setinputH reaches panel_chat.
    [Fact]
    public void DeviceHelpersAskAndroidAndParseUrlAnswersOnce()
    {
        Boot(SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE, @"
update_check = { setresult = function(ip) print('setresult ' .. tostring(ip)) end }
panel_chat = { setinputh = function(h) print('setinputh ' .. h) end }");
        Application.systemLanguage = SystemLanguage.ChineseTraditional;
        Assert.Equal("zh-TW", Lua("return sdk:GetLanguage()"));
        Application.systemLanguage = (SystemLanguage)99;
        Assert.Equal("", Lua("return sdk:GetLanguage()"));
        Application.systemLanguage = SystemLanguage.English;
        Assert.Equal("hello", Lua("sdk:SetClipBoard('hello') return sdk:GetClipBoard()"));
        Assert.Equal("4096MB", Lua("return sdk:GetMemory()"));
        Lua("sdk:TurnToWeb('http://127.0.0.1/help')");
        Assert.Contains("OpenURL http://127.0.0.1/help", scene.Log);
        Assert.Contains(AndroidJavaClass.Calls, c => c.StartsWith("YOUR_GOOGLE_MAIN_CLASS.getLanguage"));

        SDKManager sdk = scene.GameManager.GetComponent<SDKManager>();
        string ignored;
        Assert.True(sdk.ParseURL("localhost", out ignored));
        Assert.Contains("YOUR_GOOGLE_MAIN_CLASS.PareseURL localhost", AndroidJavaClass.Calls);
        TestScene.FramesWithServer(19f, 0.5f);
        Assert.DoesNotContain("setresult", scene.Log);
        TestScene.FramesWithServer(2f, 0.5f);
        Assert.Matches("setresult (127.0.0.1|::1)", scene.Log);                    // the timeout's managed lookup

        sdk.ParseURL("localhost", out ignored);
        scene.GameManager.SendMessage("SetIP", "127.0.0.9");                        // Android answers
        scene.GameManager.SendMessage("SetIP", "127.0.0.8");                        // a late second answer is dropped
        TestScene.FramesWithServer(21f, 0.5f);
        sdk.ParseURL("localhost", out ignored);
        scene.GameManager.SendMessage("SetIP", "error");                            // Android failed: managed lookup
        Assert.Equal(3, TestScene.Count(scene.Log, "setresult "));
        Assert.Contains("setresult 127.0.0.9", scene.Log);
        Assert.DoesNotContain("setresult 127.0.0.8", scene.Log);

        scene.GameManager.SendMessage("setinputH", "320.5");
        Assert.Contains("setinputh 320.5", scene.Log);
    }

    // Job 4: the push token is sent to the push server Lua names (the stand-in); Helpshift and Facebook answer.
    [Fact]
    public void PushTokenReachesTheServerAndSupportAndFacebookAnswer()
    {
        Boot(SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE, "function getservergcmurl() return PUSH end");
        Lua("gm:SetHash({ id = 42, name = 'bob', national_flag = 1 }) sdk:SendMsgToServer()");  // no push URL yet
        Assert.Contains("Get ServerURL Fail", scene.Log);
        Lua("PUSH = URL .. 'push' sdk:SendMsgToServer()");
        Until(() => Requests("push").Length > 0);
        Assert.Contains(AndroidJavaClass.Calls, c => c.StartsWith("YOUR_GOOGLE_MAIN_CLASS.setGCMData " + url + "push,") && c.EndsWith(",42"));
        Assert.Matches("http GET /push/RegID\\?type=reg&RegID=standin-push-token&UID=42&zoneID=\\d+ -> 200", Requests("push").Single());

        Helpshift.HelpshiftSdk support = SDKManager._support;                       // set up by InitSDK
        int shown = support.FAQsShown;
        Lua("sdk:showFAQs()");
        Assert.Equal(("42", "bob", shown + 1), (support.Name, support.Email, support.FAQsShown));
        Lua("sdk:AutoShowFAQs()");
        Assert.Equal(("1", "guest", shown + 2), (support.Name, support.Email, support.FAQsShown));

        Lua("sdk:LoginFB()");
        Assert.Contains("FB Init Success", scene.Log);
        Assert.Contains("facebook Error Response:Facebook is not available", scene.Log);
    }

    // Job 5a: guest sign-in from the choose panel: signed register then login, the result to Lua, the guest kept
    // in the DB, the game's login reported to TUNE, and the next start signs in on its own.
    [Fact]
    public void GuestSignInReachesLuaAndTheNextStartSignsInAlone()
    {
        Boot(SDK_Type.BINDTYPE_FENGJI_BATTLESHIP, "");
        Lua("sdk:LoginToServer()");
        Until(() => Requests("log.php").Length >= 3);
        Assert.True(Shown("ChooseLoginMode"));
        Assert.Contains(Requests("log.php"), r => r.Contains("event=30005&"));

        Click("ChooseLoginMode/GuestLoginBtn");
        Until(() => scene.Log.Contains("ValvoRioLogin"));
        string device = SystemInfo.deviceUniqueIdentifier, pass = device.Substring(0, Math.Min(10, device.Length));
        string register = Requests("user/register").Single(), login = Requests("user/login").Single();
        Assert.Equal(Sign(register, "user/register&", false), Field(register, "sign"));
        Assert.Equal(Sign(login, "user/login&", false), Field(login, "sign"));
        Assert.Equal((device, pass, "1"), (Field(register, "username"), Field(register, "password"), Field(register, "channel")));
        Assert.Equal((device, Md5(pass)), (Field(login, "username"), Field(login, "password")));
        Assert.Contains("ValvoRioLogin open-" + device + " token-" + device, scene.Log);
        Assert.False(Shown("ChooseLoginMode"));
        Assert.Equal(("0", device + ":" + pass), (Db("ValvoRioPrevLoginType"), Db("ValvoRioGusetAccount")));
        Lua("gm:SetHash({ id = 42, name = 'bob', national_flag = 1 }) sdk:LoginSuccess()");
        Assert.Equal(new[] { "Login 42" }, TuneSdk.Calls);

        Restart();
        Lua("sdk:LoginToServer()");
        Until(() => TestScene.Count(scene.Log, "ValvoRioLogin") == 2);
        Assert.Single(Requests("user/register"));
        Assert.Equal(2, TestScene.Count(scene.Log, "ValvoRioLogin open-" + device));
    }

    // Job 5b: account register and login through the panels, kept in the DB and used by the next start; logout
    // stores type "2" and restarts to the choose panel, where one tap signs in once.
    [Fact]
    public void AccountRegisterSignInAndLogout()
    {
        Boot(SDK_Type.BINDTYPE_FENGJI_BATTLESHIP, "");
        Lua("sdk:LoginToServer()");
        Click("ChooseLoginMode/AccountLoginBtn");
        Until(() => Shown("Login"));
        Click("Login/RegisterBtn");
        Assert.True(Shown("Register") && !Shown("Login"));
        foreach (var (field, text) in new[] { ("InputFieldName", "player1"), ("InputFieldPassword", "pw123"), ("InputFieldPassword2", "pw123") })
            panel.Find("Register/" + field).GetComponent<InputField>().text = text;
        panel.Find("Register/UserAgreementToggle").GetComponent<Toggle>().isOn = true;
        Click("Register/RegisterBtn");
        Until(() => scene.Log.Contains("ValvoRioLogin"));
        string register = Requests("user/register").Single(), login = Requests("user/login").Single();
        Assert.Equal(Sign(register, "user/register&", false), Field(register, "sign"));
        Assert.Equal(Sign(login, "user/login&", false), Field(login, "sign"));
        Assert.Equal(("player1", "pw123", Md5("pw123")), (Field(register, "username"), Field(register, "password"), Field(login, "password")));
        Assert.DoesNotContain(Form(login), kv => kv.Key == "channel");
        Assert.Contains("ValvoRioLogin open-player1 token-player1", scene.Log);
        Assert.Equal(("1", "player1:pw123"), (Db("ValvoRioPrevLoginType"), Db("ValvoRioAccount")));
        Until(() => Requests("log.php").Length == 8);
        Assert.Equal(new[] { "300011", "30004", "30005", "30006", "30007", "30008", "30009", "30010" }, Requests("log.php").Select(r => Field(r, "event")).Order());

        Restart();
        Lua("sdk:LoginToServer()");
        Until(() => TestScene.Count(scene.Log, "ValvoRioLogin") == 2);
        Assert.Equal(Md5("pw123"), Field(Requests("user/login")[1], "password"));

        Restart("sdk:LoginOut()");
        Lua("sdk:LoginToServer()");
        Until(() => Shown("ChooseLoginMode"));
        Assert.True(Shown("ChooseLoginMode"));
        Assert.Equal("2", Db("ValvoRioPrevLoginType"));
        Assert.Equal(2, Requests("user/login").Length);
        Click("ChooseLoginMode/GuestLoginBtn");
        Until(() => TestScene.Count(scene.Log, "ValvoRioLogin") == 3);
        TestScene.FramesWithServer(0.3f);
        Assert.Equal((2, 3, 3), (Requests("user/register").Length, Requests("user/login").Length, TestScene.Count(scene.Log, "ValvoRioLogin")));
        Assert.Single(scene.GameManager.GetComponentsInChildren<FJSDK>());
    }

    // Job 5c: what the panels refuse before sending, and a server that cannot be reached: the tip, no result.
    [Fact]
    public void SignInRefusalsAndErrorsShowTheTip()
    {
        Boot(SDK_Type.BINDTYPE_FENGJI_BATTLESHIP, "", "http://127.0.0.1:1/");
        Lua("sdk:LoginToServer()");
        Click("ChooseLoginMode/AccountLoginBtn");
        Until(() => Shown("Login"));
        InputField name = panel.Find("Login/InputFieldName").GetComponent<InputField>(), pass = panel.Find("Login/InputFieldPassword").GetComponent<InputField>();
        foreach (var (n, p, tip) in new[] { ("abcd", "pw123", "用户名必须是5-11个数字或字母"), ("player1", "pw", "密码必须是3-11个数字或字母"), ("player1", "pw-12", "密码必须是3-11个数字或字母") })
        {
            (name.text, pass.text) = (n, p);
            Click("Login/LoginBtn");
            Assert.Equal(tip, Tip);
            Assert.True(Shown("PopupTip"));
        }
        Click("Login/RegisterBtn");
        Click("Register/RegisterBtn");
        Assert.Equal("请先接受《使用条款与用户协议》", Tip);
        panel.Find("Register/UserAgreementToggle").GetComponent<Toggle>().isOn = true;
        panel.Find("Register/InputFieldName").GetComponent<InputField>().text = "player1";
        panel.Find("Register/InputFieldPassword").GetComponent<InputField>().text = "pw123";
        Click("Register/RegisterBtn");
        Assert.Equal("两次输入的密码不一致", Tip);
        Assert.Empty(Requests("user/"));

        Click("Register/CloseBtn");
        (name.text, pass.text) = ("player1", "pw123");
        Click("Login/LoginBtn");
        Until(() => scene.Log.Contains("error is login"));
        TestScene.FramesWithServer(0.2f);
        Assert.Contains("error is login:" + Tip + "  ", scene.Log);
        Assert.True(Shown("PopupTip"));
        Assert.DoesNotContain("ValvoRioLogin", scene.Log);
        Assert.Null(Db("ValvoRioPrevLoginType"));

        // An account saved by an earlier start signs in on its own; unreachable, each LoginToServer shows the tip
        // and the choose panel, and the next one tries again.
        DBManager db = AppFacade.Instance.GetManager<DBManager>("DBManager");
        db.SetDBCtr(DBCtrlType.Type_Updata, "ValvoRioAccount", Encoding.UTF8.GetBytes("player1:pw123"));
        db.SetDBCtr(DBCtrlType.Type_Updata, "ValvoRioPrevLoginType", Encoding.UTF8.GetBytes("1"));
        for (int tries = 2; tries <= 3; tries++)
        {
            Lua("sdk:LoginToServer()");
            Until(() => TestScene.Count(scene.Log, "error is login") == tries);
            Assert.Equal(tries, TestScene.Count(scene.Log, "error is login"));
            Assert.True(Shown("ChooseLoginMode") && !Shown("Login"));
        }
    }

    // Job 6a: an FJ purchase: the pay chooser, a signed order from the pay server, then WeChat (the stand-in
    // answers unpaid: the error tip) or Alipay (handed to Android, no answer): the purchase is never paid.
    [Fact]
    public void FjPurchaseGetsAnOrderAndStaysUnpaid()
    {
        Boot(SDK_Type.BINDTYPE_FENGJI_BATTLESHIP, "");
        Lua("sdk:LoginToServer()");
        Lua("gm:SetHash({ id = 42, name = 'bob', national_flag = 1 }) sdk:BuyFromShop('gift_6', 7, 1, 'Gift', '6', 0, 0)");
        Assert.True(panel.parent.gameObject.activeSelf && Shown("Pay"));
        Click("Pay/WeChat");
        Until(() => scene.Log.Contains("request ok prepay order"));
        TestScene.FramesWithServer(0.2f);
        string order = Requests("pay/get_order").Single();
        Assert.Equal(Sign(order, "pay/get_order&", false), Field(order, "sign"));
        Assert.Equal(("gift_6", "6", "other", "7|42|0", "42", "CNY"), (Field(order, "productid"), Field(order, "totalmoney"),
            Field(order, "pay_type"), Field(order, "other_param"), Field(order, "cid"), Field(order, "currency")));
        Assert.Contains("closeUI", scene.Log);
        string wechat = Requests("pay/unifiedorder").Single();
        Assert.Contains("<out_trade_no>order-", wechat);
        Assert.Contains("<total_fee>600</total_fee>", wechat);
        Assert.Contains("<notify_url>" + url + "wx_notify</notify_url>", wechat);
        string query = Regex(scene.Log, "get order url:appid=.*")[0].Substring(14);
        Assert.Contains("<sign>" + Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(query + "&key=YOUR_WECHAT_API_KEY"))) + "</sign>", wechat);
        Assert.Equal("用户帐号余额不足", Tip);
        Assert.True(Shown("PopupTip") && !Shown("Pay"));

        Lua("sdk:BuyFromShop('gift_6', 7, 1, 'Gift', '6', 0, 0)");
        Click("Pay/Alipay");
        Until(() => AndroidJavaClass.Calls.Any(c => c.Contains("payV2")));
        Assert.Matches("^com.squid.platformsdk.Alipay.payV2 order-\\d+\\|6\\|Gift\\|购买礼包\\|" + url + "ali_notify\\|\\d+,7,42,0,", AndroidJavaClass.Calls.Last());
        Assert.DoesNotContain(AndroidJavaClass.Calls, c => c.Contains("WeChat.pay"));
        Assert.DoesNotContain(ReYunTrack.Calls, c => c.StartsWith("payment"));

        // On a device whose locale writes 6,5 the shop's price 6.5 is still 6.5 (it was read as 65).
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Lua("sdk:BuyFromShop('gift_6', 7, 1, 'Gift', '6.5', 0, 0)");
            Click("Pay/Alipay");
            Until(() => AndroidJavaClass.Calls.Count(c => c.Contains("payV2")) == 2);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
        Assert.Matches("^com.squid.platformsdk.Alipay.payV2 order-\\d+\\|6.5\\|Gift\\|", AndroidJavaClass.Calls.Last());
    }

    // Job 6b: a Google purchase (the base channel, billing connected by the city's entry): billing answers unpaid,
    // so it ends in BuyFail and nothing is delivered; only the test's own paid answer keeps the order in the DB, and
    // a later start reloads it and resends it each time Google says the item is still owned.
    [Fact]
    public void GooglePurchaseStaysUnpaidAndAPaidOrderIsKeptAndReloaded()
    {
        Boot(SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE, @"
function sendPorductToServer(json, sku, token, sig, pack, count, to) print('sendPorductToServer ' .. json .. ' ' .. sku .. ' ' .. pack .. ' ' .. count) end
function call_message_box(kind, text) print('message_box ' .. text) end
function GetGoldByGiftPack(pack) return 60 end");
        Lua("gm:SetHash({ id = 42, name = 'bob', national_flag = 1 }) sdk:getChannelSDK():LoadOrderInfoInLocal()");   // the city's entry connects billing
        Until(() => AndroidInAppPurchaseManager.Client.IsConnected);
        Lua("sdk:BuyFromShop('sku1', 7, 1, 'Gift', '0.99', 0, 0) sdk:BuyFromShop('sku1', 7, 1, 'Gift', '0.99', 0, 0)");
        Assert.Contains("message_box 当前订单未完成，请稍后！", scene.Log);
        Assert.Single(TalkingDataGA.Calls, c => c.StartsWith("OnChargeRequest 42-") && c.Contains(" sku1 0.99") && c.EndsWith(" CNY 60 GOOGLE"));
        TestScene.FramesWithServer(0.2f);
        Assert.Contains("google purchase error:Purchase of sku1 is not paid.", scene.Log);
        Assert.DoesNotContain("sendPorductToServer", scene.Log);
        Assert.DoesNotContain(TalkingDataGA.Calls, c => c.StartsWith("OnChargeSuccess"));
        Assert.Null(Db("userProduct"));

        // Paid by the test's own call only.
        GooglePurchaseTemplate paid = new GooglePurchaseTemplate { OrderId = "GPA.1", SKU = "sku1", OriginalJson = "{}", Token = "t", Signature = "s" };
        AndroidInAppPurchaseManager.NextPurchaseResult = new BillingResult(0, "ok", paid);
        Lua("sdk:BuyFromShop('sku1', 7, 1, 'Gift', '0.99', 0, 0)");
        TestScene.FramesWithServer(0.3f);
        Assert.Single(Regex(scene.Log, "sendPorductToServer e30= sku1 7 1"));
        Assert.Equal("GPA.1:42,,sku1,0.99,7,1,0;", Db("userProduct"));

        Restart();
        Lua("gm:SetHash({ id = 42, name = 'bob', national_flag = 1 }) sdk:getChannelSDK():LoadOrderInfoInLocal()");
        TestScene.FramesWithServer(0.3f);
        AndroidInAppPurchaseManager.Client.Inventory.Purchases.Add(paid);
        AndroidInAppPurchaseManager.NextPurchaseResult = new BillingResult(7, "Item already owned.");
        Lua("sdk:BuyFromShop('sku1', 9, 3, 'Other', '1.99', 0, 0)");
        TestScene.FramesWithServer(0.5f);
        Assert.Equal(2, Regex(scene.Log, "sendPorductToServer e30= sku1 7 1").Length);   // the stored pack and count
        Assert.DoesNotContain(TalkingDataGA.Calls, c => c.StartsWith("OnChargeSuccess"));
        AndroidInAppPurchaseManager.NextPurchaseResult = new BillingResult(7, "Item already owned.");   // owned, asked again
        Lua("sdk:BuyFromShop('sku1', 9, 3, 'Other', '1.99', 0, 0)");
        TestScene.FramesWithServer(0.5f);
        Assert.Equal(3, Regex(scene.Log, "sendPorductToServer e30= sku1 7 1").Length);

        // The next start of the program (a new billing plugin) with the purchase still owned: not consumed at the
        // boot, it is resent once the city has loaded the saved orders.
        Object.DestroyImmediate(GameObject.Find("AndroidInAppPurchaseManager"));
        AndroidInAppPurchaseManager.Client.Inventory.Purchases.Add(paid);
        Restart();
        TestScene.FramesWithServer(0.3f);
        Assert.Single(AndroidInAppPurchaseManager.Client.Inventory.Purchases);
        Lua("gm:SetHash({ id = 42, name = 'bob', national_flag = 1 }) sdk:getChannelSDK():LoadOrderInfoInLocal()");
        Until(() => Regex(scene.Log, "sendPorductToServer e30= sku1 7 1").Length == 4);
        Assert.Equal(4, Regex(scene.Log, "sendPorductToServer e30= sku1 7 1").Length);

        // With the SDK off there is no channel: a purchase from the shop does nothing.
        AppConst.bUseVelroZoSDK = false;
        Restart();
        Lua("sdk:BuyFromShop('sku1', 7, 1, 'Gift', '0.99', 0, 0)");
        Assert.DoesNotContain("NullReferenceException", scene.Log);
    }

    static string[] Regex(string text, string pattern) => System.Text.RegularExpressions.Regex.Matches(text, pattern).Select(m => m.Value).ToArray();

    // Job 7: pausing in the city asks Lua for its reminders, which reach the notification stand-in; resuming clears.
    [Fact]
    public void PausingInTheCityAsksLuaForNotifications()
    {
        AppConst.bUseVelroZoSDK = false;
        Boot(SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE, "function registerProgressLocalNotify() gm.LocalNotifyMgr:SendNotification(5, 3600, 'Build', 'done') end");
        Player.Send("OnApplicationPause", true);
        Assert.Empty(LocalNotification.Pending);                                 // not in the city yet
        Lua("gm:SetCurGameState(9)");
        Player.Send("OnApplicationPause", true);
        Assert.Equal(new[] { "5 3600 Build done" }, LocalNotification.Pending);
        Player.Send("OnApplicationPause", false);
        Assert.Empty(LocalNotification.Pending);
    }

    // Job 8: in test mode the hidden button's 3rd click turns the packet log on and the 6th opens the server list.
    [Fact]
    public void SelServerClicksInTestMode()
    {
        AppConst.bUseVelroZoSDK = false;
        Boot(SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE);
        GameObject off = new GameObject("sel");
        off.AddComponent<UIButton>();
        off.AddComponent<SelServer>();
        off.GetComponent<UIButton>().onClick.Invoke();
        AppConst.bTestMode = true;
        GameObject on = new GameObject("sel");
        on.AddComponent<UIButton>();
        on.AddComponent<SelServer>();
        Transform camera = GameObject.Find("GUIRoot").transform.Find("Canvas1/GuiCamera1");
        int children = camera.childCount;
        for (int i = 1; i <= 6; i++)
        {
            on.GetComponent<UIButton>().onClick.Invoke();
            Assert.Equal(i >= 3, AppConst.bPostInfoToServer);
            Assert.Equal(i == 6 ? children + 1 : children, camera.childCount);
        }
        Object.DestroyImmediate(off);
        Object.DestroyImmediate(on);
    }
}
