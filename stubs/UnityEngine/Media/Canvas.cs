// Plain stand-in for the Unity engine: Canvas and RenderMode (values kept, nothing drawn).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public bool pixelPerfect;
        public int targetDisplay;
    }
}
