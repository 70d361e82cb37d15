// The game's state, message and setting enums; global, as the GameManager wrap and the global files name them.

/// <summary>
/// Game state, 0..12 as SetCurGameState takes it; Game_Playing is the city/world play state and
/// Game_Animate the novice-guide animation that pauses it.
/// </summary>
public enum GameState
{
    Game_None,
    Game_CheckDB,
    Game_Update,
    Game_LoadLua,
    Game_ConnectSever,
    Game_ReciveDataAndLoad,
    Game_StartGame,
    Game_LogFail,
    Game_ChangeSever,
    Game_Playing,
    Game_Animate,
}

public enum MsgType
{
    None,
    Type_ConnectFail,
}

/// <summary>
/// SetPhoneLevel takes 1..3; LEVEL_MAX marks "not set yet".
/// </summary>
public enum Phone_Performance_Level
{
    LEVEL_512M = 1,
    LEVEL_1024M = 2,
    LEVEL_2048M = 3,
    LEVEL_MAX = 4,
}

/// <summary>
/// Boot steps, logged by name through GameManager.SetGameStartLog.
/// </summary>
public enum GameStartTimeNode
{
    Game_Start,
    Game_CheckDB,
    Game_CheckDBOK,
    Game_RePlaceDB,
    Game_LoadBaseLua,
    Game_LoadLUADll,
    Game_LoadPic_UI3,
    Game_DoFile,
    Game_GetLocalVersion,
    Game_ConnectGate,
    Game_DownLoadBundle,
    Game_DownLoadComplete,
    Game_LoadGameLua,
    Game_RequireLua,
    Game_UiPic_equip_material,
    Game_UiPic_uipic,
    Game_UiPic_item,
    Game_UiPic_mapback,
    Game_StartCreateCity,
    Game_AllLoadOk,
}

/// <summary>
/// The names are the PlayerPrefs keys (ToString()).
/// </summary>
public enum SettingType
{
    set_dbversion,
    set_accountname,
    set_password,
    set_userid,
    set_accounttype,
    set_serverid,
    set_regionid,
    set_music,
    set_sound,
    set_item,
    set_phonelv,
    set_Lang,
}

public enum DBCtrlType
{
    Type_Get,
    Type_Del,
    Type_Updata,
    Type_Open,
    Type_Close,
}
