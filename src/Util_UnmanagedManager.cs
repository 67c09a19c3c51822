using System;

/// <summary>
/// The plugin's allocator for unmanaged blocks, over WUNA_UnmanagedManager. The flag names whether
/// the block belongs to a native call of the plugin; both kinds are plain HGlobal blocks here.
/// </summary>
public class Util_UnmanagedManager : WUNA_UnmanagedManager
{
    public static IntPtr AllocHGlobal(int size, bool pluginCall)
    {
        return AllocHGlobal(size);
    }

    public static bool FreeHGlobal(IntPtr p, bool pluginCall)
    {
        return FreeHGlobal(p);
    }
}
