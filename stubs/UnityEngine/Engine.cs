// Stand-in for the Unity engine: the player loop that the host drives, frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host calls to run the engine: reset, frames, drawing.</summary>
    public static class Engine
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Component> pending = new List<Component>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int suspended;
        private static bool prefabMode;

        /// <summary>Exceptions logged from messages, coroutines and clicks since the last Reset.</summary>
        public static readonly List<Exception> LoggedExceptions = new List<Exception>();

        /// <summary>Destroys every object and clears all engine state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            pending.Clear();
            suspended = 0;
            LoggedExceptions.Clear();
            Time.deltaTime = 0;
            Time.time = 0;
            Input.Clear();
            Application.quitRequested = false;
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }

        internal static void Register(GameObject go)
        {
            if (prefabMode)
            {
                go.isPrefab = true;
                return;
            }
            go.scene = SceneManager.activeName;
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isPrefab) return;
            if (suspended > 0) pending.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Enabled(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (suspended > 0) pending.Add(c);
                else Wake(c);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) Enabled(child.gameObject);
            }
        }

        private static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.Alive || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isActiveAndEnabled) Send(mb, "OnEnable");
        }

        /// <summary>Runs a builder with messages held back until it returns, as a scene file or prefab would.</summary>
        private static T Build<T>(Func<T> builder)
        {
            suspended++;
            try
            {
                return builder();
            }
            finally
            {
                if (--suspended == 0)
                {
                    var woken = pending.ToList();
                    pending.Clear();
                    foreach (var c in woken.Distinct()) Wake(c);
                }
            }
        }

        /// <summary>Builds a prefab's template: outside every scene, no messages, not found or drawn.</summary>
        internal static GameObject BuildPrefab(string name, Func<GameObject> builder)
        {
            prefabMode = true;
            try
            {
                GameObject go = builder();
                go.name = name;
                go.prefabBuilder = builder;
                return go;
            }
            finally
            {
                prefabMode = false;
            }
        }

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only objects made by BuildPrefab can be cloned, and a clone is a fresh run of the
            // prefab's builder rather than a copy. Unity, by contrast, copies any object, scene
            // objects included, with its current values.
            if (source?.prefabBuilder == null) throw new ArgumentException("Only prefabs can be instantiated: " + original);
            GameObject go = Build(() =>
            {
                GameObject made = source.prefabBuilder();
                made.name = source.name + "(Clone)";
                if (parent != null) made.transform.SetParent(parent, false);
                if (position.HasValue) made.transform.position = position.Value;
                if (rotation.HasValue) made.transform.rotation = rotation.Value;
                return made;
            });
            return original is GameObject ? go : go.GetComponent(original.GetType());
        }

        /// <summary>Every live object, in the order made.</summary>
        public static IEnumerable<GameObject> AllObjects() => objects.ToList();

        /// <summary>Loads a scene now, as the player does with the first scene.</summary>
        public static void LoadFirstScene(string name) => SwitchScene(name);

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            // Objects are removed without OnDisable or OnDestroy in this stub, unlike Unity, which
            // sends both to the destroyed scripts.
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components) c.isDestroyed = true;
                go.isDestroyed = true;
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.isDestroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static void Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = c.GetType(); t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void SendToAll(GameObject go, string message)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour) Send(c, message);
            }
        }

        internal static bool Step(Coroutine co)
        {
            try
            {
                return co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        private static List<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(go => go.components.ToList()).OfType<MonoBehaviour>().ToList();

        private static void SendToStarted(string message)
        {
            foreach (var b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled) Send(b, message);
            }
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, destroys, then a pending scene switch.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            for (int pass = 0; pass < 10; pass++)
            {
                var fresh = Behaviours().Where(b => !b.started && b.awoken && b.isActiveAndEnabled).ToList();
                if (fresh.Count == 0) break;
                foreach (var b in fresh)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
            SendToStarted("Update");
            foreach (var co in coroutines.ToList())
            {
                if (!co.owner.Alive || !co.owner.gameObject.activeInHierarchy || !Step(co)) coroutines.Remove(co);
            }
            SendToStarted("LateUpdate");
            DestroyPending();
            Input.Clear();
            string next = SceneManager.TakePending();
            if (next == null) return;
            SwitchScene(next);
            // What the new scene's Awake destroyed (a second singleton) never starts.
            DestroyPending();
        }

        private static void DestroyPending()
        {
            foreach (var obj in toDestroy.ToList()) DestroyNow(obj);
            toDestroy.Clear();
        }

        private static void SwitchScene(string name)
        {
            foreach (var go in objects.ToList())
            {
                if (go.transform.parent == null && go.scene != DontDestroyScene) DestroyNow(go);
            }
            SceneManager.activeName = name;
            Build(() => { SceneManager.RunBuilder(name); return 0; });
            SceneManager.RaiseLoaded(name);
        }

        /// <summary>Draws what the main camera sees, calling OnWillRenderObject and OnRenderObject around it.</summary>
        public static List<Drawn> Render()
        {
            var drawn = new List<Drawn>();
            Camera cam = Camera.main;
            if (cam == null) return drawn;
            Camera.current = cam;
            var visible = objects.ToList().SelectMany(go => go.components).OfType<SpriteRenderer>()
                .Where(r => r.isActiveAndEnabled && r.sprite != null && r.color.a > 0 && cam.Sees(r.transform.position)).ToList();
            foreach (var r in visible) SendToAll(r.gameObject, "OnWillRenderObject");
            foreach (var r in visible) drawn.Add(new Drawn { renderer = r, sprite = r.sprite, position = r.transform.position });
            // Here only objects with a visible sprite get OnRenderObject, unlike Unity, which
            // sends it to every active script whether or not it renders.
            foreach (var r in visible) SendToAll(r.gameObject, "OnRenderObject");
            Camera.current = null;
            return drawn;
        }
    }

    /// <summary>A sprite as drawn: where it stood while the camera rendered it.</summary>
    public class Drawn
    {
        public SpriteRenderer renderer;
        public Sprite sprite;
        public Vector3 position;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception)
        {
            Engine.LoggedExceptions.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }

    public static class Application
    {
        internal static bool quitRequested;

        /// <summary>True once Quit was called; the host ends after that frame.</summary>
        public static bool isQuitting => quitRequested;

        public static void Quit()
        {
            PlayerPrefs.Save();
            // Quitting here only sets a flag that the host checks between frames, unlike a Unity
            // player, which closes.
            quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and writable, unlike Unity, where Screen.width and height are
        /// read-only and report the actual window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }
}
