// Stand-in for the Unity engine: scenes, built by builders that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        internal string scene;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        private static string next;
        internal static string activeName = string.Empty;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers how the host builds a scene, as its scene file would hold it.</summary>
        public static void Register(string name, Action builder) => builders[name] = builder;

        public static Scene GetActiveScene() => new Scene { name = activeName };

        public static void LoadScene(string name)
        {
            loading.Clear();
            next = name;
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            loading.Add(op);
            return op;
        }

        internal static void Reset()
        {
            builders.Clear();
            loading.Clear();
            next = null;
            activeName = string.Empty;
            sceneLoaded = null;
        }

        // A plain load goes first; an async one once its activation is allowed, in the order asked.
        internal static string TakePending()
        {
            string name = next;
            next = null;
            if (name == null && loading.Count > 0 && loading[0].allowSceneActivation)
            {
                name = loading[0].scene;
                loading.RemoveAt(0);
            }
            return name;
        }

        internal static void RunBuilder(string name) => builders[name]();

        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
    }
}
