// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine not rebuilt): text files from the game's Resources folder, prefabs the host registered, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        private byte[] m_Bytes = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        /// <summary>The content as UTF-8 text (a leading byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) return reader.ReadToEnd();
            }
        }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static string s_Root;

        static Resources()
        {
            Engine.OnReset += () =>
            {
                s_Cache.Clear();
                // Prefabs built from a builder are rebuilt after a reset; registered objects stay as given.
                foreach (string path in s_PrefabBuilders.Keys) s_Prefabs.Remove(path);
            };
        }

        /// <summary>The game's Resources folder: by default the "Resources" folder next to the running program.</summary>
        public static string rootPath
        {
            get { return s_Root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { s_Root = value; }
        }

        /// <summary>Host hook: Load(path) answers this asset (a prefab built with Engine.BuildAsset).</summary>
        public static void RegisterPrefab(string path, GameObject asset)
        {
            s_PrefabBuilders.Remove(path);
            s_Prefabs[path] = asset;
        }

        /// <summary>Host hook: the prefab is built with Engine.BuildAsset on its first load (and again after Engine.Reset).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_Prefabs.Remove(path);
            s_PrefabBuilders[path] = build;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);

            GameObject prefab = Prefab(path);
            if (prefab != null)
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }

            string key = type.FullName + "|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached)) return cached;

            Object result = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null) result = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (result == null) result = Placeholder(type);
            if (result == null) return null;
            if (string.IsNullOrEmpty(result.name)) result.name = LastPart(path);
            s_Cache[key] = result;
            return result;
        }

        /// <summary>Nothing is held in memory here: a finished operation.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        private static GameObject Prefab(string path)
        {
            GameObject asset;
            if (s_Prefabs.TryGetValue(path, out asset) && asset != null) return asset;
            Func<GameObject> build;
            if (!s_PrefabBuilders.TryGetValue(path, out build)) return null;
            asset = Engine.BuildAsset(build);
            s_Prefabs[path] = asset;
            return asset;
        }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        // Art is not shipped: a blank object of that type, named after the path's last part.
        private static Object Placeholder(Type type)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(Material)
                || type == typeof(RuntimeAnimatorController))
            {
                return (Object)Activator.CreateInstance(type, true);
            }
            return null;
        }

        // The file under the Resources folder whose name without its last extension is the path's last part
        // ("Localization/Language.en" finds "Localization/Language.en.txt"); exact case first, then any case.
        private static string FindFile(string path)
        {
            string dir = rootPath;
            string[] parts = path.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string next = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(next))
                {
                    next = null;
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                    if (next == null) return null;
                }
                dir = next;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
                if (Path.GetFileNameWithoutExtension(f) == last && !f.EndsWith(".meta")) return f;
            foreach (string f in files)
                if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")) return f;
            return null;
        }
    }
}
