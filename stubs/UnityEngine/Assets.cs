// Stand-in for Unity's assets and small engine services: TextAsset, textures and sprites, meshes,
// materials, audio (no sound device: a source plays for its clip's length over its pitch),
// particles, camera, canvas, Debug, Application, Screen, PlayerPrefs, the inspector attributes and
// the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object { public string text { get; internal set; } }
    public class Texture : Object { public int width { get; internal set; } public int height { get; internal set; } }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }

    public class Sprite : Object
    {
        /// <summary>
        /// Keeps only the texture's name and drops rect and pivot, which a Unity sprite keeps.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class Mesh : Object { }
    public class Material : Object { }
    public class AudioClip : Object { public float length { get; internal set; } }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        public Material material { get => m_Material; set => m_Material = value; }
    }

    public class MeshRenderer : Renderer { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        float end = -1, left = -1;
        /// <summary>
        /// Nothing sounds here: playing lasts clip length over pitch seconds of unscaled time (a 3
        /// s clip at pitch 2 ends after 1.5 s), or forever when looping, instead of following real
        /// playback as in Unity.
        /// </summary>
        public bool isPlaying => clip != null && end >= 0 && (loop || Time.unscaledTime < end);
        public void Play() { left = -1; end = clip == null ? -1 : Time.unscaledTime + clip.length / pitch; }
        public void Pause() { if (isPlaying) left = Math.Max(0, end - Time.unscaledTime); end = -1; }
        public void UnPause() { if (left >= 0) end = Time.unscaledTime + left; left = -1; }
    }

    public static class AudioListener { public static float volume { get; set; } = 1; }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1;
        float end = -1;
        public Color startColor { get; set; }
        /// <summary>
        /// A fresh copy is made on each read, so setting duration on it changes nothing, unlike
        /// Unity's MainModule, which writes through to its particle system.
        /// </summary>
        public MainModule main => new MainModule { duration = m_Duration };
        internal bool isPlaying => Time.time < end;
        public void Play() => end = Time.time + m_Duration;
        public void Stop() => end = -1;
        public struct MainModule { public float duration; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>Pinhole projection (vertical field of view 60°) onto the 1080 × 1920 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            // A fixed 60° field of view and the fixed screen replace the camera's own settings; f
            // is 960 / tan 30°, about 1663 pixels.
            float f = Screen.height / 2f / (float)Math.Tan(30 * Mathf.Deg2Rad);
            if (c.z <= 1e-4f) return new Vector3(-1, -1, c.z);
            return new Vector3(Screen.width / 2f + c.x / c.z * f, Screen.height / 2f + c.y / c.z * f, c.z);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true;
        public float alpha { get => m_Alpha; set => m_Alpha = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }

    public interface ILogger { bool logEnabled { get; set; } }

    public static class Debug
    {
        class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string prefix, object message) { if (unityLogger.logEnabled) Host.Print(prefix + message); }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[warning] ", message);
        public static void LogError(object message) => Write("[error] ", message);
    }

    public static class Application
    {
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string p && p != ""
                ? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "fruit-knife");
        public static void Quit() { Host.Print("[app] quit"); Host.quit = true; }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>Kept in a file, playerprefs.json, under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        /// <summary>
        /// Reads the whole file on each call, and SetInt writes it back at once, whereas Unity
        /// keeps the values in memory until Save or quit.
        /// </summary>
        static Dictionary<string, int> Read() => System.IO.File.Exists(File)
            ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, int>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, int>();
        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value)
        {
            var d = Read();
            d[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, System.Text.Json.JsonSerializer.Serialize(d));
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }

    /// <summary>
    /// The Android bridge: a Java class is a plain object that the start registered under its Java
    /// class name; statics are read and methods called by reflection.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, object> classes = new Dictionary<string, object>();
        public static void Register(string className, object javaSide) => classes[className] = javaSide;

        internal object target;
        internal AndroidJavaObject(object target) { this.target = target; }
        protected AndroidJavaObject(string className)
        {
            if (!classes.TryGetValue(className, out target)) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            Type t = target.GetType();
            object v = t.GetField(fieldName, all) is FieldInfo f ? f.GetValue(target) : t.GetProperty(fieldName, all)?.GetValue(target);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(v) : (T)v;
        }

        public void Call(string methodName, params object[] args)
        {
            var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            m.Invoke(target, args);
        }

        /// <summary>
        /// Does nothing here, where Unity releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
