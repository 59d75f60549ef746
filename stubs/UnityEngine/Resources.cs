// Stand-in for the Unity engine: Resources, PlayerPrefs and Input, backed by this machine's files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> files;

        /// <summary>The resources folder (a setting of the host).</summary>
        public static string Root = "src/Resources";

        internal static void Reset()
        {
            prefabBuilders.Clear();
            loaded.Clear();
            files = null;
        }

        /// <summary>Registers a prefab: Load gives its template, Instantiate runs the builder live.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> builder) => prefabBuilders[path] = builder;

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object found)) return found;
            Object result = null;
            if (prefabBuilders.TryGetValue(path, out var builder))
            {
                result = Engine.BuildPrefab(path.Split('/').Last(), builder);
            }
            else if (Files().TryGetValue(path, out string file))
            {
                if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                {
                    result = new Sprite { name = path, pivot = PngSize(file) * 0.5f };
                }
                else
                {
                    result = new TextAsset { name = path, text = File.ReadAllText(file) };
                }
            }
            if (result != null) loaded[path] = result;
            return result;
        }

        // Every file under the root by its path without extension.
        private static Dictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!Directory.Exists(Root)) return files;
            foreach (string f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                files[rel.Substring(0, rel.Length - Path.GetExtension(rel).Length)] = f;
            }
            return files;
        }

        private static Vector2 PngSize(string file)
        {
            byte[] head = new byte[24];
            using (var s = File.OpenRead(file)) s.ReadExactly(head, 0, 24);
            int w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
            int h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
            return new Vector2(w, h);
        }
    }

    /// <summary>
    /// Only ints are kept in this stub, unlike Unity's PlayerPrefs, which also stores floats and
    /// strings.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        /// <summary>The file the ints are kept in between runs (a setting of the host).</summary>
        public static string FilePath = "playerprefs.txt";

        internal static void Reset() => values = null;

        private static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int eq = line.LastIndexOf('=');
                    if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) values[line.Substring(0, eq)] = v;
                }
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value) => Values()[key] = value;

        public static void DeleteKey(string key) => Values().Remove(key);

        public static void Save()
        {
            if (values == null) return;
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// These members take the values 0 to 4 here, not Unity's KeyCode values, so a key stored as an
    /// int does not match Unity's.
    /// </summary>
    public enum KeyCode { Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Holds what the host set for this frame; cleared after it.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();

        /// <summary>The key counts as pressed down and held for the next frame.</summary>
        public static void Press(KeyCode key) => held.Add(key);

        public static void AddTouch(Touch touch) => touches.Add(touch);

        internal static void Clear()
        {
            held.Clear();
            touches.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }
}
