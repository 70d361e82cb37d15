// The start: does the Unity player's part and no more. It builds the scene's "GameManager" object with
// Main and the managers, a blank placeholder for each scene object the code looks up by path or tag (the
// scene and its art are not part of this project), sets the folders, and runs frames, printing the log.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

public static class Start
{
    // Usage: [--persistent DIR] [--streaming DIR] [--data DIR (Lua scripts in DIR/Lua, Resources in DIR/Resources)]
    //        [--seconds N] [--set NAME=VALUE (an AppConst setting), ...]
    public static void Main(string[] args)
    {
        string persistent = "run/persistent", streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), data = "run";
        float seconds = 5;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--persistent": persistent = args[i + 1]; break;
                case "--streaming": streaming = args[i + 1]; break;
                case "--data": data = args[i + 1]; break;
                case "--seconds": seconds = float.Parse(args[i + 1]); break;
                case "--set": Set(args[i + 1]); break;
            }
        }
        Configure(persistent, streaming, data);
        BuildScene();
        Player.Run(seconds, 1f / 30f);
    }

    public static void Configure(string persistent, string streaming, string data)
    {
        Directory.CreateDirectory(persistent);
        Application.persistentDataPath = Path.GetFullPath(persistent);
        Application.streamingAssetsPath = Path.GetFullPath(streaming);
        Application.dataPath = Path.GetFullPath(data);
        Resources.Folder = Path.Combine(Application.dataPath, "Resources");
    }

    // NAME=VALUE: AppConst's static field of that name takes the value, converted to the field's type.
    static void Set(string setting)
    {
        string[] kv = setting.Split('=', 2);
        FieldInfo field = typeof(AppConst).GetField(kv[0], BindingFlags.Public | BindingFlags.Static);
        field.SetValue(null, Convert.ChangeType(kv[1], field.FieldType, CultureInfo.InvariantCulture));
    }

    const string CityMap = "Canvas/ScrollView/Viewport/Content/Map/", WorldMap = "Canvas3/ScrollView/Viewport/Content/Map/";
    const string GuideCover = "Canvas1/GuiCamera1/GuideRoot/GuideCover";

    // The scene: GUIRoot's canvas tree (the city map, the UI layers and the guide, the world map and its
    // Build and March templates), the tagged objects, then the "GameManager" object with its components.
    public static GameObject BuildScene()
    {
        GameObject root = new GameObject("GUIRoot");
        root.tag = "GUIRoot";
        new GameObject("Main").tag = "Main";
        new GameObject("Player").tag = "Player";
        Add<Canvas>(root, "Canvas");
        Add<GraphicRaycaster>(root, "Canvas");
        Add<Camera>(root, "Canvas/GuiCamera").gameObject.tag = "GuiCamera";
        Add<Transform>(root, "Canvas/GuiCamera/btn_skip");
        Add<RectTransform>(root, "Canvas/ScrollView/Viewport");
        Add<RectTransform>(root, "Canvas/ScrollView/Viewport/Content");
        foreach (string path in new[] { "BoardPic", "BoardText", "Anima/buildanima" })
            Add<Transform>(root, CityMap + path);
        Add<AllAnimaCtr>(root, CityMap + "Anima");
        foreach (string path in new[] { "Ocean", "Map1", "Map2", "Map4", "Map5", "Map2/deckflag1", "Map2/deckflag2" })
            Add<Image>(root, CityMap + "MapTrans/" + path);
        Add<Text>(root, "Canvas1/ip/Text");
        Add<Camera>(root, "Canvas1/GuiCamera1");
        Add<Image>(root, "Canvas1/GuiCamera1/Cover");
        Add<BoxCollider>(root, "Canvas1/GuiCamera1/Cover");
        Add<Transform>(root, "Canvas1/GuiCamera1/Cover/Up");
        Add<Image>(root, "Canvas1/GuiCamera1/Cover/Down");
        Add<Text>(root, "Canvas1/GuiCamera1/Cover/loading/Text");
        Add<Image>(root, "Canvas1/GuiCamera1/Cover/loading/Image/Image/Image");
        Add<Text>(root, "Canvas1/GuiCamera1/Cover/loading/Image/Text");
        foreach (string name in new[] { "MainRoot", "OtherRoot", "BottomRoot", "LoginRoot", "GuideRoot", "BeAtk", "Trade" })
            Add<Transform>(root, "Canvas1/GuiCamera1/" + name);
        Add<Button>(root, "Canvas1/GuiCamera1/ExitGuide");
        Add<Text>(root, "Canvas1/GuiCamera1/ExitGuide/Text");
        Add<Image>(root, GuideCover);
        Add<BoxCollider>(root, GuideCover);
        Add<Button>(root, GuideCover);
        Add<Text>(root, GuideCover + "/Msg/bg/name/Text");
        Add<Button>(root, GuideCover + "/Msg/bg/Image");
        Add<Text>(root, GuideCover + "/Msg/bg/ChatText");
        Add<TypeWriteText>(root, GuideCover + "/Msg/bg/ChatText");
        Add<Image>(root, GuideCover + "/mask/player1");
        Add<RectTransform>(root, GuideCover + "/kuang");
        Add<Image>(root, GuideCover + "/kuang");
        Add<Button>(root, GuideCover + "/kuang");
        Add<RectTransform>(root, GuideCover + "/Finger");
        Add<CutsceneManager>(root, "Canvas1/GuiCamera1/CutsceneRoot");
        Add<Transform>(root, "Canvas2");
        Add<Camera>(root, "Canvas3/MapCamera");
        Add<RectTransform>(root, "Canvas3/ScrollView/Viewport");
        Add<RectTransform>(root, "Canvas3/ScrollView/Viewport/Content");
        foreach (string path in new[] { "LineRoot", "MarchParent", "Text", "TextBg", "Effect" })
            Add<Transform>(root, WorldMap + path);
        Add<AllAnimaCtr>(root, WorldMap + "Anima");
        Add<TMXTiledMap>(root, WorldMap + "BG");
        Add<TMXLayer>(root, WorldMap + "BG/TileLayer");
        // The template of a tile's view, as BuildData.Init reads it.
        foreach (string path in new[] { "Build_bg/Rebel", "Build_bg/Res" })
            Add<Transform>(root, WorldMap + "Build/Build/" + path);
        foreach (string path in new[] { "player/name", "player/union", "player/lv", "res/level", "res/name", "rebel/name", "rebel/level", "pve_rebel/name" })
            Add<TextMesh>(root, WorldMap + "Build/Build/info/worldinfo/" + path);
        foreach (string path in new[] { "Build", "flag/qi", "flag/qigan", "status", "captivestatus_bg", "captivestatus_bg/captivestatus_icon", "text_bg/player_bg",
            "text_bg/player_bg/ally", "text_bg/res_bg", "text_bg/rebel_bg", "text_bg/rebel_bg/hp", "text_bg/rebel_bg/Image", "text_bg/pve_rebel_bg" })
            Add<Image>(root, WorldMap + "Build/Build/" + path);
        // The template of a march, as WarMarchData reads it.
        Add<Image>(root, WorldMap + "Build/March/March/Mask/Head");
        Add<Image>(root, WorldMap + "Build/March/March");
        Add<Image>(root, WorldMap + "Build/March/Ship");
        Add<Animator>(root, WorldMap + "Build/March/Ship");
        Add<Transform>(root, WorldMap + "Build/Build").gameObject.SetActive(false);
        Add<Transform>(root, WorldMap + "Build/March").gameObject.SetActive(false);

        // Main first: its Start registers the managers that the others' Start look up.
        GameObject gm = new GameObject("GameManager");
        gm.AddComponent<Main>();
        gm.AddComponent<UpdateManager>();
        gm.AddComponent<ImageManger>();
        gm.AddComponent<PanelManager>();
        gm.AddComponent<TimerManager>();
        gm.AddComponent<DBManager>();
        gm.AddComponent<NetworkManager>();
        gm.AddComponent<MapManager>();
        gm.AddComponent<CityManager>();
        gm.AddComponent<MusicManager>();
        gm.AddComponent<LuaManager>();
        gm.AddComponent<MarchManager>();
        gm.AddComponent<WarManager>();
        gm.AddComponent<CacheManager>();
        gm.AddComponent<ChatManager>();
        gm.AddComponent<SDKManager>();
        gm.AddComponent<LogManager>();
        gm.AddComponent<GameManager>();
        gm.AddComponent<LocalNotificationManager>();
        // The scene's components that look the managers up, after them.
        Add<ScrollViewCityMap>(root, "Canvas/ScrollView").content = Add<RectTransform>(root, "Canvas/ScrollView/Viewport/Content");
        Add<ScrollView4Map>(root, "Canvas3/ScrollView").content = Add<RectTransform>(root, "Canvas3/ScrollView/Viewport/Content");
        Add<NoviceGuideCtr>(root, "Canvas1/GuiCamera1/GuideRoot");
        return gm;
    }

    // The object at the slash path below root (made as needed), carrying a component of type T.
    public static T Add<T>(GameObject root, string path) where T : Component
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform child = t.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(t, false);
            }
            t = child;
        }
        return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }
}
