// Stand-in for the Unity player: the host's own calls (run frames, register a scene's builder, set input,
// reset between tests) for the example and the tests, plus the engine's static services (Time, Input, Debug,
// PlayerPrefs, Application, Screen). Not a Unity type; it draws nothing and simulates no physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        /// <summary>The scene whose builder is running; Awake waits until it is built.</summary>
        internal static SceneData building;
        internal static int frameCount;

        /// <summary>A scene's content: the builder creates its objects when the scene opens.</summary>
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        /// <summary>An object kept outside every scene, as a prefab asset is: it gets no messages.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, null);

        public static IEnumerable<string> OpenScenes => scenes.Select(s => s.name).ToList();

        public static void Press(KeyCode key) => Input.keys.Add(key);
        public static void Click(int button) => Input.buttons.Add(button);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void SetMouse(Vector3 position) => Input.mousePosition = position;

        public static void Reset()
        {
            foreach (SceneData s in scenes.ToArray()) Close(s);
            builders.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            operations.Clear();
            Input.keys.Clear();
            Input.buttons.Clear();
            Input.axes.Clear();
            Input.mousePosition = Vector3.zero;
            PlayerPrefs.values.Clear();
            Time.timeScale = 1;
        }

        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (int i = (int)Math.Ceiling(seconds / dt - 1e-3); i > 0; i--) Frame(dt);
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, pending Destroy, then the scene
        /// operations started before this frame; keys and buttons pressed for this frame are released.</summary>
        public static void Frame(float dt = 1 / 60f)
        {
            frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && Live(mb)) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once each frame, just before Update and with the frame's
            // deltaTime, and LateUpdate is never sent; Unity runs FixedUpdate on its own fixed
            // timestep, zero or more times a frame, and sends LateUpdate after Update.
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.started && Live(mb)) Call(mb, message);
            foreach (Coroutine c in coroutines.ToArray())
                if (c.frame < frameCount && coroutines.Contains(c) && (c.wait -= Time.deltaTime) <= 0) Step(c);

            Object[] dead = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in dead)
            {
                if (o is GameObject g) { Detach(g); Kill(g); }
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            coroutines.RemoveAll(c => c.owner.destroyed || !c.owner.gameObject.activeInHierarchy);

            foreach (AsyncOperation op in operations.ToArray())
                if (op.frame < frameCount)
                {
                    operations.Remove(op);
                    op.Finish();
                }
            Input.keys.Clear();
            Input.buttons.Clear();
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) coroutines.Remove(c);
            else c.wait = c.routine.Current is WaitForSeconds w ? w.seconds : 0;
        }

        internal static SceneData Open(string name)
        {
            var scene = new SceneData { name = name, loaded = true };
            scenes.Add(scene);
            SceneData outer = building;
            building = scene;
            try { if (builders.TryGetValue(name, out Action build)) build(); }
            finally { building = outer; }
            foreach (GameObject g in scene.roots.ToArray()) AwakeTree(g);
            return scene;
        }

        internal static void Close(SceneData scene)
        {
            scenes.Remove(scene);
            scene.loaded = false;
            foreach (GameObject g in scene.roots) Kill(g);
            scene.roots.Clear();
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        internal static void Detach(GameObject g)
        {
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            else g.scene?.roots.Remove(g);
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children) Kill(child.gameObject);
        }

        /// <summary>Awake for every component not yet awake on an object active in the hierarchy.</summary>
        internal static void AwakeTree(GameObject g)
        {
            if (building != null || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            foreach (Transform child in g.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var found = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (!g.activeInHierarchy) return;
                found.Add(g);
                foreach (Transform child in g.transform.children) Walk(child.gameObject);
            }
            foreach (SceneData s in scenes) foreach (GameObject g in s.roots) Walk(g);
            return found;
        }

        static List<MonoBehaviour> Behaviours() => ActiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        static bool Live(MonoBehaviour mb) => mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;

        /// <summary>Calls a message as the engine does: an exception is logged and the frame goes on.</summary>
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            try { m?.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Unity's Time also has time, fixedDeltaTime and other members; this stub has only these
        /// three.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only three keys exist here, whereas Unity's KeyCode names every key, mouse button and
    /// joystick button.
    /// </summary>
    public enum KeyCode { E, F, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> buttons = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
        /// <summary>
        /// Any axis name not set through Engine.SetAxis reads 0 here, while Unity throws an
        /// ArgumentException for an axis missing from its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 here, while Unity reports the display's actual current resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
    }
}
