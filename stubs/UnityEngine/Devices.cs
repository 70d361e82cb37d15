// Stand-in for the Unity engine: rendering, animation, audio, input and device types. There is no renderer,
// sound or device here: they keep the values set and return plain defaults (a 720 x 1280 portrait screen).
using System;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This only constructs the object, whereas Unity's CreateInstance also calls its Awake and
        /// OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }
    public class GUIStyleState { public Color textColor; }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;
        // An orthographic camera looking along +z, without rotation.
        float Aspect => Screen.width * rect.width / (Screen.height * rect.height);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(Screen.width * (rect.x + rect.width * (0.5f + d.x / (2 * orthographicSize * Aspect))),
                               Screen.height * (rect.y + rect.height * (0.5f + d.y / (2 * orthographicSize))), d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + new Vector3(
            ((s.x / Screen.width - rect.x) / rect.width - 0.5f) * 2 * orthographicSize * Aspect,
            ((s.y / Screen.height - rect.y) / rect.height - 0.5f) * 2 * orthographicSize, s.z);
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), new Vector3(0, 0, 1));
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        // The values set are kept and read back by name.
        readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { values[name] = value; }
        public float GetFloat(string name) => values.TryGetValue(name, out object v) ? (float)v : 0f;
        public Vector2 GetTextureOffset(string name) => values.TryGetValue(name, out object v) ? (Vector2)v : Vector2.zero;
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity's Shader.Find gives null for a shader it
        /// does not know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
    }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }
    public class TextMesh : Component { }
    public class BoxCollider : Behaviour { }
    public class AudioSource : Behaviour { }
    public class ParticleSystem : Component { public float startSpeed, startSize, gravityModifier; }

    public struct AnimatorStateInfo { public float normalizedTime, length; }
    public class RuntimeAnimatorController : Object { }
    // Each state "plays" for one second from the last Play or SetBool.
    public class Animator : Behaviour
    {
        // The default state plays from the animator's creation; Stop holds its time until the next Play or SetBool.
        float since = Time.time, stoppedAt = -1;
        public float speed = 1;
        /// <summary>
        /// string.GetHashCode is randomized per process on .NET, so unlike Unity's fixed hash, the
        /// value differs between runs and must not be stored.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void Play(int stateNameHash, int layer) => (since, stoppedAt) = (Time.time, -1);
        public void SetBool(string name, bool value) => (since, stoppedAt) = (Time.time, -1);
        public void Stop() { if (stoppedAt < 0) stoppedAt = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1, normalizedTime = ((stoppedAt < 0 ? Time.time : stoppedAt) - since) * speed };
    }

    public struct Touch { public Vector2 position; public TouchPhase phase; }
    public static class Input
    {
        // The fingers on the screen this frame: none, unless a test puts them here.
        public static readonly System.Collections.Generic.List<Touch> Touches = new System.Collections.Generic.List<Touch>();
        public static int touchCount => Touches.Count;
        public static Touch GetTouch(int index) => Touches[index];
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; }
    }
    public static class QualitySettings { public static int vSyncCount { get; set; } }
    public static class Handheld
    {
        /// <summary>
        /// This plays nothing and returns at once, whereas Unity shows the movie over the game.
        /// </summary>
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { }
    }
    public static class Profiler
    {
        /// <summary>
        /// These report the managed heap of this process, so the allocated, reserved, heap and used
        /// sizes are all equal and the unused reserved size is 0, whereas Unity measures each of
        /// them separately.
        /// </summary>
        public static long GetTotalAllocatedMemory() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemory() => GC.GetTotalMemory(false);
        public static long GetTotalUnusedReservedMemory() => 0;
        public static long GetMonoHeapSize() => GC.GetTotalMemory(false);
        public static long GetMonoUsedSize() => GC.GetTotalMemory(false);
    }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum NPOTSupport { None, Restricted, Full }
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "standin-" + Environment.MachineName;
        public static string deviceModel => "stand-in";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => "";
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceName => "";
        public static string graphicsDeviceVendor => "";
        public static int graphicsDeviceVendorID => 0;
        public static string graphicsDeviceVersion => "";
        public static int graphicsMemorySize => 0;
        public static int graphicsPixelFillrate => -1;
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 4096;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static int supportedRenderTargetCount => 1;
        public static bool supports3DTextures => false;
        public static bool supportsComputeShaders => false;
        public static bool supportsImageEffects => false;
        public static bool supportsInstancing => false;
        public static bool supportsRenderTextures => false;
        public static bool supportsRenderToCubemap => false;
        public static bool supportsShadows => false;
        public static bool supportsSparseTextures => false;
        public static bool supportsStencil => false;
        public static bool supportsVertexPrograms => false;
        public static bool supportsVibration => false;
    }

    // No Java here: every static call is kept in Calls ("class.method args"). A static field is a blank object
    // (UnityPlayer.currentActivity); the clipboard is kept in memory; the memory line and the push token are
    // fixed; other calls (PareseURL among them) answer nothing: "" for a string, else the default.
    public class AndroidJavaObject : IDisposable
    {
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public static readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();
        static string clipboard = "";
        readonly string name;
        public AndroidJavaClass(string className) { name = className; }
        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add(name + "." + methodName + " " + string.Join(",", args));
            if (methodName == "setClipBoardText") clipboard = (string)args[1];
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            object answer = methodName switch
            {
                "getClipBoardText" => clipboard,
                "getCurPhoneMemInfo" => SystemInfo.systemMemorySize + "MB",
                "getGCMRegistrationToken" => "standin-push-token",
                _ => typeof(T) == typeof(string) ? "" : null,
            };
            return answer == null ? default : (T)answer;
        }
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();
    }
}

namespace UnityEngine.Serialization { internal static class Namespace { } }
namespace UnityEngine.Rendering { internal static class Namespace { } }
namespace UnityEngine.SceneManagement { internal static class Namespace { } }
