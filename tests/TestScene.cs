using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The start's scene (example/Program.cs) in a fresh folder, with the Lua scripts a test gives as its
// own input (name -> code, written to DIR/Lua), an empty DIR/Resources for its prefabs, the log captured;
// Dispose destroys the scene.
public sealed class TestScene : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
    public readonly GameObject GameManager;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public TestScene(params (string name, string code)[] lua)
    {
        Directory.CreateDirectory(Path.Combine(Dir, "Lua"));
        Directory.CreateDirectory(Path.Combine(Dir, "Resources"));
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
        File.WriteAllBytes(Path.Combine(dir, name), Zip(entries));
    }

    // An asset bundle as the engine stand-in reads one: a zip of the given entries.
    public static byte[] Zip(params (string entry, string text)[] entries)
    {
        var m = new MemoryStream();
        using (var zip = new ZipArchive(m, ZipArchiveMode.Create, true))
            foreach (var (entry, text) in entries)
                using (var w = new StreamWriter(zip.CreateEntry(entry).Open()))
                    w.Write(text);
        return m.ToArray();
    }

    public void Run(float seconds) => Player.Run(seconds, 1f / 30f);

    // Frames of game time without the player's wall-clock pacing.
    public static void Frames(float seconds, float dt = 1f / 30f)
    {
        for (float t = 0; t < seconds - 1e-4f; t += dt)
            Player.Frame(dt);
    }

    // Frames of game time; the stand-in server answers on its own threads, so each frame also gives it a moment.
    public static void FramesWithServer(float seconds, float dt = 1f / 30f)
    {
        for (float t = 0; t < seconds; t += dt)
        {
            Player.Frame(dt);
            Thread.Sleep(1);
        }
    }

    // How many times part occurs in text.
    public static int Count(string text, string part) => text.Split(part).Length - 1;

    // Where part first occurs in text; it must be there.
    public static int Index(string text, string part)
    {
        int i = text.IndexOf(part, StringComparison.Ordinal);
        Assert.True(i >= 0, "missing in the log: " + part);
        return i;
    }

    // A port on 127.0.0.1 that nothing listens on: one the system handed out, closed again.
    public static int ClosedPort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int closed = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return closed;
    }

    // Destroys the start's scene (GameManager, GUIRoot, Main, Player) and runs a frame for the destruction to settle.
    public static void DestroyScene()
    {
        foreach (string name in new[] { "GameManager", "GUIRoot", "Main", "Player" })
        {
            GameObject go = GameObject.Find(name);
            if (go != null)
                UnityEngine.Object.DestroyImmediate(go);
        }
        Player.Frame(1f / 30f);
    }

    public void Dispose()
    {
        DestroyScene();
        Console.SetOut(console);
    }
}
