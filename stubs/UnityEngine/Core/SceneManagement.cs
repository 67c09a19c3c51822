// Plain stand-in for the Unity engine: UnityEngine.SceneManagement, over the legacy scene loads.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { m_Name = Loop.LoadedScene };
        }
    }
}
