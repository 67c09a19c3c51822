// Plain stand-in for the Unity engine: Graphics, GL and Gizmos (nothing is drawn).
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Both overloads copy nothing, so unlike Unity the destination is left as it was.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void IssuePluginEvent(int eventID) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
