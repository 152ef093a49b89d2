// Stand-in for Unity's engine (UnityEngine.dll): Time, Application, PlayerPrefs, Debug, JsonUtility, Resources, LayerMask, Screen and the platform classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            unscaledTime += seconds;
            // This advances by the simulated seconds given, not by wall-clock time as Unity's
            // realtimeSinceStartup does.
            realtimeSinceStartup += seconds;
            time += deltaTime;
        }

        internal static void ResetAll()
        {
            deltaTime = time = unscaledTime = realtimeSinceStartup = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static string persistentPath;
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                // This is a fixed folder under the system temp path, shared by every run until it
                // is deleted, where Unity uses a folder per application.
                if (persistentPath == null)
                    persistentPath = Path.Combine(Path.GetTempPath(), "unity-standin");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }

        public static NetworkReachability internetReachability => reachability;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This only logs the address; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        internal static void ResetAll()
        {
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>Public and [SerializeField] fields, as Unity's serializer sees them.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = MakeOptions(false);
        static readonly JsonSerializerOptions pretty = MakeOptions(true);

        static JsonSerializerOptions MakeOptions(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                // Only object-kind types are cut down to fields. Dictionaries and collections keep
                // System.Text.Json's own handling, so a Dictionary field is written here though
                // Unity's JsonUtility skips it. Nested classes also need no [Serializable]
                // attribute here, as they do in Unity.
                if (info.Kind != JsonTypeInfoKind.Object)
                    return;
                info.Properties.Clear();
                for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField))))
                            continue;
                        var field = f;
                        var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = o => field.GetValue(o);
                        p.Set = (o, v) => field.SetValue(o, v);
                        info.Properties.Add(p);
                    }
            });
            return new JsonSerializerOptions { TypeInfoResolver = resolver, WriteIndented = indented, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, plain);
    }

    /// <summary>Objects the host registered under a path.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path, Type type)
        {
            return registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    /// <summary>Unity's built-in layers, and the project's own from Layers.txt beside the assembly (one "index name" a line).</summary>
    public struct LayerMask
    {
        static Dictionary<string, int> layers;

        public int value;

        static Dictionary<string, int> Layers
        {
            get
            {
                if (layers != null)
                    return layers;
                layers = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
                string file = Path.Combine(AppContext.BaseDirectory, "Layers.txt");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
                    {
                        var parts = line.Trim().Split(new[] { ' ' }, 2);
                        layers[parts[1].Trim()] = int.Parse(parts[0]);
                    }
                return layers;
            }
        }

        public static int NameToLayer(string layerName) => layerName != null && Layers.TryGetValue(layerName, out var i) ? i : -1;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static float dpi { get; internal set; } = 420;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    /// <summary>Throws on use: this is not Android.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new Exception("AndroidJavaObject: not on Android (" + className + ")");
        protected AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) => throw new Exception("not on Android");
        public T Call<T>(string methodName, params object[] args) => throw new Exception("not on Android");
        public T Get<T>(string fieldName) => throw new Exception("not on Android");
        public T GetStatic<T>(string fieldName) => throw new Exception("not on Android");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw new Exception("AndroidJavaClass: not on Android (" + className + ")");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        /// <summary>
        /// The height is dropped, unlike Unity's SpaceAttribute, which keeps it in a height field.
        /// </summary>
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity's HeaderAttribute, which keeps it in a header
        /// field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is dropped, unlike Unity's attribute, which exposes it as oldName.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
