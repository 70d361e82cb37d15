// The start: does the Unity player's part and no more. It builds the scene's "GameManager" object with
// Main and the managers, a blank placeholder for each scene object the code looks up by path or tag (the
// scene and its art are not part of this project), sets the folders, and runs frames, printing the log.
using System;
using System.IO;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

public static class Start
{
    // Usage: [--persistent DIR] [--streaming DIR] [--data DIR (Lua scripts in DIR/Lua)] [--seconds N]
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
    }

    // The scene: GUIRoot's canvas tree, then the "GameManager" object with its components.
    public static GameObject BuildScene()
    {
        GameObject root = new GameObject("GUIRoot");
        root.tag = "GUIRoot";
        new GameObject("Main").tag = "Main";
        Add<Canvas>(root, "Canvas");
        Add<GraphicRaycaster>(root, "Canvas");
        Add<Camera>(root, "Canvas/GuiCamera");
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
        Add<CutsceneManager>(root, "Canvas1/GuiCamera1/CutsceneRoot");
        Add<Transform>(root, "Canvas2");
        Add<Transform>(root, "Canvas3/ScrollView/Viewport/Content/Map/LineRoot");

        Add<Transform>(root, "Canvas3/ScrollView/Viewport/Content/Map/MarchParent");
        Add<Transform>(root, "Canvas3/ScrollView/Viewport/Content/Map/Build/March");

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
