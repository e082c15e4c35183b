// Stand-in for the Unity engine's runtime (UnityEngine.Time, Screen, Input, Debug, Application,
// Resources, PlayerPrefs) and for the player loop that runs the game's MonoBehaviours: Awake, Start,
// Update, coroutines and LateUpdate, one frame at a fixed 1/60 s of game time. It prints what a
// player would see, with the game time. Missing art is blank: a prefab, sprite or clip loads as an
// empty placeholder. It is not an engine rebuild.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Counts frames at a fixed 60 per second rather than real elapsed time as Unity's does, so
        /// at frame 90 this gives 1.5 whatever the wall clock says.
        /// </summary>
        public static float time { get { return EngineLoop.s_frame / EngineLoop.FrameRate; } }
        public static float deltaTime { get { return 1f / EngineLoop.FrameRate; } }
        /// <summary>
        /// Equals game time here, where Unity's is wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Screen
    {
        internal static int s_width = 1280;
        internal static int s_height = 720;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        /// <summary>
        /// Fixed at 320 here, where Unity reports the device's own value.
        /// </summary>
        public static float dpi { get; internal set; } = 320f;
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_width = width;
            s_height = height;
            EngineLoop.Show("screen " + width + "x" + height);
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // What the host's input script set for this frame.
    public static class Input
    {
        internal static float s_mouseX;
        internal static float s_mouseY;
        internal static readonly bool[] s_button = new bool[3];
        internal static readonly bool[] s_buttonDown = new bool[3];
        internal static readonly bool[] s_buttonUp = new bool[3];
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static Touch[] s_touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static float GetAxis(string axisName)
        {
            // Only the two mouse axes answer. Any other name gives 0 here, where Unity throws an
            // ArgumentException for an axis that is not set up.
            if (axisName == "Mouse X") return s_mouseX;
            if (axisName == "Mouse Y") return s_mouseY;
            return 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return s_button[button]; }
        public static bool GetMouseButtonDown(int button) { return s_buttonDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_buttonUp[button]; }

        // What lasts one frame only is cleared after it.
        internal static void EndFrame()
        {
            s_mouseX = 0f;
            s_mouseY = 0f;
            Array.Clear(s_buttonDown, 0, 3);
            Array.Clear(s_buttonUp, 0, 3);
            s_keysDown.Clear();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here, unlike Unity, where development builds and the Editor give true.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { EngineLoop.Show("log: " + message); }
        public static void LogError(object message) { EngineLoop.Show("error: " + message); }
    }

    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22,
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        /// <summary>
        /// Stored only: the loop keeps its fixed 60 frames a second whatever this holds.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        // The device the host plays: Windows unless its option says otherwise.
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        // Loads at the end of the frame: every object that DontDestroyOnLoad did not keep goes.
        public static void LoadLevel(string name)
        {
            EngineLoop.s_pendingScene = name;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        // A TextAsset is read from the file under Resources with that path; anything else is art,
        // and loads as a blank prefab of that name.
        public static Object Load(string path)
        {
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                string file = Path.Combine(EngineLoop.ResourcesRoot, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            // Never null here: a path with no file gives the blank prefab, cached per path so
            // repeated loads share one object, where Unity returns null.
            return Blank(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            // Any path gives a new blank clip, found or not, where Unity returns null for a
            // missing clip.
            if (typeof(T) == typeof(AudioClip)) return (T)(Object)new AudioClip { name = Path.GetFileName(path) };
            return Load(path) as T;
        }

        static GameObject Blank(string path)
        {
            GameObject prefab;
            if (!s_prefabs.TryGetValue(path, out prefab))
            {
                prefab = new GameObject(Path.GetFileName(path), true);
                s_prefabs[path] = prefab;
            }
            return prefab;
        }

        // A sprite sheet is as many blank sprites as the host's asset table gives it.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            int count;
            EngineLoop.s_spriteSheets.TryGetValue(path, out count);
            // Types other than Sprite, and sheets not in the table, give an empty array here.
            T[] items = new T[typeof(T) == typeof(Sprite) ? count : 0];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = (T)(Object)new Sprite { name = path + "_" + i };
            }
            return items;
        }
    }

    // The player loop: scenes, messages, coroutines and the printed screen.
    internal static class EngineLoop
    {
        internal const float FrameRate = 60f;

        internal static int s_frame;
        internal static string s_pendingScene;
        internal static TextWriter Out = Console.Out;
        internal static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static Func<string, Type[]> SceneTable = name => null;
        internal static readonly Dictionary<string, int> s_spriteSheets = new Dictionary<string, int>();
        internal static readonly List<Exception> Exceptions = new List<Exception>();
        // The native dialogs on screen, oldest first: each takes the answer the input script gives.
        internal static readonly List<Action<string>> s_dialogs = new List<Action<string>>();

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> s_timers = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        // Back to a fresh start: no objects, time 0, the fixed random seed.
        internal static void Reset()
        {
            foreach (GameObject root in s_roots.ToArray()) root.DestroyNow();
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_timers.Clear();
            Everyplay.Reset();
            Exceptions.Clear();
            s_dialogs.Clear();
            s_frame = 0;
            s_pendingScene = null;
            // Seeded with 0 at each reset, so random draws repeat from run to run, unlike Unity's
            // varying seed.
            Random.s_random = new System.Random(0);
            Application.platform = RuntimePlatform.WindowsPlayer;
            Screen.s_width = 1280;
            Screen.s_height = 720;
            Input.EndFrame();
            Input.s_touches = new Touch[0];
            Array.Clear(Input.s_button, 0, 3);
        }

        internal static void Show(string what)
        {
            Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,7:F3}] {1}", Time.time, what));
        }

        // What a stand-in does a while later, at the start of the frame it falls in.
        internal static void After(float seconds, Action action)
        {
            s_timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
        }

        internal static IEnumerable<GameObject> Roots() { return s_roots.ToArray(); }
        internal static void AddRoot(GameObject go) { s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
        internal static void AddBehaviour(MonoBehaviour mb) { s_behaviours.Add(mb); }

        internal static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // Loads a scene now: the old scene's objects go, the table's scripts for the new one come,
        // each on an object of its own name, and have their Awake.
        internal static void LoadScene(string name)
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                if (!root.m_persistent) root.DestroyNow();
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_owner.m_destroyed);
            Type[] scripts = SceneTable(name);
            Show("scene " + name + (scripts == null ? " (not in the scene table: loaded empty)" : ""));
            List<GameObject> made = new List<GameObject>();
            foreach (Type t in scripts ?? new Type[0])
            {
                GameObject go = new GameObject(t.Name);
                go.m_activeSelf = false;
                go.AddComponent(t);
                made.Add(go);
            }
            foreach (GameObject go in made)
            {
                go.m_activeSelf = true;
                go.Awaken();
            }
        }

        // One frame: Start where due, Update, coroutines, LateUpdate, then a scene load if asked.
        internal static void Step()
        {
            foreach (var timer in s_timers.ToArray())
            {
                if (Time.time + 0.0001f < timer.Key) continue;
                s_timers.Remove(timer);
                timer.Value();
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && mb.m_awoken && Runs(mb))
                {
                    mb.m_started = true;
                    Invoke(mb, "Start", null);
                }
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && Runs(mb)) Invoke(mb, "Update", null);
            }
            RunCoroutines();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && Runs(mb)) Invoke(mb, "LateUpdate", null);
            }
            Input.EndFrame();
            if (s_pendingScene != null)
            {
                string name = s_pendingScene;
                s_pendingScene = null;
                LoadScene(name);
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_frame++;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (s_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            s_methods[key] = m;
            return m;
        }

        // Calls a message as Unity does: a missing one is skipped, and an exception is printed and
        // the frame goes on.
        internal static object Invoke(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
                return null;
            }
        }

        internal static void Fail(Exception e)
        {
            Exceptions.Add(e);
            Show("exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static IEnumerator InvokeRoutine(MonoBehaviour mb, string name, object value)
        {
            if (FindMethod(mb.GetType(), name) == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            return Invoke(mb, name, value) as IEnumerator;
        }

        // As in Unity the coroutine runs at once up to its first yield.
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (c.m_owner == owner && match(c)) c.m_done = true;
            }
        }

        static void Advance(Coroutine c)
        {
            c.m_lastFrame = s_frame;
            try
            {
                if (!c.m_routine.MoveNext())
                {
                    c.m_done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.m_done = true;
                Fail(e);
                return;
            }
            object current = c.m_routine.Current;
            // Only WaitForSeconds delays. Any other yielded value resumes on the next frame, so
            // yielding a Coroutine does not wait for it to finish as it does in Unity.
            c.m_resumeTime = current is WaitForSeconds w ? Time.time + w.m_seconds : 0f;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy)
                {
                    c.m_done = true;
                    continue;
                }
                if (c.m_lastFrame == s_frame) continue;
                if (Time.time + 0.0001f < c.m_resumeTime) continue;
                Advance(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }
    }
}
