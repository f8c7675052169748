// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not rebuilt): kept in the file "PlayerPrefs.txt" under Application.persistentDataPath, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        // Values are int, float or string, as Unity keeps one typed value a key.
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedFrom;

        static PlayerPrefs()
        {
            Engine.OnReset += () => { s_Values = null; s_LoadedFrom = null; };
        }

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (s_Values != null && s_LoadedFrom == file) return s_Values;
                s_Values = new Dictionary<string, object>();
                s_LoadedFrom = file;
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Unescape(parts[1]), value = Unescape(parts[2]);
                        switch (parts[0])
                        {
                            case "i": s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                            case "f": s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                            case "s": s_Values[key] = value; break;
                        }
                    }
                }
                return s_Values;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            var keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = s_Values[key];
                string type = v is int ? "i" : v is float ? "f" : "s";
                string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture)
                    : v is int ? ((int)v).ToString(CultureInfo.InvariantCulture) : (string)v;
                sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// Every change is written to disk at once here, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, object value) { Values[key] = value; Save(); }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        /// <summary>
        /// Only int values can be set or read from outside here; Unity's PlayerPrefs also has float
        /// and string accessors, HasKey, DeleteKey, DeleteAll and a GetInt without a default.
        /// </summary>
        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
    }
}
