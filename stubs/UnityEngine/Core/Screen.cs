// Plain stand-in for the Unity engine: Screen, the console's TV output of 1280x720.
namespace UnityEngine
{
    public class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
