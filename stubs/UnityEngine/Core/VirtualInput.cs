// Plain stand-in for the Unity engine: the console's input state for the current frame, fed by the headless player.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class VirtualInput
    {
        private static HashSet<string> s_Held = new HashSet<string>();
        private static HashSet<string> s_Previous = new HashSet<string>();

        public static Vector2 Stick;
        public static bool TouchThisFrame;
        public static bool TouchLastFrame;
        public static Vector2 TouchPosition;

        public static bool Held(string button) { return s_Held.Contains(button); }
        public static bool Down(string button) { return s_Held.Contains(button) && !s_Previous.Contains(button); }
        public static bool Up(string button) { return !s_Held.Contains(button) && s_Previous.Contains(button); }

        internal static void SetFrame(IEnumerable<string> held, Vector2 stick, bool touch, Vector2 touchPosition)
        {
            HashSet<string> swap = s_Previous;
            s_Previous = s_Held;
            s_Held = swap;
            s_Held.Clear();
            if (held != null)
            {
                s_Held.UnionWith(held);
            }
            Stick = stick;
            TouchLastFrame = TouchThisFrame;
            TouchThisFrame = touch;
            TouchPosition = touchPosition;
        }

        internal static void Clear()
        {
            s_Held.Clear();
            s_Previous.Clear();
            Stick = Vector2.zero;
            TouchThisFrame = false;
            TouchLastFrame = false;
            TouchPosition = Vector2.zero;
        }
    }
}
