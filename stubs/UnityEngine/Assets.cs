// Stand-in for the Unity engine: assets (Texture2D, Sprite, Font, TextAsset), Resources,
// AssetBundle (a zip file whose entries are its assets), WWW and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }
    public class Texture2D : Texture
    {
        internal byte[] data;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// This keeps the bytes as they are and always reports success, without decoding them or
        /// changing width and height as Unity's LoadImage does, and the two encoders below hand
        /// back those same bytes.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
        public byte[] EncodeToPNG() => data;
        public byte[] EncodeToJPG() => data;
    }
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name ?? "" };
    }
    public class Font : Object { }
    public class TextAsset : Object
    {
        internal byte[] data;
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
    }

    internal static class Placeholder
    {
        // A blank asset of the asked type: what a missing piece of art becomes.
        internal static Object Make(Type type, string name)
        {
            if (type == typeof(GameObject))
            {
                var g = new GameObject(name);
                GameObject.all.Remove(g);
                return g;
            }
            if (type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Sprite)) return new Sprite { name = name };
            return null;
        }
        // A prefab's bytes are its tree, one object a line: "path/below/root: Full.Type.Name Other.Type" (an empty path
        // is the root). Its components are an asset's: they wake only in the instances Instantiate makes.
        static GameObject Tree(string name, byte[] bytes)
        {
            var root = (GameObject)Make(typeof(GameObject), name);
            foreach (var line in Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim().Split(':')).Where(l => l[0] != "" || l.Length > 1))
            {
                var t = root.transform;
                foreach (var n in line[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    var c = t.Find(n);
                    if (c == null) { var g = (GameObject)Make(typeof(GameObject), n); g.transform.SetParent(t, false); c = g.transform; }
                    t = c;
                }
                foreach (var tn in line.Length > 1 ? line[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
                {
                    var ct = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tn)).First(x => x != null);
                    if (ct == typeof(RectTransform)) { t.gameObject.AddComponent(ct); continue; }
                    var comp = (Component)Activator.CreateInstance(ct, true);
                    comp.gameObject = t.gameObject;
                    t.gameObject.components.Add(comp);
                }
            }
            return root;
        }
        // An asset read from a file's bytes: text for a TextAsset, pixels for a texture, a tree for a GameObject, otherwise a blank of the type.
        internal static Object FromBytes(Type type, string name, byte[] bytes)
        {
            if (type == typeof(TextAsset)) return new TextAsset { name = name, data = bytes };
            if (type == typeof(GameObject) && bytes != null) return Tree(name, bytes);
            var o = Make(type, name);
            if (o is Texture2D t) t.data = bytes;
            return o;
        }
    }

    public static class Resources
    {
        // The folder that stands in for the project's Resources folders.
        public static string Folder { get; set; } = "Resources";

        // A file "name.*" in the folder is a TextAsset of its bytes; "name.prefab" a GameObject of its tree; a missing file a blank GameObject.
        public static Object Load(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            bool text = file != null && !file.EndsWith(".prefab");
            // Unity's Resources.Load gives null where no asset exists, unlike the blank GameObject
            // made here.
            return Placeholder.FromBytes(text ? typeof(TextAsset) : typeof(GameObject), Path.GetFileName(path), file != null ? File.ReadAllBytes(file) : null);
        }
        /// <summary>
        /// This frees nothing, whereas Unity's call unloads the assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var ab = new AssetBundle();
            try
            {
                using var zip = new ZipArchive(new MemoryStream(binary));
                foreach (var e in zip.Entries.Where(e => e.Name != ""))
                {
                    using var s = e.Open();
                    var m = new MemoryStream();
                    s.CopyTo(m);
                    ab.entries[e.FullName] = m.ToArray();
                }
            }
            catch (InvalidDataException) { return null; }
            return ab;
        }
        // An asset is named by its path in the bundle, its file name, or its file name without the extension.
        byte[] Entry(string name) => entries.FirstOrDefault(kv => kv.Key.Equals(name, StringComparison.OrdinalIgnoreCase)
            || Path.GetFileName(kv.Key).Equals(name, StringComparison.OrdinalIgnoreCase)
            || Path.GetFileNameWithoutExtension(kv.Key).Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
        public T LoadAsset<T>(string name) where T : Object
        {
            var b = Entry(name);
            // A name with no entry gives a blank placeholder for a GameObject, texture or sprite
            // (and null for other types), whereas Unity's LoadAsset gives null.
            return (T)(b == null ? Placeholder.Make(typeof(T), Path.GetFileNameWithoutExtension(name)) : Placeholder.FromBytes(typeof(T), Path.GetFileNameWithoutExtension(name), b));
        }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest { asset = LoadAsset<T>(name) };
        /// <summary>
        /// This only forgets the entries and ignores the flag, so objects already loaded stay
        /// intact, whereas Unity destroys them when the flag is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => entries.Clear();
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        byte[] data = new byte[0];
        volatile bool done;
        readonly string url;
        public string error { get; private set; }
        public bool isDone => done;
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
        public Texture2D texture => new Texture2D(2, 2) { data = data };
        AssetBundle bundle;
        public AssetBundle assetBundle => bundle ??= AssetBundle.LoadFromMemory(data);

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }
        public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData) { Headers = { ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded") } }) { }
        WWW(string url, HttpContent post)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://")) Task.Run(() => Fetch(post));
            else
            {
                var path = url.StartsWith("file://") ? url.Substring(7) : url;
                try { data = File.ReadAllBytes(path); }
                catch (Exception e) { error = "Couldn't open file " + path + ": " + e.Message; }
                done = true;
            }
        }
        async Task Fetch(HttpContent post)
        {
            try
            {
                using var r = post == null ? await client.GetAsync(url) : await client.PostAsync(url, post);
                data = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }
        /// <summary>
        /// This does nothing, so a request still running goes on, unlike Unity's Dispose, which
        /// aborts it.
        /// </summary>
        public void Dispose() { }
    }
}
