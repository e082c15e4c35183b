// Stand-in for Unity's PlayerPrefs: the saved keys and values, kept in a file (one "key=value" a
// line) so that a second run reads what the first saved.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static string File = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "unity3d", "Rondo", "PlayerPrefs.txt");
        static Dictionary<string, string> s_values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                {
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) s_values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                }
                return s_values;
            }
        }

        // Read again from the file on the next use, as a new run would.
        internal static void Reload() { s_values = null; }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            List<string> lines = new List<string>();
            foreach (var kv in Values) lines.Add(kv.Key + "=" + kv.Value);
            System.IO.File.WriteAllLines(File, lines);
        }
    }
}
