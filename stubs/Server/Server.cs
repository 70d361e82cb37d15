// Stand-in for the game's servers, written from the client's calls in src (not a rebuild of any server).
// It listens on 127.0.0.1 only and serves from a content folder:
//  - game (TCP): sends back what it receives; NetworkManager is a byte pipe and the framing is in Lua.
//  - gate (TCP): UpdateManager.getGaywayFile's framing. Request: u16 n (bytes that follow), u16 0, u16 L,
//    then L bytes of {"cmd":..,"name":..}. Reply: u16 L+4, u16 0, u16 L, then L bytes: for cmd "file" the
//    file content/<name>, for another cmd content/<cmd>/<name>; an empty body when the file is missing.
//  - http: GET serves files from the content folder (404 when missing). FJSDK's account and pay requests
//    are answered as FJSDK reads them: sign-in accepts what it is sent, pay answers unpaid (never paid).
//    Funnel tracking and push registration are recorded only.
// Every request is printed on one line and kept in Record.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class Server
{
    public record Ports(int Game, int Gate, int Http);

    public static readonly ConcurrentQueue<string> Record = new ConcurrentQueue<string>();
    static readonly List<Socket> open = new List<Socket>();
    static string root;
    static int orders;

    // Usage: --content DIR --game PORT --gate PORT --http PORT (0 = any free port)
    public static void Main(string[] args)
    {
        string content = ".";
        int[] ports = new int[3];
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            int k = Array.IndexOf(new[] { "--game", "--gate", "--http" }, args[i]);
            if (k >= 0) ports[k] = int.Parse(args[i + 1]);
            else if (args[i] == "--content") content = args[i + 1];
        }
        Start(content, ports[0], ports[1], ports[2]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static Ports Start(string content, int game = 0, int gate = 0, int http = 0)
    {
        root = Path.GetFullPath(content);
        Ports p = new Ports(Listen(game, Echo), Listen(gate, Gate), Listen(http, Http));
        Console.WriteLine("game 127.0.0.1:" + p.Game);
        Console.WriteLine("gate 127.0.0.1:" + p.Gate);
        Console.WriteLine("http 127.0.0.1:" + p.Http);
        return p;
    }

    // Closes the listeners, and every open connection in order (the client reads its end).
    public static void Stop()
    {
        lock (open)
        {
            foreach (Socket s in open)
            {
                try { if (s.Connected) s.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
                s.Close();
            }
            open.Clear();
        }
    }

    static void Say(string line)
    {
        Record.Enqueue(line);
        Console.WriteLine("server " + line);
    }

    static int Listen(int port, Action<Socket> serve)
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        lock (open) open.Add(l.Server);
        Run(() =>
        {
            while (true)
            {
                Socket s = l.AcceptSocket();
                lock (open) open.Add(s);
                Run(() =>
                {
                    try { serve(s); }
                    finally { s.Close(); lock (open) open.Remove(s); }
                });
            }
        });
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    // A thread of its own; a closed socket ends it.
    static void Run(Action a)
    {
        new Thread(() => { try { a(); } catch (Exception) { } }) { IsBackground = true }.Start();
    }

    static void Echo(Socket s)
    {
        byte[] b = new byte[4096];
        for (int n; (n = s.Receive(b)) > 0; )
        {
            Say("game echo " + n + " bytes " + Convert.ToHexString(b, 0, n));
            s.Send(b, 0, n, SocketFlags.None);
        }
    }

    static bool Read(Socket s, byte[] b)
    {
        for (int got = 0, n; got < b.Length; got += n)
            if ((n = s.Receive(b, got, b.Length - got, SocketFlags.None)) <= 0) return false;
        return true;
    }

    static void Gate(Socket s)
    {
        byte[] head = new byte[2];
        while (Read(s, head))
        {
            byte[] rest = new byte[head[0] * 256 + head[1]];
            if (!Read(s, rest)) return;
            JsonElement req = JsonDocument.Parse(Encoding.UTF8.GetString(rest, 4, rest.Length - 4)).RootElement;
            string cmd = req.GetProperty("cmd").GetString(), name = req.GetProperty("name").GetString();
            string path = Path.Combine(root, cmd == "file" ? name : Path.Combine(cmd, name));
            byte[] body = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            Say("gate " + cmd + " " + name + " " + body.Length + " bytes");
            byte[] reply = new byte[6 + body.Length];
            reply[0] = (byte)((body.Length + 4) >> 8);
            reply[1] = (byte)(body.Length + 4);
            reply[4] = (byte)(body.Length >> 8);
            reply[5] = (byte)body.Length;
            body.CopyTo(reply, 6);
            s.Send(reply);
        }
    }

    static void Http(Socket s)
    {
        NetworkStream stream = new NetworkStream(s);
        List<byte> head = new List<byte>();
        while (head.Count < 4 || head[^1] != '\n' || head[^3] != '\n')
        {
            int c = stream.ReadByte();
            if (c < 0) return;
            head.Add((byte)c);
        }
        string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
        string[] req = lines[0].Split(' ');
        string len = lines.FirstOrDefault(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
        byte[] body = new byte[len == null ? 0 : int.Parse(len.Substring(15))];
        stream.ReadExactly(body);
        string form = Encoding.UTF8.GetString(body);
        string path = Uri.UnescapeDataString(req[1].Split('?')[0]).TrimStart('/');
        string answer = Answer(path, form);
        string file = Path.Combine(root, path);
        bool found = answer != null || File.Exists(file);
        byte[] data = answer != null ? Encoding.UTF8.GetBytes(answer) : found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("not found");
        int code = found ? 200 : 404;
        Say("http " + req[0] + " " + req[1] + (form.Length > 0 ? " " + form : "") + " -> " + code);
        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + code + (code == 200 ? " OK" : " Not Found") +
            "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n"));
        stream.Write(data);
    }

    // The answers FJSDK and WeChatSdk read; null for a plain file.
    static string Answer(string path, string form)
    {
        Dictionary<string, string> f = form.Split('&').Select(kv => kv.Split('=', 2))
            .GroupBy(kv => WebUtility.UrlDecode(kv[0])).ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First().ElementAtOrDefault(1) ?? ""));
        string user;
        f.TryGetValue("username", out user);
        if (path.EndsWith("user/register") || path.EndsWith("user/login"))
            return "{\"rs\":0,\"msg\":\"\",\"open_id\":\"open-" + user + "\",\"token\":\"token-" + user + "\"}";
        if (path.EndsWith("pay/get_order"))
            return "{\"rs\":0,\"msg\":\"\",\"trans_id\":\"order-" + Interlocked.Increment(ref orders) + "\"}";
        if (path.EndsWith("pay/payment"))
            return "{\"rs\":1,\"msg\":\"unpaid\"}";
        if (path.EndsWith("pay/unifiedorder"))
            return "<xml><return_msg>OK</return_msg><result_code>FAIL</result_code><err_code>NOTENOUGH</err_code></xml>";
        if (path.EndsWith("log.php") || path.EndsWith("RegID"))
            return "ok";
        return null;
    }
}
