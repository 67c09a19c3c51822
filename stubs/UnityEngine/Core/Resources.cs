// Plain stand-in for the Unity engine: Resources (registered prefabs and assets, and data files under Resources/ beside the assemblies), TextAsset and the prefab registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }

        public override string ToString()
        {
            return text;
        }
    }

    public static class PrefabRegistry
    {
        internal static readonly Dictionary<string, List<Object>> s_Assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

        public static GameObject Build(Func<GameObject> build)
        {
            Loop.PrefabDepth++;
            try
            {
                return build();
            }
            finally
            {
                Loop.PrefabDepth--;
            }
        }

        public static void Register(string path, Object asset)
        {
            List<Object> list;
            if (!s_Assets.TryGetValue(Normalize(path), out list))
            {
                list = new List<Object>();
                s_Assets[Normalize(path)] = list;
            }
            list.Add(asset);
            GameObject go = asset as GameObject;
            if (go != null)
            {
                go.m_Persistent = true;
            }
        }

        internal static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        internal static void Clear()
        {
            s_Assets.Clear();
        }
    }

    public static class Resources
    {
        private static Dictionary<string, string> s_Files;
        private static readonly Dictionary<string, TextAsset> s_Texts = new Dictionary<string, TextAsset>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// Finds only assets registered through PrefabRegistry and, for TextAsset requests, files
        /// under a Resources folder beside the assemblies, matched with the extension dropped;
        /// Unity instead loads from the Resources folders built into the player.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            path = PrefabRegistry.Normalize(path);
            List<Object> assets;
            if (PrefabRegistry.s_Assets.TryGetValue(path, out assets))
            {
                foreach (Object o in assets)
                {
                    if (o && systemTypeInstance.IsInstanceOfType(o))
                    {
                        return o;
                    }
                }
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string key = path.ToLowerInvariant();
                TextAsset asset;
                if (s_Texts.TryGetValue(key, out asset))
                {
                    return asset;
                }
                string file;
                if (Files().TryGetValue(key, out file))
                {
                    asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    s_Texts[key] = asset;
                    return asset;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns only registered assets, never the data files that Load turns into TextAssets, so
        /// unlike Unity a folder holding only text files gives an empty array here.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = PrefabRegistry.Normalize(path);
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, List<Object>> entry in PrefabRegistry.s_Assets)
            {
                if (path.Length == 0 || entry.Key.Equals(path, StringComparison.OrdinalIgnoreCase)
                    || entry.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (Object o in entry.Value)
                    {
                        if (o is T && o)
                        {
                            found.Add((T)o);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        internal static void Clear()
        {
            s_Files = null;
            s_Texts.Clear();
        }

        private static Dictionary<string, string> Files()
        {
            if (s_Files == null)
            {
                s_Files = new Dictionary<string, string>();
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(root))
                {
                    foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                        string dir = Path.GetDirectoryName(rel).Replace('\\', '/');
                        string key = (dir.Length > 0 ? dir + "/" : "") + Path.GetFileNameWithoutExtension(rel);
                        s_Files.TryAdd(key.ToLowerInvariant(), file);
                    }
                }
            }
            return s_Files;
        }
    }
}
