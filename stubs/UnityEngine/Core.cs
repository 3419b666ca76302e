// Stand-in for the Unity engine's core API that the scripts call: Application, Time, Mathf, the
// value types, Debug, Input, Screen, SystemInfo, GUI, textures and sprites, Resources, PlayerPrefs,
// JsonUtility, audio and microphone, yield instructions, attributes and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the Unity API the scripts call, fed by the host through environment variables,
    /// files under Assets and persistentDataPath, and Player for frames, scenes and quitting.
    /// </summary>
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum ScreenOrientation { Portrait, Landscape }

    public enum KeyCode { None, Escape }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA_PATH, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                // The folder comes from UNITY_PERSISTENT_DATA_PATH or the user's home and is
                // created on each read, unlike Unity, where the player picks a per-platform
                // folder.
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "EnglishCourse");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

        public static NetworkReachability internetReachability
        {
            get
            {
                // Offline only when UNITY_OFFLINE is 1, unlike Unity, which asks the device for
                // its network state.
                return Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        /// <summary>
        /// Only prints the URL, unlike Unity, which opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit() { Player.Quit(); }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Fixed at a sixtieth of a second unless the host sets it, unlike Unity, which measures
        /// each frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }

        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && c == this; }
        public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    [Serializable]
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        /// <summary>A pressed key is down for one frame only, so it is also down in that frame.</summary>
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key); }

        /// <summary>Host side: the key is down during the next frame.</summary>
        public static void Press(KeyCode key) { held.Add(key); }

        internal static void Release() { held.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720, unlike Unity, which reports the real window or display size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>Stable on one machine: a hash of the machine and user names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        /// <summary>
        /// Draws nothing, unlike Unity, and GUI.color and depth are only stored.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// A string held in memory, unlike Unity, which reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads the size from a PNG or JPEG header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Keeps no pixels, unlike Unity, which decodes the image into the texture.
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            for (int i = 2; i + 9 < data.Length && data[0] == 0xFF && data[1] == 0xD8;)
            {
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + BigEndian(data, i + 2, 2);
            }
            return false;
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) value = value << 8 | data[at + i];
            return value;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored, unlike Unity, which stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Font : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            // Searches Assets/Resources on disk, takes the first file of that name with any
            // extension, and gives null for any type but TextAsset, unlike Unity, which loads any
            // asset type.
            string file = Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)), Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string folder = Path.Combine(Folder, path);
            // Gives sprites from .png files only, sorted by ordinal file name, and an empty array
            // for any other type, unlike Unity.
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(folder)) return found.ToArray();
            foreach (string file in Directory.GetFiles(folder, "*.png").OrderBy(f => f, StringComparer.Ordinal))
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(file));
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprite.name = Path.GetFileNameWithoutExtension(file);
                found.Add((T)(Object)sprite);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Frees nothing, unlike Unity.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Kept in a file under persistentDataPath, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        /// <summary>
        /// Each call rereads the file and each SetFloat rewrites it at once, unlike Unity, which
        /// holds the values in memory until Save or quit.
        /// </summary>
        static Dictionary<string, string> Read()
        {
            if (!File.Exists(File_)) return new Dictionary<string, string>();
            return File.ReadAllLines(File_).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Read().TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            File.WriteAllLines(File_, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>Fields only, like Unity: public or [SerializeField] fields of serializable types.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteFields(writer, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return (T)Read(doc.RootElement, typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(Player.IsSerialized);
        }

        static void Write(Utf8JsonWriter w, object value, Type type)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Object _: w.WriteNullValue(); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); return;
                case IConvertible c when type.IsPrimitive: w.WriteNumberValue(c.ToInt64(null)); return;
                case IList list:
                    w.WriteStartArray();
                    foreach (object item in list) Write(w, item, item?.GetType());
                    w.WriteEndArray();
                    return;
            }
            WriteFields(w, value, type);
        }

        static void WriteFields(Utf8JsonWriter w, object value, Type type)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(value), f.FieldType);
            }
            w.WriteEndObject();
        }

        static object Read(JsonElement e, Type type)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : null;
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(x, item)).ToList() : new List<object>();
                if (!type.IsArray)
                {
                    var list = (IList)Activator.CreateInstance(type);
                    items.ForEach(x => list.Add(x));
                    return list;
                }
                Array array = Array.CreateInstance(item, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Fields(type))
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(f.Name, out JsonElement v) && v.ValueKind != JsonValueKind.Null)
                    f.SetValue(result, Read(v, f.FieldType));
            return result;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound plays and isPlaying stays true until Pause or Stop, unlike Unity, where it
        /// turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>One device by default, recording no sound; the host may set the device list.</summary>
    public static class Microphone
    {
        static readonly HashSet<string> recording = new HashSet<string>();

        public static string[] devices { get; set; } = { "Built-in Microphone" };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording.Add(deviceName);
            return new AudioClip { name = "Microphone", length = lengthSec };
        }

        public static bool IsRecording(string deviceName) { return recording.Contains(deviceName); }

        public static void End(string deviceName) { recording.Remove(deviceName); }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Player.LoadScene(sceneName); }
    }
}
