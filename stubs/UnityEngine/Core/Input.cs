// Plain stand-in for the Unity engine: Input, KeyCode and Touch, fed from the console's virtual input (the console has no keyboard).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        H = 104,
        J = 106,
        K = 107,
        U = 117,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        private static int s_ResetFrame = -1;

        private static bool Live { get { return s_ResetFrame != Time.frameCount; } }

        private static string Button(string buttonName)
        {
            switch (buttonName)
            {
                case "Submit":
                case "ButtonA":
                    return "A";
                case "Cancel":
                case "ButtonB":
                    return "B";
                case "ButtonX":
                    return "X";
                case "ButtonY":
                    return "Y";
                // An unknown button name gives null, so the button reads as false, while Unity
                // throws an ArgumentException for a button that is not set up.
                default:
                    return null;
            }
        }

        /// <summary>
        /// These always return false in this stub, unlike Unity, which reports whether the key is
        /// held or was released this frame.
        /// </summary>
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetButton(string buttonName)
        {
            string b = Button(buttonName);
            return Live && b != null && VirtualInput.Held(b);
        }

        public static bool GetButtonDown(string buttonName)
        {
            string b = Button(buttonName);
            return Live && b != null && VirtualInput.Down(b);
        }

        public static float GetAxisRaw(string axisName)
        {
            if (!Live)
            {
                return 0f;
            }
            float v;
            switch (axisName)
            {
                case "Horizontal":
                    v = (VirtualInput.Held("Right") ? 1f : 0f) - (VirtualInput.Held("Left") ? 1f : 0f);
                    return v != 0f ? v : Raw(VirtualInput.Stick.x);
                case "Vertical":
                    v = (VirtualInput.Held("Up") ? 1f : 0f) - (VirtualInput.Held("Down") ? 1f : 0f);
                    return v != 0f ? v : Raw(VirtualInput.Stick.y);
                // An unknown axis reads as zero here, while Unity throws an ArgumentException for
                // an axis that is not set up.
                default:
                    return 0f;
            }
        }

        private static float Raw(float v)
        {
            return v > 0f ? 1f : v < 0f ? -1f : 0f;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Live && button == 0 && VirtualInput.TouchThisFrame && !VirtualInput.TouchLastFrame;
        }

        public static int touchCount { get { return Live && VirtualInput.TouchThisFrame ? 1 : 0; } }

        public static void ResetInputAxes()
        {
            s_ResetFrame = Time.frameCount;
        }

        internal static void Reset()
        {
            s_ResetFrame = -1;
        }
    }
}
