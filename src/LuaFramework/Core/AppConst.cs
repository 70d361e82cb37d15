// The game's settings, keys and names; global, as the global files (Debuger, SelServer, FJSDK) name them unqualified.

/// <summary>
/// Build and channel settings. Static fields, so a start or a test may set them before the boot.
/// </summary>
public static class AppConst
{
    public static bool UpdateMode = false;              // check the gateway and CDN for updates at boot
    public static bool LuaServerMode = false;           // pull the Lua files from strLocalIP:9999
    public static bool LuaBundleMode = false;           // Lua from bundles (true) or from the Lua folder
    public static string strLocalIP = "127.0.0.1";      // the developer Lua server (LuaServerMode), port 9999
    public static bool bUseVelroZoSDK = false;          // channel SDK and TalkingData on
    public static int nLoginType = (int)SDK_Type.BINDTYPE_FENGJI_BATTLESHIP;
    public static bool bTestMode = false;               // SelServer's hidden server list
    public static bool bPostInfoToServer = false;       // log every packet sent
    public static bool bLog = true;                     // Debuger output
    public static string strDBVersion = "1";            // the shipped DataFile.db version
    public static string strGameVersion = "1.0.0";
    public static string strFunnelURL = "http://127.0.0.1/log.php";                 // FJSDK's funnel tracking (the stand-in's http port)
    public static string strWeChatOrderURL = "http://127.0.0.1/pay/unifiedorder";   // WeChat Pay's unifiedorder (the stand-in's http port)
}

/// <summary>
/// Login/channel type, the index of KeyConst's tables.
/// </summary>
public enum SDK_Type
{
    BINDTYPE_BATTLESHIP_GOOGLE = 0,
    BINDTYPE_FENGJI_BATTLESHIP = 1,
}

/// <summary>
/// Per channel keys, indexed by AppConst.nLoginType.
/// </summary>
public static class KeyConst
{
    public static string[] strTalkingDataID = { "YOUR_TALKINGDATA_APP_ID", "YOUR_TALKINGDATA_APP_ID" };
    public static string[] strTalkingDataChanel = { "GOOGLE", "FENGJI" };
    public static string[] strMainClass = { "YOUR_GOOGLE_MAIN_CLASS", "YOUR_FJ_MAIN_CLASS" };
}

/// <summary>
/// Registration names of the managers (Main.Start).
/// </summary>
public static class ManagerName
{
    public const string Game = "GameManager";
    public const string Timer = "TimerManager";
}
