/*
 * Bridges the game's script layer to platform services. It picks and attaches a channel SDK
 * component, starts TalkingData analytics and the Helpshift support instance, and keeps handles to
 * the Android current activity and a native helper class. Most calls that need native help check
 * those two handles first and fall back to empty results or a local lookup when either is missing,
 * so InitSDK has to run before they can reach Java. Domain resolution is asynchronous: ParseURL
 * asks the native side, SetIP receives its reply, and a 20-second coroutine supplies a fallback.
 * Push registration retries once a minute through InvokeRepeating until a token is available.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace LuaFramework
{
    public class SDKManager : Base
    {
        /// <summary>
        /// Android current activity, fetched in InitSDK. It stays null when InitSDK is skipped or
        /// throws before reaching that step, which makes the clipboard, memory, language and push
        /// calls return early.
        /// </summary>
        private AndroidJavaObject curActivity = null;
        /// <summary>
        /// Native helper class named by KeyConst.strMainClass for the current login type. Every
        /// CallStatic in this class goes through it.
        /// </summary>
        private AndroidJavaClass curclass = null;
        /// <summary>
        /// Channel component attached in InitSDK: FJSDK for one login type, otherwise a plain
        /// channelSDK. It is null until InitSDK gets that far and again after Reset, and the
        /// forwarding methods below do nothing while it is null.
        /// </summary>
        private channelSDK SDKScr = null;
        /// <summary>
        /// Static so other code can reach the Helpshift instance. Both FAQ methods return at once
        /// while it is null.
        /// </summary>
        public static Helpshift.HelpshiftSdk _support;
        /// <summary>
        /// Set once TalkingData.OnStart returns without throwing, and never cleared in this class.
        /// </summary>
        public static bool bInitSdk = false;
        /// <summary>
        /// True between a native ParseURL request and the first of SetIP or the timeout coroutine.
        /// Whichever sees it true first clears it and delivers a result, so only that one answers
        /// the update_check script.
        /// </summary>
        private bool bWaitForResult = false;
        /// <summary>
        /// Realtime at the start of ParseURL, used by SetIP to log how long the native lookup took.
        /// </summary>
        private float fRecordTime = 0;
        /// <summary>
        /// Maps Unity system languages to locale codes. GetLanguage asks the native side only for
        /// languages missing from this map.
        /// </summary>
        static Dictionary<SystemLanguage, string> s_LanguageMap = new Dictionary<SystemLanguage, string>
        {
            { SystemLanguage.Chinese, "zh-CN" },
            { SystemLanguage.ChineseSimplified, "zh-CN" },
            { SystemLanguage.ChineseTraditional, "zh-TW" },
            { SystemLanguage.English, "en" },
            { SystemLanguage.Russian, "ru" },
            { SystemLanguage.French, "fr" },
            { SystemLanguage.German, "de" },
            { SystemLanguage.Korean, "ko" },
            { SystemLanguage.Japanese, "ja" },
            { SystemLanguage.Spanish, "es" },
            { SystemLanguage.Portuguese, "pt" },
        };
        /// <summary>
        /// Mission ids already reported as started. StartMission ignores repeats, so each id is
        /// sent at most once until InitSDK or Reset empties the list.
        /// </summary>
        List<string> MissionStartList = new List<string>();
        /// <summary>
        /// Same role as MissionStartList, for completed missions.
        /// </summary>
        List<string> MissionCompleteList = new List<string>();
        /// <summary>
        /// Same role as MissionStartList, for failed missions.
        /// </summary>
        List<string> MissionFailtList = new List<string>();

        /// <summary>
        /// TalkingData account created by SetAccountid. The level, name and server setters do
        /// nothing until it is set.
        /// </summary>
        TDGAAccount account = null;
        string strName = "userProduct";
        /// <summary>
        /// Cache behind strUserID; an empty string means the id has not been read yet.
        /// </summary>
        private string strCurID = string.Empty;
        private string strUserID
        {
            get
            {
                // Reads the id from user data only while the cache is empty. If the data has no id
                // yet, the empty string is returned and the next access tries again. Example: a
                // stored value 12345, whether int or long, becomes "12345".
                if (strCurID == string.Empty)
                {
                    object nID = gamemager.GetUserDataByKey("id");
                    if (nID != null)
                    {
                        long nGetID = System.Convert.ToInt64(nID);
                        strCurID = nGetID.ToString();
                    }
                }
                return strCurID;
            }
        }
        string struser = string.Empty;
        private string strUserName
        {
            get
            {
                // Same lazy caching as strUserID. A missing name returns empty and is retried on
                // the next access.
                if (struser == string.Empty)
                {
                    object user = gamemager.GetUserDataByKey("name");
                    if (user != null)
                    {
                        struser = System.Convert.ToString(user);
                    }
                }
                return struser;
            }
        }
        /// <summary>
        /// Last domain passed to ParseURL, kept so SetIP and the timeout can fall back to a local
        /// lookup of the same name.
        /// </summary>
        string strDomainUrl = string.Empty;
        /// <summary>
        /// 获得SDKScr
        /// </summary>
        /// <returns></returns>
        public channelSDK getChannelSDK()
        {
            return SDKScr;
        }

        /// <summary>
        /// Init the SDK, select different SDK by different platform
        /// </summary>
        public void InitSDK()
        {
            // Clearing first means a repeated InitSDK reports every mission afresh.
            MissionStartList.Clear();
            MissionCompleteList.Clear();
            MissionFailtList.Clear();
            // With this flag off nothing below runs, so SDKScr, the Android handles and Helpshift
            // stay null and most calls in this class become no-ops.
            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                    switch ((SDK_Type)AppConst.nLoginType)
                    {
                        // Only this login type gets the FJSDK component. The Facebook type starts
                        // Facebook and then falls through to the generic component below, as does
                        // any other type.
                        case SDK_Type.BINDTYPE_FENGJI_BATTLESHIP:
                            SDKScr = this.gameObject.AddComponent<FJSDK>();
                            break;
                        case SDK_Type.BINDTYPE_BATTLESHIP_GOOGLE:
                            Util.Log("start init sdk face book");
                            InitFB();
                            break;
                        default:
                            break;
                    }
                    // Ensures a channel component exists for every login type that reaches this
                    // point.
                    if (SDKScr == null)
                    {
                        SDKScr = this.gameObject.AddComponent<channelSDK>();
                    }

                    Util.Log("start init sdk TalkingDataGA");
                    // Both TalkingData arrays are indexed by the raw login type. An index past
                    // their length throws into the catch and skips every step after this one.
                    TalkingDataGA.OnStart(KeyConst.strTalkingDataID[AppConst.nLoginType], KeyConst.strTalkingDataChanel[AppConst.nLoginType]);
                    bInitSdk = true;
                    _support = Helpshift.HelpshiftSdk.getInstance();

                    // The activity and helper class are fetched before SDKScr.InitSDK so the
                    // channel receives both handles.
                    AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    if (unityPlayerClass != null)
                    {
                        this.curActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                        this.curclass = new AndroidJavaClass(KeyConst.strMainClass[AppConst.nLoginType]);
                    }

                    // Runs last, after analytics and support setup, and passes whatever handles
                    // were obtained.
                    SDKScr.InitSDK(this.curActivity, this.curclass);
                }
                catch (System.Exception e)
                {
                    Util.Log("Melvero SDK is error");
                    Util.Log(e.ToString());
                }
            }
        }

        /// <summary>
        /// Init UI
        /// </summary>
        public void InitUI()
        {
            if (SDKScr != null)
            {
                SDKScr.InitUI();
            }
        }
        /// <summary>
        /// Timeout for ParseURL. After 20 seconds, if no SetIP reply has arrived, it resolves the
        /// domain locally and hands that result to the update_check script.
        /// </summary>
        IEnumerator WaitForParseResult()
        {
            yield return new WaitForSeconds(20);
            if (bWaitForResult)
            {
                bWaitForResult = false;
                Util.Log("Parse url " + strDomainUrl);
                Util.Log("Andorid Parse url Time out ");
                string strResult = NetManager.ParseUrlToIp(strDomainUrl);
                Util.CallMethod("update_check", "setresult", strResult);
                Util.Log("TAG:Wait Wait Result Time Out ,Result is" + strResult);
            }
        }
        /// <summary>
        /// Set IP
        /// </summary>
        /// <param name="strResult"></param>
        public void SetIP(string strResult)
        {
            // Ignores replies when no request is pending, including a reply that arrives after the
            // timeout has already answered.
            if (!bWaitForResult)
                return;
            Util.Log("TAG:Parse Time is " + (Time.realtimeSinceStartup - fRecordTime).ToString());
            bWaitForResult = false;
            // Stops the timeout by name. This works because ParseURL started it with the string
            // overload.
            this.StopCoroutine("WaitForParseResult");
            Util.Log("TAG:Wait ParseURL Result is " + strResult, "Android Back");
            // A native reply of "error" or an empty string counts as failure, and the domain is
            // resolved locally instead.
            if (strResult == "error" || strResult == string.Empty)
            {
                Util.Log("TAG:Wait Result is error," + strResult);
                Util.Log("Parse url " + strDomainUrl);
                strResult = NetManager.ParseUrlToIp(strDomainUrl);

            }
            Util.CallMethod("update_check", "setresult", strResult);
            Util.Log("TAG:Wait ParseURL Result is " + strResult);
        }

        /// <summary>
        /// Parse URL
        /// </summary>
        /// <param name="strURL"></param>
        /// <param name="strResult"></param>
        /// <returns></returns>
        public bool ParseURL(string strURL, out string strResult)
        {
            // Returns true when the answer will come later through SetIP or the timeout, with
            // strResult left empty. Returns false with strResult already filled by a local lookup
            // when the native handles are missing or the native call throws.
            strDomainUrl = strURL;
            Util.Log("Parse url " + strDomainUrl);
            fRecordTime = Time.realtimeSinceStartup;
            strResult = string.Empty;
            if (curActivity == null || curclass == null)
            {
                strResult = NetManager.ParseUrlToIp(strURL);
                return false;
            }
            try
            {
                curclass.CallStatic("PareseURL", strURL);
                // Set only after the native call succeeds, so an exception leaves no pending wait
                // and no coroutine.
                bWaitForResult = true;
                this.StartCoroutine("WaitForParseResult");
            }
            catch (System.Exception exception)
            {
                Util.Log(exception.ToString());
                strResult = NetManager.ParseUrlToIp(strURL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restart Game
        /// </summary>
        public void ReStartGame()
        {
            AppFacade.RestartApp();
        }

        /// <summary>
        /// Open Web
        /// </summary>
        /// <param name="strUrl"></param>
        public void TurnToWeb(string strUrl)
        {
            Application.OpenURL(strUrl);
        }

        /// <summary>
        /// Get Language
        /// </summary>
        /// <returns></returns>
        public string GetLanguage()
        {
            // A mapped Unity language wins; for example, SystemLanguage.ChineseTraditional returns
            // "zh-TW" without touching Java. Other languages go to the native getLanguage, and an
            // empty string comes back when that is unavailable or throws.
            if (s_LanguageMap.ContainsKey(Application.systemLanguage))
            {
                return s_LanguageMap[Application.systemLanguage];
            }
            if (curActivity == null || curclass == null)
                return string.Empty;
            try
            {
                return curclass.CallStatic<string>("getLanguage", curActivity);
            }
            catch (System.Exception exception)
            {
                Util.Log(exception.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// setinputH
        /// </summary>
        /// <param name="strValue"></param>
        public void setinputH(string strValue)
        {
            try
            {
                Util.Log("InputH is " + strValue);
                float fValue = 0.0f;
                // Text that does not parse leaves fValue at 0, so the chat panel receives 0 rather
                // than an error. For example, "120.5" passes 120.5.
                float.TryParse(strValue, out fValue);
                Util.CallMethod("panel_chat", "setinputh", fValue);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString());
            }
        }

        /// <summary>
        /// Copy str to ClipBoard
        /// </summary>
        /// <param name="str"></param>
        public void SetClipBoard(string str)
        {
            // Without both handles the copy silently does nothing.
            if (curActivity == null || curclass == null)
                return;
            try
            {
                curclass.CallStatic("setClipBoardText", curActivity, str);
            }
            catch (System.Exception exception)
            {
                Util.Log(exception.ToString());
            }
        }

        /// <summary>
        /// Get str from ClipBoard
        /// </summary>
        /// <returns></returns>
        public string GetClipBoard()
        {
            if (curActivity == null || curclass == null)
                return string.Empty;
            try
            {
                // Unlike setClipBoardText, this call passes no activity argument.
                return curclass.CallStatic<string>("getClipBoardText");
            }
            catch (System.Exception exception)
            {
                Util.Log(exception.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Get current memory
        /// </summary>
        /// <returns></returns>
        public string GetMemory()
        {
            if (curActivity == null || curclass == null)
                return string.Empty;
            try
            {
                // Returns the native text unchanged, or empty when the handles are missing or the
                // call throws.
                return curclass.CallStatic<string>("getCurPhoneMemInfo", curActivity);
            }
            catch (System.Exception exception)
            {
                Util.Log(exception.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Login in to Server
        /// </summary>
        public void LoginToServer()
        {
            if (SDKScr != null)
            {
                SDKScr.LoginToServer();
            }
        }

        /// <summary>
        /// Login Out
        /// </summary>
        public void LoginOut()
        {
            if (SDKScr != null)
            {
                SDKScr.LoginOut();
            }
        }

        /// <summary>
        /// Exit game
        /// </summary>
        public void ExitGame()
        {
            if (SDKScr != null)
            {
                SDKScr.ExitGame();
            }
            // Quits even when no channel component exists.
            gamemager.QuitGame();
        }

        /// <summary>
        /// Get Channel Name
        /// </summary>
        /// <returns></returns>
        public string channelName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Get Channel Version
        /// </summary>
        /// <returns></returns>
        public string channelVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Get Channel Type
        /// </summary>
        /// <returns></returns>
        public int channelType()
        {
            return -1;
        }

        /// <summary>
        /// Creat new account
        /// </summary>
        /// <param name="id"></param>
        /// <param name="strname"></param>
        /// <param name="serverid"></param>
        /// <param name="nGold"></param>
        public void CreateNewAccount(long id, string strname, int serverid, int nGold)
        {
            if (SDKScr != null)
            {
                // Only the id is passed to the channel, as a string. The name, server id and gold
                // are not forwarded.
                SDKScr.RegisterSuccess(id.ToString());

            }
        }

        /// <summary>
        /// Login success
        /// </summary>
        public void LoginSuccess()
        {
            if (SDKScr != null)
            {
                SDKScr.LoginSuccess();
            }
        }

        /// <summary>
        /// Set Is login
        /// </summary>
        /// <param name="bValue"></param>
        public void SetIsLogin(bool bValue)
        {
            if (SDKScr != null)
            {
                // bLogined is static on channelSDK, so this write affects every instance. It is
                // skipped entirely while no component exists.
                channelSDK.bLogined = bValue;
            }
        }

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="bValue"></param>
        public void SetLogOutStatus(bool bValue)
        {
        }

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="bValue"></param>
        public void SetChangeStatus(bool bValue)
        {
        }

        /// <summary>
        /// Unused
        /// </summary>
        /// <returns></returns>
        public bool IsChangeAccount()
        {
            return false;
        }

        /// <summary>
        /// Login Game 
        /// </summary>
        /// <param name="nRoleLV"></param>
        public void LoginGame(int nRoleLV)
        {
        }

        /// <summary>
        /// Role LV up
        /// </summary>
        /// <param name="nLV"></param>
        public void RoleLVUp(int nLV)
        {
        }

        /// <summary>
        /// Enter Server
        /// </summary>
        public void EnterServer()
        {
        }

        /// <summary>
        /// Unused
        /// </summary>
        public void LoginGameRole()
        {
        }

        /// <summary>
        /// Show the FAQs with the current user
        /// </summary>
        public void showFAQs()
        {
            if (_support == null)
                return;
            // Identifies the user by the cached id and name, which are empty strings if user data
            // had neither yet.
            _support.setNameAndEmail(strUserID, strUserName);
            _support.showFAQs();
        }

        /// <summary>
        /// Show the FAQs as guest
        /// </summary>
        public void AutoShowFAQs()
        {
            if (_support == null)
                return;
            // Uses a fixed guest identity instead of the cached user id and name.
            _support.setNameAndEmail("1", "guest");
            _support.showFAQs();
        }

        /// <summary>
        /// Connect to facebook
        /// </summary>
        public void InitFB()
        {
            // OnInitComplete only logs, and OnHideUnity does nothing.
            Facebook.Unity.FB.Init(this.OnInitComplete, this.OnHideUnity);
        }

        /// <summary>
        /// Login face book
        /// </summary>
        public void LoginFB()
        {
            List<string> perms = new List<string>();
            perms.Add("public_profile");
            perms.Add("email");

            perms.Add("user_friends");
            // The result goes to HandleResult, which only logs it; no login data is stored in this
            // class.
            Facebook.Unity.FB.LogInWithReadPermissions(perms, this.HandleResult);
        }

        void OnInitComplete()
        {
            Util.Log("FB Init Success - Check log for details");
        }

        private void OnHideUnity(bool isGameShown)
        {

        }

        protected void HandleResult(Facebook.Unity.IResult result)
        {
            if (result == null)
            {
                Util.Log("facebook is Null Response");
                return;
            }

            // Checks run in the order error, cancel, raw result. A response carrying both an error
            // and raw data is therefore logged as an error.
            if (!string.IsNullOrEmpty(result.Error))
            {
                Util.Log("facebook Error Response:" + result.Error);
            }
            else if (result.Cancelled)
            {
                Util.Log("facebook Cancelled  Response:" + result.RawResult);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Util.Log("facebook Success Response " + result.RawResult);
            }
            else
            {
                Util.Log("facebook Empty Response");
            }
        }

        /// <summary>
        /// Call SDK , to buy Product and pay
        /// </summary>
        /// <param name="strBuy"></param>
        /// <param name="packageId"></param>
        /// <param name="count"></param>
        /// <param name="strPackageName"></param>
        /// <param name="strPriceBySDK"></param>
        /// <param name="nSDKPackID"></param>
        /// <param name="nReciveID"></param>
        public void BuyFromShop(string strBuy, int packageId, int count, string strPackageName, string strPriceBySDK, int nSDKPackID, long nReciveID)
        {
            if (SDKScr != null)
            {
                // The server id comes from gamemager, and the arguments are reordered for
                // ProcessBuy: name before count, and strBuy after count.
                SDKScr.ProcessBuy(gamemager.GetServerID(), packageId, strPackageName, count, strBuy, strPriceBySDK, nSDKPackID, nReciveID);
            }
        }

        /// <summary>
        /// Get Google GCM RegID
        /// </summary>
        /// <returns></returns>
        string GetGCMRegID()
        {
            if (curActivity == null || curclass == null)
                return string.Empty;
            // Callers treat the empty string returned here as "no token yet".
            return curclass.CallStatic<string>("getGCMRegistrationToken");
        }

        /// <summary>
        /// Set data to Android
        /// </summary>
        /// <param name="strURL"></param>
        void SetGCMDataToAnroid(string strURL)
        {
            // Does not check the handles itself; both callers check them before reaching this
            // line.
            curclass.CallStatic("setGCMData", strURL, gamemager.GetServerID().ToString(), strUserID);
        }

        /// <summary>
        /// Get server url
        /// </summary>
        /// <returns></returns>
        string GetGCMServerURL()
        {
            // Asks the script layer for the push server URL. A null or empty result array gives an
            // empty string; otherwise the first value is converted to a string.
            object[] url = Util.CallGlobalMethod("getservergcmurl");
            if (url == null || url.Length == 0)
            {
                Util.Log("Get ServerURL Fail!!!!!!!!!!!!!!!!");
                return string.Empty;
            }
            return System.Convert.ToString(url[0]);
        }

        /// <summary>
        /// Send app msg to server
        /// </summary>
        public void SendMsgToServer()
        {
            if (curActivity == null || curclass == null)
                return;
            try
            {
                string strRegID = GetGCMRegID();
                // With no token yet, this schedules SendGCM now and every 60 seconds unless a loop
                // is already running, then skips the rest. SendGCM hands the data to the native
                // side itself on those retries.
                if (strRegID == string.Empty)
                {
                    Util.Log("GCMRegistrationToken is null~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
                    if (!IsInvoking("SendGCM"))
                        InvokeRepeating("SendGCM", 0, 60);
                    return;
                }
                string strURL = GetGCMServerURL();
                if (strURL == string.Empty || strURL == null)
                {
                    Util.Log("Get ServerURL Fail!!!!!!!!!!!!!!!!");
                    return;
                }
                // With a token ready, the native side gets the data first, and then SendGCM
                // registers with the server once.
                SetGCMDataToAnroid(strURL);
                SendGCM();
            }
            catch (System.Exception exception)
            {
                Util.Log(exception.ToString());
            }
        }

        /// <summary>
        /// Send gcm to server
        /// </summary>
        void SendGCM()
        {
            if (curActivity == null || curclass == null)
                return;
            try
            {
                string strRegID = GetGCMRegID();
                // A missing token leaves the retry loop running, so the next attempt comes a
                // minute later.
                if (strRegID == string.Empty)
                {
                    Util.Log("GCMRegistrationToken is null~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ in invoke");
                    return;
                }
                string strURL = GetGCMServerURL();
                if (strURL == string.Empty || strURL == null)
                {
                    Util.Log("Get ServerURL Fail!!!!!!!!!!!!!!!! in invoke");
                    // A missing URL ends the retry loop instead of retrying.
                    if (IsInvoking("SendGCM"))
                        CancelInvoke("SendGCM");
                    return;
                }
                // Example: base URL U, token abc, user 42 and zone 3 give
                // U/RegID?type=reg&RegID=abc&UID=42&zoneID=3.
                string urlstr = strURL + "/RegID?type=reg&RegID=" + strRegID + "&UID=" + strUserID + "&zoneID=" + gamemager.GetServerID();
                // On the repeated retry SendMsgToServer has not handed the native side its data yet.
                if (IsInvoking("SendGCM"))
                    SetGCMDataToAnroid(strURL);
                // The WWW request is started and not awaited, and its response is not read in this
                // class.
                WWW myData = new WWW(urlstr);

                Util.Log("send gcm to server success");
                // Ends the retry loop once a request has been issued.
                if (IsInvoking("SendGCM"))
                    CancelInvoke("SendGCM");
            }
            catch (System.Exception exception)
            {
                Util.Log(exception.ToString());
            }
        }

        /// <summary>
        /// Set Account ID path withTalkingdata
        /// </summary>
        /// <param name="strID"></param>
        public void SetAccountid(string strID)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                // The account object is kept for the later level, name and server calls.
                account = TDGAAccount.SetAccount(strID);
            }
        }

        /// <summary>
        /// Set Account level path withTalkingdata
        /// </summary>
        /// <param name="nLV"></param>
        public void SetLV(int nLV)
        {
            if (AppConst.bUseVelroZoSDK && account != null)
            {
                account.SetLevel(nLV);
            }
        }

        /// <summary>
        /// SetUserName path withTalkingdata
        /// </summary>
        /// <param name="strName"></param>
        public void SetUserName(string strName)
        {
            if (AppConst.bUseVelroZoSDK && account != null)
            {
                account.SetAccountName(strName);
            }
        }

        /// <summary>
        /// Set Server path withTalkingdata
        /// </summary>
        /// <param name="strServer"></param>
        public void SetServer(string strServer)
        {
            if (AppConst.bUseVelroZoSDK && account != null)
            {
                account.SetGameServer(strServer);
            }
        }

        /// <summary>
        /// Set buy Item path withTalkingdata
        /// </summary>
        /// <param name="strItem"></param>
        /// <param name="nCount"></param>
        /// <param name="fPrice"></param>
        public void BuyItem(string strItem, int nCount, double fPrice)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAItem.OnPurchase(strItem, nCount, fPrice);
            }
        }

        /// <summary>
        /// Use Item path withTalkingdata
        /// </summary>
        /// <param name="strItem"></param>
        /// <param name="nCount"></param>
        public void UseItem(string strItem, int nCount)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAItem.OnUse(strItem, nCount);
            }
        }

        /// <summary>
        /// StartMissiom path withTalkingdata
        /// </summary>
        /// <param name="strID"></param>
        public void StartMission(string strID)
        {
            // The duplicate check and recording happen before the flag check. An id is therefore
            // recorded even while analytics are off, and it will not be sent later until the list
            // is emptied.
            if (MissionStartList.Contains(strID))
            {
                return;
            }
            MissionStartList.Add(strID);
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnBegin(strID);
            }
        }

        /// <summary>
        /// CompletedMission path withTalkingdata
        /// </summary>
        /// <param name="strID"></param>
        public void CompletedMission(string strID)
        {
            // Same once-per-id rule as StartMission, with its own list.
            if (MissionCompleteList.Contains(strID))
            {
                return;
            }
            MissionCompleteList.Add(strID);
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnCompleted(strID);
            }
        }

        /// <summary>
        /// Fail Missionpath withTalkingdata
        /// </summary>
        /// <param name="strID"></param>
        public void FailMission(string strID, string strCause)
        {
            // Only the first failure for an id is reported; a later cause given for the same id is
            // dropped.
            if (MissionFailtList.Contains(strID))
            {
                return;
            }
            MissionFailtList.Add(strID);
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnFailed(strID, strCause);
            }
        }

        /// <summary>
        /// 通过ID触发统计跟踪
        /// </summary>
        /// <param name="eventID"></param>
        public void Tracking(int eventID)
        {
            if (SDKScr != null)
            {
                SDKScr.Tracking(eventID);
            }
        }

        /// <summary>
        /// This drops the Android handles, channel component, mission records and cached id and
        /// name. It does not touch bInitSdk or strDomainUrl.
        /// </summary>
        public override void Reset()
        {
            curActivity = null;
            curclass = null;
            // Removes the channel component from the GameObject. Clearing the field below makes
            // the forwarding calls no-ops until InitSDK runs again.
            Destroy(SDKScr);
            SDKScr = null;
            // Fresh lists let StartMission, CompletedMission and FailMission report every id
            // again.
            MissionStartList = new List<string>();
            MissionCompleteList = new List<string>();
            MissionFailtList = new List<string>();
            _support = null;
            strCurID = string.Empty;
            struser = string.Empty;
        }

    }
}
