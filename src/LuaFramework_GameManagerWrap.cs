/*
 * Lets Lua scripts use a LuaFramework.GameManager instance through the ToLua runtime: they can
 * call its methods and read or write its fields. Register builds the Lua class table once, mapping
 * Lua names to the static callbacks below. When a script calls obj:Name(...), Lua puts the
 * receiver in stack slot 1 and the arguments after it. A typical callback validates those slots,
 * forwards them to the managed member, pushes any result and returns how many values it pushed.
 * Exceptions from method calls become Lua errors through toluaL_exception, while field accessors
 * raise luaL_error with a nil-receiver message. The class keeps no state of its own.
 */
using System;
using LuaInterface;

/// <summary>
/// Holds only static callbacks; all per-object data lives on the GameManager instance that arrives
/// in slot 1, apart from the static field China.
/// </summary>
public class LuaFramework_GameManagerWrap
{
	/// <summary>
	/// Call this once per LuaState before any script touches LuaFramework.GameManager. The quoted
	/// strings are the names Lua sees, so renaming a string breaks scripts that use it, while
	/// renaming a C# callback only requires updating the matching entry here.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Opens the class table with Base as its parent, so names not registered here are resolved
		// through Base's bindings; every RegFunction, RegVar and RegConstant up to EndClass goes
		// into this table.
		L.BeginClass(typeof(LuaFramework.GameManager), typeof(Base));
		// Scripts call these entries with a colon, obj:Name(...), which puts the receiver in slot
		// 1. That is why most callbacks check for one more stack value than the C# method has
		// parameters.
		L.RegFunction("setIsChangeLanguage", new LuaCSFunction(setIsChangeLanguage));
		L.RegFunction("getIsChangeLanguage", new LuaCSFunction(getIsChangeLanguage));
		L.RegFunction("GetPlayIntroVideoRecord", new LuaCSFunction(GetPlayIntroVideoRecord));
		L.RegFunction("PlayIntroVideo", new LuaCSFunction(PlayIntroVideo));
		L.RegFunction("PlayVideo", new LuaCSFunction(PlayVideo));
		L.RegFunction("SetMusicOn", new LuaCSFunction(SetMusicOn));
		L.RegFunction("SetSoundOn", new LuaCSFunction(SetSoundOn));
		L.RegFunction("SetItemOrder", new LuaCSFunction(SetItemOrder));
		L.RegFunction("OpenMsg", new LuaCSFunction(OpenMsg));
		L.RegFunction("LoadWait", new LuaCSFunction(LoadWait));
		L.RegFunction("IsShowWaitObj", new LuaCSFunction(IsShowWaitObj));
		L.RegFunction("SetVersionText", new LuaCSFunction(SetVersionText));
		L.RegFunction("SetWorldActive", new LuaCSFunction(SetWorldActive));
		L.RegFunction("SetGameCoverEnable", new LuaCSFunction(SetGameCoverEnable));
		L.RegFunction("SetGraphicEnable", new LuaCSFunction(SetGraphicEnable));
		L.RegFunction("ResetGame", new LuaCSFunction(ResetGame));
		L.RegFunction("CheckIsCreateNewAccount", new LuaCSFunction(CheckIsCreateNewAccount));
		L.RegFunction("GetGameState", new LuaCSFunction(GetGameState));
		L.RegFunction("SetCurGameState", new LuaCSFunction(SetCurGameState));
		L.RegFunction("SavePrivateChatList", new LuaCSFunction(SavePrivateChatList));
		L.RegFunction("LoadPrivateChatList", new LuaCSFunction(LoadPrivateChatList));
		L.RegFunction("SaveBlackList", new LuaCSFunction(SaveBlackList));
		L.RegFunction("LoadBlackList", new LuaCSFunction(LoadBlackList));
		L.RegFunction("GetVersionNum", new LuaCSFunction(GetVersionNum));
		L.RegFunction("SetVersionNum", new LuaCSFunction(SetVersionNum));
		L.RegFunction("SetLocalData", new LuaCSFunction(SetLocalData));
		L.RegFunction("GetServerID", new LuaCSFunction(GetServerID));
		L.RegFunction("GetRegionID", new LuaCSFunction(GetRegionID));
		L.RegFunction("SetDataToDB", new LuaCSFunction(SetDataToDB));
		L.RegFunction("GetRecordAccount", new LuaCSFunction(GetRecordAccount));
		L.RegFunction("GetAccountID", new LuaCSFunction(GetAccountID));
		L.RegFunction("GetServerIp", new LuaCSFunction(GetServerIp));
		L.RegFunction("SetServerIp", new LuaCSFunction(SetServerIp));
		L.RegFunction("SetContry", new LuaCSFunction(SetContry));
		L.RegFunction("GetContry", new LuaCSFunction(GetContry));
		L.RegFunction("SetHash", new LuaCSFunction(SetHash));
		L.RegFunction("GetHash", new LuaCSFunction(GetHash));
		L.RegFunction("UpdateUserdata", new LuaCSFunction(UpdateUserdata));
		L.RegFunction("GetUserDataByKey", new LuaCSFunction(GetUserDataByKey));
		L.RegFunction("GetUserDataByKeyArray", new LuaCSFunction(GetUserDataByKeyArray));
		L.RegFunction("GetFlagId", new LuaCSFunction(GetFlagId));
		L.RegFunction("GetMeID", new LuaCSFunction(GetMeID));
		L.RegFunction("IsMe", new LuaCSFunction(IsMe));
		L.RegFunction("IsAllianceMember", new LuaCSFunction(IsAllianceMember));
		L.RegFunction("GetCurTime", new LuaCSFunction(GetCurTime));
		L.RegFunction("SetSystemTime", new LuaCSFunction(SetSystemTime));
		L.RegFunction("GetStartTime", new LuaCSFunction(GetStartTime));
		L.RegFunction("GetCurServerTime", new LuaCSFunction(GetCurServerTime));
		L.RegFunction("ShowCoverImage", new LuaCSFunction(ShowCoverImage));
		L.RegFunction("HideCoverImage", new LuaCSFunction(HideCoverImage));
		L.RegFunction("GetMemoryInfo", new LuaCSFunction(GetMemoryInfo));
		L.RegFunction("SetPhoneLevel", new LuaCSFunction(SetPhoneLevel));
		L.RegFunction("GetPhoneLevel", new LuaCSFunction(GetPhoneLevel));
		L.RegFunction("IsOptimize", new LuaCSFunction(IsOptimize));
		L.RegFunction("SetOptimize", new LuaCSFunction(SetOptimize));
		L.RegFunction("SetMarchRootAct", new LuaCSFunction(SetMarchRootAct));
		L.RegFunction("SetGameParseUrlLog", new LuaCSFunction(SetGameParseUrlLog));
		L.RegFunction("SetGameStartLog", new LuaCSFunction(SetGameStartLog));
		L.RegFunction("SetGameLoadEndLog", new LuaCSFunction(SetGameLoadEndLog));
		L.RegFunction("Init", new LuaCSFunction(Init));
		L.RegFunction("GetSystemInfo", new LuaCSFunction(GetSystemInfo));
		L.RegFunction("CanScale", new LuaCSFunction(CanScale));
		L.RegFunction("SetCanScale", new LuaCSFunction(SetCanScale));
		L.RegFunction("SetCameraSize", new LuaCSFunction(SetCameraSize));
		L.RegFunction("SetRemindResType", new LuaCSFunction(SetRemindResType));
		L.RegFunction("SaveRemindResData", new LuaCSFunction(SaveRemindResData));
		L.RegFunction("LoadRemindResData", new LuaCSFunction(LoadRemindResData));
		L.RegFunction("SetCancelRemind", new LuaCSFunction(SetCancelRemind));
		L.RegFunction("SetFirstShowOfficer", new LuaCSFunction(SetFirstShowOfficer));
		L.RegFunction("GetFirstShowOfficer", new LuaCSFunction(GetFirstShowOfficer));
		L.RegFunction("SaveSeting", new LuaCSFunction(SaveSeting));
		L.RegFunction("SetLanguage", new LuaCSFunction(SetLanguage));
		L.RegFunction("GetUserAccount", new LuaCSFunction(GetUserAccount));
		L.RegFunction("DBOpenSuccessCallBack", new LuaCSFunction(DBOpenSuccessCallBack));
		L.RegFunction("StartBaseLua", new LuaCSFunction(StartBaseLua));
		L.RegFunction("StartCheckUpdate", new LuaCSFunction(StartCheckUpdate));
		L.RegFunction("ShowTradeAnima", new LuaCSFunction(ShowTradeAnima));
		L.RegFunction("ShowBeAtkAnima", new LuaCSFunction(ShowBeAtkAnima));
		L.RegFunction("OnInitialize", new LuaCSFunction(OnInitialize));
		L.RegFunction("SetTGTS", new LuaCSFunction(SetTGTS));
		L.RegFunction("InitEnd", new LuaCSFunction(InitEnd));
		L.RegFunction("LoadingFirst", new LuaCSFunction(LoadingFirst));
		L.RegFunction("InitializeForEdit", new LuaCSFunction(InitializeForEdit));
		L.RegFunction("preCreateMap", new LuaCSFunction(preCreateMap));
		L.RegFunction("CreateMap", new LuaCSFunction(CreateMap));
		L.RegFunction("PreLoadFun", new LuaCSFunction(PreLoadFun));
		L.RegFunction("preCreateCity", new LuaCSFunction(preCreateCity));
		L.RegFunction("CreateCity", new LuaCSFunction(CreateCity));
		L.RegFunction("RefreshByLanguageChange", new LuaCSFunction(RefreshByLanguageChange));
		L.RegFunction("CheckNameRegexp", new LuaCSFunction(CheckNameRegexp));
		L.RegFunction("CheckUserName", new LuaCSFunction(CheckUserName));
		L.RegFunction("CheckPassword", new LuaCSFunction(CheckPassword));
		L.RegFunction("UpdatePanel", new LuaCSFunction(UpdatePanel));
		L.RegFunction("GetMousePos", new LuaCSFunction(GetMousePos));
		L.RegFunction("OnApplicationFocus", new LuaCSFunction(OnApplicationFocus));
		L.RegFunction("SetClipResult", new LuaCSFunction(SetClipResult));
		L.RegFunction("AndroidLog", new LuaCSFunction(AndroidLog));
		L.RegFunction("OnApplicationQuit", new LuaCSFunction(OnApplicationQuit));
		L.RegFunction("QuitGame", new LuaCSFunction(QuitGame));
		L.RegFunction("RestartApp", new LuaCSFunction(RestartApp));
		L.RegFunction("Reset", new LuaCSFunction(Reset));
		// New is bound to a callback that always raises an error, so scripts cannot create a
		// GameManager and must work with an instance handed to them from C#.
		L.RegFunction("New", _CreateLuaFramework_GameManager);
		// __eq and __tostring are metamethods: == between two wrapped values and tostring(obj) in
		// Lua run op_Equality and Lua_ToString respectively.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", Lua_ToString);
		// Registered as a fixed numeric value equal to 1024 × 1024, not through a getter, so Lua
		// reads the number directly without touching any instance.
		L.RegConstant("m_KBSize", 1048576.0);
		// RegVar pairs a getter with a setter. A Lua read of obj.m_bIsIntroVideo runs the getter,
		// and an assignment runs the setter, which takes the receiver from slot 1 and the new
		// value from slot 2.
		L.RegVar("m_bIsIntroVideo", new LuaCSFunction(get_m_bIsIntroVideo), new LuaCSFunction(set_m_bIsIntroVideo));
		L.RegVar("m_strIntroVideoPlayed", new LuaCSFunction(get_m_strIntroVideoPlayed), new LuaCSFunction(set_m_strIntroVideoPlayed));
		L.RegVar("bLocalServer", new LuaCSFunction(get_bLocalServer), new LuaCSFunction(set_bLocalServer));
		L.RegVar("bUseSmallPic", new LuaCSFunction(get_bUseSmallPic), new LuaCSFunction(set_bUseSmallPic));
		L.RegVar("strLocalIP", new LuaCSFunction(get_strLocalIP), new LuaCSFunction(set_strLocalIP));
		L.RegVar("VerSionText", new LuaCSFunction(get_VerSionText), new LuaCSFunction(set_VerSionText));
		L.RegVar("CurState", new LuaCSFunction(get_CurState), new LuaCSFunction(set_CurState));
		L.RegVar("bSoundON", new LuaCSFunction(get_bSoundON), new LuaCSFunction(set_bSoundON));
		L.RegVar("bMusicON", new LuaCSFunction(get_bMusicON), new LuaCSFunction(set_bMusicON));
		L.RegVar("ItemOrderON", new LuaCSFunction(get_ItemOrderON), new LuaCSFunction(set_ItemOrderON));
		L.RegVar("bEffectON", new LuaCSFunction(get_bEffectON), new LuaCSFunction(set_bEffectON));
		L.RegVar("nMusicVolume", new LuaCSFunction(get_nMusicVolume), new LuaCSFunction(set_nMusicVolume));
		L.RegVar("nSoundVolume", new LuaCSFunction(get_nSoundVolume), new LuaCSFunction(set_nSoundVolume));
		L.RegVar("bOptimize", new LuaCSFunction(get_bOptimize), new LuaCSFunction(set_bOptimize));
		L.RegVar("globalConstHash", new LuaCSFunction(get_globalConstHash), new LuaCSFunction(set_globalConstHash));
		L.RegVar("UIBackFun", new LuaCSFunction(get_UIBackFun), new LuaCSFunction(set_UIBackFun));
		L.RegVar("mRemindResType", new LuaCSFunction(get_mRemindResType), new LuaCSFunction(set_mRemindResType));
		L.RegVar("mRemindResExpireTime", new LuaCSFunction(get_mRemindResExpireTime), new LuaCSFunction(set_mRemindResExpireTime));
		L.RegVar("bFirstShowOfficer", new LuaCSFunction(get_bFirstShowOfficer), new LuaCSFunction(set_bFirstShowOfficer));
		L.RegVar("fLoadmapStart", new LuaCSFunction(get_fLoadmapStart), new LuaCSFunction(set_fLoadmapStart));
		// A null setter makes an entry read-only from Lua. China and the entries from here down to
		// bInitGame are registered this way, except SeverIP and bNewPlayer.
		L.RegVar("China", new LuaCSFunction(get_China), null);
		L.RegVar("GameTrans", new LuaCSFunction(get_GameTrans), null);
		L.RegVar("IpText", new LuaCSFunction(get_IpText), null);
		L.RegVar("GUIRoot", new LuaCSFunction(get_GUIRoot), null);
		L.RegVar("TopLayerTrans", new LuaCSFunction(get_TopLayerTrans), null);
		L.RegVar("UpTrans", new LuaCSFunction(get_UpTrans), null);
		L.RegVar("DownTrans", new LuaCSFunction(get_DownTrans), null);
		L.RegVar("WindowRoot", new LuaCSFunction(get_WindowRoot), null);
		L.RegVar("OtherRoot", new LuaCSFunction(get_OtherRoot), null);
		L.RegVar("BottomRoot", new LuaCSFunction(get_BottomRoot), null);
		L.RegVar("LoginRoot", new LuaCSFunction(get_LoginRoot), null);
		L.RegVar("LineRoot", new LuaCSFunction(get_LineRoot), null);
		L.RegVar("GuideRoot", new LuaCSFunction(get_GuideRoot), null);
		L.RegVar("UICam", new LuaCSFunction(get_UICam), null);
		L.RegVar("CutsceneRoot", new LuaCSFunction(get_CutsceneRoot), null);
		L.RegVar("LocalNotifyMgr", new LuaCSFunction(get_LocalNotifyMgr), null);
		L.RegVar("MobileID", new LuaCSFunction(get_MobileID), null);
		L.RegVar("nGameState", new LuaCSFunction(get_nGameState), null);
		L.RegVar("nLang", new LuaCSFunction(get_nLang), null);
		L.RegVar("RayCasterScr", new LuaCSFunction(get_RayCasterScr), null);
		L.RegVar("Canvascr", new LuaCSFunction(get_Canvascr), null);
		L.RegVar("WorldObj", new LuaCSFunction(get_WorldObj), null);
		// SeverIP and bNewPlayer sit among the read-only entries but are given setters, so scripts
		// may assign them.
		L.RegVar("SeverIP", new LuaCSFunction(get_SeverIP), new LuaCSFunction(set_SeverIP));
		L.RegVar("bNewPlayer", new LuaCSFunction(get_bNewPlayer), new LuaCSFunction(set_bNewPlayer));
		L.RegVar("WaitObj", new LuaCSFunction(get_WaitObj), null);
		L.RegVar("fCurW", new LuaCSFunction(get_fCurW), null);
		L.RegVar("fCurH", new LuaCSFunction(get_fCurH), null);
		L.RegVar("SceneCamera", new LuaCSFunction(get_SceneCamera), null);
		L.RegVar("bInitGame", new LuaCSFunction(get_bInitGame), null);
		// ReturnBack is exposed as a callable function, not a field. Calling it with a Lua
		// function returns a GameManager.ReturnBack delegate, which can then be assigned to
		// UIBackFun.
		L.RegFunction("ReturnBack", new LuaCSFunction(ReturnBack));
		// out has only a getter; each read hands Lua a new LuaOut marker for GameManager.
		L.RegVar("out", new LuaCSFunction(get_out), null);
		// Closes the class table; anything registered after this call would no longer belong to
		// GameManager.
		L.EndClass();
	}

	/// <summary>
	/// MonoPInvokeCallback marks the method as callable from native Lua code, which ahead-of-time
	/// compiled platforms need for reverse P/Invoke. This callback is bound to New and raises a Lua
	/// error on every call. It returns luaL_error's result so it still fits the int-returning
	/// LuaCSFunction signature.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateLuaFramework_GameManager(IntPtr L)
	{
		return LuaDLL.luaL_error(L, "LuaFramework.GameManager class does not have a constructor function");
	}

	/// <summary>
	/// Stack layout for obj:setIsChangeLanguage(flag) is slot 1 receiver and slot 2 boolean.
	/// CheckArgsCount therefore demands exactly two values and raises a Lua error for any other
	/// count, including a call made with a dot instead of a colon.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int setIsChangeLanguage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		// The receiver and argument are checked before the try block, so a wrong type is reported
		// by ToLua's check functions and never reaches the catch below.
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		// Only the managed call is guarded. An exception it throws is handed to toluaL_exception,
		// which converts it into a Lua error so the script sees a failure instead of the runtime
		// crashing through native code.
		try {
			{
				obj.setIsChangeLanguage(arg0);
				// Returns 0 because nothing was pushed; a Lua caller that writes local r =
				// obj:setIsChangeLanguage(true) gets nil.
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Only the receiver is expected. The result of getIsChangeLanguage is pushed as a Lua boolean,
	/// and returning 1 tells Lua to hand that value back to the caller.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int getIsChangeLanguage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				bool o = obj.getIsChangeLanguage();
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the receiver and pushes nothing, so despite the Get prefix a Lua caller receives
	/// no values; whatever the call does stays on the C# side.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPlayIntroVideoRecord(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.GetPlayIntroVideoRecord();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver-only call. CheckArgsCount(L, 1) rejects extra arguments rather than ignoring them,
	/// so obj:PlayIntroVideo(x) raises an error.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PlayIntroVideo(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.PlayIntroVideo();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 must pass ToLua.CheckString; the resulting string is forwarded unchanged to
	/// GameManager.PlayVideo and nothing is pushed back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PlayVideo(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.PlayVideo(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same shape as setIsChangeLanguage: the receiver plus one boolean in slot 2, no return
	/// values.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetMusicOn(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetMusicOn(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus one boolean, forwarded to SetSoundOn; the bSoundON field can also be written
	/// directly through its setter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSoundOn(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetSoundOn(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus one boolean for SetItemOrder; compare the ItemOrderON field, which has its own
	/// getter and setter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetItemOrder(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetItemOrder(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Three stack values: the receiver, a string in slot 2, and slot 3. Slot 3 goes through
	/// CheckObject against MsgType instead of luaL_checknumber, so it must be a value ToLua can
	/// convert to that type.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenMsg(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		MsgType arg1 = (MsgType)ToLua.CheckObject(L, 3, typeof(MsgType));
		try {
			{
				obj.OpenMsg(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; the managed call's effects stay on the C# side and nothing is returned to
	/// Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadWait(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.LoadWait();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the boolean returned by IsShowWaitObj and returns 1, so the call can be used directly
	/// in a Lua condition.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsShowWaitObj(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				bool o = obj.IsShowWaitObj();
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards the string in slot 2 to SetVersionText. The VerSionText field, by contrast, exposes
	/// the Text component itself.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetVersionText(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.SetVersionText(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Five stack values: the receiver and four booleans. Slots 2 to 5 map in order to the four
	/// parameters, so in obj:SetWorldActive(a, b, c, d) the value a is the first parameter and d
	/// the last.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetWorldActive(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 5);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
		bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
		bool arg3 = LuaDLL.luaL_checkboolean(L, 5);
		try {
			{
				obj.SetWorldActive(arg0, arg1, arg2, arg3);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus one boolean in slot 2, forwarded to SetGameCoverEnable; nothing is pushed
	/// back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameCoverEnable(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetGameCoverEnable(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus one boolean in slot 2, forwarded to SetGraphicEnable; nothing is pushed back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGraphicEnable(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetGraphicEnable(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; ResetGame's effects are not reported back to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetGame(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.ResetGame();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 must be a Lua function. CheckLuaFunction gives the managed method a LuaFunction
	/// reference it can invoke, and this callback itself returns no values.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckIsCreateNewAccount(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		try {
			{
				obj.CheckIsCreateNewAccount(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the int returned by GetGameState with lua_pushinteger, so Lua receives an integer;
	/// one value is returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetGameState(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				int o = obj.GetGameState();
				LuaDLL.lua_pushinteger(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The Lua number in slot 2 is cast to int, which truncates toward zero: 2.9 becomes 2 and -1.5
	/// becomes -1. The bool result of SetCurGameState is pushed, so Lua gets one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetCurGameState(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try {
			{
				bool o = obj.SetCurGameState(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a string from slot 2; nothing is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SavePrivateChatList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.SavePrivateChatList(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes a Lua function in slot 2 and passes it to LoadPrivateChatList; this callback returns
	/// no values itself.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadPrivateChatList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		try {
			{
				obj.LoadPrivateChatList(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two strings in slots 2 and 3, forwarded in that order as the two parameters of
	/// SaveBlackList.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SaveBlackList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		try {
			{
				obj.SaveBlackList(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Argument order differs from SaveBlackList: slot 2 is a Lua function and slot 3 a string, so
	/// the expected call shape is obj:LoadBlackList(fn, s).
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadBlackList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		try {
			{
				obj.LoadBlackList(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 may hold either a Lua function or a C# Action&lt;string&gt; already wrapped as
	/// userdata. In both cases GetVersionNum receives an Action&lt;string&gt;, and this callback
	/// pushes nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetVersionNum(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		Action<string> arg0 = null;
		// lua_type reads the raw Lua type of slot 2 to choose between the two conversion paths
		// below.
		LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

		if (funcType2 != LuaTypes.LUA_TFUNCTION)
		{
			 // Not a Lua function: the value is taken with CheckObject and cast to Action<string>,
			 // so it must already be that delegate type.
			 arg0 = (Action<string>)ToLua.CheckObject(L, 2, typeof(Action<string>));
		}
		else
		{
			// A Lua function is wrapped by DelegateFactory, so invoking the resulting
			// Action<string> from C# calls back into that Lua function with the string argument.
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(Action<string>), func) as Action<string>;
		}

		try {
			{
				obj.GetVersionNum(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; no arguments are read and no values returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetVersionNum(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.SetVersionNum();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Seven stack values: the receiver plus six strings. Slots 2 to 7 map in order to the six
	/// parameters, and each one passes CheckString before the managed call runs.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLocalData(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 7);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		string arg2 = ToLua.CheckString(L, 4);
		string arg3 = ToLua.CheckString(L, 5);
		string arg4 = ToLua.CheckString(L, 6);
		string arg5 = ToLua.CheckString(L, 7);
		try {
			{
				obj.SetLocalData(arg0, arg1, arg2, arg3, arg4, arg5);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes GetServerID's int with lua_pushinteger; one return value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetServerID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				int o = obj.GetServerID();
				LuaDLL.lua_pushinteger(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes GetRegionID's int with lua_pushinteger; one return value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRegionID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				int o = obj.GetRegionID();
				LuaDLL.lua_pushinteger(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slots 2 and 3 are strings and slot 4 is a Lua function, forwarded as the three parameters of
	/// SetDataToDB; nothing is pushed back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetDataToDB(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 4);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		LuaFunction arg2 = ToLua.CheckLuaFunction(L, 4);
		try {
			{
				obj.SetDataToDB(arg0, arg1, arg2);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only and nothing pushed, so despite the Get prefix a Lua caller receives no values
	/// from GetRecordAccount.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRecordAccount(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.GetRecordAccount();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only and nothing pushed; GetAccountID's outcome is not returned to Lua by this
	/// callback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetAccountID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.GetAccountID();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receives a Lua function in slot 2 for GetServerIp and pushes nothing itself.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetServerIp(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		try {
			{
				obj.GetServerIp(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The string in slot 2 goes to SetServerIp; the SeverIP field is also writable through its own
	/// registered setter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetServerIp(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.SetServerIp(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a string in slot 2 for SetContry; nothing is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetContry(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.SetContry(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the string returned by GetContry with lua_pushstring; one return value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetContry(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string o = null;
		try {
			{
				o = obj.GetContry();
				LuaDLL.lua_pushstring(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 goes through CheckObject against System.Collections.Hashtable, so it must convert to
	/// a managed Hashtable before SetHash is called.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetHash(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable arg0 = (System.Collections.Hashtable)ToLua.CheckObject(L, 2, typeof(System.Collections.Hashtable));
		try {
			{
				obj.SetHash(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// PushObject pushes the returned Hashtable as a managed-object userdata; one value is
	/// returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetHash(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable o = null;
		try {
			{
				o = obj.GetHash();
				ToLua.PushObject(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 is a string key. Slot 3 is read with ToVarObject, which enforces no type, so numbers,
	/// strings, booleans, tables or nil are all accepted and reach UpdateUserdata as object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UpdateUserdata(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		object arg1 = ToLua.ToVarObject(L, 3);
		try {
			{
				obj.UpdateUserdata(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The object result is pushed with ToLua.Push, which picks the Lua representation from the
	/// object's runtime type; one value is returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUserDataByKey(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		object o = null;
		try {
			{
				o = obj.GetUserDataByKey(arg0);
				ToLua.Push(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Variadic: there is no CheckArgsCount, and the stack size alone decides how many keys are
	/// read.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUserDataByKeyArray(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		// Collects slots 2 through count into an object array of length count - 1. For example
		// obj:GetUserDataByKeyArray("a", "b") gives count 3 and a two-element array, while a call
		// with no keys gives count 1 and an empty array.
		object[] arg0 = ToLua.ToParamsObject(L, 2, count - 1);
		object o = null;
		try {
			{
				o = obj.GetUserDataByKeyArray(arg0);
				ToLua.Push(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes GetFlagId's int with lua_pushinteger; one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetFlagId(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				int o = obj.GetFlagId();
				LuaDLL.lua_pushinteger(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The long is pushed with lua_pushnumber, which converts it to a double. IDs stay exact only
	/// up to 2^53 (9007199254740992); larger values can round to a neighbour.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetMeID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				long o = obj.GetMeID();
				LuaDLL.lua_pushnumber(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Overload dispatch: the stack size and the types of slots 1 and 2 choose between IsMe(string)
	/// and IsMe(long). CheckTypes only tests and returns a bool, so a failed test lets the next
	/// branch be tried.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsMe(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// The string overload is tested first, so a call with a string argument takes this branch.
		if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(string)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			string arg0 = ToLua.ToString(L, 2);
			try
			{
				bool o = obj.IsMe(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(long)))
		{
			// Reached when slot 2 is numeric. lua_tonumber returns a double that is cast to long,
			// dropping any fraction: 42.7 becomes 42.
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			long arg0 = (long)LuaDLL.lua_tonumber(L, 2);
			try
			{
				bool o = obj.IsMe(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		// Neither overload matched, for example a boolean argument or a third value, so a Lua
		// error naming the method is raised.
		LuaDLL.luaL_error(L, "invalid arguments to method: LuaFramework.GameManager.IsMe");
		return 0;
	}

	/// <summary>
	/// The number in slot 2 is truncated to int before IsAllianceMember runs; its bool result is
	/// pushed as one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsAllianceMember(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try {
			{
				bool o = obj.IsAllianceMember(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// GetCurTime's long is pushed as a Lua number, a double, so it stays exact for magnitudes up
	/// to 2^53.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCurTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				long o = obj.GetCurTime();
				LuaDLL.lua_pushnumber(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The Lua numbers in slots 2 and 3 are each cast to long, dropping fractions (1700.9 becomes
	/// 1700), and then passed to SetSystemTime in that order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSystemTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		long arg0 = (long)LuaDLL.luaL_checknumber(L, 2);
		long arg1 = (long)LuaDLL.luaL_checknumber(L, 3);
		try {
			{
				obj.SetSystemTime(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// CheckArgsCount demands three values, yet slots 2 and 3 are never read; any two values
	/// satisfy the count. GetStartTime fills two out longs, and both are pushed in parameter order
	/// as Lua numbers.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetStartTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		long arg0;
		long arg1;
		try {
			{
				obj.GetStartTime(out arg0, out arg1);
				LuaDLL.lua_pushnumber(L, arg0);
				LuaDLL.lua_pushnumber(L, arg1);
				// Returns 2 so that Lua receives both pushed values, as in local a, b =
				// obj:GetStartTime(x, y).
				return 2;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCurServerTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				// Pushes the long as a double, exact up to 2^53, like GetCurTime; one value
				// returned.
				long o = obj.GetCurServerTime();
				LuaDLL.lua_pushnumber(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 accepts a Lua function or an existing Action, using the same branch as GetVersionNum.
	/// Slot 3 is a number cast to float, so 0.25 stays exact while 0.1 becomes the nearest float,
	/// 0.100000001.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowCoverImage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		Action arg0 = null;
		LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

		if (funcType2 != LuaTypes.LUA_TFUNCTION)
		{
			 arg0 = (Action)ToLua.CheckObject(L, 2, typeof(Action));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(Action), func) as Action;
		}

		float arg1 = (float)LuaDLL.luaL_checknumber(L, 3);
		try {
			{
				obj.ShowCoverImage(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same stack layout and conversions as ShowCoverImage: the receiver, an Action built from slot
	/// 2, then a float from slot 3.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int HideCoverImage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		Action arg0 = null;
		LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

		if (funcType2 != LuaTypes.LUA_TFUNCTION)
		{
			 arg0 = (Action)ToLua.CheckObject(L, 2, typeof(Action));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(Action), func) as Action;
		}

		float arg1 = (float)LuaDLL.luaL_checknumber(L, 3);
		try {
			{
				obj.HideCoverImage(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// GetMemoryInfo returns an IEnumerator, which is pushed through ToLua.Push as a single value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetMemoryInfo(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.IEnumerator o = null;
		try {
			{
				o = obj.GetMemoryInfo();
				ToLua.Push(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number in slot 2 is truncated to int for SetPhoneLevel; nothing is returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetPhoneLevel(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try {
			{
				obj.SetPhoneLevel(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes GetPhoneLevel's int result with lua_pushinteger.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPhoneLevel(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				int o = obj.GetPhoneLevel();
				LuaDLL.lua_pushinteger(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 is converted against Phone_Performance_Level through CheckObject rather than read as
	/// a number; IsOptimize's bool is pushed as one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsOptimize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		Phone_Performance_Level arg0 = (Phone_Performance_Level)ToLua.CheckObject(L, 2, typeof(Phone_Performance_Level));
		try {
			{
				bool o = obj.IsOptimize(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a boolean for SetOptimize; the bOptimize field can also be written through its
	/// own setter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetOptimize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetOptimize(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus one boolean for SetMarchRootAct; nothing pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetMarchRootAct(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetMarchRootAct(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number in slot 2 is truncated to int before SetGameParseUrlLog runs; nothing pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameParseUrlLog(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try {
			{
				obj.SetGameParseUrlLog(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Four overloads are chosen by stack size and types. With two values, int is tried before
	/// GameStartTimeNode; with three, (GameStartTimeNode, string) is tried before (int, string).
	/// The first match wins, so the test order decides any value that satisfies both.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameStartLog(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(int)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			// lua_tonumber's double is cast to int, truncating any fraction. Plain ToObject and
			// ToString are enough in these branches because CheckTypes has already matched the
			// slot types.
			int arg0 = (int)LuaDLL.lua_tonumber(L, 2);
			try
			{
				obj.SetGameStartLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(GameStartTimeNode)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			GameStartTimeNode arg0 = (GameStartTimeNode)ToLua.ToObject(L, 2);
			try
			{
				obj.SetGameStartLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 3 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(GameStartTimeNode), typeof(string)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			GameStartTimeNode arg0 = (GameStartTimeNode)ToLua.ToObject(L, 2);
			string arg1 = ToLua.ToString(L, 3);
			try
			{
				obj.SetGameStartLog(arg0, arg1);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 3 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(int), typeof(string)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			int arg0 = (int)LuaDLL.lua_tonumber(L, 2);
			string arg1 = ToLua.ToString(L, 3);
			try
			{
				obj.SetGameStartLog(arg0, arg1);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		// No branch matched, for example four values or a string in slot 2, so a Lua error naming
		// SetGameStartLog is raised.
		LuaDLL.luaL_error(L, "invalid arguments to method: LuaFramework.GameManager.SetGameStartLog");
		return 0;
	}

	/// <summary>
	/// Two overloads, both with exactly two stack values: int is tried before GameStartTimeNode.
	/// Unlike SetGameStartLog there is no variant with an extra string.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameLoadEndLog(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(int)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			int arg0 = (int)LuaDLL.lua_tonumber(L, 2);
			try
			{
				obj.SetGameLoadEndLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(GameStartTimeNode)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			GameStartTimeNode arg0 = (GameStartTimeNode)ToLua.ToObject(L, 2);
			try
			{
				obj.SetGameLoadEndLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		// Raised for any other count or type combination.
		LuaDLL.luaL_error(L, "invalid arguments to method: LuaFramework.GameManager.SetGameLoadEndLog");
		return 0;
	}

	/// <summary>
	/// Receiver only; Init's effects are not reported back to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Init(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.Init();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes a string key in slot 2 and pushes the string GetSystemInfo returns; one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetSystemInfo(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string o = null;
		try {
			{
				o = obj.GetSystemInfo(arg0);
				LuaDLL.lua_pushstring(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes CanScale's boolean result; one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CanScale(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				bool o = obj.CanScale();
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a boolean for SetCanScale; nothing returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetCanScale(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetCanScale(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number in slot 2 is narrowed to float before SetCameraSize, so values beyond float
	/// precision are rounded.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetCameraSize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
		try {
			{
				obj.SetCameraSize(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two numbers in slots 2 and 3, each truncated toward zero to int and passed in order;
	/// mRemindResType is also readable and writable directly.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetRemindResType(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
		try {
			{
				obj.SetRemindResType(arg0, arg1);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; SaveRemindResData returns nothing to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SaveRemindResData(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.SaveRemindResData();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; LoadRemindResData returns nothing to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadRemindResData(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.LoadRemindResData();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; SetCancelRemind takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetCancelRemind(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.SetCancelRemind();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a boolean; the bFirstShowOfficer field is also exposed with a getter and a
	/// setter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetFirstShowOfficer(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.SetFirstShowOfficer(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes GetFirstShowOfficer's boolean result as one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetFirstShowOfficer(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				bool o = obj.GetFirstShowOfficer();
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number in slot 2 is truncated to int for SaveSeting; nothing returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SaveSeting(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try {
			{
				obj.SaveSeting(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number in slot 2 is truncated to int for SetLanguage; the nLang field is exposed
	/// read-only.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLanguage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try {
			{
				obj.SetLanguage(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the string returned by GetUserAccount; one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUserAccount(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string o = null;
		try {
			{
				o = obj.GetUserAccount();
				LuaDLL.lua_pushstring(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; DBOpenSuccessCallBack is invoked directly, with no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DBOpenSuccessCallBack(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.DBOpenSuccessCallBack();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; StartBaseLua returns nothing to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartBaseLua(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.StartBaseLua();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; StartCheckUpdate returns nothing to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartCheckUpdate(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.StartCheckUpdate();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a boolean for ShowTradeAnima; nothing pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowTradeAnima(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.ShowTradeAnima(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a boolean for ShowBeAtkAnima; nothing pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowBeAtkAnima(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.ShowBeAtkAnima(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; OnInitialize takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnInitialize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.OnInitialize();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Slot 2 must convert to a managed Hashtable through CheckObject before SetTGTS is called.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetTGTS(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable arg0 = (System.Collections.Hashtable)ToLua.CheckObject(L, 2, typeof(System.Collections.Hashtable));
		try {
			{
				obj.SetTGTS(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; InitEnd takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int InitEnd(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.InitEnd();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Like SetTGTS, slot 2 must convert to a managed Hashtable, which is passed to LoadingFirst.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadingFirst(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable arg0 = (System.Collections.Hashtable)ToLua.CheckObject(L, 2, typeof(System.Collections.Hashtable));
		try {
			{
				obj.LoadingFirst(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; InitializeForEdit takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int InitializeForEdit(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.InitializeForEdit();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; preCreateMap takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int preCreateMap(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.preCreateMap();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// A string in slot 2 is passed to CreateMap; nothing is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreateMap(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.CreateMap(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; PreLoadFun takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PreLoadFun(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.PreLoadFun();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; preCreateCity takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int preCreateCity(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.preCreateCity();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; unlike CreateMap, CreateCity takes no string.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreateCity(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.CreateCity();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; RefreshByLanguageChange takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RefreshByLanguageChange(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.RefreshByLanguageChange();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two strings in slots 2 and 3, passed in order to CheckNameRegexp; its bool result is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckNameRegexp(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		try {
			{
				bool o = obj.CheckNameRegexp(arg0, arg1);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One string in slot 2; CheckUserName's bool result is pushed as one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckUserName(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				bool o = obj.CheckUserName(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One string in slot 2; CheckPassword's bool result is pushed as one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckPassword(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				bool o = obj.CheckPassword(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// A string in slot 2 is passed to UpdatePanel; nothing returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UpdatePanel(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.UpdatePanel(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// GetMousePos returns a Vector3 struct, which is pushed with ToLua.Push's Vector3 overload;
	/// one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetMousePos(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		UnityEngine.Vector3 o;
		try {
			{
				o = obj.GetMousePos();
				ToLua.Push(L, o);
				return 1;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver plus a boolean; calling this from Lua invokes OnApplicationFocus directly with that
	/// flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnApplicationFocus(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try {
			{
				obj.OnApplicationFocus(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// A string in slot 2 is passed to SetClipResult; nothing returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetClipResult(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.SetClipResult(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// A string in slot 2 is passed to AndroidLog; nothing returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AndroidLog(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try {
			{
				obj.AndroidLog(arg0);
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; calling this from Lua invokes OnApplicationQuit directly.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnApplicationQuit(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.OnApplicationQuit();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; QuitGame takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int QuitGame(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.QuitGame();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; RestartApp takes no arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RestartApp(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.RestartApp();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receiver only; Reset takes no arguments, and it is separate from ResetGame.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Reset(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try {
			{
				obj.Reset();
				return 0;
			}
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Backs Lua's == through UnityEngine.Object's overloaded ==, not plain reference identity, so
	/// a destroyed Unity object compares equal to null. Both operands are read with ToObject and
	/// cast to UnityEngine.Object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int op_Equality(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.ToObject(L, 1);
		UnityEngine.Object arg1 = (UnityEngine.Object)ToLua.ToObject(L, 2);
		try
		{
			bool o = arg0 == arg1;
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Backs tostring(obj). It reads slot 1 without a type check, pushes obj.ToString() when a
	/// value is found and nil when slot 1 resolves to null.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_ToString(IntPtr L)
	{
		object obj = ToLua.ToObject(L, 1);

		if (obj != null)
		{
			LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaDLL.lua_pushnil(L);
		}
		// One value is pushed on both branches, so 1 is returned unconditionally.
		return 1;
	}

	/// <summary>
	/// Field getter: slot 1 is read with ToObject and no type check. If it resolves to null,
	/// reading the field throws, and the catch reports "attempt to index m_bIsIntroVideo on a nil
	/// value"; any other exception is reported by its own message.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_m_bIsIntroVideo(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.m_bIsIntroVideo;
		}
		catch(Exception e)
		{
			// The obj == null test picks the message, so a nil receiver gets a Lua-style indexing
			// message instead of the .NET null-reference text.
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index m_bIsIntroVideo on a nil value" : e.Message);
		}

		// Pushed after the try block, so only the field read is guarded.
		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// String field getter; the value is pushed with lua_pushstring after the guarded read.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_m_strIntroVideoPlayed(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret = null;

		try
		{
			ret = obj.m_strIntroVideoPlayed;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index m_strIntroVideoPlayed on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter, following the same null-receiver handling as m_bIsIntroVideo.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bLocalServer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bLocalServer;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bLocalServer on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter; pushes bUseSmallPic as a Lua boolean.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bUseSmallPic(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bUseSmallPic;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bUseSmallPic on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// String field getter; pushes strLocalIP with lua_pushstring.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_strLocalIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret = null;

		try
		{
			ret = obj.strLocalIP;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index strLocalIP on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the UnityEngine.UI.Text component held in VerSionText, pushed as a Unity object
	/// through ToLua.Push.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_VerSionText(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Text ret = null;

		try
		{
			ret = obj.VerSionText;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index VerSionText on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// CurState is a GameState value pushed through ToLua.Push's general path; the setter expects
	/// the same type back through CheckObject.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_CurState(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		GameState ret;

		try
		{
			ret = obj.CurState;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index CurState on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter for bSoundON; SetSoundOn is a separate method path to the same
	/// setting's name.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bSoundON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bSoundON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bSoundON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter for bMusicON.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bMusicON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bMusicON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bMusicON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter for ItemOrderON.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_ItemOrderON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.ItemOrderON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index ItemOrderON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter for bEffectON; unlike sound and music it has no Set method registered,
	/// only this getter and its setter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bEffectON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bEffectON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bEffectON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Int field pushed with lua_pushinteger, so Lua sees an integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nMusicVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = obj.nMusicVolume;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nMusicVolume on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Int field pushed with lua_pushinteger.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nSoundVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = obj.nSoundVolume;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nSoundVolume on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter for bOptimize.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bOptimize(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bOptimize;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bOptimize on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Hashtable field pushed with PushObject, the same path GetHash uses.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_globalConstHash(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		System.Collections.Hashtable ret = null;

		try
		{
			ret = obj.globalConstHash;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index globalConstHash on a nil value" : e.Message);
		}

		ToLua.PushObject(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the current ReturnBack delegate held in UIBackFun through ToLua.Push.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_UIBackFun(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		LuaFramework.GameManager.ReturnBack ret;

		try
		{
			ret = obj.UIBackFun;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UIBackFun on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Int field pushed with lua_pushinteger.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_mRemindResType(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = obj.mRemindResType;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index mRemindResType on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Long field pushed with lua_pushnumber as a double, exact up to 2^53.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_mRemindResExpireTime(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		long ret;

		try
		{
			ret = obj.mRemindResExpireTime;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index mRemindResExpireTime on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter for bFirstShowOfficer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bFirstShowOfficer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bFirstShowOfficer;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bFirstShowOfficer on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Float field widened to double on push, so 0.1f reads back in Lua as about 0.100000001490116.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_fLoadmapStart(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float ret;

		try
		{
			ret = obj.fLoadmapStart;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fLoadmapStart on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// Static field: slot 1 is never read and there is no try block, so any receiver, or none,
	/// yields the same value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_China(IntPtr L)
	{
		ToLua.Push(L, LuaFramework.GameManager.China);
		return 1;
	}

	/// <summary>
	/// Transform field getter; the value is pushed as a Unity object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GameTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.GameTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index GameTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Text component getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IpText(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Text ret = null;

		try
		{
			ret = obj.IpText;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index IpText on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// GameObject getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GUIRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.GameObject ret = null;

		try
		{
			ret = obj.GUIRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index GUIRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_TopLayerTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.TopLayerTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index TopLayerTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_UpTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.UpTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UpTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Despite its name, DownTrans holds a UnityEngine.UI.Image, not a Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_DownTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Image ret = null;

		try
		{
			ret = obj.DownTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index DownTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_WindowRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.WindowRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index WindowRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_OtherRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.OtherRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index OtherRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_BottomRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.BottomRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index BottomRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_LoginRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.LoginRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index LoginRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_LineRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.LineRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index LineRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GuideRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.GuideRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index GuideRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Camera getter, read-only from Lua; SceneCamera below is a separate Camera field.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_UICam(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Camera ret = null;

		try
		{
			ret = obj.UICam;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UICam on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the LuaFramework.CutsceneManager held in CutsceneRoot.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_CutsceneRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		LuaFramework.CutsceneManager ret = null;

		try
		{
			ret = obj.CutsceneRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index CutsceneRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the LocalNotificationManager held in LocalNotifyMgr.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_LocalNotifyMgr(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		LocalNotificationManager ret = null;

		try
		{
			ret = obj.LocalNotifyMgr;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index LocalNotifyMgr on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// String field getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_MobileID(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret = null;

		try
		{
			ret = obj.MobileID;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index MobileID on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Int field pushed with lua_pushinteger. It is read-only here, while GetGameState and
	/// SetCurGameState are the method paths.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nGameState(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = obj.nGameState;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nGameState on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Int field pushed with lua_pushinteger; read-only from Lua, so SetLanguage is the way to
	/// change it from scripts.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nLang(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = obj.nLang;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nLang on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the GraphicRaycaster held in RayCasterScr.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_RayCasterScr(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.GraphicRaycaster ret = null;

		try
		{
			ret = obj.RayCasterScr;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index RayCasterScr on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the Canvas held in Canvascr.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Canvascr(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Canvas ret = null;

		try
		{
			ret = obj.Canvascr;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index Canvascr on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Transform getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_WorldObj(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret = null;

		try
		{
			ret = obj.WorldObj;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index WorldObj on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// String field getter; this entry has a setter, set_SeverIP.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_SeverIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret = null;

		try
		{
			ret = obj.SeverIP;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index SeverIP on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter; writable through set_bNewPlayer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bNewPlayer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bNewPlayer;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bNewPlayer on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the WaitPanel held in WaitObj; read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_WaitObj(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		WaitPanel ret = null;

		try
		{
			ret = obj.WaitObj;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index WaitObj on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Float field widened to double on push; read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_fCurW(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float ret;

		try
		{
			ret = obj.fCurW;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fCurW on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// Float field widened to double on push; read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_fCurH(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float ret;

		try
		{
			ret = obj.fCurH;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fCurH on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// Camera getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_SceneCamera(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Camera ret = null;

		try
		{
			ret = obj.SceneCamera;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index SceneCamera on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Boolean field getter, read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bInitGame(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = obj.bInitGame;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bInitGame on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Field setter: the new value is taken from slot 2 and checked before the try, so a wrong type
	/// raises ToLua's check error. Only the assignment is guarded, and a null receiver produces the
	/// nil-index message.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_m_bIsIntroVideo(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.m_bIsIntroVideo = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index m_bIsIntroVideo on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// String setter; CheckString validates slot 2 before assignment.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_m_strIntroVideoPlayed(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string arg0 = ToLua.CheckString(L, 2);

		try
		{
			obj.m_strIntroVideoPlayed = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index m_strIntroVideoPlayed on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter; slot 2 is read with luaL_checkboolean.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bLocalServer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bLocalServer = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bLocalServer on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter for bUseSmallPic.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bUseSmallPic(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bUseSmallPic = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bUseSmallPic on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// String setter for strLocalIP.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_strLocalIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string arg0 = ToLua.CheckString(L, 2);

		try
		{
			obj.strLocalIP = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index strLocalIP on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Slot 2 is validated with CheckUnityObject against UnityEngine.UI.Text before being stored.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_VerSionText(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Text arg0 = (UnityEngine.UI.Text)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.UI.Text));

		try
		{
			obj.VerSionText = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index VerSionText on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Slot 2 is converted with CheckObject against GameState, matching the type the getter pushes.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_CurState(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		GameState arg0 = (GameState)ToLua.CheckObject(L, 2, typeof(GameState));

		try
		{
			obj.CurState = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index CurState on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter; writes the field directly without calling SetSoundOn.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bSoundON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bSoundON = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bSoundON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter; writes the field directly without calling SetMusicOn.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bMusicON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bMusicON = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bMusicON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter; writes the field directly without calling SetItemOrder.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_ItemOrderON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.ItemOrderON = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index ItemOrderON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter for bEffectON.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bEffectON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bEffectON = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bEffectON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// The Lua number is truncated to int before assignment: 75.9 is stored as 75.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_nMusicVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);

		try
		{
			obj.nMusicVolume = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nMusicVolume on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Same int truncation as nMusicVolume.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_nSoundVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);

		try
		{
			obj.nSoundVolume = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nSoundVolume on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter; writes bOptimize directly without calling SetOptimize.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bOptimize(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bOptimize = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bOptimize on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Slot 2 must convert to a managed Hashtable; the field then holds that object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_globalConstHash(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		System.Collections.Hashtable arg0 = (System.Collections.Hashtable)ToLua.CheckObject(L, 2, typeof(System.Collections.Hashtable));

		try
		{
			obj.globalConstHash = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index globalConstHash on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Accepts either a Lua function, wrapped by DelegateFactory into a ReturnBack delegate, or an
	/// existing ReturnBack userdata, the same branch GetVersionNum uses.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_UIBackFun(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		LuaFramework.GameManager.ReturnBack arg0 = null;
		LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

		if (funcType2 != LuaTypes.LUA_TFUNCTION)
		{
			 arg0 = (LuaFramework.GameManager.ReturnBack)ToLua.CheckObject(L, 2, typeof(LuaFramework.GameManager.ReturnBack));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(LuaFramework.GameManager.ReturnBack), func) as LuaFramework.GameManager.ReturnBack;
		}

		try
		{
			obj.UIBackFun = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UIBackFun on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Int setter; the number in slot 2 is truncated toward zero.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_mRemindResType(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);

		try
		{
			obj.mRemindResType = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index mRemindResType on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Long setter; the fractional part is dropped, and the double from Lua only holds whole
	/// numbers exactly up to 2^53.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_mRemindResExpireTime(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		long arg0 = (long)LuaDLL.luaL_checknumber(L, 2);

		try
		{
			obj.mRemindResExpireTime = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index mRemindResExpireTime on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter; writes the field directly without calling SetFirstShowOfficer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bFirstShowOfficer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bFirstShowOfficer = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bFirstShowOfficer on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// The Lua number is narrowed to float before storing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_fLoadmapStart(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);

		try
		{
			obj.fLoadmapStart = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fLoadmapStart on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// String setter; writes the field directly, separate from SetServerIp.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_SeverIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string arg0 = ToLua.CheckString(L, 2);

		try
		{
			obj.SeverIP = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index SeverIP on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Boolean setter for bNewPlayer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bNewPlayer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.bNewPlayer = arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bNewPlayer on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Each read creates a new LuaOut&lt;GameManager&gt; and pushes it with PushOut; no instance is
	/// read.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_out(IntPtr L)
	{
		ToLua.PushOut(L, new LuaOut<LuaFramework.GameManager>());
		return 1;
	}

	/// <summary>
	/// Slot 1 must be a Lua function. DelegateFactory wraps it in a GameManager.ReturnBack delegate
	/// that is pushed back, so scripts can assign it to UIBackFun.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReturnBack(IntPtr L)
	{
		LuaFunction func = ToLua.CheckLuaFunction(L, 1);
		Delegate arg0 = DelegateFactory.CreateDelegate(L, typeof(LuaFramework.GameManager.ReturnBack), func);
		ToLua.Push(L, arg0);
		return 1;
	}
}
