/*
 * Runs the account login, registration and in-app payment flow for one channel on top of
 * channelSDK. InitUI loads the account panel and wires each sub-panel's buttons. LoginToServer
 * reads the saved login type from local storage and then resumes a guest or account login, or
 * shows the mode chooser. Every server call is a coroutine that posts WWWForm fields plus an
 * HMAC-SHA1 sign built from the request path, the same fields in alphabetical order, and appKey.
 * Success passes open_id and token to a Lua global, and failure returns to the chooser. StartLogin
 * fetches the server URLs from Lua and caches them in statics, so it must run before any pay
 * request.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using LuaInterface;
using LuaFramework;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Built on channelSDK, which supplies gamemager, dbmager, the login flags and the current purchase
/// fields (curSid, curPrice and the rest) used below.
/// </summary>
public class FJSDK : channelSDK
{
	/// <summary>
	/// Values of the rs field in server replies. Only SUCCESS counts as success, except that guest
	/// registration also accepts USER_NAME_DUPLICATE. ShowErrorTip maps most of the others to tip
	/// text.
	/// </summary>
	private const int SUCCESS = 0;
	private const int FAIL = 1;
	private const int PARAM_FAIL = 3;
	private const int APP_ID_ERROR = 4;
	private const int NO_CHANGE = 10;
	private const int CLOSE = 16;

	private const int READLINE_USED = 101;
	private const int READLINE_FAIL = 102;
	private const int OK = 200;
	private const int GAME_SERVER_ERROR = 500;
	private const int CALL_BACK_GM_ERROR = 501;
	private const int USER_NAME_DUPLICATE = 1000;
	private const int USER_NAME_CREATE_FAIL = 1001;
	private const int USER_NAME_NOT_EXIST = 1002;
	private const int PASS_WORD_ERROR = 1003;
	private const int PASS_WORD_TOO_LONG = 1004;
	private const int SAFE_PASS_EXIST = 1005;
	private const int SAFE_PASS_NOT_EXIST = 1006;
	private const int SAFE_PASS_ERROR = 1007;
	private const int USER_INFO_PHONE_EXIST = 1008;
	private const int VIVO_TRAN_FAIL = 1110;
	private const int IOS_RETURN_FAIL = 1111;
	private const int CPORDERID_ERROR = 1506;
	private const int SIGN_CHECK_FAIL = 1525;
	private const int LOGIN_CHECK_ERROR = 2001;
	private const int SEND_CODE_TIME_ERROR = 3001;
	private const int SEND_CODE_ERROR = 3002;


	/// <summary>
	/// Each sub-panel is looked up under m_Root by its Init method. They stay null until InitUI's
	/// bundle callback has run, so ShowState and ShowTip depend on that having happened first.
	/// </summary>
	private Transform m_Root;
	private Transform m_ChooseLoginMode;
	private Transform m_Login;
	private Transform m_Register;
	private Transform m_UserAgreement;
	private Transform m_ForgetPasswordTip;
	private Transform m_RetrievePassword;
	private Transform m_PopupTip;

	/// <summary>
	/// Each value except None selects the one sub-panel that ShowState activates. None leaves all
	/// four hidden.
	/// </summary>
	public enum LoginState
	{
		None,
		ChooseLoginMode,
		Login,
		Register,
		UserAgreement,
	}
	/// <summary>
	/// Written only by ChangeState, after the panels have been switched.
	/// </summary>
	private int m_state = (int)LoginState.None;

	private Button m_AccountLonginBtn;
	private Button m_GuestLonginBtn;

	/// <summary>
	/// Set on the first account-mode click, so the stored credentials are read from storage once.
	/// Later clicks reuse whatever the input fields hold.
	/// </summary>
	private bool bLoadUserAccount = false;

	private Button m_LoginLoginBtn;
	private Button m_LoginCloseBtn;
	private Button m_LoginForgetPasswordBtn;
	private Button m_LoginRegisterBtn;
	private InputField m_LoginName;
	private InputField m_LoginPassword;

	private Button m_RegisterRegisterBtn;
	private Button m_RegisterCloseBtn;
	private Button m_RegisterUserAgreementBtn;
	private Toggle m_UserAgreementToggle;
	private InputField m_RegisterName;
	private InputField m_RegisterPassword;
	private InputField m_RegisterPassword2;

	private Button m_UserAgreementCloseBtn;

	private Button m_ForgetPasswordCloseBtn;

	private Text m_PopupTipText;

	/// <summary>
	/// Storage key for the account record, held as UTF-8 "username:password". SaveLoginAccount
	/// writes it, and StartLogin and OnClickAccountLongin read it back.
	/// </summary>
	private string strName = "ValvoRioAccount";
	private string m_Username = string.Empty;
	private string m_Password = string.Empty;

	/// <summary>
	/// Storage key for the guest record in the same "username:password" form. StartLogin rebuilds
	/// guest credentials from the device ID instead of reading this record.
	/// </summary>
	private string strNameGuset = "ValvoRioGusetAccount";
	private string m_GuestUsername = string.Empty;
	private string m_GuestPassword = string.Empty;

	/// <summary>
	/// Storage key for the last login type: "0" for guest, "1" for account, "2" after LoginOut.
	/// StartLogin shows the chooser for a missing record or any value other than "0" or "1".
	/// </summary>
	private string strLoginType = "ValvoRioPrevLoginType";

	/// <summary>
	/// JsonUtility fills this from login and register replies, so the field names must match the
	/// reply's JSON keys exactly.
	/// </summary>
	private class loginBackMsg
	{
		public int rs;
		public string msg = string.Empty;
		public string open_id = string.Empty;
		public string token = string.Empty;
	};

	/// <summary>
	/// appKey is the same string as public_key. It is both the HMAC key and the last segment
	/// appended to every sign string.
	/// </summary>
	private static string private_key = "YOUR_PRIVATE_KEY";
	private static string public_key = "YOUR_PUBLIC_KEY";
	/// <summary>
	/// Sent as a string in login and pay forms, but converted with Convert.ToInt32 for tracking, so
	/// it must stay numeric.
	/// </summary>
	private static string appID = "10005";
	private static string appKey = public_key;

	/// <summary>
	/// Each path is appended to the server URL and is also the first segment of its request's sign
	/// string.
	/// </summary>
	private static string RequestRegister = "user/register";
	private static string RequestLogin = "user/login";
	private static string RequestIsLogin = "user/is_login";
	private static string RequestGetOrder = "pay/get_order";
	private static string RequestSendReceipt = "pay/payment";

	/// <summary>
	/// Starts empty, and the empty value is what tells StartLogin the URLs have not been fetched
	/// yet.
	/// </summary>
	private static string s_LoginServerURL = string.Empty;

	#region tracking analyze
	private LuaFramework.GameManager _GameMgr;
	/// <summary>
	/// Looks up the GameManager through AppFacade on first access and caches it for later calls.
	/// </summary>
	public LuaFramework.GameManager GameMgr
	{
		get
		{
			if (_GameMgr == null)
			{
				_GameMgr = AppFacade.Instance.GetManager<GameManager>(ManagerName.Game);
			}
			return _GameMgr;
		}
	}
	/// <summary>
	/// Read from AppConst on every access rather than cached.
	/// </summary>
	private static string s_TrackingServerURL { get { return AppConst.strFunnelURL; } }
	/// <summary>
	/// "0" acts as the not-yet-known marker for both cached values. The getters keep retrying the
	/// lookup while the value is still "0".
	/// </summary>
	private string _UserID = "0";
	private string _UserName = "0";
	/// <summary>
	/// Only the keys matter: an event ID present here has already been posted, or its post has been
	/// started.
	/// </summary>
	private Dictionary<int, bool> m_TrackingEventStates = new Dictionary<int, bool>();

	/// <summary>
	/// Each access asks gamemager for "id" until it gets a non-null value. The value goes through
	/// Int64, so a stored 1001 becomes "1001". An id of 0 keeps the marker, and the lookup repeats
	/// on the next access.
	/// </summary>
	private string UserID { get { if (_UserID == "0") { object uid = gamemager.GetUserDataByKey("id"); if (uid != null) { long rolesID = Convert.ToInt64(uid); _UserID = rolesID.ToString(); } } return _UserID; } }
	private string UserName { get { if (_UserName == "0") { object uname = gamemager.GetUserDataByKey("name"); if (uname != null) { _UserName = Convert.ToString(uname); } } return _UserName; } }
	/// <summary>
	/// Platform code for the tracking plat field: 1 for iOS, 2 for Android, and 3 for everything
	/// else, including the editor.
	/// </summary>
	private int GetPlat()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			{
				return 1;
			}
		case RuntimePlatform.Android:
			{
				return 2;
			}
		}
		return 3;
	}

	/// <summary>
	/// Sent as the idfa tracking field; it is Unity's device identifier on every platform.
	/// </summary>
	private string GetIDFA()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Tracking reports channel "0", while guest login and pay requests send their own fixed "1".
	/// </summary>
	public string GetChannel()
	{
		return "0";
	}

	/// <summary>
	/// Maps funnel event IDs to tag names. The IDs are not contiguous, with 30016 and 30018 sitting
	/// among the others. Any unknown ID gives an empty tag name that is still posted.
	/// </summary>
	public string GetEventNameByID(int eventID)
	{
		switch (eventID)
		{
		case 30001:
			return "Press_Icon";
		case 30002:
			return "Logo";
		case 30003:
			return "Splash";
		case 30004:
			return "Loading_Start";
		case 30005:
			return "Popup_Register&Login_UI";
		case 30006:
			return "Click_Account_Login";
		case 30016:
			return "Click_Guest_Login";
		case 30007:
			return "Popup_Login_UI";
		case 30008:
			return "Click_Register_Button";
		case 30018:
			return "Press_Login_Button";
		case 30009:
			return "Popup_Register_UI";
		case 30010:
			return "Register_Done";
		case 300011:
			return "Loading_End";
		case 30012:
			return "Popup_ChooseFlag_UI";
		case 30013:
			return "Popup_Announcement_UI";
		case 30014:
			return "Enter_Game";
		}
		return string.Empty;
	}

	/// <summary>
	/// Marks the ID before the post starts, so each event is sent at most once per instance. A
	/// failed post is not retried.
	/// </summary>
	public override void Tracking(int eventID)
	{
		if (m_TrackingEventStates.ContainsKey(eventID))
			return;
		m_TrackingEventStates[eventID] = true;
		StartCoroutine(PostTracking(eventID));
	}

	/// <summary>
	/// The tracking sign is a plain MD5 of the alphabetical key=value pairs plus "&amp;" and
	/// appKey, with no request path and no HMAC. For event 30007 the string contains
	/// "&amp;event=30007" and "&amp;tagname=Popup_Login_UI". Each form field must carry exactly the
	/// value used in the sign.
	/// </summary>
	private IEnumerator PostTracking (int eventID) {
		string sign = MD5Encrypt32 ("appid=" + Convert.ToInt32(appID) + "&channel=" + GetChannel() + "&cid=" + UserID + "&did=" + GameMgr.GetSystemInfo("open_udid") + "&dtype=" + SystemInfo.deviceModel + "&event=" + eventID + "&idfa=" + GetIDFA() + "&os=" + SystemInfo.operatingSystem + "&plat=" + GetPlat() + "&tagname=" + GetEventNameByID (eventID) + "&uid=" + UserID + "&" + appKey);
		WWWForm form = new WWWForm();
		form.AddField ("appid", Convert.ToInt32(appID));
		form.AddField ("channel", GetChannel());
		form.AddField ("cid", UserID);
		form.AddField ("did", GameMgr.GetSystemInfo("open_udid"));
		form.AddField ("dtype", SystemInfo.deviceModel);
		form.AddField ("event", eventID);
		form.AddField ("idfa", GetIDFA());
		form.AddField ("os", SystemInfo.operatingSystem);
		form.AddField ("plat", GetPlat());
		form.AddField ("tagname", GetEventNameByID (eventID));
		form.AddField ("uid", UserID);
		form.AddField ("sign", sign);
		// The coroutine resumes once the request completes. The result is only logged and does not
		// change any state.
		WWW www = new WWW(s_TrackingServerURL, form);
		yield return www;
		if (www.error != null) {
			Debuger.Log ("Tracking event " + GetEventNameByID (eventID) + "error:" + www.error);
		} else {
			Debuger.Log("Tracking ok : " + GetEventNameByID (eventID));
		}
	}
	#endregion

	/// <summary>
	/// Starts the tracking SDK before the base setup, then Init configures the payment SDKs.
	/// </summary>
	public override void InitSDK (AndroidJavaObject obj, AndroidJavaClass cur)
	{
		ReYunTrack.initWithKeyAndChannelId("YOUR_REYUN_APP_KEY", "1");
		base.InitSDK (obj, cur);
		Init ();
	}

	/// <summary>
	/// Reports the base class's curUserID as the logged-in account to both analytics SDKs.
	/// </summary>
	public override void LoginSuccess ()
	{
		ReYunTrack.setLoginSuccessBusiness(curUserID);
		TuneSdk.Login(curUserID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0,0,0);
	}

	public override void RegisterSuccess (string accountId)
	{
		ReYunTrack.setRegisterWithAccountID (accountId);
		TuneSdk.Registration(accountId, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0,0,0);
	}
	
	/// <summary>
	/// Only the first analytics SDK hears about a payment start.
	/// </summary>
	public override void BeginPay (string strorder, string paytype, string Cy, string priceID, float fPrice)
	{
		ReYunTrack.setPaymentStart (strorder, paytype, Cy, fPrice);
	}
	
	/// <summary>
	/// The product comes from curPriceID, not from a parameter. The quantity is fixed at 1, and
	/// fPrice is passed as both the unit price and the revenue.
	/// </summary>
	public override void PayOK (string strorder, string paytype, string Cy, float fPrice)
	{
		ReYunTrack.setPayment (strorder, paytype, Cy, fPrice);
		TuneSdk.Purchase(curPriceID, fPrice, 1, strorder, fPrice, Cy, curUserID, string.Empty, string.Empty, string.Empty, 0,0,0);
	}
	
	public override void PayFail (string strorder, string paytype, string Cy, float fPrice)
	{
	}

	public override void SetEvent(string strEvent)
	{
		ReYunTrack.setEvent(strEvent);
	}

	public override void ExitGame ()
	{
		ReYunTrack.exitSdk();
	}
	
	public void SetPrintLog (bool print)
	{
		ReYunTrack.setPrintLog(print);
	}

	/// <summary>
	/// bLogining stays true until LoginResultOK or LoginResultFail clears it, so calls made while a
	/// login is in flight do nothing.
	/// </summary>
	public override void LoginToServer ()
	{
		if (bLogining) {
			return;
		}
		
		if (bLogined) {
			return;
		}
		
		bLogining = true;

		StartLogin ();
	}

	/// <summary>
	/// Clears the in-flight flag, keeps the open id, and hands open_id and token to the Lua global
	/// ValvoRioLogin. It then hides every login panel.
	/// </summary>
	public void LoginResultOK(string open_id, string token)
	{
		bLogining = false;
		m_open_id = open_id;
		Util.CallGlobalMethod("ValvoRioLogin", new object[]{ open_id, token });
		ChangeState (LoginState.None);
	}

	/// <summary>
	/// ErrCode is not read. Both flags are reset and the chooser is shown so the player can try
	/// again.
	/// </summary>
	public void LoginResultFail(int ErrCode)
	{
		bLogined = false;
		bLogining = false;
		ChangeState (LoginState.ChooseLoginMode);
	}

	/// <summary>
	/// EnablePayment decides which payment SDKs are set up. WeChat's SDK is added as a component on
	/// gamemager's object, and its errors go to the static WeChatCallBack. Orders are always
	/// requested in CNY.
	/// </summary>
	private void Init()
	{
		supportPayType = 12;

		if (EnablePayment (PayType.ALIPAY)) {
			AlipaySdk.Init("YOUR_ALIPAY_APP_ID", string.Empty, "YOUR_ALIPAY_RSA_PRIVATE_KEY"
			);
		}

		if (EnablePayment(PayType.WeChat)) {
			WeChatSdk sdk = gamemager.gameObject.AddComponent<WeChatSdk>();
			sdk.Init("YOUR_WECHAT_APP_ID", "YOUR_WECHAT_MCH_ID", "YOUR_WECHAT_API_KEY");
			WeChatSdk.errorCallback += WeChatCallBack;
		}
		curCurrencyType = "CNY";
	}

	/// <summary>
	/// Loads "panel_account" through dbmager, and the callback returns without doing anything if
	/// the bundle is null. m_Root must be set before the Init calls because each one looks up its
	/// panel under it. SetParent with false keeps the prefab's local layout under Canvas2.
	/// </summary>
	public override void InitUI() {
		dbmager.SetDBCtr(DBCtrlType.Type_Get, "panel_account", null, null, (AssetBundle ab) => {
			if (ab == null) {
				return;
			}
			AssetBundleRequest request = ab.LoadAssetAsync<GameObject>("panel_account");
			if (request != null && request.asset != null) {
				UnityEngine.Object prefab = request.asset;
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
				if (go != null) {
					go.name = "panel_account";
					go.transform.SetParent(Util.Get<Transform>(gamemager.GUIRoot, "Canvas2"), false);
					m_Root = go.transform;
					InitChooseLoginMode ();
					InitLogin ();
					InitRegister ();
					InitUserAgreement ();
					InitForgetPasswordTip ();
					InitPopupTip ();

					InitPayUI ();
				}
			}
		}, true);
	}

	#region login
	/// <summary>
	/// The first call caches the server URLs, then reads the last login type asynchronously and
	/// branches on it inside the storage callback.
	/// </summary>
	private void StartLogin()
	{
		if (s_LoginServerURL == string.Empty) {
			// The Lua global must return at least four values in a fixed order: login URL, pay
			// URL, WeChat pay URL, Alipay URL.
			object[] RetValue = Util.CallGlobalMethod("ValvoRioURLs", new object[]{ });
			s_LoginServerURL = System.Convert.ToString(RetValue[0]);
			s_PayServerURL = System.Convert.ToString(RetValue[1]);
			m_WeXinPayURL = System.Convert.ToString(RetValue[2]);
			m_AliPayURL = System.Convert.ToString(RetValue[3]);
		}

		// No saved type means a first run, so the chooser opens and funnel event 30005 is sent.
		dbmager.SetDBCtr (DBCtrlType.Type_Get, strLoginType, null, (DBCtrData data) => {
			if(data == null || data.ByteData == null)
			{
				ChangeState (LoginState.ChooseLoginMode);
				SDKMager.Tracking (30005);
			}
			else 
			{
				string account = Encoding.UTF8.GetString(data.ByteData);
				// Guest credentials are derived again from the device ID, so the same device
				// always logs in as the same guest.
				if(account == "0")
				{
					initGuestAccount();
					StartCoroutine(PostGuestLogin (m_GuestUsername, m_GuestPassword));
				}
				else if(account == "1")
				{
					// An account login needs a second storage read for the saved name and
					// password. If that record is missing, the chooser opens instead.
					dbmager.SetDBCtr (DBCtrlType.Type_Get, strName, null, (DBCtrData dataUser) => {
						if(dataUser == null || dataUser.ByteData == null)
						{
							ChangeState (LoginState.ChooseLoginMode);
						}
						else
						{
							string acc = Encoding.UTF8.GetString(dataUser.ByteData);
							string[] accArr = acc.Split(new char[]{':'});
							// The password has letters and digits only, so the name is all before the last ':'.
							this.m_Username = string.Join(":", accArr, 0, accArr.Length - 1);
							this.m_Password = accArr[accArr.Length - 1];
							StartCoroutine(PostLogin (m_Username, m_Password));
						}
					}, null, false);
				}
				else
				{
					ChangeState (LoginState.ChooseLoginMode);
				}
			}
		}, null, false);
	}

	/// <summary>
	/// Stores the credentials as UTF-8 "name:password", for example "alice1:pw123", and marks
	/// account as the last login type.
	/// </summary>
	private void SaveLoginAccount()
	{
		dbmager.SetDBCtr (DBCtrlType.Type_Updata, strName, System.Text.Encoding.UTF8.GetBytes(m_Username + ":" + m_Password), null, null, false);
		dbmager.SetDBCtr (DBCtrlType.Type_Updata, strLoginType, System.Text.Encoding.UTF8.GetBytes("1"), null, null, false);
	}

	/// <summary>
	/// Same layout as the account record, but marks guest ("0") as the last login type.
	/// </summary>
	private void SaveGuestLoginAccount()
	{
		dbmager.SetDBCtr (DBCtrlType.Type_Updata, strNameGuset, System.Text.Encoding.UTF8.GetBytes(m_GuestUsername + ":" + m_GuestPassword), null, null, false);
		dbmager.SetDBCtr (DBCtrlType.Type_Updata, strLoginType, System.Text.Encoding.UTF8.GetBytes("0"), null, null, false);
	}

	/// <summary>
	/// "2" matches neither branch in StartLogin, so the next launch shows the chooser. The restart
	/// runs in the write's callback, after the value is stored.
	/// </summary>
	private void ResetLoginType()
	{
		dbmager.SetDBCtr (DBCtrlType.Type_Updata, strLoginType, System.Text.Encoding.UTF8.GetBytes("2"), (DBCtrData data) => {
			AppFacade.RestartApp();
		}, null, false);
	}

	public override void LoginOut()
	{
		ResetLoginType ();
	}

	/// <summary>
	/// The username is the full MobileID and the password is its first ten characters. A
	/// 16-character ID gives a 10-character password, while a 6-character ID is used whole for
	/// both.
	/// </summary>
	private void initGuestAccount()
	{
		m_GuestUsername = gamemager.MobileID;
		m_GuestPassword = gamemager.MobileID.Substring (0, Math.Min(10, gamemager.MobileID.Length));
	}

	#region security 

	/// <summary>
	/// Returns the 20-byte digest as 40 lowercase hex characters, with both text and key encoded as
	/// UTF-8.
	/// </summary>
	public static string EncryptHMACSHA1(string EncryptText, string EncryptKey)
	{
		HMACSHA1 hmacsha1 = new HMACSHA1 (Encoding.UTF8.GetBytes (EncryptKey));
		byte[] buff = hmacsha1.ComputeHash (Encoding.UTF8.GetBytes (EncryptText));
		StringBuilder sb = new StringBuilder ();
		foreach (byte b in buff)
			sb.AppendFormat ("{0:x2}", b);
		return sb.ToString ();
	}

	/// <summary>
	/// Returns 32 lowercase hex characters of the MD5 of the UTF-8 text. Login uses it to hash
	/// passwords and tracking uses it as the sign.
	/// </summary>
	public static string MD5Encrypt32(string password)
	{
		MD5 md5 = new MD5CryptoServiceProvider ();
		byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(password));
		StringBuilder sb = new StringBuilder ();
		foreach (byte b in hash) {
			sb.AppendFormat ("{0:x2}", b);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Guest login differs from PostLogin only by channel=1, which appears in both the sign and the
	/// form. The password is MD5-hashed in both places, for example
	/// "user/login&amp;appid=10005&amp;channel=1&amp;password=&lt;md5&gt;&amp;username=&lt;id&gt;&amp;&lt;appKey&gt;".
	/// A transport error fails with FAIL, and a server refusal fails with its rs code after showing
	/// the tip.
	/// </summary>
	private IEnumerator PostGuestLogin (string username, string password) {
		string sign = EncryptHMACSHA1 (RequestLogin + "&appid=" + appID + "&channel=1&password=" + MD5Encrypt32 (password) + "&username=" + username + "&" + appKey, appKey );
		WWWForm form = new WWWForm();
		form.AddField ("appid", appID);
		form.AddField ("channel", "1");
		form.AddField ("password", MD5Encrypt32 (password));
		form.AddField ("username", username);
		form.AddField ("sign", sign);
		WWW www = new WWW(s_LoginServerURL + RequestLogin, form);
		yield return www;
		if (www.error != null) {
			Debuger.Log("error is login:" + www.error + "  " + sign);
			ShowTip(www.error, 1.5f);
			LoginResultFail (FAIL);
		} else {
			Debuger.Log("request ok login");
			loginBackMsg login = JsonUtility.FromJson<loginBackMsg> (www.text);
			// The credentials are stored only after the server accepts them, then the login result
			// is handed on.
			if (login.rs == SUCCESS) {
				m_GuestUsername = username;
				m_GuestPassword = password;
				SaveGuestLoginAccount ();
				LoginResultOK(login.open_id, login.token);
			} else {
				ShowErrorTip(login.rs);
				LoginResultFail (login.rs);
			}
		}
	}

	/// <summary>
	/// Registration sends the password unhashed, unlike login, in both the sign and the form. A
	/// duplicate username counts as success, so a device that already has a guest account falls
	/// through to login. That login uses the m_Guest fields, which the caller filled with these
	/// same values.
	/// </summary>
	private IEnumerator PostGuestRegister (string username, string password) {
		string sign = EncryptHMACSHA1 (RequestRegister + "&appid=" + appID + "&channel=1&password=" + password + "&username=" + username + "&" + appKey, appKey);
		WWWForm form = new WWWForm();
		form.AddField ("appid", appID);
		form.AddField ("channel", "1");
		form.AddField ("password", password);
		form.AddField ("username", username);
		form.AddField ("password", password);
		form.AddField ("sign", sign);
		WWW www = new WWW(s_LoginServerURL + RequestRegister, form);
		yield return www;
		if (www.error != null) {
			Debuger.Log ("error is register:" + www.error + "  " + sign);
			ShowTip(www.error, 1.5f);
		} else {
			Debuger.Log ("request ok register: " + www.text);
			loginBackMsg register = JsonUtility.FromJson<loginBackMsg> (www.text);
			if (register.rs == SUCCESS || register.rs == USER_NAME_DUPLICATE) {
				StartCoroutine(PostGuestLogin (m_GuestUsername, m_GuestPassword));
			} else {
				ShowErrorTip(register.rs);
			}
		}
	}
	
	/// <summary>
	/// Same as PostGuestLogin but with no channel field in the sign or the form. Every failure path
	/// resets the flags through LoginResultFail.
	/// </summary>
	private IEnumerator PostLogin (string username, string password) {
		string sign = EncryptHMACSHA1 (RequestLogin + "&appid=" + appID + "&password=" + MD5Encrypt32 (password) + "&username=" + username + "&" + appKey, appKey );
		WWWForm form = new WWWForm();
		form.AddField ("appid", appID);
		form.AddField ("password", MD5Encrypt32 (password));
		form.AddField ("username", username);
		form.AddField ("sign", sign);
		WWW www = new WWW(s_LoginServerURL + RequestLogin, form);
		yield return www;
		if (www.error != null) {
			Debuger.Log("error is login:" + www.error + "  " + sign );
			ShowTip(www.error, 1.5f);
			LoginResultFail (FAIL);
		} else {
			Debuger.Log("request ok login");
			loginBackMsg login = JsonUtility.FromJson<loginBackMsg> (www.text);
			if (login.rs == SUCCESS) {
				m_Username = username;
				m_Password = password;
				SaveLoginAccount();
				LoginResultOK(login.open_id, login.token);
			} else {
				ShowErrorTip(login.rs);
				LoginResultFail (login.rs);
			}
		}
	}
	
	/// <summary>
	/// The password is sent unhashed here as well. On success, the follow-up login reads the
	/// register fields' current text rather than the parameters. A transport error or refusal only
	/// shows a tip and leaves the Register panel open.
	/// </summary>
	private IEnumerator PostRegister (string username, string password) {
		string sign = EncryptHMACSHA1 (RequestRegister + "&appid=" + appID + "&password=" + password + "&username=" + username + "&" + appKey, appKey);
		WWWForm form = new WWWForm();
		form.AddField ("appid", appID);
		form.AddField ("password", password);
		form.AddField ("username", username);
		form.AddField ("sign", sign);
		WWW www = new WWW(s_LoginServerURL + RequestRegister, form);
		yield return www;
		if (www.error != null) {
			Debuger.Log("error is register:" + www.error + "  " + sign);
			ShowTip(www.error, 1.5f);
		} else {
			Debuger.Log("request ok register: " + www.text);
			loginBackMsg register = JsonUtility.FromJson<loginBackMsg> (www.text);
			if (register.rs == SUCCESS) {
				this.m_Username = m_RegisterName.text;
				this.m_Password = m_RegisterPassword.text;
				StartCoroutine(PostLogin (m_RegisterName.text, m_RegisterPassword.text));
			} else {
				ShowErrorTip(register.rs);
			}
		}
	}

	#endregion

	#endregion


	/// <summary>
	/// Hides all four panels and then shows at most one. The forgot-password tip and the popup tip
	/// are not touched. Tracking deduplicates by ID, so only the first showing of Login or Register
	/// is counted.
	/// </summary>
	private void ShowState (LoginState state) {
		m_ChooseLoginMode.gameObject.SetActive (false);
		m_Login.gameObject.SetActive (false);
		m_Register.gameObject.SetActive (false);
		m_UserAgreement.gameObject.SetActive (false);

		switch (state) {
			case LoginState.ChooseLoginMode:
			m_ChooseLoginMode.gameObject.SetActive (true);
				break;

			case LoginState.Login:
			m_Login.gameObject.SetActive (true);
			Tracking (30007);
				break;

			case LoginState.Register:
			m_Register.gameObject.SetActive (true);
			Tracking (30009);
				break;

			case LoginState.UserAgreement:
			m_UserAgreement.gameObject.SetActive (true);
				break;
		}
	}

	/// <summary>
	/// The panels switch first, then the state is recorded.
	/// </summary>
	private void ChangeState (LoginState state) {
		ShowState (state);
		this.m_state = (int)state;
	}

	#region ChooseLoginMode

	/// <summary>
	/// The child names must match the prefab's hierarchy, because Util.Get looks them up by name
	/// under m_Root.
	/// </summary>
	public void InitChooseLoginMode () {
		m_ChooseLoginMode = Util.Get<Transform> (m_Root, "ChooseLoginMode");
		m_AccountLonginBtn = Util.Get<Button> (m_ChooseLoginMode, "AccountLoginBtn");
		m_AccountLonginBtn.onClick.AddListener (OnClickAccountLongin);
		m_GuestLonginBtn = Util.Get<Button> (m_ChooseLoginMode, "GuestLoginBtn");
		m_GuestLonginBtn.onClick.AddListener (OnClickGuestLongin);
	}

	/// <summary>
	/// On the first click, the stored account is read and copied into the login fields, and the
	/// panel opens inside the storage callback. The flag is set as soon as the read is requested,
	/// so later clicks open the panel straight away.
	/// </summary>
	void OnClickAccountLongin () {
		Tracking (30006);
		if (bLoadUserAccount == false) {
			dbmager.SetDBCtr (DBCtrlType.Type_Get, strName, null, (DBCtrData dataUser) => {
				if(dataUser != null && dataUser.ByteData != null)
				{
					string acc = Encoding.UTF8.GetString(dataUser.ByteData);
					string[] accArr = acc.Split(new char[]{':'});
					// The password has letters and digits only, so the name is all before the last ':'.
					this.m_Username = string.Join(":", accArr, 0, accArr.Length - 1);
					this.m_Password = accArr[accArr.Length - 1];
					m_LoginName.text = m_Username;
					m_LoginPassword.text = m_Password;
				}
				ChangeState (LoginState.Login);
			}, null, false);
			bLoadUserAccount = true;
		}
		else {
			ChangeState (LoginState.Login);
		}
	}

	/// <summary>
	/// Guest mode always registers first. The register coroutine then logs in, whether the name is
	/// new or already taken.
	/// </summary>
	void OnClickGuestLongin () {
		Tracking (30016);
		initGuestAccount ();
		StartCoroutine (PostGuestRegister(m_GuestUsername, m_GuestPassword));
	}



	#endregion

	#region Login
	public void InitLogin () {
		m_Login = Util.Get<Transform> (m_Root, "Login");
		m_LoginLoginBtn = Util.Get<Button> (m_Login, "LoginBtn");
		m_LoginLoginBtn.onClick.AddListener (LoginOnClickLogin);
		m_LoginCloseBtn = Util.Get<Button>(m_Login, "CloseBtn");
		m_LoginCloseBtn.onClick.AddListener (LoginOnClickClose);
		m_LoginForgetPasswordBtn = Util.Get<Button> (m_Login, "ForgetPasswordBtn");
		m_LoginForgetPasswordBtn.onClick.AddListener (LoginOnClickForgetPassword);
		m_LoginRegisterBtn = Util.Get<Button> (m_Login, "RegisterBtn");
		m_LoginRegisterBtn.onClick.AddListener (LoginOnClickRegister);
		m_LoginName = Util.Get<InputField>(m_Login, "InputFieldName");
		m_LoginPassword = Util.Get<InputField> (m_Login, "InputFieldPassword");
	}

	/// <summary>
	/// Only the name's length is checked (5 to 11 characters), while the password must be 3 to 11
	/// ASCII letters or digits. For example, "abcd" fails the name check and "abcde" passes it.
	/// </summary>
	private bool LocalCheckLogin() {
		if (m_LoginName.text.Length < 5 || m_LoginName.text.Length > 11) {
			ShowTip("用户名必须是5-11个数字或字母", 1.5f);
			return false;
		}
		if (m_LoginPassword.text.Length < 3 || m_LoginPassword.text.Length > 11 || !IsNumAndEnCh(m_LoginPassword.text)) {
			ShowTip("密码必须是3-11个数字或字母", 1.5f);
			return false;
		}
		return true;
	}

	void LoginOnClickLogin () {
		if (LocalCheckLogin() == false)
			return;
		// Sent after validation, so only attempts that pass the local checks are counted.
		Tracking (30018);
		StartCoroutine(PostLogin (m_LoginName.text, m_LoginPassword.text));

	}

	void LoginOnClickForgetPassword () {
		ShowForgetPassword ();
	}

	void LoginOnClickClose () {
		ChangeState (LoginState.ChooseLoginMode);
	}

	void LoginOnClickRegister () {
		Tracking (30008);
		ChangeState (LoginState.Register);
	}
	#endregion

	#region Register
	public void InitRegister () {
		m_Register = Util.Get<Transform> (m_Root, "Register");
		m_RegisterRegisterBtn = Util.Get<Button> (m_Register, "RegisterBtn");
		m_RegisterRegisterBtn.onClick.AddListener (RegisterOnClickRegister);
		m_RegisterCloseBtn = Util.Get<Button>(m_Register, "CloseBtn");
		m_RegisterCloseBtn.onClick.AddListener (RegisterOnClickClose);
		m_RegisterUserAgreementBtn = Util.Get<Button> (m_Register, "UserAgreementBtn");
		m_RegisterUserAgreementBtn.onClick.AddListener (RegisterOnClickUserAgreement);
		m_RegisterName = Util.Get<InputField>(m_Register, "InputFieldName");
		m_RegisterPassword = Util.Get<InputField>(m_Register, "InputFieldPassword");
		m_RegisterPassword2 = Util.Get<InputField> (m_Register, "InputFieldPassword2");
		m_UserAgreementToggle = Util.Get<Toggle>(m_Register, "UserAgreementToggle");
	}

	/// <summary>
	/// Needs at least one character, so the empty string fails. Only ASCII letters and digits
	/// match, so accented letters and symbols also fail.
	/// </summary>
	public static bool IsNumAndEnCh(string input)
	{
		string pattern = @"^[A-Za-z0-9]+$";
		System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(pattern);
		return reg.IsMatch(input);
	}

	/// <summary>
	/// Checks run in order: agreement toggle, name length, password match, password rules. The
	/// first failure shows its tip and stops. For example, "abc12" and "abc13" stop at the match
	/// check before the length check runs.
	/// </summary>
	private bool LocalCheckRegister() {
		if (m_UserAgreementToggle.isOn == false) {
			ShowTip("请先接受《使用条款与用户协议》", 1.5f);
			return false;
		}
		if (m_RegisterName.text.Length < 5 || m_RegisterName.text.Length > 11) {
			ShowTip("用户名必须是5-11个数字或字母", 1.5f);
			return false;
		}
		if (m_RegisterPassword.text != m_RegisterPassword2.text) {
			ShowTip("两次输入的密码不一致", 1.5f);
			return false;
		}
		if (m_RegisterPassword.text.Length < 3 || m_RegisterPassword.text.Length > 11 || !IsNumAndEnCh(m_RegisterPassword.text)) {
			ShowTip("密码必须是3-11个数字或字母", 1.5f);
			return false;
		}
		return true;
	}

	void RegisterOnClickRegister () {
		if (LocalCheckRegister() == false)
			return;
		// Sent before the request, so it counts submitted registrations rather than ones the
		// server accepted.
		Tracking (30010);
		StartCoroutine(PostRegister (m_RegisterName.text, m_RegisterPassword.text));
	}

	/// <summary>
	/// Closing Register returns to the Login panel, not to the chooser.
	/// </summary>
	void RegisterOnClickClose () {
		ChangeState (LoginState.Login);
	}

	void RegisterOnClickUserAgreement () {
		ChangeState (LoginState.UserAgreement);
	}
	#endregion

	#region UserAgreement

	public void InitUserAgreement () {
		m_UserAgreement = Util.Get<Transform> (m_Root, "UserAgreement");
		m_UserAgreementCloseBtn = Util.Get<Button> (m_UserAgreement, "ConfirmBtn");
		m_UserAgreementCloseBtn.onClick.AddListener (UserAgreementOnClickConfirm);
	}

	/// <summary>
	/// Confirming the agreement only returns to Register; the agreement toggle is left unchanged.
	/// </summary>
	void UserAgreementOnClickConfirm () {
		ChangeState (LoginState.Register);
	}

	#endregion

	#region ForgetPasswordTip
	public void InitForgetPasswordTip () {
		m_ForgetPasswordTip = Util.Get<Transform> (m_Root, "ForgetPasswordTip");
		m_ForgetPasswordCloseBtn = Util.Get<Button> (m_ForgetPasswordTip, "ConfirmBtn");
		m_ForgetPasswordCloseBtn.onClick.AddListener (HideForgetPassword);
	}

	/// <summary>
	/// The retrieve-password node and its link are set up on first use only, and the non-null field
	/// prevents repeating that setup.
	/// </summary>
	private void ShowForgetPassword () {
		if (m_RetrievePassword == null) {
			m_RetrievePassword = Util.Get<Transform> (m_ForgetPasswordTip, "RetrievePassword");
			m_RetrievePassword.GetComponent<SuperLinkText>().CreateSuperLink(0,0,0,0,0);
		}
		m_ForgetPasswordTip.gameObject.SetActive (true);
	}

	private void HideForgetPassword () {
		m_ForgetPasswordTip.gameObject.SetActive (false);
	}
	#endregion

	#region PopupTip
	public void InitPopupTip () {
		m_PopupTip = Util.Get<Transform>(m_Root, "PopupTip");
		m_PopupTipText = Util.Get<Text>(m_PopupTip, "Text");
	}

	/// <summary>
	/// Shows the popup for the given number of seconds, then hides it.
	/// </summary>
	private IEnumerator ShowTipimplement (float time) {
		m_PopupTip.gameObject.SetActive (true);
		yield return new WaitForSeconds (time);
		m_PopupTip.gameObject.SetActive (false);
	}

	
	/// <summary>
	/// StopCoroutine by name only stops coroutines started with the string overload, which is why
	/// StartCoroutine also uses the name here. A new tip therefore restarts the timer, and the
	/// popup stays up for the full time after the latest message.
	/// </summary>
	public void ShowTip (string txt, float time = 1.5f) {
		m_PopupTipText.text = txt;
		StopCoroutine ("ShowTipimplement");
		StartCoroutine ("ShowTipimplement", time);
	}
	#endregion

	/// <summary>
	/// Codes with no case here, such as 0 or any value the server adds, show nothing.
	/// </summary>
	public void ShowErrorTip(int ErrCode)
	{
		string strTipText = string.Empty;
		switch (ErrCode) {
		case FAIL:
			strTipText = "请求失败";
			break;
			
		case PARAM_FAIL:
			strTipText = "请求参数错误";
			break;
			
		case NO_CHANGE:
			strTipText = "数据没有更新";
			break;
			
		case CLOSE:
			strTipText = "充值关闭";
			break;
			
		case READLINE_USED:
			strTipText = "票据已经使用";
			break;
			
		case READLINE_FAIL:
			strTipText = "票据错误";
			break;
			
		case GAME_SERVER_ERROR:
			strTipText = "失败";
			break;
			
		case CALL_BACK_GM_ERROR:
			strTipText = "回调游戏服务器失败";
			break;
			
		case USER_NAME_DUPLICATE:
			strTipText = "账号存在";
			break;
			
		case USER_NAME_CREATE_FAIL:
			strTipText = "账号创建失败";
			break;
			
		case USER_NAME_NOT_EXIST:
			strTipText = "账号不存在";
			break;
			
		case PASS_WORD_ERROR:
			strTipText = "密码错误";
			break;
			
		case PASS_WORD_TOO_LONG:
			strTipText = "密码太长";
			break;
			
		case SAFE_PASS_EXIST:
			strTipText = "二级密保存在";
			break;
			
		case SAFE_PASS_NOT_EXIST:
			strTipText = "二级密保不存在";
			break;
			
		case SAFE_PASS_ERROR:
			strTipText = "二级密保错误";
			break;
			
		case USER_INFO_PHONE_EXIST:
			strTipText = "该账号已经绑定手机号码";
			break;
			
		case VIVO_TRAN_FAIL:
			strTipText = "失败";
			break;
			
		case IOS_RETURN_FAIL:
			strTipText = "ios验证失败";
			break;
			
		case CPORDERID_ERROR:
			strTipText = "商户订单错误";
			break;
			
		case SIGN_CHECK_FAIL:
			strTipText = "签名验证失败";
			break;
			
		case LOGIN_CHECK_ERROR:
			strTipText = "登录认证授权失败";
			break;
			
		case SEND_CODE_TIME_ERROR:
			strTipText = "短信验证码发送太频繁";
			break;
			
		case SEND_CODE_ERROR:
			strTipText = "短信验证码错误";
			break;
		}
		if(strTipText != string.Empty)
		{
			ShowTip(strTipText, 1.5f);
		}
	}

	#region Invitation code

	/// <summary>
	/// Created on the first InitInvitationCode call, then reused.
	/// </summary>
	private InputField m_invitationCode;
	private Transform m_invitationCodeRoot;
	/// <summary>
	/// The first call finds the panel and adds the confirm listener once. Later calls only show the
	/// panel again.
	/// </summary>
	public void InitInvitationCode () {
		if(m_invitationCodeRoot == null)
		{
			m_invitationCodeRoot = Util.Get<Transform>(m_Root, "InvitationCode");
			m_invitationCode = Util.Get<InputField>(m_invitationCodeRoot, "InputFieldCode");
			Button btn = Util.Get<Button>(m_invitationCodeRoot, "ConfirmBtn");
			btn.onClick.AddListener (OnClickConfirmInvitation);
		}
		m_invitationCodeRoot.gameObject.SetActive (true);
	}

	/// <summary>
	/// Sends the typed code to the Lua global LoginToServer, then hides the panel.
	/// </summary>
	void OnClickConfirmInvitation () {
		Util.CallGlobalMethod("LoginToServer", new object[]{ m_invitationCode.text });
		m_invitationCodeRoot.gameObject.SetActive (false);
	}

	#endregion

	#region payUI

	private Transform m_PayRoot;
	
	/// <summary>
	/// Expects "Pay" to hold buttons named "WeChat", "Alipay" and "CloseBtn".
	/// </summary>
	public void InitPayUI()
	{
		m_PayRoot = Util.Get<Transform>(m_Root, "Pay");
		Button btn = Util.Get<Button>(m_PayRoot, "WeChat");
		btn.onClick.AddListener(OnClickWeChatPay);
		btn = Util.Get<Button>(m_PayRoot, "Alipay");
		btn.onClick.AddListener(OnClickAliPay);
		btn = Util.Get<Button>(m_PayRoot, "CloseBtn");
		btn.onClick.AddListener(OnClickClosePay);
	}
	

	/// <summary>
	/// Hides the overlay and chooser before requesting an order. otherParam joins the gift, user
	/// and target IDs with '|', for example "5|1001|0". The (int) cast drops any fraction of
	/// curPrice.
	/// </summary>
	void OnClickWeChatPay()
	{
		curPayType = PayType.WeChat;
		gamemager.TopLayerTrans.gameObject.SetActive(false);
		m_PayRoot.gameObject.SetActive(false);
		
		string strPayType = GetPayTypeStr (curPayType);
		GetPayOrder(strPayType, curSid.ToString(), curPriceID, (int)curPrice, curGiftPackageID.ToString() + "|" + curUserID + "|" + curToUserID.ToString());
	}

	void OnClickAliPay()
	{
		curPayType = PayType.ALIPAY;
		gamemager.TopLayerTrans.gameObject.SetActive(false);
		m_PayRoot.gameObject.SetActive(false);
		string strPayType = GetPayTypeStr (curPayType);
		GetPayOrder(strPayType, curSid.ToString(), curPriceID, (int)curPrice, curGiftPackageID.ToString() + "|" + curUserID + "|" + curToUserID.ToString());
	}

	/// <summary>
	/// Cancelling hides the same two objects that StartPay showed and sends no request.
	/// </summary>
	void OnClickClosePay()
	{
		gamemager.TopLayerTrans.gameObject.SetActive(false);
		m_PayRoot.gameObject.SetActive(false);
		
	}

	#endregion

	#region google SDK

	/// <summary>
	/// WeChat and Alipay both send pay_type "other". Any type not listed maps to an empty string.
	/// </summary>
	public override string GetPayTypeStr(PayType pt)
	{
		switch (pt) {
		case PayType.IOS:
			return "ios";
		case PayType.GOOGLE:
			return "google";
		case PayType.ALIPAY:
			return "other";
		case PayType.WeChat:
			return "other";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// When both WeChat and Alipay are enabled, the player picks one on the pay panel. Otherwise
	/// the first enabled type wins, checked in the order WeChat, Alipay, Google. If none is
	/// enabled, curPayType keeps its earlier value.
	/// </summary>
	public override void StartPay() {
		if (EnablePayment(PayType.WeChat) && EnablePayment(PayType.ALIPAY)) {
			gamemager.TopLayerTrans.gameObject.SetActive(true);
			m_PayRoot.gameObject.SetActive(true);
		} else {
			if (EnablePayment(PayType.WeChat)) {
				curPayType = PayType.WeChat;
			} else if (EnablePayment(PayType.ALIPAY)) {
				curPayType = PayType.ALIPAY;
			} else if(EnablePayment(PayType.GOOGLE)) {
				curPayType = PayType.GOOGLE;
			}
			string strPayType = GetPayTypeStr (curPayType);
			GetPayOrder(strPayType, curSid.ToString(), curPriceID, (int)curPrice, curGiftPackageID.ToString() + "|" + curUserID + "|" + curToUserID.ToString());
		}
	}
	#endregion

	#region pay
	/// <summary>
	/// cid is UserID parsed as an int. TryParse leaves it 0 for "0" or for an id above 2147483647.
	/// channelid "1" and client_type 2 are fixed.
	/// </summary>
	public void GetPayOrder(string payType, string sid, string productId, int totalmoney, string otherParam)
	{
		string uid = UserID;
		string channelId = "1";
		int clientType = 2;
		int cid;
		Int32.TryParse (uid, out cid);
		StartCoroutine(PostPayOrder(appID, payType, sid, uid, channelId, productId, clientType, curCurrencyType, cid, totalmoney, otherParam));
	}

	/// <summary>
	/// Empty until StartLogin copies the pay URL from Lua.
	/// </summary>
	private static string s_PayServerURL = string.Empty;

	/// <summary>
	/// The sign string lists the eleven fields alphabetically with their raw values, including the
	/// '|' characters in other_param. Each value must match its form field exactly.
	/// </summary>
	private IEnumerator PostPayOrder(string appId, string payType, string sid, string uid, string channelId, string productId, int clientType, string currency, int cid, int totalmoney, string otherParam) {
		
		string strsign = RequestGetOrder + "&appid=" + appId + "&channelid=" + channelId + "&cid=" + cid + "&client_type=" + clientType + "&currency=" + currency + "&other_param=" + otherParam + "&pay_type=" + payType + "&productid=" + productId + "&sid=" + sid + "&totalmoney=" + totalmoney + "&uid=" + uid + "&" + appKey;

		Debuger.Log ("get order url:" + s_PayServerURL + RequestGetOrder);

		string sign = EncryptHMACSHA1 (strsign, appKey);
		WWWForm form = new WWWForm();
		form.AddField ("appid", appID);
		form.AddField ("channelid", channelId);
		form.AddField ("cid", cid);
		form.AddField ("client_type", clientType);
		form.AddField ("currency", currency);
		form.AddField ("other_param", otherParam);
		form.AddField ("pay_type", payType);
		form.AddField ("productid", productId);
		form.AddField ("sid", sid);
		form.AddField ("totalmoney", totalmoney);
		form.AddField ("uid", uid);
		form.AddField ("sign", sign);

		WWW www = new WWW(s_PayServerURL + RequestGetOrder, form);
		yield return www;
		if (www.error != null) {
			Debuger.Log ("error is get order:" + www.error);
			ShowTip(www.error, 1.5f);
		} else {
			Debuger.Log ("request ok get order: " + www.text);
			getPayOrderBackMsg back = JsonUtility.FromJson<getPayOrderBackMsg> (www.text);
			// The server's trans_id becomes curOrderId before Pay() runs, and the receipt step
			// later sends it back as the order.
			if (back.rs == SUCCESS) {
				curOrderId = back.trans_id;
				Pay();
			} else {
				ShowErrorTip(back.rs);
			}
		}
		
	}


	/// <summary>
	/// JsonUtility target for order replies; trans_id must match the reply's key name.
	/// </summary>
	private class getPayOrderBackMsg
	{
		public int rs;
		public string msg = string.Empty;
		public string trans_id = string.Empty;
	};


	/// <summary>
	/// Forwards the purchase JSON and signature together with the order id from PostPayOrder. The
	/// environment is fixed at 1.
	/// </summary>
	protected override void GooglePayCompleted(string googleTransID, string gJson, string gSku, string gToken, string gSignature)
	{
		SendReceiptToFJ (googleTransID, GetPayTypeStr (curPayType), gJson, curOrderId.ToString (), gSignature, 1);
	}

	public void SendReceiptToFJ(string iosTransID, string payType, string receipt, string order, string signature, int environment)
	{
		StartCoroutine (PostReceipt (iosTransID, payType, receipt, order, signature, environment));
	}

	/// <summary>
	/// The raw receipt and signature go into the sign string unchanged. BuyFinished runs only when
	/// the server replies SUCCESS; any other reply or a transport error only shows a tip.
	/// </summary>
	private IEnumerator PostReceipt(string platformTransID, string payType, string receipt, string order, string signature, int environment) {
		
		string strsign = RequestSendReceipt + "&appid=" + appID + "&environment=" + environment + "&order=" + order + "&pay_type=" + payType + "&receipt=" + receipt + "&signature=" + signature + "&" + appKey;

		Debuger.Log ("send receipt url:" + s_PayServerURL + RequestSendReceipt);
		
		string sign = EncryptHMACSHA1 (strsign, appKey);
		WWWForm form = new WWWForm();
		form.AddField ("appid", appID);
		form.AddField ("environment", environment);
		form.AddField ("order", order);
		form.AddField ("pay_type", payType);
		form.AddField ("receipt", receipt);
		form.AddField ("signature", signature);
		form.AddField ("sign", sign);

		WWW www = new WWW(s_PayServerURL + RequestSendReceipt, form);
		yield return www;
		if (www.error != null) {
			Debuger.Log("error is send receipt:" + www.error);
			ShowTip(www.error, 1.5f);
		} else {
			Debuger.Log("request ok send receipt: " + www.text);
			sendReceiptBackMsg back = JsonUtility.FromJson<sendReceiptBackMsg> (www.text);
			if (back.rs == SUCCESS) {
				BuyFinished(platformTransID);
			} else {
				ShowErrorTip(back.rs);
			}
		}
		
	}
	
	/// <summary>
	/// Only rs is checked; msg is filled but not read.
	/// </summary>
	private class sendReceiptBackMsg
	{
		public int rs;
		public string msg = string.Empty;
	};

#endregion

	/// <summary>
	/// Static so it can be added to WeChatSdk's static errorCallback event.
	/// </summary>
	private static void WeChatCallBack(string errorCode)
	{
		ShowWeChatErrorTip (errorCode);
	}
	
	/// <summary>
	/// Unknown codes show nothing. For a known code, the top layer hidden when payment began is
	/// shown again, and the tip is shown through channelSDK.instance, which must be an FJSDK.
	/// </summary>
	public static void ShowWeChatErrorTip(string ErrCode)
	{
		string strTipText = string.Empty;
		switch (ErrCode) {
		case "NOAUTH":
			strTipText = "商户未开通此接口权限";
			break;
			
		case "NOTENOUGH":
			strTipText = "用户帐号余额不足";
			break;
			
		case "ORDERPAID":
			strTipText = "商户订单已支付，无需重复操作";
			break;
			
		case "ORDERCLOSED":
			strTipText = "当前订单已关闭，请重新下单";
			break;
			
		case "SYSTEMERROR":
			strTipText = "系统异常";
			break;
			
		case "APPID_NOT_EXIST":
			strTipText = "请检查APPID是否正确";
			break;
			
		case "MCHID_NOT_EXIST":
			strTipText = "请检查MCHID是否正确";
			break;
			
		case "APPID_MCHID_NOT_MATCH":
			strTipText = "appid和mch_id不匹配";
			break;
			
		case "LACK_PARAMS":
			strTipText = "缺少参数";
			break;
			
		case "OUT_TRADE_NO_USED":
			strTipText = "商户订单号重复";
			break;
			
		case "SIGNERROR":
			strTipText = "签名错误";
			break;
			
		case "XML_FORMAT_ERROR":
			strTipText = "XML格式错误";
			break;
			
		case "REQUIRE_POST_METHOD":
			strTipText = "请使用post方法";
			break;
			
		case "POST_DATA_EMPTY":
			strTipText = "post数据为空";
			break;
			
		case "NOT_UTF8":
			strTipText = "编码格式错误,请使用NOT_UTF8编码格";
			break;
		}
		if(strTipText != string.Empty)
		{
			((FJSDK)(channelSDK.instance)).gamemager.TopLayerTrans.gameObject.SetActive(true);
			((FJSDK)(channelSDK.instance)).ShowTip(strTipText, 1.5f);
		}
	}

}
