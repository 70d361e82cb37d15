// Stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke, messages, Instantiate's copy, Time, Debug,
// and the frame loop (Player) that the Unity player would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable SYSLIB0050 // Unity's serializer follows [Serializable] and [NonSerialized]

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<(string name, float time, float repeat)> invokes = new List<(string, float, float)>();

        internal void Activate()
        {
            if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
            if (enabled && !destroyed && gameObject.activeInHierarchy) Messages.Call(this, "OnEnable");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var mi = Messages.Find(GetType(), methodName, value);
            // As in Unity, a method that takes a parameter is not started without a value.
            if (mi != null && value == null && mi.GetParameters().Length == 1)
            {
                Debug.LogError("Failed to call function " + methodName + " of class " + GetType().Name + "\nCalling function " + methodName + " with no parameters but the function requires 1.");
                return null;
            }
            return mi == null ? null : StartCoroutine((IEnumerator)mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string method)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(string methodName) => coroutines.Where(c => c.method == methodName).ToList().ForEach(c => c.Stop());
        public void StopAllCoroutines() => coroutines.ToList().ForEach(c => c.Stop());

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, 0));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.name == methodName);
        public bool IsInvoking(string methodName) => invokes.Any(i => i.name == methodName);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;

        internal bool Ready => frame < Time.frameCount && wait switch
        {
            WaitForSeconds _ => Time.time >= until,
            WWW w => w.isDone,
            Coroutine c => c.done,
            _ => true
        };
        internal void Step()
        {
            frame = Time.frameCount;
            try
            {
                while (stack.Count > 0 && !done)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext()) { if (!done) stack.Pop(); continue; }
                    wait = top.Current;
                    if (wait is IEnumerator e) { stack.Push(e); continue; }
                    if (wait is WaitForSeconds w) until = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception ex) { Debug.LogException(ex); }
            Stop();
        }
        internal void Stop() { done = true; stack.Clear(); owner.coroutines.Remove(this); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => Console.Out.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message, Object context = null) => Console.Out.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Out.WriteLine("Exception: " + exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    // Runs frames as the Unity player does.
    public static class Player
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();

        static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            foreach (var m in behaviours.ToList())
                if (Live(m) && !m.started) { m.started = true; Messages.Call(m, "Start"); }
            foreach (var m in behaviours.ToList())
                if (Live(m) && m.started) Messages.Call(m, "Update");
            foreach (var m in behaviours.ToList())
                foreach (var c in m.coroutines.ToList())
                    if (!c.done && c.Ready) c.Step();
            foreach (var m in behaviours.ToList())
                foreach (var i in m.invokes.ToList())
                    if (!m.destroyed && Time.time >= i.time && m.invokes.Remove(i))
                    {
                        if (i.repeat > 0) m.invokes.Add((i.name, i.time + i.repeat, i.repeat));
                        Messages.Call(m, i.name);
                    }
            foreach (var m in behaviours.ToList())
                if (Live(m) && m.started) Messages.Call(m, "LateUpdate");
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                Object.Kill(d.obj);
            }
        }

        // Runs frames of deltaTime for seconds of wall-clock time, as a player does (a frame that finishes
        // early waits for its time), or until Application.Quit was called.
        public static void Run(float seconds, float deltaTime)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0; t < seconds - 1e-4f && !Application.quitting; t += deltaTime)
            {
                Frame(deltaTime);
                double wait = t + deltaTime - clock.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        // Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every active behaviour.
        public static void Send(string message, object value = null)
        {
            foreach (var m in behaviours.ToList())
                if (m.gameObject.activeInHierarchy) Messages.Call(m, message, value, true);
        }
    }

    // Unity's messages: methods found by name, public or private, with 0 or 1 argument.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out var mi)) return mi;
            for (var t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return cache[(type, name, args)] = mi;
        }
        internal static MethodInfo Find(Type type, string name, object value) =>
            value != null ? Find(type, name, 1) ?? Find(type, name, 0) : Find(type, name, 0) ?? Find(type, name, 1);

        // A message from the loop or Invoke takes no argument; SendMessage and Player.Send may pass one.
        internal static bool Call(MonoBehaviour target, string name, object value = null, bool message = false)
        {
            var mi = message ? Find(target.GetType(), name, value) : Find(target.GetType(), name, 0);
            if (mi == null) return false;
            try
            {
                var r = mi.Invoke(target, message && mi.GetParameters().Length == 1 ? new[] { value } : null);
                if (r is IEnumerator e) target.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (Exception ex) { Debug.LogException(ex); }
            return true;
        }

        // Every MonoBehaviour of an active object receives it, enabled or not; an inactive object receives nothing.
        internal static void Send(GameObject g, string name, object value, SendMessageOptions options)
        {
            bool found = false;
            if (g.activeInHierarchy)
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                    found |= Call(m, name, value, true);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }

    // Object.Instantiate: copies a GameObject tree with its components, as Unity's serializer does.
    internal static class Clone
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<Type> bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(object) };

        internal static Object Copy(Object original)
        {
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                // An asset that is not a GameObject is copied shallowly, so its arrays, lists and
                // referenced objects are shared with the original, whereas Unity's Instantiate
                // copies serialized fields into new ones.
                var o = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var t in srcRoot.transform.Subtree().ToList())
            {
                var g = t.gameObject;
                var n = new GameObject(g.name) { tag = g.tag, _active = g._active };
                if (t is RectTransform) n.AddComponent(typeof(RectTransform));
                n.transform.CopyLocal(t);
                map[g] = n; map[t] = n.transform;
                if (t != srcRoot.transform)
                {
                    var np = (Transform)map[t._parent];
                    n.transform._parent = np;
                    np.children.Add(n.transform);
                }
                foreach (var c in g.components.Where(c => !(c is Transform)))
                {
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.gameObject = n;
                    n.components.Add(nc);
                    map[c] = nc;
                }
            }
            foreach (var kv in map.ToList())
                if (kv.Key is Component c && !(c is Transform))
                {
                    Fields(c, kv.Value, map);
                    if (c is Behaviour b) ((Behaviour)kv.Value)._enabled = b._enabled;
                }
            var root = (GameObject)map[srcRoot];
            root.name = srcRoot.name + "(Clone)";
            foreach (var t in root.transform.Subtree().ToList())
                foreach (var m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Player.behaviours.Add(m);
                    if (t.gameObject.activeInHierarchy) m.Activate();
                }
            return (Object)map[original];
        }

        static void Fields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); !bases.Contains(t); t = t.BaseType)
            {
                bool all = t.Assembly == engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all || Serialized(f)) f.SetValue(dst, Value(f.GetValue(src), map, all));
            }
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);
        static bool Serializable(Type t)
        {
            // An array of arrays or a list of lists counts as serializable here and is copied,
            // while Unity's serializer skips such nested collections.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engine) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        static object Value(object v, Dictionary<object, object> map, bool all)
        {
            // A struct comes over whole, its non-serialized fields too, and a reference inside it
            // stays shared rather than being remapped into the clone. A null field of a
            // serializable class also stays null, where Unity's copy would hold a new default
            // instance.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Delegate) return null;
            if (map.TryGetValue(v, out var n)) return n;
            if (v is Object) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Value(a.GetValue(i), map, all), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) if (!(e is Delegate)) nl.Add(Value(e, map, all));
                return nl;
            }
            if (v.GetType().Namespace?.StartsWith("System") == true) return v;
            // The copy is made without running a constructor, so a field that is not serialized
            // stays zero or null rather than taking its initializer, unlike Unity, which
            // constructs such objects.
            var o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = o;
            for (var t = v.GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all || t.Assembly == engine || Serialized(f)) f.SetValue(o, Value(f.GetValue(v), map, all));
            return o;
        }
    }
}
