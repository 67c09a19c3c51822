// Plain stand-in for the Unity engine: Application (the console platform, the data folder, scene loads) and the scene-builder registry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        XboxOne = 27,
        WiiU = 30
    }

    public class Application
    {
        /// <summary>
        /// Fixed at WiiU here, whereas Unity reports the running platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WiiU; } }
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Here the path comes from GAME_DATA or a fixed folder under the user profile, and is
        /// created on each read; Unity picks the folder per platform and application.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "headless-console-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Loop.QueueLoad(levelName, false);
        }

        public static void LoadLevelAdditive(string levelName)
        {
            Loop.QueueLoad(levelName, true);
        }
    }

    public static class SceneRegistry
    {
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string sceneName, Action build)
        {
            s_Builders[sceneName] = build;
        }

        internal static bool Has(string sceneName)
        {
            return s_Builders.ContainsKey(sceneName);
        }

        internal static void Build(string sceneName)
        {
            s_Builders[sceneName]();
        }

        internal static void Clear()
        {
            s_Builders.Clear();
        }
    }
}
