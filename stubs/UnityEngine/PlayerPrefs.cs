// Stand-in for Unity's PlayerPrefs (engine not available here): a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keys live in memory and are written to PlayerPrefs.txt by Save (and on Application.Quit).
    /// The file is read lazily on first use, and again when persistentDataPath points elsewhere.
    /// Each line: type letter (i, f, s), tab, key, tab, value; tabs, newlines and backslashes escaped.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps these keys in a platform store, such as the registry on Windows; this stub
        /// keeps them in a tab-separated text file under persistentDataPath instead.
        /// </summary>
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_LoadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, FileName);
                if (file != s_LoadedFrom)
                {
                    s_LoadedFrom = file;
                    // Unsaved values are dropped whenever persistentDataPath changes, because the
                    // dictionary is reloaded from the new file; Unity's store does not follow that
                    // path.
                    s_Values.Clear();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3) { continue; }
                            string key = Unescape(parts[1]), value = Unescape(parts[2]);
                            switch (parts[0])
                            {
                                case "i": s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                                case "f": s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                                default: s_Values[key] = value; break;
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "i" : (pair.Value is float ? "f" : "s");
                string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(s_LoadedFrom, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
