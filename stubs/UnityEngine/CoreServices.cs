// Stand-in for Unity's engine services (Time, Input, PlayerPrefs, Resources, TextAsset, Application, Screen, Debug,
// coroutine yield instructions, AsyncOperation, SceneManagement, Profiling): plain C# replacement for the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Time moves only when the host calls Advance, and deltaTime takes whatever dt it is
        /// given, with no cap such as Unity's maximumDeltaTime.
        /// </summary>
        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }

    public enum KeyCode { Escape = 27, Mouse0 = 323 }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as set by the host through Runtime.SetMouse / Runtime.PressKey for the coming frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(),
            _up = new HashSet<KeyCode>(), _tapped = new HashSet<KeyCode>();
        static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static int touchCount => _touches.Count;
        public static Touch GetTouch(int index) => _touches[index];

        /// <summary>
        /// The mouse is also reported as one touch, both while it is pressed and on the frame it is
        /// released, which Unity's own mouse input does not produce.
        /// </summary>
        internal static void SetMouse(Vector3 position, bool pressed)
        {
            var held = _held.Contains(KeyCode.Mouse0);
            Vector2 delta = position - mousePosition;
            mousePosition = position;
            if (pressed && !held) { _held.Add(KeyCode.Mouse0); _down.Add(KeyCode.Mouse0); }
            if (!pressed && held) { _held.Remove(KeyCode.Mouse0); _up.Add(KeyCode.Mouse0); }
            _touches.Clear();
            if (pressed || held)
                _touches.Add(new Touch
                {
                    position = position,
                    phase = !held ? TouchPhase.Began : !pressed ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary
                });
        }

        /// <summary>
        /// A pressed key is held for that frame only: EndFrame releases it, so GetKeyUp is true on
        /// the next frame.
        /// </summary>
        internal static void Press(KeyCode key) { _down.Add(key); _held.Add(key); _tapped.Add(key); }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            foreach (var k in _tapped) { _held.Remove(k); _up.Add(k); }
            _tapped.Clear();
            for (var i = _touches.Count - 1; i >= 0; i--)
                if (_touches[i].phase == TouchPhase.Ended) _touches.RemoveAt(i);
                else _touches[i] = new Touch { position = _touches[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Reset()
        {
            _held.Clear(); _down.Clear(); _up.Clear(); _tapped.Clear(); _touches.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Stored in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> _data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Data => _data ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        // Values are kept as "i:5", "f:0.5" or "s:text"; a value read as another type gives the default, as in Unity.
        static string Get(string key, char kind) => Data.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;
        /// <summary>
        /// Every set rewrites the file at once, whereas Unity writes PlayerPrefs only on Save or
        /// when the application quits.
        /// </summary>
        static void Set(string key, char kind, string value) { Data[key] = kind + ":" + value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) =>
            Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;

        internal TextAsset(byte[] bytes) => _bytes = bytes;

        public string text => new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    /// <summary>
    /// TextAssets from &lt;AppContext.BaseDirectory&gt;/Resources/&lt;path&gt;.(txt|json|csv|bytes|xml);
    /// Sprite, Texture2D and AudioClip loads give blank placeholders named after the path's last part.
    /// </summary>
    public static class Resources
    {
        static readonly string[] _textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var name = Path.GetFileName(path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in _textExtensions)
                {
                    var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
            // These types give a placeholder even when no asset exists at the path, where Unity's
            // Resources.Load gives null.
            if (systemTypeInstance == typeof(Sprite)) return new Sprite(new Rect(0, 0, 100, 100)) { name = name };
            if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture)) return new Texture2D(100, 100) { name = name };
            if (systemTypeInstance == typeof(AudioClip)) return Runtime.Clip(name, 1f);
            return null;
        }
    }

    public enum RuntimePlatform { Android = 11 }

    public enum SystemLanguage { English, French, German, Italian, Portuguese, Russian, Spanish }

    public static class Application
    {
        public static string persistentDataPath => Runtime.PersistentDataPath;
        /// <summary>
        /// Always Android, whatever the host machine, where Unity reports the platform it actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>The device's language: the process's UI culture (LANG), English where it is none of the enum's.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.GetValues<SystemLanguage>().FirstOrDefault(l => CultureInfo.CurrentUICulture.EnglishName.StartsWith(l.ToString()));
        /// <summary>
        /// A fixed package name, where Unity's comes from the build settings.
        /// </summary>
        public static string identifier => "com.example.game";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only logs the address, where Unity opens it with the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Runtime.Log("[application] open URL " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen, where Unity reports the real display or window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    /// <summary>Log prints only when Runtime.Verbose; errors always print and go to Runtime.Errors.</summary>
    public static class Debug
    {
        public static void Log(object message) { if (Runtime.Verbose) Runtime.Log("[debug] " + message); }
        public static void LogError(object message)
        {
            var line = "[error] " + message;
            Runtime.Errors.Add(line);
            Runtime.Log(line);
        }
        public static void LogException(Exception exception) => LogError(exception);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) => m_Seconds = seconds;
    }

    /// <summary>Yielded like a nested enumerator: the coroutine waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>What StartCoroutine returns; yield it to wait for that coroutine to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _frame;
        internal float _until;
        internal bool _done;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float _progress;
        bool _done;

        public virtual bool isDone => _done;
        public float progress => isDone ? 1f : _progress;
        public bool allowSceneActivation { get; set; } = true;

        internal virtual void Tick() { }
        internal void Complete() => _done = true;
    }

    // A scene load: progress climbs to 0.9 over three frames, then the scene activates on the first frame that
    // allowSceneActivation is true.
    internal sealed class SceneLoadOperation : AsyncOperation
    {
        internal string _scene;

        internal override void Tick()
        {
            if (_progress < 0.9f) _progress = Math.Min(0.9f, _progress + 0.3f);
            else if (allowSceneActivation) { Runtime.Activate(_scene); Complete(); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are the builders registered with Runtime.RegisterScene; a load activates at the next frame's start.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Runtime._activeScene };
        public static void LoadScene(string sceneName) => Runtime.StartLoad(sceneName, true);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Runtime.StartLoad(sceneName, false);
    }
}

// Only named by a using directive in the scripts.
namespace UnityEngine.Profiling
{
    public static class Profiler { }
}
