// Stand-in for UnityEngine.PlayerPrefs (engine, not rebuilt): see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Kept in a text file, one "type<TAB>key<TAB>value" line per entry, with \ tab and newlines escaped.
    // Every change is written through to the file.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity's PlayerPrefs has no path field; here it can be reassigned, and the next call then
        /// drops the cached entries and reloads them from the new file.
        /// </summary>
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static readonly Dictionary<string, KeyValuePair<char, string>> entries = new Dictionary<string, KeyValuePair<char, string>>();
        private static string loadedPath;

        public static bool HasKey(string key)
        {
            Load();
            return entries.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Load();
            if (entries.Remove(key))
            {
                Save();
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return TryGet(key, 's', out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return TryGet(key, 'i', out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string value;
            return TryGet(key, 'f', out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void Save()
        {
            Load();
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> entry in entries)
            {
                sb.Append(entry.Value.Key).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(entry.Value.Value)).Append('\n');
            }
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        private static bool TryGet(string key, char type, out string value)
        {
            Load();
            KeyValuePair<char, string> entry;
            if (entries.TryGetValue(key, out entry) && entry.Key == type)
            {
                value = entry.Value;
                return true;
            }
            value = null;
            return false;
        }

        private static void Set(string key, char type, string value)
        {
            Load();
            entries[key] = new KeyValuePair<char, string>(type, value);
            Save();
        }

        private static void Load()
        {
            if (loadedPath == path)
            {
                return;
            }
            loadedPath = path;
            entries.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[0].Length == 1)
                {
                    entries[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                }
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    i++;
                    char n = s[i];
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
