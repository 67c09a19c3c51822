// Plain stand-in for the console's engine API: the sizes of the TV and GamePad screens.
namespace UnityEngine.WiiU
{
    public static class Core
    {
        public const int gamePadSource = 1;

        public static int GetScreenWidth(int source)
        {
            return source == gamePadSource ? 854 : Screen.width;
        }

        public static int GetScreenHeight(int source)
        {
            return source == gamePadSource ? 480 : Screen.height;
        }
    }
}
