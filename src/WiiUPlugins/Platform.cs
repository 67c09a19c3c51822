using UnityEngine;

namespace WiiUPlugins
{
    /// <summary>
    /// The platform the plugins run on: WIIU when the engine reports the console.
    /// </summary>
    public static class Platform
    {
        public enum PlatformTypes
        {
            WIIU,
            OTHER
        }

        public static PlatformTypes GetPlatform()
        {
            return Application.platform == RuntimePlatform.WiiU ? PlatformTypes.WIIU : PlatformTypes.OTHER;
        }
    }
}
