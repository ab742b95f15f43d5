// Stand-in for the engine's (UnityEngine's) player loop and its services: levels loaded after the
// frame that asks for them, the per-frame order of script messages, a fixed time step, touches and
// keys set from outside, settings read from the environment, prefs kept in a file, Debug.Log on
// standard output. Not an engine: nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs a frame-stepped imitation of the engine loop. LoadLevel drops every object and lets
    /// levelBuilder create new ones with loading set, so no script wakes early, and then wakes
    /// them. Frame starts new scripts, sends Update, steps animations, then sends LateUpdate and
    /// OnGUI. After that it drops what Destroy queued and loads any level Application.LoadLevel
    /// asked for. Clone copies a tree and points object references at the copies, and Reset clears
    /// the shared static state between runs.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static bool loading;
        static int? pendingLevel;

        // Builds a level's objects, as the engine would load them from its scene file.
        public static Action<int> levelBuilder;
        public static IReadOnlyList<GameObject> Objects => objects;
        public static int loadedLevel { get; private set; }
        public static bool quit { get; internal set; }

        internal static IEnumerable<GameObject> Subtree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(c => Subtree(c.gameObject)));

        static IEnumerable<Behaviour> Behaviours(bool started) =>
            objects.ToList().SelectMany(o => o.components.OfType<Behaviour>().ToList())
                .Where(b => !b.destroyed && b.enabled && b.started == started && b.gameObject.activeInHierarchy);

        // Forgets every object, setting and input, as a new start of the program.
        internal static void Reset()
        {
            objects.Clear();
            pendingDestroy.Clear();
            pendingLevel = null;
            quit = false;
            Time.frameCount = 0;
            Input.Set(new Touch[0]);
            PlayerPrefs.values = null;
            QualitySettings.level = 0;
            Resources.assets.Clear();
            GUI.drawn.Clear();
        }

        public static void LoadLevel(int level)
        {
            foreach( var o in objects.ToList() )
                Drop(o);
            objects.Clear();
            Resources.assets.Clear();
            loading = true;
            levelBuilder(level);
            loading = false;
            loadedLevel = level;
            Awaken(objects.ToList());
        }

        static void Awaken(List<GameObject> added)
        {
            foreach( var behaviour in added.SelectMany(o => o.components.OfType<Behaviour>()).ToList() )
                if( behaviour.gameObject.activeInHierarchy )
                    behaviour.Wake();
        }

        internal static void AskLevel(int level) => pendingLevel = level;

        public static void Frame()
        {
            Time.frameCount++;
            GUI.drawn.Clear();
            foreach( var b in Behaviours(false) )
                if( b.enabled && b.gameObject.activeInHierarchy )
                {
                    b.started = true;
                    b.Send("Start");
                }
            Send("Update");
            foreach( var animation in Behaviours(true).OfType<Animation>().ToList() )
                animation.Step(Time.deltaTime);
            Send("LateUpdate");
            // OnGUI goes out once per frame here, while Unity calls it for each GUI event, at
            // least once for layout and once for repaint.
            Send("OnGUI");
            foreach( var obj in pendingDestroy.ToList() )
                Drop(obj);
            pendingDestroy.Clear();
            if( pendingLevel is int level )
            {
                pendingLevel = null;
                LoadLevel(level);
            }
        }

        static void Send(string message)
        {
            foreach( var b in Behaviours(true).ToList() )
                if( b.enabled && !b.destroyed && b.gameObject.activeInHierarchy )
                    b.Send(message);
        }

        static void Drop(Object obj)
        {
            if( obj is Component component )
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            if( obj is not GameObject root )
            {
                obj.destroyed = true;
                return;
            }
            foreach( var o in Subtree(root).ToList() )
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
            root.transform.parent?.children.Remove(root.transform);
        }

        // Copies an object with its children and components; references inside the copy point
        // into the copy.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject CopyTree(GameObject o, Transform parent)
            {
                var copy = new GameObject(o.name) { layer = o.layer };
                map[o] = copy;
                map[o.transform] = copy.transform;
                copy.transform.localPosition = o.transform.localPosition;
                copy.transform.localRotation = o.transform.localRotation;
                copy.transform.localScale = o.transform.localScale;
                if( parent != null )
                {
                    copy.transform.parent = parent;
                    copy.transform.localPosition = o.transform.localPosition;
                    copy.transform.localRotation = o.transform.localRotation;
                    copy.transform.localScale = o.transform.localScale;
                }
                foreach( var c in o.components )
                {
                    // Every field, serialized or not, is copied here, and only fields holding an
                    // object directly are remapped; Unity's Instantiate copies serialized state
                    // and also remaps references held in arrays and lists.
                    var cc = (Component)c.Copy();
                    cc.gameObject = copy;
                    if( cc is Behaviour b )
                        b.awoken = b.started = false;
                    copy.components.Add(cc);
                    map[c] = cc;
                }
                copy.SetActive(o.activeSelf);
                foreach( var child in o.transform.children )
                    CopyTree(child.gameObject, copy.transform);
                return copy;
            }
            loading = true;
            var clone = CopyTree(original, null);
            loading = false;
            clone.name = original.name + "(Clone)";
            foreach( var c in Subtree(clone).SelectMany(o => o.components) )
                for( Type t = c.GetType(); t != typeof(Component); t = t.BaseType )
                    foreach( var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) )
                        if( field.GetValue(c) is Object value && map.TryGetValue(value, out object copied) )
                            field.SetValue(c, copied);
            Awaken(Subtree(clone).ToList());
            return clone;
        }
    }

    public static class Time
    {
        internal static int frameCount;
        /// <summary>
        /// Fixed at 1/60 s here, while Unity measures how long the last frame took.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time => (float)(frameCount / 60.0);
        /// <summary>
        /// Frame time here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
        public Touch(int fingerId, Vector2 position, TouchPhase phase) { this.fingerId = fingerId; this.position = position; this.phase = phase; }
    }

    public static class Input
    {
        static KeyCode[] keysDown = new KeyCode[0];
        static Vector3 lastMouse;

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Vector3 mousePosition => touches.Length > 0 ? (Vector3)touches[0].position : lastMouse;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // Set by the player before each frame.
        public static void Set(Touch[] frameTouches, params KeyCode[] frameKeys)
        {
            if( touches.Length > 0 )
                lastMouse = touches[0].position;
            touches = frameTouches;
            keysDown = frameKeys;
        }
    }

    public static class Application
    {
        public static void LoadLevel(int index) => Engine.AskLevel(index);
        public static void Quit() => Engine.quit = true;

        // PERSISTENT_DATA_PATH, or data/ under the working directory.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Screen
    {
        public static int width => Setting("SCREEN_WIDTH", 1024);
        public static int height => Setting("SCREEN_HEIGHT", 768);
        static int Setting(string name, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : fallback;
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName => Environment.GetEnvironmentVariable("GRAPHICS_DEVICE_NAME") ?? "Stand-in GPU";
    }

    // Kept in prefs.txt in the data folder, a "key=value" line each: read at start, written by Save.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if( values == null )
                {
                    values = new Dictionary<string, int>();
                    string file = FilePath;
                    if( File.Exists(file) )
                        foreach( string line in File.ReadAllLines(file) )
                        {
                            string[] pair = line.Split('=');
                            if( pair.Length == 2 && int.TryParse(pair[1], out int v) )
                                values[pair[0]] = v;
                        }
                }
                return values;
            }
        }

        public static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class QualitySettings
    {
        internal static int level;
        /// <summary>
        /// The second argument is ignored here; in Unity it decides whether expensive changes such
        /// as anti-aliasing apply at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        public static Object Load(string path) => assets.TryGetValue(path, out GameObject asset) ? asset : null;

        // Takes a built object out of the level and keeps it as the asset at that path, named
        // as its file.
        public static void Add(string path, GameObject asset)
        {
            asset.name = Path.GetFileName(path);
            foreach( var o in Engine.Subtree(asset) )
                Engine.objects.Remove(o);
            assets[path] = asset;
        }
    }
}
