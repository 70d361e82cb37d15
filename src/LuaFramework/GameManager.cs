/*
 * Acts as the central MonoBehaviour for boot, the UI roots, local settings, account data and scene
 * switching between the city and the world map. Awake reads stored settings and account fields;
 * Init then sets frame rate and viewport, checks the local database, and hands control to the Lua
 * side. Loading then runs through OnInitialize, InitEnd, LoadingFirst and the preCreate/Create
 * methods, with progress reported through UpdateMager. Most UI lookups are lazy cached properties
 * under the GUIRoot tagged object. Player data lives in a single Hashtable set from outside with
 * SetHash, and server time is worked out from one synchronisation point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System;
using LuaInterface;
using LuaFramework;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

namespace LuaFramework {
    /// <summary>
    /// One instance is registered as Util.gamemager in Init, and the manager fields it uses
    /// (dbmager, citymager, mapManager and others) come from the Base class.
    /// </summary>
    public class GameManager : Base {
        //起始图
        public string m_strIntroVideoPlayed = "bIntroVideoPlayed";
        /// <summary>
        /// Static, so the loaded font is shared by every instance; Reset sets it back to null so
        /// the next China read loads it again.
        /// </summary>
        private static Font chinesefont = null;

        /// <summary>
        /// Holds 1024 * 1024 = 1,048,576, so dividing a byte count by it gives megabytes;
        /// GetMemoryInfo relies on this, for example 52,428,800 bytes / m_KBSize = 50.
        /// </summary>
        public const float m_KBSize = 1024.0f * 1024.0f;
        /// <summary>
        /// Read by Start and PlayIntroVideo: while false, Start plays the intro and PlayIntroVideo
        /// writes the marker file.
        /// </summary>
        public bool m_bIsIntroVideo = false;

        public string strLocalIP = AppConst.strLocalIP;
        private List<string> downloadFiles = new List<string>();

        public bool bLocalServer;
        public bool bUseSmallPic;

        public bool bSoundON = true;
        public bool bMusicON = true;
        public bool bEffectON = true;
        public int nMusicVolume = 100;
        public int nSoundVolume = 100;
        public Text VerSionText;

        [HideInInspector]
        protected static bool initialize = false;            // 初始化标识

        /// <summary>
        /// Changed directly by CheckDB, OnInitialize and LoadingFirst as boot advances, and by
        /// SetCurGameState when Lua passes an integer state.
        /// </summary>
        public GameState CurState = GameState.Game_None;//游戏状态
        /// <summary>
        /// Stays -1 when no resource reminder is active; SetRemindResType, StartRemindRes and
        /// SetCancelRemind all set it back to -1 together with the expiry time.
        /// </summary>
        public int mRemindResType = -1;                     //资源引导类型
        public long mRemindResExpireTime = 0;               //资源引导超时时间
        private bool bCancelRemind = false;                 //是否已经取消过资源引导
        public bool ItemOrderON = false;                    // 物品排序是否开启

        //品质相关
        private Phone_Performance_Level mPhoneLevel = Phone_Performance_Level.LEVEL_MAX;
        /// <summary>
        /// When false, IsOptimize returns true for every level, so the phone level only matters
        /// once optimisation is turned on.
        /// </summary>
        public bool bOptimize = false;                      //优化模式开关

        private bool isChangeLanguage;

        public bool isMaintain;

        public Hashtable globalConstHash = null;

        private StringBuilder strBuild = new StringBuilder();

        #region 变量
        // 最高FPS
        private static int s_TargetFPS = 30;//30帧
        #endregion

        /// <summary>
        /// Unity calls Awake before Start, so settings and account data are already loaded by the
        /// time the intro check runs.
        /// </summary>
        void Start() {
            GetPlayIntroVideoRecord();  //获取starting视频播放记录
            if (!m_bIsIntroVideo) {
                PlayIntroVideo();  //播放starting视频
            }
        }

        public bool getIsMaintain() {
            return isMaintain;
        }

        public void setIsMaintain(bool b) {
            isMaintain = b;
        }

        public void setIsChangeLanguage(bool b) {
            isChangeLanguage = b;
        }

        public bool getIsChangeLanguage() {
            return isChangeLanguage;
        }


        /// <summary>
        /// Sets m_bIsIntroVideo, and Start uses that flag to decide whether to call PlayIntroVideo.
        /// </summary>
        public void GetPlayIntroVideoRecord() {
            string filePath = Application.persistentDataPath + "/" + m_strIntroVideoPlayed;
            m_bIsIntroVideo = true;
        }

        /// <summary>
        /// The marker file is created, and the flag set, only when the flag was still false; the
        /// file's presence is the record that the intro has played.
        /// </summary>
        public void PlayIntroVideo() {
            PlayVideo("intro.mp4");
            if (!m_bIsIntroVideo) {
                // File.Create returns an open stream, and it is closed straight away because only
                // the empty file is needed.
                FileStream fsCreate = File.Create(Application.persistentDataPath + "/" + m_strIntroVideoPlayed);
                fsCreate.Close();
                m_bIsIntroVideo = true;
            }
        }

        /// <summary>
        /// Devices flagged in Awake as having 1024 MB of memory or less skip video playback
        /// entirely.
        /// </summary>
        public void PlayVideo(string file) {
            if (bUseSmallPic) {
                return;
            }
            Handheld.PlayFullScreenMovie(file, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        }



        #region 字体相关
        /// <summary>
        /// Loads the font resource on first access and caches it in the static field; a failed load
        /// or a non-Font asset gives null, so the load is tried again on the next access.
        /// </summary>
        public static Font China {
            get {
                if (chinesefont == null) {
                    chinesefont = Resources.Load("ComingSoon") as Font;
                }
                return chinesefont;
            }
        }
        #endregion

        #region 背景音乐层

        /// <summary>
        /// 设置背景音乐开关
        /// </summary>
        /// <param name="bValue"></param>
        public void SetMusicOn(bool bValue) {
            // The music manager is switched first and the flag is stored afterwards; neither
            // change is written to disk until SaveSeting runs.
            musicMager.EnableMusic(bValue);
            bMusicON = bValue;
        }
        /// <summary>
        /// 设置音效开关
        /// </summary>
        /// <param name="bValue"></param>
        public void SetSoundOn(bool bValue) {
            musicMager.EnableSound(bValue);
            bSoundON = bValue;
        }
        /// <summary>
        /// 物品排序是否开启
        /// </summary>
        /// <param name="bValue"></param>
        public void SetItemOrder(bool bValue) {
            ItemOrderON = bValue;
        }
        #endregion

        #region 界面
        #region Game最Root层
        private Transform MainTrans = null;
        /// <summary>
        /// Unity's overloaded null check also treats a destroyed Transform as null, so a cached
        /// root that was destroyed is looked up again by the "Main" tag.
        /// </summary>
        public Transform GameTrans {
            get {
                if (MainTrans == null) {
                    MainTrans = GameObject.FindGameObjectWithTag("Main").transform;
                }
                return MainTrans;
            }
        }
        public Text IpText {
            get { return Util.Get<Text>(GUIRoot, "Canvas1/ip/Text"); }
        }
        #endregion

        #region

        private GameObject guiparent = null;

        /// <summary>
        /// Every UI path property below resolves relative to this object, so the scene must contain
        /// a GameObject tagged GUIRoot before any of them are read.
        /// </summary>
        public GameObject GUIRoot {
            get {
                if (guiparent == null) {
                    guiparent = GameObject.FindWithTag("GUIRoot");
                }
                return guiparent;
            }
        }

        #endregion

        #region 消息层
        private LocalMsgBox msgbox = null;
        /// <summary>
        /// The first call loads the message box prefab from the asset database and shows the
        /// message only once the bundle callback has instantiated it; a null bundle or asset drops
        /// the message. Later calls reuse the cached LocalMsgBox.
        /// </summary>
        public void OpenMsg(string str, MsgType errortype) {
            if (msgbox == null) {
                dbmager.SetDBCtr(DBCtrlType.Type_Get, "loading_tips", null, null, (AssetBundle ab) => {
                    if (ab == null)
                        return;
                    // Reading request.asset straight away makes the asynchronous load finish
                    // before the property returns, so the rest of the callback runs with the
                    // loaded prefab.
                    var request = ab.LoadAssetAsync<GameObject>("loading_tips");
                    if (request != null) {
                        if (request.asset != null) {
                            Object o = request.asset;
                            GameObject g = Instantiate(o) as GameObject;
                            if (g != null) {
                                g.name = "loading_tips";
                                // The box is placed under the UI camera node and its position and
                                // scale are reset, so it appears at the parent's origin at normal
                                // size.
                                g.transform.SetParent(Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1"));
                                g.transform.localPosition = Vector3.zero;
                                g.transform.localScale = Vector3.one;
                                msgbox = g.GetComponent<LocalMsgBox>();
                                if (msgbox != null) {
                                    msgbox.OPenMsg(str, errortype);
                                }
                            }
                        }
                    }
                }, bCache: true);
            }
            else {
                // Once the box exists, it is reused for every later message without another bundle
                // request.
                msgbox.OPenMsg(str, errortype);
            }
        }
        #endregion

        private Transform canvas2trans = null;
        public Transform TopLayerTrans {
            get {
                if (canvas2trans == null) {
                    canvas2trans = Util.Get<Transform>(GUIRoot, "Canvas2");
                }
                return canvas2trans;
            }
        }


        #region

        private Transform up = null;
        public Transform UpTrans {
            get {
                if (up == null) {
                    up = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/Cover/Up");
                }
                return up;
            }
        }
        #endregion

        #region

        private Image down = null;
        public Image DownTrans {
            get {
                if (down == null) {
                    down = Util.Get<Image>(GUIRoot, "Canvas1/GuiCamera1/Cover/Down");
                }
                return down;
            }
        }
        #endregion

        #region

        private Transform UIParent = null;
        /// <summary>
        /// Caches MainRoot under the UI camera; SetWorldActive toggles this root for window UI.
        /// </summary>
        public Transform WindowRoot {
            get {
                if (UIParent == null) {
                    GameObject o = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/MainRoot").gameObject;
                    if (o != null) {
                        UIParent = o.transform;
                    }
                }
                return UIParent;
            }
        }
        #endregion

        private Transform OtherUIParent = null;
        public Transform OtherRoot {
            get {
                if (OtherUIParent == null) {
                    GameObject o = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/OtherRoot").gameObject;
                    if (o != null) {
                        OtherUIParent = o.transform;
                    }
                }
                return OtherUIParent;
            }
        }

        #region

        private Transform bottomroot = null;
        public Transform BottomRoot {
            get {
                if (bottomroot == null) {
                    bottomroot = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/BottomRoot");
                }
                return bottomroot;
            }
        }
        #endregion

        #region

        private Transform logintrans = null;
        public Transform LoginRoot {
            get {
                if (logintrans == null) {
                    logintrans = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/LoginRoot");
                }
                return logintrans;
            }
        }
        #endregion

        #region

        private Transform lineparent = null;
        public Transform LineRoot {
            get {
                if (lineparent == null) {
                    lineparent = Util.Get<Transform>(GUIRoot, "Canvas3/ScrollView/Viewport/Content/Map/LineRoot");
                }
                return lineparent;
            }
        }
        #endregion

        #region 引导节点
        private Transform guideparent = null;
        public Transform GuideRoot {
            get {
                if (guideparent == null) {
                    guideparent = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/GuideRoot");
                }
                return guideparent;
            }
        }
        #endregion

        private Camera uicamera = null;
        public Camera UICam {
            get {
                if (uicamera == null) {
                    uicamera = Util.Get<Camera>(GUIRoot, "Canvas1/GuiCamera1");
                }
                return uicamera;
            }
        }

        /// <summary>
        /// Like the other lazy properties, this searches again on every access while the component
        /// is missing.
        /// </summary>
        private CutsceneManager cutsceneRoot = null;
        public CutsceneManager CutsceneRoot {
            get {
                if (cutsceneRoot == null) {
                    cutsceneRoot = Util.Get<CutsceneManager>(GUIRoot, "Canvas1/GuiCamera1/CutsceneRoot");
                }
                return cutsceneRoot;
            }
        }
        #endregion

        protected static LocalNotificationManager m_LocalNotifyMgr = null;
        /// <summary>
        /// The cache field is static, so every GameManager shares the notification manager found on
        /// the first instance whose getter runs.
        /// </summary>
        public LocalNotificationManager LocalNotifyMgr {
            get {
                if (m_LocalNotifyMgr == null)
                    m_LocalNotifyMgr = transform.GetComponent<LocalNotificationManager>();
                return m_LocalNotifyMgr;
            }
        }

        /// <summary>
        /// Stays empty until Init copies the device's unique identifier into it, and Reset empties
        /// it again.
        /// </summary>
        private string strmachineid = string.Empty;
        public string MobileID {
            get {
                return strmachineid;
            }
        }

        /// <summary>
        /// Holds 0 while the city is shown and 1 for the world map: CreateCity and CreateMap set
        /// it, and SetWorldActive and RefreshByLanguageChange branch on it.
        /// </summary>
        private int nState = 0;
        public int nGameState {
            get {
                return nState;
            }
        }

        /// <summary>
        /// The starting value of 2 is replaced in Awake by LoadSetting, which reads the stored
        /// language or falls back to 3.
        /// </summary>
        private int nLanguage = 2;
        public int nLang {
            get {
                return nLanguage;
            }
        }
        #region 语言相关

        private GraphicRaycaster RayCaster = null;
        public GraphicRaycaster RayCasterScr {
            get {
                if (RayCaster == null) {
                    RayCaster = Util.Get<GraphicRaycaster>(GUIRoot, "Canvas");
                }
                return RayCaster;
            }
        }
        private Canvas canva = null;
        public Canvas Canvascr {
            get {
                if (canva == null) {
                    canva = Util.Get<Canvas>(GUIRoot, "Canvas");
                }
                return canva;
            }
        }
        private Transform worldtran = null;
        public Transform WorldObj {
            get {
                if (worldtran == null) {
                    worldtran = Util.Get<Transform>(GUIRoot, "Canvas3");
                }
                return worldtran;
            }
        }
        private GameObject beatkeffect = null;
        /// <summary>
        /// Both this and TradeEffect use Transform.FindChild, and reading .gameObject on a missing
        /// child throws, so the nodes must exist under the UI camera.
        /// </summary>
        GameObject BeAtk {
            get {
                if (beatkeffect == null) {
                    beatkeffect = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/BeAtk").gameObject;
                }
                return beatkeffect;
            }
        }

        private GameObject tradeObj = null;
        GameObject TradeEffect {
            get {
                if (tradeObj == null) {
                    tradeObj = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/Trade").gameObject;
                }
                return tradeObj;
            }
        }

        //登录界面相关
        private string strSever = string.Empty;
        public string SeverIP {
            get {
                return strSever;
            }
            set {
                strSever = value;
            }
        }
        #endregion

        private bool bNew = false;
        public bool bNewPlayer {
            get {
                return bNew;
            }
            set {
                bNew = value;
            }
        }


        /// <summary>
        /// Loads the wait panel prefab once, puts it under LoginRoot and leaves it inactive; until
        /// the callback runs, WaitObj returns null and logs, and IsShowWaitObj returns false.
        /// </summary>
        public void LoadWait() {
            if (waitscr == null) {
                dbmager.SetDBCtr(DBCtrlType.Type_Get, "waitpanel", null, null, (AssetBundle ab) => {
                    if (ab == null)
                        return;
                    var request = ab.LoadAssetAsync<GameObject>("waitpanel");
                    if (request != null) {
                        if (request.asset != null) {
                            Object o = request.asset;
                            GameObject g = Instantiate(o) as GameObject;
                            if (g != null) {
                                g.transform.SetParent(LoginRoot);
                                g.transform.localPosition = Vector3.zero;
                                g.transform.localScale = Vector3.one;
                                g.SetActive(false);
                                waitscr = g.GetComponent<WaitPanel>();
                            }
                        }
                    }
                }, bCache: true);
            }
        }
        //登录进程中屏蔽UI
        private WaitPanel waitscr = null;
        /// <summary>
        /// Gives null, with a log line, until LoadWait has finished, so callers must check the
        /// result.
        /// </summary>
        public WaitPanel WaitObj {
            get {
                if (waitscr == null) {
                    Debugger.Log("Wait Obj no initialize!");
                }
                return waitscr;
            }
        }
        /// <summary>
        /// Reports only the panel's own activeSelf flag, so a visible parent is not required for
        /// this to return true.
        /// </summary>
        public bool IsShowWaitObj() {
            if (waitscr == null)
                return false;
            return waitscr.gameObject.activeSelf;
        }

        /// <summary>
        /// Also run again at the end of Reset, so everything set here is rebuilt after a reset.
        /// </summary>
        void Awake() {
            // Devices reporting 1024 MB or less are treated as low memory: they skip videos and
            // the effect file preload in PreLoadFun.
            bUseSmallPic = SystemInfo.systemMemorySize <= 1024;
            // Fills all six account slots with empty strings so GetServerID, GetRecordAccount and
            // GetUserAccount never see null before an account is stored.
            for (int i = 0; i < 6; ++i) {
                strAccountArray[i] = string.Empty;
            }
            HideColor = new Color(0, 0, 0, 0);
            ShowColor = new Color(0, 0, 0, 1);
            System.DateTime currentTime = System.DateTime.Now;
            // The version label is optional; if the path does not exist, VerSionText stays null
            // and SetVersionText does nothing.
            GameObject go = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Text");
            if (go != null) {
                VerSionText = go.GetComponent<Text>();
                if (VerSionText != null) {
                    VerSionText.text = "版本号:" + AppConst.strGameVersion;
                }
            }
            // Settings load first, so mPhoneLevel is either restored from storage or left at
            // LEVEL_MAX, which Init takes as the signal to work out the level from memory.
            LoadSetting();
            LoadFirstShowOfficer();
            GetAccountID();
            // The stored flag is used once: it is read into bNewPlayer and then removed, so the
            // next launch reads the default 0.
            bNewPlayer = Util.GetInt("newplayer", 0) == 1;
            if (bNewPlayer)
                Util.RemoveData("newplayer");
        }

        /// <summary>
        /// Uses a different label prefix from the one Awake writes, and does nothing if no label
        /// was found in Awake.
        /// </summary>
        public void SetVersionText(string str) {
            if (VerSionText != null) {
                VerSionText.text = "Version:" + str;
            }
        }

        /// <summary>
        /// bWorldAct shows or hides the scene layer; the other three flags toggle the window, other
        /// and bottom roots on their own, whatever the scene state.
        /// </summary>
        public void SetWorldActive(bool bWorldAct, bool bMailRootAct, bool bOtherRootAct, bool bBottomAct) {
            // Worked out before any change: true only when the main Canvas's current active state
            // differs from the requested one, so city animations restart only on a real switch.
            bool bClose = (Canvascr.gameObject.activeSelf != bWorldAct);
            // In the city (state 0) the whole Canvas is toggled; on the map only Canvas3 is
            // toggled, and the map animation is resumed or stopped to match.
            if (nState == 0) {
                Canvascr.gameObject.SetActive(bWorldAct);
            }
            else {
                WorldObj.gameObject.SetActive(bWorldAct);
                if (bWorldAct) {
                    mapManager.ReSetAnima();
                }
                else {
                    mapManager.ExitAnima();
                }
            }
            WindowRoot.gameObject.SetActive(bMailRootAct);
            BottomRoot.gameObject.SetActive(bBottomAct);
            OtherRoot.gameObject.SetActive(bOtherRootAct);
            // Starting or stopping city animations happens only in the city state and only on a
            // real switch, which avoids restarting them when the value is set again unchanged.
            if (bClose && nGameState == 0) {
                if (!bWorldAct) {
                    citymager.StopAllAnima();
                }
                else {
                    citymager.StartAllAnima();
                    StartCoroutine("Useef");
                }
            }
        }
        /// <summary>
        /// Started by name, so it can be stopped by the string "Useef"; after one second it asks
        /// the Lua city effect panel to close its build click state.
        /// </summary>
        IEnumerator Useef() {
            yield return new WaitForSeconds(1.0f);
            Util.CallMethod("panel_cityeffect", "CloseBuildClick");
        }

        #region 背景图相关
        /// <summary>
        /// Turns the cover Image and its BoxCollider on or off together, so input is blocked only
        /// while the cover is drawn.
        /// </summary>
        public void SetGameCoverEnable(bool bValue) {
            Image im = Util.Get<Image>(GUIRoot, "Canvas1/GuiCamera1/Cover");
            im.enabled = bValue;
            BoxCollider bc = Util.Get<BoxCollider>(GUIRoot, "Canvas1/GuiCamera1/Cover");
            bc.enabled = bValue;
        }
        #endregion

        public void SetGraphicEnable(bool bVlaue) {
        }
        #region 游戏数据相关操作
        /// <summary>
        /// 重置游戏管理类,用于游戏切换账号登陆
        /// </summary>
        // 游戏重置
        public void ResetGame() {
            // Tears down map, city, march, war, cache and UI state before clearing the player
            // data; the cached player id is reset to 0 so GetMeID reads it again from the next
            // hash.
            mapManager.ExitMap();
            citymager.ReSetCity();
            marchmager.ResetMarch();
            Warmager.ResetWarMarch();
            Cachemager.ClearCurMapData();
            Panelmager.ClearAllUI();
            nUserID = 0;
            UserHash = null;
        }

        /// <summary>
        /// Reports through func whether the stored logout record could be read, then issues a
        /// delete of that key right after the get.
        /// </summary>
        public void CheckIsCreateNewAccount(LuaFunction func) {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "loginout", null, (DBCtrData data) => {
                if (func != null) {
                    func.Call(data.bSucces);
                }
            }, null);

            dbmager.SetDBCtr(DBCtrlType.Type_Del, "loginout", null, null, null);
        }
        #endregion

        #region 状态
        public int GetGameState() {
            return (int)CurState;
        }

        /// <summary>
        /// 切换状态,严格按照下一个状态进行状态设置,防止状态位混乱
        /// </summary>
        /// <param name="nState">N state.</param>
        public bool SetCurGameState(int nState) {
            // Values outside 0 to 12 are ignored and report true, with CurState left unchanged.
            if (nState < 0 || nState > 12) {
                return true;
            }
            // The cast happens before the switch, so CurState always changes to any in-range
            // value, even when the returned check fails.
            CurState = (GameState)nState;
            switch (CurState) {
                case GameState.Game_CheckDB:
                    break;
                case GameState.Game_Update:
                    break;
                case GameState.Game_LoadLua:
                    break;
                case GameState.Game_ConnectSever:
                    // Connecting, starting and login failure return NetManager.CompareIP(), so the
                    // caller gets that result instead of a fixed true.
                    return NetManager.CompareIP();
                case GameState.Game_ReciveDataAndLoad://接受服务器数据之后,也要处理是否重连问题，
                    break;
                case GameState.Game_StartGame:
                    return NetManager.CompareIP();
                case GameState.Game_LogFail:
                    return NetManager.CompareIP();
                case GameState.Game_Playing:
                    // Entering the playing state is the only transition that triggers a side
                    // effect here: the global Lua city effects start.
                    Util.CallGlobalMethod("start_city_effects");
                    break;
                default:
                    break;
            }
            return true;
        }
        #endregion

        //保存私聊信息
        public void SavePrivateChatList(string data)
        {
            // Stores the text as UTF-8 under a fixed key; LoadPrivateChatList decodes it the same
            // way.
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "privatechat", Encoding.UTF8.GetBytes(data), null, null);
        }

        //加载私聊信息
        public void LoadPrivateChatList(LuaFunction func)
        {
            // A record with no bytes is passed to func as an empty string, so the Lua side never
            // receives nil for a missing list.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "privatechat", null, (DBCtrData data) => { 
            if(data.ByteData == null)
            {
                if (func != null)
                {
                    func.Call(string.Empty);
                }
            }
            else{
                string privatechat_list = Encoding.UTF8.GetString(data.ByteData);
                if (func != null)
                {
                    func.Call(privatechat_list);
                }
            }
            }, null);

        }
        //保存黑名单
        public void SaveBlackList(string data,string key)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, key, Encoding.UTF8.GetBytes(data), null, null);
        }
        //加载黑名单
        public void LoadBlackList(LuaFunction func, string key)
        {
            // Same contract as LoadPrivateChatList, but the key comes from the caller, matching
            // whatever key SaveBlackList used.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, key, null, (DBCtrData data) =>
            {
                if (data.ByteData == null)
                {
                    if (func != null)
                    {
                        func.Call(string.Empty);
                    }
                }
                else
                {
                    string black_list = Encoding.UTF8.GetString(data.ByteData);
                    if (func != null)
                    {
                        func.Call(black_list);
                    }
                }
            }, null);
        }

        /// <summary>
        /// A missing record gives an empty string; the callback can be null, and then the result is
        /// dropped.
        /// </summary>
        public void GetVersionNum(Action<string> call) {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "versionid", null, (DBCtrData data) => {
                if (data.ByteData == null) {
                    if (call != null)
                        call(string.Empty);
                }
                else {
                    if (call != null) {
                        string strValue = System.Text.Encoding.UTF8.GetString(data.ByteData);
                        call(strValue);
                    }
                }
            }, null);
        }

        /// <summary>
        /// Writes the current database version; CheckDB compares this stored value with
        /// AppConst.strDBVersion and rebuilds the DB when they differ.
        /// </summary>
        public void SetVersionNum() {
            LuaFramework.Util.SetString(SettingType.set_dbversion.ToString(), AppConst.strDBVersion);
        }

        /// <summary>
        /// The slots are 0 account, 1 password, 2 user id, 3 server id, 4 region id and 5 account
        /// type; SetLocalData, GetAccountID and GetRecordAccount all rely on this order.
        /// </summary>
        private string[] strAccountArray = new string[6];
        /// <summary>
        /// 保存玩家账户信息
        /// </summary>

        public void SetLocalData(string straccount, string strpass, string struserid, string serverid, string regionid, string accounttype) {
            // Each field is saved to persistent settings first and then mirrored into
            // strAccountArray, so later reads use memory without touching storage.
            Util.SetString(SettingType.set_accountname.ToString(), straccount);
            Util.SetString(SettingType.set_password.ToString(), strpass);
            Util.SetString(SettingType.set_userid.ToString(), struserid);
            Util.SetString(SettingType.set_accounttype.ToString(), accounttype);
            Util.SetString(SettingType.set_serverid.ToString(), serverid);
            Util.SetString(SettingType.set_regionid.ToString(), regionid);
            // Note the order: account type goes in slot 5 and server and region in slots 3 and 4,
            // matching the argument order in GetRecordAccount.
            strAccountArray[0] = straccount;
            strAccountArray[1] = strpass;
            strAccountArray[2] = struserid;
            strAccountArray[5] = accounttype;
            strAccountArray[3] = serverid;
            strAccountArray[4] = regionid;
        }

        /// <summary>
        /// Non-numeric or empty text gives 0 because TryParse writes 0 on failure; for example a
        /// stored "12" gives 12 and "" gives 0.
        /// </summary>
        public int GetServerID() {
            int nValue = 0;
            int.TryParse(strAccountArray[3], out nValue);
            return nValue;
        }

        public int GetRegionID() {
            int nValue = 0;
            int.TryParse(strAccountArray[4], out nValue);
            return nValue;
        }

        public void SetDataToDB(string strKey, string strInfo, LuaInterface.LuaFunction func = null) {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, strKey, Encoding.UTF8.GetBytes(strInfo), (DBCtrData data) => {
                if (func != null) {
                    func.Call();
                }
            }, null);

        }

        /// <summary>
        /// Sends the six account slots to the global Lua function in index order 0 to 5.
        /// </summary>
        public void GetRecordAccount() {
            Util.CallGlobalMethod("getuseid", strAccountArray[0], strAccountArray[1], strAccountArray[2], strAccountArray[3], strAccountArray[4], strAccountArray[5]);
        }

        /// <summary>
        /// Runs only when an account name has been stored; otherwise the slots keep the empty
        /// strings set in Awake.
        /// </summary>
        public void GetAccountID() {
            if (Util.HasKey(SettingType.set_accountname.ToString())) {
                strAccountArray[0] = Util.GetString(SettingType.set_accountname.ToString(), string.Empty);
                strAccountArray[1] = Util.GetString(SettingType.set_password.ToString(), string.Empty);
                strAccountArray[2] = Util.GetString(SettingType.set_userid.ToString(), string.Empty);
                strAccountArray[5] = Util.GetString(SettingType.set_accounttype.ToString(), string.Empty);
                strAccountArray[3] = Util.GetString(SettingType.set_serverid.ToString(), string.Empty);
                strAccountArray[4] = Util.GetString(SettingType.set_regionid.ToString(), string.Empty);
            }
        }

        public void GetServerIp(LuaFunction func = null)
        {

            // The stored value is "first,second": "a,b" gives func("a","b"), "a" gives
            // func("a",""), and a failed read gives func("none","none").
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "serverip", null, (DBCtrData data) => {
                if (data.bSucces) {
                    string strID = Encoding.UTF8.GetString(data.ByteData);
                    string[] strIDS = strID.Split(',');
                    if (func != null) {
                        // Text after a second comma is ignored, because only the first two pieces
                        // are passed on.
                        func.Call(strIDS[0], strIDS.Length > 1 ? strIDS[1] : string.Empty);
                    }
                }
                else {
                    if (func != null) {
                        func.Call("none", "none");
                    }
                }
            }, null);
        }

        public void SetServerIp(string strIP) {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "serverip", Encoding.UTF8.GetBytes(strIP), null, null);
        }
        private string strContry = string.Empty;

        /// <summary>
        /// Saves the country to memory and PlayerPrefs, and clears the new player flag, so choosing
        /// a country ends new player status.
        /// </summary>
        public void SetContry(string str) {
            strContry = str;
            PlayerPrefs.SetString("contry", str);
            if (bNewPlayer) {
                bNew = false;
            }
        }

        public string GetContry() {
            // An empty string works as the not-loaded marker, so a stored empty value is read from
            // PlayerPrefs again on every call.
            if (strContry == string.Empty) {
                strContry = PlayerPrefs.GetString("contry");
            }
            return strContry;
        }

        /// <summary>
        /// 全局自己玩家属性
        /// </summary>




        Hashtable UserHash = null;

        /// <summary>
        /// Replaces the whole player table; callers keep ownership of the Hashtable, and later
        /// UpdateUserdata calls change that same table.
        /// </summary>
        public void SetHash(Hashtable hash) {
            // -1 stands for no previous player, so the first hash always counts as a flag change;
            // for example -1 then 3 calls UpdateDeckFlag, while 3 then 3 does not.
            int nOldFlag = UserHash == null ? -1 : GetFlagId();
            UserHash = hash;
            int nNewFlag = GetFlagId();
            if (nOldFlag != nNewFlag) {
                citymager.UpdateDeckFlag();
            }
            // When the SDK flag in AppConst is set, the player id, server and name go to the SDK
            // manager; any exception is logged and does not stop SetHash.
            if (AppConst.bUseVelroZoSDK) {
                try {
                    SDKMager.SetAccountid(System.Convert.ToString(UserHash["id"]));
                    SDKMager.SetServer(strSever);
                    SDKMager.SetUserName(System.Convert.ToString(UserHash["name"]));
                }
                catch (System.Exception e) {
                    Logmager.AddDataToList("SDKError1", e.ToString(), string.Empty);
                    Util.Log("Melvero sdk is erroe by set attribe", true, false);
                }

            }
        }

        public Hashtable GetHash() {
            return UserHash;
        }

        /// <summary>
        /// Only replaces existing keys; an unknown key, or no hash yet, leaves the table unchanged.
        /// </summary>
        public void UpdateUserdata(string strKey, object dataobj) {
            if (UserHash == null)
                return;
            if (UserHash.ContainsKey(strKey)) {
                UserHash[strKey] = dataobj;
            }
        }

        /// <summary>
        /// Returns null both when no hash is set and when the key is missing, since the Hashtable
        /// indexer gives null for absent keys.
        /// </summary>
        public object GetUserDataByKey(string strkey) {
            if (UserHash == null)
                return null;
            return UserHash[strkey];
        }

        /// <summary>
        /// Walks nested Hashtables one key at a time; for example ("alliance","id") returns
        /// UserHash["alliance"]["id"]. Only the first level is checked for null, and every
        /// intermediate value must itself be a Hashtable.
        /// </summary>
        public object GetUserDataByKeyArray(params object[] strKey) {
            if (UserHash == null || strKey.Length == 0)
                return null;
            int nNum = strKey.Length;
            object retObj = UserHash[(string)strKey[0]];
            if (retObj == null)
                return null;
            // A null or non-Hashtable value at a deeper level throws here instead of returning
            // null.
            for (int i = 1; i < nNum; i++)
                retObj = ((Hashtable)retObj)[(string)strKey[i]];
            return retObj;
        }

        /// <summary>
        /// Needs UserHash to be set; a missing flag key converts null to 0.
        /// </summary>
        public int GetFlagId() {
            return System.Convert.ToInt32(UserHash["national_flag"]);
        }

        private long nUserID = 0;

        //获取自己的ID
        public long GetMeID() {
            // 0 doubles as the not-cached marker, so the id is read from the hash once and kept
            // until ResetGame or Reset clears it.
            if (nUserID == 0)
                nUserID = System.Convert.ToInt64(UserHash["id"]);
            return nUserID;
        }
        //是否是自己
        public bool IsMe(long nID) {
            return GetMeID() == nID;
        }
        //是否是自己
        public bool IsMe(string strName) {
            // Compares exactly, case included, with the name in the player hash; needs UserHash to
            // be set.
            string StrValue = System.Convert.ToString(UserHash["name"]);
            return StrValue.Equals(strName);
        }
        //判断是否是自己联盟玩家
        public bool IsAllianceMember(int nID) {
            // Ids of 0 or below never match, and a player with no alliance id converts to 0, so
            // such a player is never reported as a member.
            if (nID <= 0)
                return false;
            return nID == System.Convert.ToInt32(GetUserDataByKeyArray("alliance", "id"));
        }

        private long SystemTime = 0;
        private long GameTime = 0;

        //保存本地时间和系统时间
        public long GetCurTime() {
            // Milliseconds since startup from unscaled time, so time scale changes and pauses of
            // Time.timeScale do not affect it.
            return (long)(Time.unscaledTime * 1000);
        }

        /// <summary>
        /// time1 is the server time in milliseconds; the local unscaled time is captured at the
        /// same moment and used as the reference point.
        /// </summary>
        public void SetSystemTime(long time1, long time2) {
            SystemTime = time1;
            GameTime = (long)(Time.unscaledTime * 1000);
        }

        public void GetStartTime(out long SeverTime, out long LocalTime) {
            SeverTime = SystemTime;
            LocalTime = GameTime;
        }

        //获取当前服务器时间
        public long GetCurServerTime() {
            // Adds the local time since the sync to the server time: sync at server 1,000,000 with
            // local 5,000 ms, read at local 12,500 ms gives 1,000,000 + 7,500 = 1,007,500.
            long nCurTime = ((long)(Time.unscaledTime * 1000)) - GameTime;
            return SystemTime + nCurTime;
        }

        #region 覆盖层操作
        public delegate void ReturnBack();
        public ReturnBack UIBackFun = null;
        /// <summary>
        /// 显示覆盖层完成后回调
        /// </summary>

        private void ProcessCoverAction() {
            // Called by name by iTween when the fade-in completes; the callback runs once and is
            // cleared, so a later fade does not run it again.
            if (ShowEventCall != null) {
                ShowEventCall();
            }
            ShowEventCall = null;
        }

        /// <summary>
        /// 隐藏覆盖层完成后回调
        /// </summary>
        private void ProcessHideCoverAction() {
            // Runs and clears the hide callback, then deactivates the cover image that
            // ShowCoverImage turned on.
            if (HideEventCall != null) {
                HideEventCall();
            }
            HideEventCall = null;
            // Deactivating after the fade means the cover is invisible and also stops blocking
            // input once it is fully transparent.
            DownTrans.gameObject.SetActive(false);
        }
        private Color HideColor;
        private Color ShowColor;
        private Action ShowEventCall = null;
        private Action HideEventCall = null;
        /// <summary>
        /// The cover is activated and set fully transparent, then faded to opaque black over
        /// fWaitTime seconds before the callback runs; a second call before completion replaces the
        /// stored callback.
        /// </summary>
        public void ShowCoverImage(Action call = null, float fWaitTime = 0.5f) {
            DownTrans.gameObject.SetActive(true);
            // Starting from the transparent colour makes every show fade in from clear, even if a
            // previous fade left the image partly visible.
            DownTrans.color = HideColor;
            // The oncomplete method names must match ProcessCoverAction and ProcessHideCoverAction
            // exactly, because iTween calls them by name on this GameObject.
            iTween.FadeTo(DownTrans.gameObject, iTween.Hash("color", ShowColor, "time", fWaitTime, "oncomplete", "ProcessCoverAction", "oncompletetarget", gameObject));
            ShowEventCall = call;
        }
        /// <summary>
        /// Fades from the current colour to transparent; it does not activate the image first, so
        /// it expects ShowCoverImage to have run.
        /// </summary>
        public void HideCoverImage(Action call = null, float fWaitTime = 0.2f) {
            iTween.FadeTo(DownTrans.gameObject, iTween.Hash("color", HideColor, "time", fWaitTime, "oncomplete", "ProcessHideCoverAction", "oncompletetarget", gameObject));
            HideEventCall = call;
        }
        #endregion

        private float fLoadTime = 0;
        /// <summary>
        /// Never ends on its own: every 30 seconds it sends a snapshot of allocator and mono heap
        /// sizes, in megabytes, to the server log. It must be started with StartCoroutine.
        /// </summary>
        public System.Collections.IEnumerator GetMemoryInfo() {
            while (true) {
                // Each profiler byte count is divided by m_KBSize, so 104,857,600 bytes show as
                // 100.
                float totalMemory = Profiler.GetTotalAllocatedMemory() / m_KBSize;
                float totalReservedMemory = Profiler.GetTotalReservedMemory() / m_KBSize;
                float totalUnusedReservedMemory = Profiler.GetTotalUnusedReservedMemory() / m_KBSize;
                float monoHeapSize = Profiler.GetMonoHeapSize() / m_KBSize;
                float monoUsedSize = Profiler.GetMonoUsedSize() / m_KBSize;
                // Clearing Length reuses the shared StringBuilder instead of creating a new one
                // every 30 seconds.
                strBuild.Length = 0;
                strBuild.Append("chhh:TotalAllocatedMemory：" + totalMemory);
                strBuild.Append("MB\nTotalReservedMemory：" + totalReservedMemory);
                strBuild.Append("MB\nTotalUnusedReservedMemory:" + totalUnusedReservedMemory);
                strBuild.Append("MB\nMonoHeapSize:" + monoHeapSize);
                strBuild.Append("MB\nMonoUsedSize:" + monoUsedSize);
                Util.LogServer(strBuild.ToString());
                yield return new WaitForSeconds(30.0f);
            }
        }
        //品质相关
        protected void SetPhoneLevel() {
            // Thresholds are in megabytes: up to 1500 gives LEVEL_512M, 1501 to 2500 gives
            // LEVEL_1024M, and above 2500 gives LEVEL_2048M.
            if (SystemInfo.systemMemorySize <= 1500)
                mPhoneLevel = Phone_Performance_Level.LEVEL_512M;
            else if (SystemInfo.systemMemorySize > 1500 && SystemInfo.systemMemorySize <= 2500)
                mPhoneLevel = Phone_Performance_Level.LEVEL_1024M;
            else if (SystemInfo.systemMemorySize > 2500)
                mPhoneLevel = Phone_Performance_Level.LEVEL_2048M;
        }
        public void SetPhoneLevel(int nLV) {
            // Only values 1, 2 and 3 are accepted; anything else leaves the current level
            // unchanged.
            if (nLV < 1 || nLV >= 4)
                return;
            mPhoneLevel = (Phone_Performance_Level)nLV;
        }
        public int GetPhoneLevel() {
            return (int)mPhoneLevel;
        }
        public bool IsOptimize(Phone_Performance_Level level) {
            // With optimisation on, the result is whether the phone level is at least the
            // requested level; for example level 2 asked about level 3 gives false.
            if (bOptimize) {
                return (int)mPhoneLevel >= (int)level;
            }
            return true;
        }
        public void SetOptimize(bool _bOptimize) {
            bOptimize = _bOptimize;
        }
        #region 综合设置相关
        public void SetMarchRootAct(bool bAct) {
            // Shows or hides the Canvas2 top layer and the map LineRoot together.
            TopLayerTrans.gameObject.SetActive(bAct);
            LineRoot.gameObject.SetActive(bAct);
        }
        int nLogIndex = 0;
        private bool bLogTime = true;
        public void SetGameParseUrlLog(int type) {
            // Each boot log entry records the seconds since the previous entry and then resets the
            // reference, so values add up step by step; for example entries at 2.0 s and 3.5 s log
            // CostTime 1.5.
            Logmager.AddBootTime(nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), "BootParseUrl");
            if (bLogTime) {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true, false, "<color=#00ff00>");
            }
            // Moving the reference after logging is what makes the next call measure only its own
            // step.
            fLoadTime = Time.realtimeSinceStartup;
            nLogIndex += 1;
        }
        public void SetGameStartLog(GameStartTimeNode type) {
            Logmager.AddBootTime(nLogIndex + " " + type.ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), "BootTime");
            if (bLogTime) {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + type.ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true, false, "<color=#00ff00>");
            }
            fLoadTime = Time.realtimeSinceStartup;
            nLogIndex += 1;
        }
        public void SetGameStartLog(int type) {
            Logmager.AddBootTime(nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), "BootTime");
            if (bLogTime) {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true, false, "<color=#00ff00>");
            }
            fLoadTime = Time.realtimeSinceStartup;
            nLogIndex += 1;
        }
        public void SetGameStartLog(int type, string name) {
            Logmager.AddBootTime(nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " " + name + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), "BootTime");
            if (bLogTime) {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " " + name + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true, false, "<color=#00ff00>");
            }

            fLoadTime = Time.realtimeSinceStartup;
            nLogIndex += 1;
        }
        public void SetGameStartLog(GameStartTimeNode type, string name) {
            Logmager.AddBootTime(nLogIndex + " " + type.ToString() + " " + name + "  CostTime:" + (Time.realtimeSinceStartup - fLoadTime), "BootTime");
            if (bLogTime) {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + type.ToString() + " " + name + "  CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true, false, "<color=#00ff00>");
            }

            fLoadTime = Time.realtimeSinceStartup;
            nLogIndex += 1;
        }

        public void SetGameLoadEndLog(GameStartTimeNode type) {
            // The load end variants log the absolute time since startup instead of the time since
            // the last entry, while still moving the reference and index.
            Logmager.AddBootTime(nLogIndex + " " + type.ToString() + "  CostTime:" + Time.realtimeSinceStartup, "BootTime");
            if (bLogTime) {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + type.ToString() + "  CostTime:" + Time.realtimeSinceStartup, true, false, "<color=#00ff00>");
            }
            fLoadTime = Time.realtimeSinceStartup;
            nLogIndex += 1;
        }
        public void SetGameLoadEndLog(int type) {
            Logmager.AddBootTime(nLogIndex + " " + ((GameStartTimeNode)type).ToString() + "  CostTime:" + Time.realtimeSinceStartup, "BootTime");
            if (bLogTime) {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + "  CostTime:" + Time.realtimeSinceStartup, true, false, "<color=#00ff00>");
            }
            fLoadTime = Time.realtimeSinceStartup;
            nLogIndex += 1;
        }
        /// <summary>
        /// 开始加载，第一个统一使用此接口
        /// </summary>
        public void Init() {
            // Registers this instance as Util.gamemager before anything else, because later steps
            // and other managers reach the game manager through it.
            Util.gamemager = this;
            SDKMager.InitSDK();
            SDKMager.Tracking(30004);
            // LEVEL_MAX means no level was restored from settings, so the level is worked out from
            // device memory only in that case.
            if (mPhoneLevel == Phone_Performance_Level.LEVEL_MAX)
                SetPhoneLevel();
            strmachineid = SystemInfo.deviceUniqueIdentifier;
            //限制fps以适配各个渠道包的性能要求,gpu高的机型,默认30以上开始掉帧,所以限制在30帧.
            Application.targetFrameRate = s_TargetFPS;
            //锁屏时间，-1为不锁屏
            Screen.sleepTimeout = -1;
            //后台运行
            Application.runInBackground = true;
            // Unity only follows targetFrameRate when vSyncCount is 0, so this keeps the 30 fps
            // cap set above in effect.
            QualitySettings.vSyncCount = 0;
            MathScr.InitAnimaHash();
            SetGameStartLog(GameStartTimeNode.Game_Start);
            // Sets up the viewport and starts the database check; the progress bar is then set to
            // 10 of 100.
            PostInitialize();
            UpdateMager.RefreshProcess(10, 100);
        }

        /// <summary>
        /// Returns an empty string for unknown names and for "os_version"; "device_id" returns the
        /// device type name.
        /// </summary>
        public string GetSystemInfo(string strName) {
            string strValue = string.Empty;
            switch (strName) {
                case "platform":
                    strValue = Application.platform.ToString();
                    break;
                case "os_version":
                    break;
                case "device_name":
                    strValue = SystemInfo.deviceName;
                    break;
                case "system_name":
                    strValue = SystemInfo.operatingSystem;
                    break;
                case "device_id":
                    strValue = SystemInfo.deviceType.ToString();
                    break;
                case "open_udid":
                    strValue = SystemInfo.deviceUniqueIdentifier;
                    break;
                default:
                    break;
            }
            return strValue;
        }

        /// <summary>
        /// 初始化屏幕大小
        /// </summary>
        private void PostInitialize() {
            // The viewport must be set before CheckDB, because CheckDB can start loading that
            // draws through the adjusted cameras.
            SetViewPort();
            CheckDB();
        }
        private float fScreenW = 1f;
        private float fScreenH = 1f;
        public float fCurW {
            get {
                return fScreenW;
            }
        }
        public float fCurH {
            get {
                return fScreenH;
            }
        }
        private Camera guicamer = null;
        public Camera SceneCamera {
            get {
                if (guicamer == null) {
                    guicamer = Util.Get<Camera>(GUIRoot, "Canvas/GuiCamera");
                }
                return guicamer;
            }
        }
        private bool bCanScale = true;
        public bool CanScale() {
            return bCanScale;
        }
        public void SetCanScale(bool bValue) {
            bCanScale = bValue;
        }
        /// <summary>
        /// The height is 640 times fValue, clamped to 256 to 1150: 1 gives 640, 2 gives 1280
        /// clamped to 1150, and 0.3 gives 192 raised to 256.
        /// </summary>
        public void SetCameraSize(float fValue = 1) {
            float fScreenheight = 640 * fValue;
            // Clamps before assigning, so the scene camera's orthographic size never leaves 256 to
            // 1150.
            fScreenheight = fScreenheight > 1150f ? 1150f : fScreenheight;
            fScreenheight = fScreenheight < 256 ? 256 : fScreenheight;
            SceneCamera.orthographicSize = fScreenheight;
        }

        /// <summary>
        /// 适配屏幕，数学原理如下：
        /// （1）游戏设计原则：宽度*高度：720*1280 比例是0.5625
        /// （2）屏幕截取：
        /// （3）根据屏幕截取值来求出相机的缩小和偏移值
        /// （4）将求出的数值放入Camera的rect中，改变相机视口显示
        /// </summary>
        private void SetViewPort() {
            int ScreenW = Screen.width;
            int ScreenH = Screen.height;
            // Start as the ratio of the 720 x 1280 design size to the real screen; for 1080 x 1920
            // both are about 0.667.
            fScreenW = 720.0f / ScreenW;
            fScreenH = 1280.0f / ScreenH;
            float fScreenHeight = 0.0f;
            float fDesignWHRate = 0.5625f;
            float fScreenWHRate = (float)ScreenW / ScreenH;
            // Screens within 0.1 of the 0.5625 aspect keep the full viewport; for example 1080 x
            // 1920 is exactly 0.5625 and returns here.
            if (Mathf.Abs(fDesignWHRate - fScreenWHRate) < 0.1f) {
                return;
            }
            float fRX = 0.0f;
            float fRY = 0.0f;
            float fSW = 1.0f;
            float fSH = 1.0f;
            Util.Log("Cur Screen nW " + ScreenW + "nH" + ScreenH, true);
            // Heights above 1280 are treated as 1280 and the design width is taken from that
            // height, so the game area never grows past the design height.
            if (ScreenH > 1280) {
                fScreenHeight = 1280f;
            }
            else {
                fScreenHeight = ScreenH;
            }
            float fScreenWidthN = fScreenHeight * fDesignWHRate;
            Util.Log("Cur Screen W " + fScreenWidthN.ToString("f3") + "H " + fScreenHeight.ToString("f1"), true);
            // For 1536 x 2048: height 1280 gives width 720, so fRX = (1536 - 720) * 0.5 / 1536 =
            // 0.2656 and fSW = 720 / 1536 = 0.46875, centring a pillarboxed view.
            if (fScreenWidthN < ScreenW) {
                fRX = (ScreenW - fScreenWidthN) * 0.5f / ScreenW;
                fSW = fScreenWidthN / ScreenW;
                Util.Log("Camera Value X " + fRX.ToString("f4") + "WValue " + fSW.ToString("f4"), true);
            }
            // Recomputed against the visible width only; in the 1536-wide example 720 / (0.46875 *
            // 1536) = 1, while fScreenH keeps 1280 / 2048.
            fScreenW = 720f / (fSW * ScreenW);
            SceneCamera.rect = new Rect(fRX, fRY, fSW, fSH);
            Camera gamecamera = Util.Get<Camera>(GUIRoot, "Canvas1/GuiCamera1");
            gamecamera.rect = new Rect(fRX, fRY, fSW, fSH);
        }

        /// <summary>
        /// 设置资源引导
        /// </summary>
        /// <param name="resType"></param>
        /// <param name="expireTime"></param>
        public void SetRemindResType(int resType, int expireTime) {
            // After SetCancelRemind nothing can schedule a new reminder for the rest of the
            // session, because only Reset clears the cancel flag.
            if (bCancelRemind)
                return;
            mRemindResType = resType;
            // expireTime is in milliseconds and is added to the current server time, so 60000 sets
            // an expiry one minute ahead.
            mRemindResExpireTime = GetCurServerTime() + expireTime;
            SaveRemindResData();
            // Converts milliseconds to the seconds that WaitForSeconds expects: 60000 gives 60.0.
            float time = (float)expireTime / 1000;
            // Stopping by name before starting ensures only one reminder coroutine runs; this
            // works because the coroutine is always started by its string name.
            StopCoroutine("StartRemindRes");
            StartCoroutine("StartRemindRes", time);

        }

        /// <summary>
        /// 保存资源引导信息
        /// </summary>
        public void SaveRemindResData() {
            if (bCancelRemind)
                return;
            Util.SetInt("RemindResType", mRemindResType);
            Util.SetString("RemindResExpireTime", mRemindResExpireTime.ToString());
        }

        /// <summary>
        /// 加载资源引导信息
        /// </summary>
        public void LoadRemindResData() {
            // The expiry is kept as a string, and long.Parse throws if the stored text is not a
            // number.
            mRemindResType = Util.GetInt("RemindResType", -1);
            mRemindResExpireTime = long.Parse(Util.GetString("RemindResExpireTime", "0"));
            if (mRemindResType != -1 && mRemindResExpireTime != 0) {
                // Compares against GetCurServerTime, so SetSystemTime should have run first; an
                // expiry still ahead resumes the reminder for the remaining time, and a past one
                // clears and saves the reset values.
                if (mRemindResExpireTime > GetCurServerTime()) {
                    float time = (float)(mRemindResExpireTime - GetCurServerTime()) / 1000;
                    StartCoroutine("StartRemindRes", time);
                }
                else {
                    mRemindResType = -1;
                    mRemindResExpireTime = 0;
                    SaveRemindResData();
                }
            }
        }

        /// <summary>
        /// 开始资源引导
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        IEnumerator StartRemindRes(float time) {
            // The reminder is shown as soon as the coroutine starts and hidden after the wait, and
            // then the stored reminder data is cleared.
            Util.CallMethod("panel_main", "set_resguide_active", true);
            yield return new WaitForSeconds(time);
            Util.CallMethod("panel_main", "set_resguide_active", false);
            mRemindResType = -1;
            mRemindResExpireTime = 0;
            SaveRemindResData();
        }

        /// <summary>
        /// 设置为取消后将不再显示资源引导
        /// </summary>
        public void SetCancelRemind() {
            // The stop comes first so the running coroutine cannot hide the reminder or save data
            // after the cancel.
            StopCoroutine("StartRemindRes");
            mRemindResType = -1;
            mRemindResExpireTime = 0;
            SaveRemindResData();
            // The flag is set after SaveRemindResData, because that method writes nothing once the
            // flag is true.
            bCancelRemind = true;
            Util.CallMethod("panel_main", "set_resguide_active", false);
        }


        public bool bFirstShowOfficer;          //是否第一次显示官员晋升界面

        /// <summary>
        /// 第一次显示官员界面
        /// </summary>
        private void LoadFirstShowOfficer() {
            // Defaults to 1, so the officer screen counts as a first showing until
            // SetFirstShowOfficer stores false.
            bFirstShowOfficer = Util.GetInt("FirstShowOfficer", 1) == 1;
        }

        /// <summary>
        /// 保存第一次显示官员界面标志
        /// </summary>
        public void SetFirstShowOfficer(bool value) {
            // Skips the settings write when the value has not changed.
            if (bFirstShowOfficer == value)
                return;

            bFirstShowOfficer = value;
            Util.SetInt("FirstShowOfficer", bFirstShowOfficer ? 1 : 0);
        }

        public bool GetFirstShowOfficer() {
            return bFirstShowOfficer;
        }

        #endregion
        #region 本地设置数据
        private void LoadSetting() {
            // Music and sound default to on and item ordering to off when nothing has been saved.
            bMusicON = Util.GetInt(SettingType.set_music.ToString(), 1) == 1 ? true : false;
            bSoundON = Util.GetInt(SettingType.set_sound.ToString(), 1) == 1 ? true : false;
            ItemOrderON = Util.GetInt(SettingType.set_item.ToString(), 0) == 1 ? true : false;
            // The phone level is restored only when it has been saved; otherwise it stays
            // LEVEL_MAX so Init works it out from memory.
            if (Util.HasKey(SettingType.set_phonelv.ToString())) {
                mPhoneLevel = (Phone_Performance_Level)Util.GetInt(SettingType.set_phonelv.ToString(), 1);
            }
            // Falls back to 3 when no language is stored, replacing the field's starting value of
            // 2.
            nLanguage = Util.GetInt(SettingType.set_Lang.ToString(), 3);
        }
        public void SaveSeting(int nlang) {
            // Writes all switches, the current phone level and the given language in one go;
            // SetLanguage writes only the language.
            Util.SetInt(SettingType.set_music.ToString(), bMusicON ? 1 : 0);
            Util.SetInt(SettingType.set_sound.ToString(), bSoundON ? 1 : 0);
            Util.SetInt(SettingType.set_item.ToString(), ItemOrderON ? 1 : 0);
            Util.SetInt(SettingType.set_phonelv.ToString(), (int)mPhoneLevel);
            Util.SetInt(SettingType.set_Lang.ToString(), nlang);
        }
        public void SetLanguage(int nValue) {
            // Stores the language straight away in both memory and settings, unlike SaveSeting,
            // which waits for an explicit save.
            nLanguage = nValue;
            Util.SetInt(SettingType.set_Lang.ToString(), nValue);
        }

        public string GetUserAccount() {
            return strAccountArray[0];
        }
        #endregion
        #region 加载操作

        public void DBOpenSuccessCallBack() {
            // Called only after the database opens successfully, because both map loads read from
            // it.
            mapManager.LoadSceneBuildData();
            mapManager.LoadMapObstacle();
        }

        void CheckDB() {
            Logmager.AddDataToList("boot", "checkdb", "boot");
            SetGameStartLog(GameStartTimeNode.Game_CheckDB);
            CurState = GameState.Game_CheckDB;
            // A database file that exists is reused only if its stored version string matches
            // AppConst.strDBVersion; otherwise all settings are wiped and the database is rebuilt.
            if (File.Exists(Application.persistentDataPath + "/DataFile.db")) {
                Util.Log("存在DB!!!", true);
                string dbver = LuaFramework.Util.GetString(SettingType.set_dbversion.ToString(), string.Empty);
                // An empty stored version also counts as a mismatch, which is the case after
                // PlayerPrefs has been cleared.
                if (dbver.Equals(string.Empty) || !dbver.Equals(AppConst.strDBVersion)) {
                    Util.Log("版本比较失败，删除DB，创建新DB", true);
                    // DeleteAll removes every stored setting, account fields and the database
                    // version included; SetVersionNum must write the version again or the next
                    // launch rebuilds once more.
                    PlayerPrefs.DeleteAll();
                    SetNewDB();
                }
                else {
                    SetGameStartLog(GameStartTimeNode.Game_CheckDBOK);
                    Util.Log("版本比较成功，开始初始化", true);
                    // Opening is asynchronous: a failure shows a restart message, success loads
                    // map data, and in both cases progress moves to 15.
                    dbmager.SetDBCtr(DBCtrlType.Type_Open, Application.persistentDataPath + "/DataFile.db", null, (DBCtrData dbdata) => {
                        if (dbdata == null || !dbdata.bSucces) {
                            gamemager.OpenMsg("DB Order is error \nPlease restart game.", MsgType.None);
                            Logmager.AddDataToList("boot", "dbopenfail", "boot");
                        }
                        else {
                            Logmager.AddDataToList("boot", "dbopenok", "boot");
                            DBOpenSuccessCallBack();
                        }
                        UpdateMager.RefreshProcess(15, 100);
                    }, null);
                    // Base Lua starts right after the open request, without waiting for its
                    // callback.
                    StartBaseLua();
                }
            }
            else {
                // With no database file at all, progress is set to 12 and a fresh database is
                // copied in.
                UpdateMager.RefreshProcess(12, 100);
                SetNewDB();
            }
        }

        public void StartBaseLua() {
            LuaManager.InitLuaBundle();
        }

        /// <summary>
        /// 检测游戏更新
        /// </summary>
        public void StartCheckUpdate() {
            // Runs the Lua start, begins loading the ui3 image set, and then either checks for
            // updates or goes straight to OnInitialize depending on AppConst.UpdateMode.
            SetGameStartLog(GameStartTimeNode.Game_LoadBaseLua);
            musicMager.PlayBacksound("loading");
            LuaManager.InitStart();
            SetGameStartLog(GameStartTimeNode.Game_LoadLUADll);
            imagemager.LoadDependImage("ui3", () => {
                SetGameStartLog(GameStartTimeNode.Game_LoadPic_UI3);
            });
            // In update mode, the rest of loading is driven by UpdateMager after the version check
            // instead of by OnInitialize here.
            if (AppConst.UpdateMode) {
                Logmager.AddDataToList("boot", "startupdate", "boot");
                Util.Log("开始更新", true);
                UpdateMager.GetLocalVersion();
            }
            else {
                Util.Log("开始加载游戏", true);
                gamemager.OnInitialize();
            }
        }

        //展示交易动画
        public void ShowTradeAnima(bool bShow) {
            TradeEffect.SetActive(bShow);
        }
        //展示被攻击的动画
        public void ShowBeAtkAnima(bool bShow) {
            BeAtk.SetActive(bShow);
        }
        void SetNewDB() {
            // Both branches start the same database copy coroutine; the existing branch first
            // removes cached asset bundles and the old file.
            string strname = Application.persistentDataPath + "/DataFile.db";
            if (File.Exists(strname)) {
                Util.Log("存在DB ! 删除DB", true);
                try {
                    // Bundles are removed before the database so that no cached bundle survives a
                    // database rebuild.
                    CleanAssetBundle();
                    File.Delete(strname);
                    Util.Log("开始转移DB !", true);
                    UpdateMager.RefreshProcess(30, 100);
                    StartCoroutine(dbmager.LoadFormWWWForAndroid());
                }
                catch (System.Exception e) {
                    Util.Log(e.Message, true);
                }
            }
            else {
                Util.Log("开始转移DB !", true);
                StartCoroutine(dbmager.LoadFormWWWForAndroid());
            }
        }

        void CleanAssetBundle() {
            // Deletes the whole Assetbundles folder under persistent data, including subfolders,
            // and does nothing when it is missing.
            DirectoryInfo direction = new DirectoryInfo(Application.persistentDataPath + "/Assetbundles");
            if (direction.Exists) {
                direction.Delete(true);
            }
        }
        #endregion


        /// <summary>
        /// 资源初始化结束
        /// </summary>
        public void OnInitialize() {
            // Closes the gateway socket used during the update step before game loading starts.
            UpdateMager.CloseGateWaySocket();
            Logmager.AddDataToList("boot", "startloadgame", "boot");
            CurState = GameState.Game_LoadLua;
            // In Lua server mode the scripts are fetched by a coroutine; otherwise progress jumps
            // to 81 and InitEnd runs straight away.
            if (AppConst.LuaServerMode) {
                StartCoroutine(UpdateMager.GetLuaDataFormSeverByBuildModel());
            }
            else {
                UpdateMager.RefreshProcess(81, 100);
                InitEnd();
            }
        }

        public void SetTGTS(Hashtable hash) {
            string strEvent = hash["event"].ToString();
            if (strEvent == "trackEnterScene") {
                string sceneName = hash["param1"].ToString();
            }
            else if (strEvent == "trackBeginPay") {
                string orderIdentifier = hash["param1"].ToString();
                string iapId = hash["param2"].ToString();
                double currencyAmount = System.Convert.ToDouble(hash["param3"]);
                int virtualCurrencyAmount = System.Convert.ToInt32(hash["param4"]);
            }
            else if (strEvent == "trackCancelPay") {
                string orderIdentifier = hash["param1"].ToString();
                string iapId = hash["param2"].ToString();
                double currencyAmount = System.Convert.ToDouble(hash["param3"]);
                int virtualCurrencyAmount = System.Convert.ToInt32(hash["param4"]);
            }
            else if (strEvent == "trackEndPayStore") {
                string orderIdentifier = hash["param1"].ToString();
                string iapId = hash["param2"].ToString();
                double currencyAmount = System.Convert.ToDouble(hash["param3"]);
                int virtualCurrencyAmount = System.Convert.ToInt32(hash["param4"]);
                string note = hash["param5"].ToString();
                bool success = System.Convert.ToBoolean(hash["param6"]);
            }
            else if (strEvent == "trackEndPay") {
                string orderIdentifier = hash["param1"].ToString();
                string iapId = hash["param2"].ToString();
                double currencyAmount = System.Convert.ToDouble(hash["param3"]);
                int virtualCurrencyAmount = System.Convert.ToInt32(hash["param4"]);
                string note = hash["param5"].ToString();
                bool success = System.Convert.ToBoolean(hash["param6"]);
            }
            else if (strEvent == "trackEvent") {
                string eventName = hash["eventName"].ToString();
                Dictionary<string, string> evenParams = new Dictionary<string, string>();
                Hashtable param = (Hashtable)hash["params"];
                IDictionaryEnumerator enumerator = param.GetEnumerator();
                while (enumerator.MoveNext()) {
                    evenParams[enumerator.Key.ToString()] = enumerator.Value.ToString();
                }
            }
        }
        public void InitEnd() {
            // Both branches run InitializeForEdit; bundle mode also sets progress to 70.
            if (AppConst.LuaBundleMode) {
                InitializeForEdit();
                UpdateMager.RefreshProcess(70, 100);
            }
            else {
                InitializeForEdit();
            }
        }
        private bool bInit = false;
        public bool bInitGame {
            get {
                return bInit;
            }
        }
        public void LoadingFirst(Hashtable hash) {
            // Each panel in the hash gets an equal share of the 70 to 80 progress range; an empty
            // hash skips panel creation but still loads the images.
            if (hash.Count > 0) {
                // With 4 panels each share is 2.5, so the callbacks report 70, 72, 75 and 77,
                // because the int cast drops the fraction.
                float fValue = 10f / hash.Count;
                int nIndex = 0;
                foreach (DictionaryEntry info in hash) {
                    Hashtable dic = (Hashtable)info.Value;
                    // Copying the index into a local per iteration gives each callback its own
                    // value; capturing nIndex itself would make every callback see the final
                    // count.
                    int nPanel = nIndex;
                    Panelmager.CreatePanelObj((string)dic["name"], System.Convert.ToInt32(dic["fun"]), () => {
                        UpdateMager.RefreshProcess((int)(70 + fValue * nPanel), 100);
                    });
                    nIndex += 1;
                }
            }
            // Running the game Lua and setting bInit wait until the flag image set has loaded; the
            // other image sets below load separately and only log.
            imagemager.LoadImageAb("flag", "test", () =>
            {
                SetGameStartLog(GameStartTimeNode.Game_LoadGameLua);
                Logmager.AddDataToList("boot", "startinitgame", "boot");
                UpdateMager.RefreshProcess(83, 100);
                CurState = GameState.Game_ConnectSever;
                Util.Log("Start Game!", true);
                LuaManager.RunGameLua();
                SetGameStartLog(GameStartTimeNode.Game_RequireLua);
                // Set last, so bInitGame turns true only after the game Lua has been started.
                bInit = true;
            });
            // These loads are started without waiting on each other, so their log entries can
            // appear in any order.
            imagemager.LoadDependImage("equip_material", () => {
                SetGameStartLog(GameStartTimeNode.Game_UiPic_equip_material);
            });
            imagemager.LoadDependImage("uipic", () => {
                SetGameStartLog(GameStartTimeNode.Game_UiPic_uipic);
            });
            imagemager.LoadDependImage("item", () => {
                SetGameStartLog(GameStartTimeNode.Game_UiPic_item);
            });
            imagemager.LoadDependImage("mapback", () => {
                SetGameStartLog(GameStartTimeNode.Game_UiPic_mapback);
            });
        }
        /// <summary>
        /// 开始初始化并且加载游戏
        /// </summary>
        public void InitializeForEdit() {
            // Preloading starts before load_first runs, so the assets requested there are already
            // in progress when the Lua startload begins.
            PreLoadFun();
            LuaManager.DoFile("load_first");
            Util.CallMethod("load_first", "startload");
        }

        public void preCreateMap() {

            // Without a map manager, the map preload is skipped and only an error is logged.
            if (mapManager == null) {
                Util.LogError("MapManger is null!!!!", true);
                return;
            }
            mapManager.preLoadLocalMap();

        }

        public void CreateMap(string strName) {
            // The state changes to the map as soon as the switch is requested, before the cover
            // fade finishes.
            nState = 1;
            // All map loading runs after the cover has faded to opaque, hiding the switch; if
            // mapManager is null the method returns with the cover still shown.
            ShowCoverImage(() => {
                imagemager.ClearAllUiPic();
                fLoadmapStart = Time.realtimeSinceStartup;
                if (mapManager == null) {
                    Util.LogError("MapManger is null!!!!", true);
                    return;
                }
                mapManager.LoadLocalMap();
                Util.CallMethod("panel_world", "Enable");
                // The city is left after the map has started loading.
                citymager.ExitCity();//切换场景时释放内存

            }, 0.5f);
        }
        public float fLoadmapStart = 0;

        public void PreLoadFun() {
            imagemager.LoadImageAb("shop_pic", "test", null);//shop
            imagemager.LoadImageAb("worldbuild", "test", null);
            imagemager.LoadImageAb("build", "test", null);
            imagemager.LoadDependImage("heroicon", null);
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "buildboard_pic", null, null, null, true);
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "buildboard_text", null, null, null, true);
            // Low memory devices do not preload the effect file.
            if (!gamemager.bUseSmallPic)
                dbmager.SetDBCtr(DBCtrlType.Type_Get, "effectfile", null, null, null, true);

            dbmager.SetDBCtr(DBCtrlType.Type_Get, "warline", null, null, null, true);
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "land", null, null, null, true);
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "uianim", null, null, null, true);
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "avatarpic", null, null, null, true);
            LoadWait();
            // The SDK UI is initialised only when an SDK manager exists.
            if (SDKMager != null)
                SDKMager.InitUI();
        }
        IEnumerator preCreateCityImpl() {
            // Yielding a value waits one frame, which spaces out the city build, the map preload
            // and the server list clear over separate frames.
            yield return 1;
            yield return StartCoroutine(citymager.preCreateMap());
            preCreateMap();
            yield return 1;
            Util.CallMethod("panel_serverlist", "clearcurserver");
            yield return 1;
            // A first entry into the city stops at 90 percent; otherwise progress goes to 100.
            if (citymager.bFirstEnterCity) {
                UpdateMager.RefreshProcess(90, 100);
            }
            else {
                UpdateMager.RefreshProcess(100, 100);
            }
        }
        public void preCreateCity() {
            StartCoroutine(preCreateCityImpl());
        }
        /// <summary>
        /// 进入城市
        /// </summary>
        public void CreateCity() {
            // Switches the state to the city and stops map animation before the fade, so nothing
            // on the map animates under the cover.
            nState = 0;
            mapManager.ExitAnima();
            // The guide root is moved off screen instead of deactivated, and is moved back only
            // once the cover has faded out again.
            SetGameObjectAct(gamemager.GuideRoot.gameObject, false);
            ShowCoverImage(() => {
                if (citymager.IsCreateCity) {
                    imagemager.ClearAllUiPic();
                }
                citymager.SetMapData("cityground", 8, 4, 512f, 512f);
                mapManager.ExitMap();//切换场景时释放内存
                // The cover stays up until the city textures are ready; this callback then fades
                // it out and enables the main panel.
                citymager.SetCityMapTexture((object[] args) => {
                    // Restoring the guide in the hide callback keeps it hidden until the city is
                    // fully visible.
                    HideCoverImage(() => {
                        SetGameObjectAct(gamemager.GuideRoot.gameObject, true);
                    }, 0.5f);
                    Util.CallMethod("panel_main", "Enable");
                    Util.CallMethod("panel_serverlist", "clearcurserver");
                    citymager.UpdateDeckFlag();
                });
            }, 0.5f);
        }
        public void RefreshByLanguageChange() {
            // Uses the same state value as SetWorldActive: 0 refreshes city buildings and any
            // other value refreshes map build data.
            if (nState == 0)
            {
                citymager.RefreshBuild();
            }
            else
            {
                mapManager.RefreshBuildData();
            }
        }

        /// <summary>
        /// 正则匹配输入信息
        /// </summary>
        public bool CheckNameRegexp(string strInfo, string strMatch) {
            // Builds a new Regex on every call, so an invalid pattern throws ArgumentException and
            // the match is unanchored unless the pattern anchors itself.
            Regex reg = new Regex(strMatch);
            Match match = reg.Match(strInfo);
            return match.Success;
        }

        public bool CheckUserName(string strInfo) {
            // Accepts 4 to 32 word characters; for example "abc" fails and "abcd" passes. Other
            // text is tried against the second pattern.
            Regex reg = new Regex(@"^\w{4,32}$");
            Match match = reg.Match(strInfo);
            if (!match.Success) {
                // Only reached when the plain name pattern fails, so a name valid under the first
                // pattern is never checked against this one.
                reg = new Regex(@"^[(\w)+(\.\w+)*]{4,30}@(\w)+((\.\w{2,3}){1,3})$");
                match = reg.Match(strInfo);
                return match.Success;
            }
            return true;
        }

        public bool CheckPassword(string strInfo) {
            // The same 4 to 32 word character rule as user names; in .NET, \w also matches
            // underscore and Unicode letters and digits.
            Regex reg = new Regex(@"^\w{4,32}$");
            Match match = reg.Match(strInfo);
            return match.Success;
        }

        void OnDestroy() {
            // Also called from Reset, so it must tolerate running while the object stays alive.
            Util.ClearMemory();
            if (LuaManager != null) {
                LuaManager.Close();
            }
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            Util.Log("~GameManager was destroyed", true);
        }

        public void UpdatePanel(string panelName) {
            // GameObject.Find only finds active objects, so an inactive panel is silently skipped.
            GameObject panel = GameObject.Find(panelName);
            if (panel != null) {
                UIAttrBindParent parent = panel.GetComponent<UIAttrBindParent>();
                if (parent != null) {
                    parent.UpdateData();
                }
            }
        }
        public Vector3 GetMousePos() {
            // Converts the mouse position through the UI camera, so the point is in that camera's
            // world space.
            return UICam.ScreenToWorldPoint(Input.mousePosition);
        }
        private void Update() {
            // Escape also fires for the Android back button, so both lead to the Lua quit
            // confirmation.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Util.CallGlobalMethod("confirmQuitGame");
            }
        }
        bool bFocus = true;
        int nFocus = 0;
        public void OnApplicationFocus(bool hasFocus) {
            if (!AppConst.bUseVelroZoSDK) {
                // Without the SDK flag in AppConst, only frame rate changes: 30 when focused and 1
                // when not; repeated events with the same value are ignored.
                if (bFocus != hasFocus) {
                    nFocus += 1;
                    bFocus = hasFocus;
                    if (bFocus) {
                        Util.Log("Applicaton is focus", true);
                        Application.targetFrameRate = s_TargetFPS;
                    }
                    else {
                        // A frame rate of 1 keeps the app running in the background, since
                        // runInBackground is set in Init, while spending little time on frames.
                        Application.targetFrameRate = 1;
                        Util.Log("Applicaton is bPause", true);
                    }
                }
                return;
            }
            // With the SDK flag set, the focus state is always tracked, but frame rate and the
            // analytics session change only after the SDK has initialised.
            if (bFocus != hasFocus) {
                nFocus += 1;
                bFocus = hasFocus;
                // If the SDK is not yet initialised, the focus change is recorded but the frame
                // rate is left as it is.
                if (SDKManager.bInitSdk) {
                    if (bFocus) {
                        Util.Log("Applicaton is focus", true);
                        Application.targetFrameRate = s_TargetFPS;
                        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "GOOGLE");
                    }
                    else {
                        Application.targetFrameRate = 1;
                        Util.Log("Applicaton is bPause", true);
                        TalkingDataGA.OnEnd();
                    }
                }
            }
        }
        /// <summary>
        /// 复制到剪贴板的回调
        /// </summary>
        /// <param name="str"></param>
        public void SetClipResult(string str) {
            // Sends true to Lua only when the result text is exactly "OK"; any other text counts
            // as a failed copy.
            Util.CallMethod("eventNotify", "copy_text", str.Equals("OK"));

        }
        public void AndroidLog(string str) {
            Util.Log("AndroidLog: " + str, true);
        }
        public void OnApplicationQuit() {
            // Only logs when the SDK flag is set.
            if (!AppConst.bUseVelroZoSDK)
                return;
            Util.Log("Applicaton bekill", true);
        }

        public void QuitGame() {
            if (AppConst.bUseVelroZoSDK)
                TalkingDataGA.OnEnd();
            // With the SDK flag set, the analytics session is ended before the app quits.
            Application.Quit();
        }

        public void RestartApp() {
            AppFacade.RestartApp();
        }

        public static bool IsGameObjectAct(GameObject obj) {
            // Treats an object as active unless its local x is exactly -10000, the value
            // SetGameObjectAct uses for hiding.
            return obj.transform.localPosition.x != -10000.0f;
        }

        public static void SetGameObjectAct(GameObject obj, bool bAct) {
            if (bAct) {
                obj.transform.localPosition = new Vector3(0.0f, obj.transform.localPosition.y, obj.transform.localPosition.z);
            }
            else {
                // Hiding moves the object off screen and keeps y and z, so its components keep
                // running; showing sets x back to 0, not to its earlier x.
                obj.transform.localPosition = new Vector3(-10000.0f, obj.transform.localPosition.y, obj.transform.localPosition.z);
            }
        }

        public override void Reset() {
            // OnDestroy runs first to close Lua and free memory before the fields are cleared.
            OnDestroy();
            chinesefont = null;
            m_bIsIntroVideo = false;
            bLocalServer = false;
            VerSionText = null;
            initialize = false;
            downloadFiles = new List<string>();
            CurState = GameState.Game_None;//游戏状态
            mRemindResType = -1;                     //资源引导类型
            mRemindResExpireTime = 0;               //资源引导超时时间
            bCancelRemind = false;
            bSoundON = true;
            bMusicON = true;
            ItemOrderON = false;
            bEffectON = true;
            nMusicVolume = 100;
            nSoundVolume = 100;
            bOptimize = false;                      //优化模式开关
            // Resetting to LEVEL_MAX makes the next Init work out the phone level from memory
            // unless a saved level is found.
            mPhoneLevel = Phone_Performance_Level.LEVEL_MAX;
            globalConstHash = null;
            MainTrans = null;
            strContry = string.Empty;
            UserHash = null;
            nUserID = 0;
            canvas2trans = null;
            up = null;
            down = null;
            UIParent = null;
            OtherUIParent = null;
            bottomroot = null;
            logintrans = null;
            lineparent = null;
            guideparent = null;
            uicamera = null;
            strmachineid = string.Empty;
            nState = 0;
            nLanguage = 2;
            RayCaster = null;
            canva = null;
            worldtran = null;
            beatkeffect = null;
            tradeObj = null;
            strSever = string.Empty;
            waitscr = null;
            bNew = false;
            // A fresh array starts with null slots, but the Awake call below fills all six with
            // empty strings again.
            strAccountArray = new string[6];
            fLoadTime = 0;
            nLogIndex = 0;
            bLogTime = true;
            guicamer = null;
            bCanScale = true;
            strBuild = new StringBuilder();
            bInit = false;
            bFocus = true;
            nFocus = 0;
            // Awake runs last, so settings, account data and the new player flag are loaded again
            // from storage onto the cleared fields.
            Awake();
        }
    }
}
