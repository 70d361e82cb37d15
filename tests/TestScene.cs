using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

// The start's scene (example/Program.cs) in a fresh folder, with the Lua scripts a test gives as its
// own input (name -> code, written to DIR/Lua), the log captured; Dispose destroys the scene.
public sealed class TestScene : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
    public readonly GameObject GameManager;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public TestScene(params (string name, string code)[] lua)
    {
        Directory.CreateDirectory(Path.Combine(Dir, "Lua"));
        foreach (var (name, code) in lua)
            File.WriteAllText(Path.Combine(Dir, "Lua", name + ".lua"), code);
        Console.SetOut(log);
        Start.Configure(Path.Combine(Dir, "persistent"), Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), Dir);
        GameManager = Start.BuildScene();
    }

    public string Log => log.ToString();

    // An asset bundle "name" in persistent/Assetbundles: a zip of the given entries (a prefab's text is its tree).
    public void Bundle(string name, params (string entry, string text)[] entries)
    {
        string dir = Path.Combine(Dir, "persistent", "Assetbundles");
        Directory.CreateDirectory(dir);
        using var zip = ZipFile.Open(Path.Combine(dir, name), ZipArchiveMode.Create);
        foreach (var (entry, text) in entries)
            using (var w = new StreamWriter(zip.CreateEntry(entry).Open()))
                w.Write(text);
    }

    public void Run(float seconds) => Player.Run(seconds, 1f / 30f);

    public void Dispose()
    {
        foreach (string name in new[] { "GameManager", "GUIRoot", "Main" })
        {
            GameObject go = GameObject.Find(name);
            if (go != null)
                UnityEngine.Object.DestroyImmediate(go);
        }
        Player.Frame(1f / 30f);
        Console.SetOut(console);
    }
}
