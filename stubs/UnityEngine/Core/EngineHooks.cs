// Plain stand-in for the Unity engine: internal hooks that the engine's other parts join.
using System;

namespace UnityEngine
{
    internal static class EngineHooks
    {
        public static Action<float> FixedStep;
        public static Action FrameUpdate;
        public static Action SceneUnloaded;
        public static Action Reset;
        public static Func<GameObject> SelectedObject;
    }
}
