// Plain stand-in for the Unity engine: PlayerPrefs, kept in a file in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        /// <summary>
        /// Prefs are kept in a tab-separated text file under persistentDataPath here, unlike Unity,
        /// which uses a platform store such as the registry on Windows; only int and float values
        /// are written and read back.
        /// </summary>
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[1]);
                            string value = Unescape(parts[2]);
                            switch (parts[0])
                            {
                                case "int": s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                                case "float": s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                            }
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
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            if (s_Values == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> entry in s_Values)
            {
                string type = entry.Value is int ? "int" : "float";
                string value = entry.Value is float ? ((float)entry.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Reset()
        {
            s_Values = null;
        }
    }
}
