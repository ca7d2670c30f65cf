// Stand-in for Unity's engine (UnityEngine): Application, Debug, PlayerPrefs (kept in a file in the
// working folder), Resources (files beside the game), Screen, GUI, Input, the inspector attributes
// and the Android Java bridge, which prints each Java call it stands for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// LinuxPlayer, or the platform that the environment variable UNITY_PLATFORM names.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                // Reads the variable on every get, and a name outside this enum makes Enum.Parse
                // throw, where Unity simply reports the device the game runs on.
                return string.IsNullOrEmpty(name) ? RuntimePlatform.LinuxPlayer : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), name);
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, where Unity opens it in the system's default browser.
            Console.WriteLine("[Open URL] " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
                handler(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        private static readonly object _lock = new object();

        public static void Log(object message) { Write(LogType.Log, Convert.ToString(message), string.Empty); }
        public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message), string.Empty); }
        public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message), string.Empty); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        private static void Write(LogType type, string condition, string stackTrace)
        {
            lock (_lock)
            {
                Console.WriteLine("[" + type + "] " + condition);
                if (stackTrace.Length > 0)
                    Console.Error.WriteLine(stackTrace);
                Application.Raise(condition, stackTrace, type);
            }
        }
    }

    public static class PlayerPrefs
    {
        private const string FILE = "PlayerPrefs.json";
        private static Dictionary<string, object> _values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FILE)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FILE), new JsonSerializerSettings { FloatParseHandling = FloatParseHandling.Double })
                        : new Dictionary<string, object>();
                return _values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, where Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            File.WriteAllText(FILE, JsonConvert.SerializeObject(Values));
        }

        private static T Get<T>(string key, T defaultValue, Func<object, bool> isOfType)
        {
            object value;
            return Values.TryGetValue(key, out value) && isOfType(value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue, v => v is int || v is long); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue, v => v is double); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue, v => v is string); }

        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(FILE, "{}");
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        private static GameObject _holder;
        private static readonly Dictionary<string, GameObject> _placeholders = new Dictionary<string, GameObject>();

        /// <summary>
        /// A TextAsset from Resources/path.json or .txt beside the game; a GameObject as a blank
        /// placeholder where a blank file Resources/path.prefab stands for missing art.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset))
            {
                string found = new[] { ".json", ".txt" }.Select(ext => file + ext).FirstOrDefault(File.Exists);
                return found == null ? null : (T)(Object)new TextAsset(File.ReadAllText(found)) { name = Path.GetFileName(path) };
            }
            if (typeof(T) != typeof(GameObject) || !File.Exists(file + ".prefab"))
                return null;
            GameObject placeholder;
            if (!_placeholders.TryGetValue(path, out placeholder))
            {
                if (_holder == null)
                {
                    _holder = new GameObject("Resources");
                    _holder.SetActive(false);
                }
                // Gives an empty GameObject, kept under an inactive holder and shared per path,
                // rather than the prefab's content that Unity returns.
                placeholder = new GameObject(Path.GetFileName(path));
                placeholder.transform.SetParent(_holder.transform, false);
                _placeholders[path] = placeholder;
            }
            return (T)(Object)placeholder;
        }

        /// <summary>
        /// Every live object of the type, inactive ones and prefabs included.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return GameObject.all.OfType<T>().Concat(GameObject.all.SelectMany(go => go.components).OfType<T>()).ToArray();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity reports the real window or screen size; sleepTimeout
        /// below is only stored and changes nothing.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class GUI
    {
        /// <summary>
        /// The labels drawn in this frame's OnGUI; part of what the screen shows.
        /// </summary>
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text)
        {
            // Only records the text: the rectangle is ignored and nothing is drawn, unlike Unity's
            // immediate-mode label.
            labels.Add(text);
        }
    }

    /// <summary>
    /// Reads what the host sets: held axes (a drag on Mouse X) and the device's tilt.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        /// <summary>
        /// Has a public setter, unlike Unity's read-only property.
        /// </summary>
        public static Vector3 acceleration { get; set; }

        public static float GetAxis(string axisName)
        {
            float value;
            // An axis never set gives 0 here, where Unity throws an ArgumentException for an axis
            // that its input settings do not define.
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>
        /// There is no keyboard or joystick here; the on-screen buttons go through
        /// CrossPlatformInputManager.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text, like the arguments of the other inspector attributes below, is dropped,
        /// as there is no inspector here.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    /// <summary>
    /// There is no Java here: each call prints the Java call it stands for and returns a stand-in.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args) : this(className, false)
        {
            Print("new " + className, args);
        }

        protected AndroidJavaObject(string className, bool isClass)
        {
            _className = className;
        }

        protected static void Print(string call, object[] args)
        {
            Console.WriteLine("[Java] " + call + "(" + string.Join(", ", args.Select(a => Convert.ToString(a))) + ")");
        }

        public override string ToString()
        {
            return _className;
        }

        internal static T Result<T>(string className)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className, false) : default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Print(_className + "." + methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Print(_className + "." + methodName, args);
            return Result<T>(_className + "." + methodName + "()");
        }

        public T GetStatic<T>(string fieldName)
        {
            Console.WriteLine("[Java] " + _className + "." + fieldName);
            return Result<T>(_className + "." + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// The on-screen controls: axes held and buttons pressed by the host, a press down for one
    /// frame.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly HashSet<string> _down = new HashSet<string>();

        public static float GetAxis(string name)
        {
            float value;
            return _axes.TryGetValue(name, out value) ? value : 0f;
        }

        public static bool GetButtonDown(string name)
        {
            return _down.Contains(name);
        }

        public static void SetAxis(string name, float value)
        {
            _axes[name] = value;
        }

        public static void SetButtonDown(string name)
        {
            _down.Add(name);
        }

        internal static void EndFrame()
        {
            _down.Clear();
        }
    }
}
