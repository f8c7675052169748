// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine not rebuilt): text files from the game's Resources folder, blank placeholders for art (no prefab is loaded by path).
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
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        /// <summary>The content as UTF-8 text (a leading byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) return reader.ReadToEnd();
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static Resources()
        {
            Engine.OnReset += () => s_Cache.Clear();
        }

        /// <summary>The game's Resources folder: the "Resources" folder next to the running program.</summary>
        private static string rootPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);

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
