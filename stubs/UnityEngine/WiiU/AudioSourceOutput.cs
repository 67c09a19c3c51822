// Plain stand-in for the console's engine API: which speakers (TV, GamePad) and effect buses each audio source plays on.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine.WiiU
{
    [Flags]
    public enum AudioOutput
    {
        TV = 1 << 0,
        GamePad = 1 << 1,
        GamePad0 = GamePad,
        DRC = GamePad,
        GAME_PAD = GamePad,
        GamePad1 = 1 << 2,
        Both = TV | GamePad,
        BUS_SE1 = 1 << 3,
        BUS_SE2 = 1 << 4
    }

    public static class AudioSourceOutput
    {
        private static readonly ConditionalWeakTable<AudioSource, StrongBox<AudioOutput>> s_Outputs = new ConditionalWeakTable<AudioSource, StrongBox<AudioOutput>>();

        public static void Assign(AudioSource source, AudioOutput output)
        {
            s_Outputs.GetOrCreateValue(source).Value |= output;
        }

        internal static AudioOutput Outputs(AudioSource source)
        {
            StrongBox<AudioOutput> box;
            return s_Outputs.TryGetValue(source, out box) ? box.Value : AudioOutput.TV;
        }
    }
}
