// Stand-in for UnityEngine.PlayerPrefs (Unity engine): the player's saved settings, kept in the plain
// text file PlayerPrefs.txt under Application.persistentDataPath, written on every change.
// One entry a line: `<key> <type> <value>`, type int, float or string, e.g. `Coins int 800`.
// In keys and values a backslash, line break or tab is written \\, \n, \r, \t; in keys a space is \s.
// Blank lines and lines starting with # are skipped, so a tester can edit the file by hand.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every setting in one dictionary that Load fills from the file on first use, so each
    /// getter and setter works on the same cache until ResetForBoot clears and rereads it. Set
    /// replaces the entry and Save then rewrites the whole file, with keys in ordinal order. A
    /// getter gives its default when the key is absent, when the entry was stored under another
    /// type (GetInt on a float entry, for example), or when its text does not parse.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Entry
        {
            public string type;
            public string value;
        }

        private static Dictionary<string, Entry> entries;

        // The file behind the prefs (the player's `prefs` command reads it).
        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        // Runner.Boot: forget what is in memory and read the file again.
        private static void ResetForBoot()
        {
            entries = null;
            Load();
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            Entry e;
            int v;
            if (Load().TryGetValue(key, out e) && e.type == "int" && int.TryParse(e.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
            {
                return v;
            }
            return defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            Entry e;
            float v;
            if (Load().TryGetValue(key, out e) && e.type == "float" && float.TryParse(e.value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                return v;
            }
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            Entry e;
            if (Load().TryGetValue(key, out e) && e.type == "string")
            {
                return e.value;
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? "");
        }

        private static void Set(string key, string type, string value)
        {
            Load()[key] = new Entry { type = type, value = value };
            Save();
        }

        private static Dictionary<string, Entry> Load()
        {
            if (entries != null)
            {
                return entries;
            }
            entries = new Dictionary<string, Entry>();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return entries;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int keyEnd = line.IndexOf(' ');
                int typeEnd = keyEnd < 0 ? -1 : line.IndexOf(' ', keyEnd + 1);
                string type = keyEnd < 0 ? "" : (typeEnd < 0 ? line.Substring(keyEnd + 1) : line.Substring(keyEnd + 1, typeEnd - keyEnd - 1));
                if (type != "int" && type != "float" && type != "string")
                {
                    Debug.LogWarning("PlayerPrefs: skipped line \"" + line + "\" in " + path);
                    continue;
                }
                entries[Unescape(line.Substring(0, keyEnd))] = new Entry { type = type, value = typeEnd < 0 ? "" : Unescape(line.Substring(typeEnd + 1)) };
            }
            return entries;
        }

        private static void Save()
        {
            List<string> keys = new List<string>(entries.Keys);
            keys.Sort(string.CompareOrdinal);
            StringBuilder sb = new StringBuilder();
            foreach (string key in keys)
            {
                Entry e = entries[key];
                sb.Append(Escape(key).Replace(" ", "\\s")).Append(' ').Append(e.type).Append(' ').Append(Escape(e.value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 't' ? '\t' : n == 's' ? ' ' : n);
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
