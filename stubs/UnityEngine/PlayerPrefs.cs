// Stand-in for the Unity engine's PlayerPrefs: a key/value store kept in the file
// `PlayerPrefs.txt` under Application.persistentDataPath. Every change is written at once, so the
// file always holds what a cleanly quit game would have saved; Engine.Reset reloads it, and pointing
// Engine.PersistentDataPath elsewhere switches to that folder's file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_File;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_File != FilePath) Load();
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        // One line a key: kind (i or s), key and value, tab-separated, escaped.
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string kind = kv.Value is int ? "i" : "s";
                string value = System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, sb.ToString());
        }

        internal static void Load()
        {
            s_File = FilePath;
            s_Values.Clear();
            if (!File.Exists(s_File)) return;
            foreach (string line in File.ReadAllLines(s_File))
            {
                // Keys and values were escaped on save, so a stored tab or newline cannot split a
                // line; a line without exactly three fields is skipped, a repeated key keeps its
                // last value, and an i line whose value is not an integer makes int.Parse throw.
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), value = Unescape(p[2]);
                if (p[0] == "i") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else s_Values[key] = value;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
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
    }
}
