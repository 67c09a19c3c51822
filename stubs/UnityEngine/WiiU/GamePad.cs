// Plain stand-in for the console's engine API: the GamePad and its state, fed by the headless player's input.
using System;

namespace UnityEngine.WiiU
{
    [Flags]
    public enum GamePadButton
    {
        A = 1 << 0,
        B = 1 << 1,
        X = 1 << 2,
        Y = 1 << 3,
        Start = 1 << 4,
        Select = 1 << 5,
        Up = 1 << 6,
        Down = 1 << 7,
        Left = 1 << 8,
        Right = 1 << 9
    }

    public enum GamePadError
    {
        NONE = 0,
        TIMEOUT,
        NOT_CONNECTED
    }

    public struct GamePadState
    {
        public Vector2 lStick;
        public GamePadError gamePadErr;
        internal GamePadButton held;
        internal GamePadButton released;

        public bool IsPressed(GamePadButton button)
        {
            return (held & button) != 0;
        }

        public bool IsReleased(GamePadButton button)
        {
            return (released & button) != 0;
        }
    }

    public class GamePad
    {
        private static readonly GamePadButton[] s_Buttons = (GamePadButton[])Enum.GetValues(typeof(GamePadButton));

        public static readonly GamePad access = new GamePad();

        // NONE while the GamePad is connected; a test sets another error to disconnect it.
        public GamePadError error { get; set; }

        public GamePadState state
        {
            get
            {
                GamePadState state = new GamePadState();
                state.gamePadErr = error;
                state.lStick = VirtualInput.Stick;
                foreach (GamePadButton button in s_Buttons)
                {
                    string name = button.ToString();
                    if (VirtualInput.Held(name))
                    {
                        state.held |= button;
                    }
                    if (VirtualInput.Up(name))
                    {
                        state.released |= button;
                    }
                }
                return state;
            }
        }
    }
}
