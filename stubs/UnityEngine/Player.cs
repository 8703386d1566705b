// Stand-in for the Unity player (UnityEngine): the one scene, the Awake/Start/Update messages and
// the frame call, plus what the host sets and scripts only read (input, screen, device, language).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: what the host program does as the Unity player.
    /// </summary>
    public static class Player
    {
        private static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<Component> AllComponents = new List<Component>();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static TimeSpan _lastFrame = TimeSpan.FromSeconds(-1);
        private static bool _loading;

        public static Vector3 MousePosition;
        public static bool MouseButton;
        public static Touch[] Touches = new Touch[0];
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static int ScreenWidth = 600;
        public static int ScreenHeight = 800;
        public static int MaxTextureSize = 4096;
        public static bool SupportsARGB32 = true;
        public static SystemLanguage Language = SystemLanguage.English;
        public static string DataPath = Path.Combine(Path.GetTempPath(), "fluid-player");

        /// <summary>
        /// Every Graphics.Blit since the current frame began.
        /// </summary>
        public static readonly List<BlitPass> Passes = new List<BlitPass>();
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        public static bool Quitting { get; internal set; }
        public static int FrameCount { get; private set; }

        internal static float Time { get { return (float)Clock.Elapsed.TotalSeconds; } }

        /// <summary>
        /// Empties the scene and the outside services; objects made until StartScene wait for their Awake.
        /// </summary>
        public static void NewScene()
        {
            Roots.Clear();
            AllComponents.Clear();
            Prefabs.Clear();
            Passes.Clear();
            KeysDown.Clear();
            MousePosition = Vector3.zero;
            MouseButton = false;
            Touches = new Touch[0];
            Quitting = false;
            FrameCount = 0;
            _loading = true;
            Soomla.Store.SoomlaStore.Reset();
            Facebook.Unity.FB.Reset();
            global::NativeToolkit.Reset();
        }

        /// <summary>
        /// The scene is loaded: every component of an active object wakes, in the order it was added.
        /// </summary>
        public static void StartScene()
        {
            _loading = false;
            foreach (var component in AllComponents.ToList().Where(c => c.gameObject.activeInHierarchy))
            {
                Awake(component);
            }
        }

        /// <summary>
        /// Takes an object out of the scene and lets Resources.Load find it as a prefab.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            Roots.Remove(prefab);
            Prefabs[path] = prefab;
        }

        /// <summary>
        /// One frame, at least 1/60 s after the last one ended: Start for what has not started, then Update
        /// for enabled behaviours of active objects. Keys held for this frame are let go after it, and
        /// fingers stop moving.
        /// </summary>
        public static void RunFrame()
        {
            var wait = _lastFrame + TimeSpan.FromSeconds(1 / 60.0) - Clock.Elapsed;
            if (wait > TimeSpan.Zero)
            {
                System.Threading.Thread.Sleep(wait);
            }
            Passes.Clear();
            FrameCount++;
            foreach (var component in Live().Where(c => !c.Started))
            {
                component.Started = true;
                Send(component, "Start");
            }
            foreach (var component in Live())
            {
                Send(component, "Update");
            }
            KeysDown.Clear();
            Touches = Touches.Select(t => new Touch { position = t.position }).ToArray();
            _lastFrame = Clock.Elapsed;
        }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            return Roots.ToList().SelectMany(root => root.Hierarchy()).Where(go => go.activeInHierarchy);
        }

        internal static IEnumerable<Component> Components()
        {
            return AllComponents;
        }

        internal static void Register(Component component)
        {
            AllComponents.Add(component);
        }

        internal static void AddRoot(GameObject gameObject)
        {
            Roots.Add(gameObject);
        }

        internal static void RemoveRoot(GameObject gameObject)
        {
            Roots.Remove(gameObject);
        }

        internal static bool IsRoot(GameObject gameObject)
        {
            return Roots.Contains(gameObject);
        }

        internal static void Awake(Component component)
        {
            if (!_loading && !component.Awoken && IsInScene(component.gameObject))
            {
                component.Awoken = true;
                Send(component, "Awake");
            }
        }

        private static bool IsInScene(GameObject gameObject)
        {
            while (gameObject.transform.parent != null)
            {
                gameObject = gameObject.transform.parent.gameObject;
            }
            return IsRoot(gameObject);
        }

        private static IEnumerable<Component> Live()
        {
            return AllComponents.ToList().Where(c => c.Awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled));
        }

        private static void Send(Component component, string message)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        // A Start that returns IEnumerator is only called, so its iterator body
                        // never runs, where Unity runs it as a coroutine.
                        method.Invoke(component, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Italian,
        Japanese,
        Portuguese,
        Russian,
        Spanish,
        Unknown
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Player.MousePosition; } }
        /// <summary>
        /// Always zero here, where Unity reports the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static bool multiTouchEnabled { get { return true; } }
        public static int touchCount { get { return Player.Touches.Length; } }
        public static Touch[] touches { get { return Player.Touches.ToArray(); } }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 can read as held here, with any touch counting as a press, while Unity
            // also reports the right and middle buttons.
            return button == 0 && (Player.MouseButton || Player.Touches.Length > 0);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Player.KeysDown.Contains(key);
        }

        /// <summary>
        /// No keyboard or joystick axes are set up in the stand-in.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0;
        }
    }

    public static class Screen
    {
        public static int width { get { return Player.ScreenWidth; } }
        public static int height { get { return Player.ScreenHeight; } }
    }

    public static class SystemInfo
    {
        public static int maxTextureSize { get { return Player.MaxTextureSize; } }
        public static bool supportsRenderTextures { get { return true; } }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
        {
            return format != RenderTextureFormat.ARGB32 || Player.SupportsARGB32;
        }
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get { return Player.Language; } }
        public static string persistentDataPath { get { return Player.DataPath; } }

        public static void Quit()
        {
            // Only sets the flag, where Unity shuts the player down.
            Player.Quitting = true;
        }

        /// <summary>
        /// No renderer: the capture is a blank image of the screen's size.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static class Time
    {
        /// <summary>
        /// Wall-clock seconds since the stopwatch started, read anew on each call and not reset by
        /// NewScene, so it moves during a frame. Unity's Time.time stays fixed for the frame and
        /// follows Time.timeScale.
        /// </summary>
        public static float time { get { return Player.Time; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Kept in a file under Application.persistentDataPath, written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath { get { return Path.Combine(Player.DataPath, "PlayerPrefs.json"); } }

        /// <summary>
        /// A key last set with SetString is parsed as a number here, so text that is not an integer
        /// throws, where Unity keeps each key's type and returns 0.
        /// </summary>
        public static int GetInt(string key) { return int.Parse(Get(key, "0")); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        private static string Get(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Player.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }
    }
}
