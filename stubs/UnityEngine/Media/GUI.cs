// Plain stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUILayoutOption); nothing is drawn.
namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
    }

    public class GUIStyle
    {
        public string name;

        /// <summary>
        /// Unlike Unity, which looks the name up in the current skin, this only makes a new style
        /// that carries the name.
        /// </summary>
        public static implicit operator GUIStyle(string str)
        {
            return new GUIStyle { name = str };
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly float value;

        internal GUILayoutOption(float value)
        {
            this.value = value;
        }
    }

    public static class GUI
    {
        public static GUISkin skin;
    }

    public static class GUILayout
    {
        /// <summary>
        /// Width and Height both keep only the number, so the two kinds of option cannot be told
        /// apart here, unlike in Unity.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(height); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
    }
}
