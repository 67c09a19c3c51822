// Plain stand-in for the console's engine API: the four remote channels (Pro and Classic controllers); none is connected.
using System;

namespace UnityEngine.WiiU
{
    public enum RemoteError
    {
        NONE = 0,
        INVALID,
        CONNECT_BUSY
    }

    public enum RemoteDevType
    {
        NOT_FOUND = 0,
        CLASSIC,
        REMOTE_WUPC
    }

    [Flags]
    public enum ProControllerButton
    {
        A = 1 << 0,
        B = 1 << 1,
        X = 1 << 2,
        Y = 1 << 3,
        Plus = 1 << 4,
        Minus = 1 << 5,
        Up = 1 << 6,
        Down = 1 << 7,
        Left = 1 << 8,
        Right = 1 << 9
    }

    [Flags]
    public enum ClassicButton
    {
        A = 1 << 0,
        B = 1 << 1,
        X = 1 << 2,
        Y = 1 << 3,
        Plus = 1 << 4,
        Minus = 1 << 5,
        Up = 1 << 6,
        Down = 1 << 7,
        Left = 1 << 8,
        Right = 1 << 9
    }

    public struct ProControllerState
    {
        public Vector2 leftStick;
        internal ProControllerButton held;

        public bool IsPressed(ProControllerButton button)
        {
            return (held & button) != 0;
        }
    }

    public struct ClassicState
    {
        public Vector2 leftStick;
        internal ClassicButton held;

        public bool IsPressed(ClassicButton button)
        {
            return (held & button) != 0;
        }
    }

    public struct RemoteState
    {
        public RemoteError err;
        public RemoteDevType devType;
        public ProControllerState pro;
        public ClassicState classic;
    }

    public class Remote
    {
        private static readonly Remote[] s_Channels = { new Remote(), new Remote(), new Remote(), new Remote() };

        public static Remote Access(int channel)
        {
            return s_Channels[channel];
        }

        public RemoteState state
        {
            get { return new RemoteState { err = RemoteError.INVALID, devType = RemoteDevType.NOT_FOUND }; }
        }

        public void Probe(ref RemoteDevType devType)
        {
            devType = state.devType;
        }
    }
}
