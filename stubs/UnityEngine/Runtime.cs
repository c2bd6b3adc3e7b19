// Stand-in for the Unity engine (UnityEngine): Time, Debug, PlayerPrefs, Resources, Input, Screen, Application, Handheld, LayerMask, assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The virtual clock: each frame is 1/60 s of unscaled time.</summary>
    public static class Time
    {
        const float FrameTime = 1f / 60f;
        static float frameDelta, fixedStep = 0.02f, scale = 1f;
        static bool inFixed;
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float deltaTime => inFixed ? fixedStep : frameDelta;
        /// <summary>
        /// This is always 1/60 here; Unity measures the real time since the last frame.
        /// </summary>
        public static float unscaledDeltaTime => FrameTime;
        public static float fixedDeltaTime { get => fixedStep; set => fixedStep = value; }
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void BeginFrame()
        {
            frameCount++;
            frameDelta = FrameTime * scale;
            time += frameDelta;
        }
        internal static void BeginFixed() => inFixed = true;
        internal static void EndFixed() => inFixed = false;
        internal static void Reset() { frameCount = 0; time = frameDelta = 0f; fixedStep = 0.02f; scale = 1f; inFixed = false; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.WriteLine(message);
        public static void LogWarning(object message) => Engine.Log.WriteLine("warning: " + message);
        public static void LogError(object message) => Engine.Log.WriteLine("error: " + message);
        public static void LogException(Exception exception) => Engine.Log.WriteLine("exception: " + exception.GetType().Name + ": " + exception.Message
            + Environment.NewLine + exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    /// <summary>Preferences in memory; kept in a JSON file (key to value) when <see cref="FilePath"/> is set.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Not a Unity API: the JSON file the preferences are read from and saved to (none: memory only).</summary>
        public static string FilePath { get; private set; }

        /// <summary>Not a Unity API: reads the preferences from a JSON file of keys to numbers or strings, and saves there from now on.</summary>
        public static void Load(string path)
        {
            FilePath = path;
            values.Clear();
            if (!File.Exists(path)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            foreach (var p in doc.RootElement.EnumerateObject())
                values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.ToString();
        }

        public static void Save()
        {
            if (FilePath == null) return;
            using var stream = File.Create(FilePath);
            using var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            w.WriteStartObject();
            foreach (var kv in values.OrderBy(kv => kv.Key, StringComparer.Ordinal))
                if (kv.Value is int i) w.WriteNumber(kv.Key, i); else w.WriteString(kv.Key, (string)kv.Value);
            w.WriteEndObject();
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        internal static void Reset() { values.Clear(); FilePath = null; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Not a Unity API: what Resources.Load finds under a path (a prefab's root GameObject, a Sprite, an AudioClip...).</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (!assets.TryGetValue(path, out var asset)) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
        internal static void Reset() => assets.Clear();
    }

    public enum KeyCode { K = 107, L, T = 116, U }

    public static class Input
    {
        static bool mouseHeld;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// Only button 0 is ever down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// This is true only in the frame after PressKey, like GetKeyDown; Unity's GetKey stays
        /// true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        /// <summary>Not a Unity API: a touch goes down (true) or up (false).</summary>
        public static void SetTouch(bool down) => mouseHeld = down;
        /// <summary>Not a Unity API: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void EndFrame() { keys.Clear(); }
        internal static void Reset() { EndFrame(); mouseHeld = false; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The size takes effect at once here; Unity applies it when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Log.WriteLine("vibrate");
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        /// <summary>Not a Unity API: gives a layer its name (the project's layer settings).</summary>
        public static void Define(int layer, string name) => names[layer] = name;

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
        internal static void Reset()
        {
            Array.Clear(names, 0, names.Length);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>A blank image: a name, nothing to draw.</summary>
    public class Sprite : Object
    {
        /// <summary>Not a Unity API: the start makes its blank placeholders with it.</summary>
        public static Sprite Create(string name) => new Sprite { name = name };
        /// <summary>
        /// This is always 0 here, and GetPhysicsShape leaves the list empty; Unity reports the
        /// sprite's physics shapes.
        /// </summary>
        public int GetPhysicsShapeCount() => 0;
        public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape) => 0;
    }

    /// <summary>A sound with a name and no samples.</summary>
    public class AudioClip : Object
    {
        /// <summary>Not a Unity API: the start makes its placeholder clips with it.</summary>
        public static AudioClip Create(string name) => new AudioClip { name = name };
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
