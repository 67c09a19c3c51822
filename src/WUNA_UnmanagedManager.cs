/*
 * Wraps Marshal.AllocHGlobal and Marshal.FreeHGlobal in static helpers that report failure by
 * returning IntPtr.Zero or false. A zero pointer is logged and refused rather than passed through
 * to the Marshal call.
 */
using System;
using System.Runtime.InteropServices;

public class WUNA_UnmanagedManager
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public WUNA_UnmanagedManager()
    {
    }
    
    /// <summary>
    /// アンマネージへのアロケーション
    /// </summary>
    /// <param name="size">確保サイズ</param>
    /// <returns>確保ポインタ</returns>
    public static IntPtr AllocHGlobal(int size)
    {
        IntPtr p = Marshal.AllocHGlobal(size);

        // Marshal.AllocHGlobal normally throws OutOfMemoryException instead of returning zero, so
        // callers can see both an exception and a zero return and should handle both.
        if (IntPtr.Zero == p)
        {
            Log("WUNA_UnmanagedManager::AllocHGlobal p == IntPtr.Zero");
            return IntPtr.Zero;
        }

        return p;
    }

    /// <summary>
    /// アンマネージへの確保が行われたメモリを解放する。
    /// </summary>
    /// <param name="p">アロケーションされたポインタ</param>
    /// <returns>解放が行われたかのフラグ</returns>
    public static bool FreeHGlobal(IntPtr p)
    {
        // A zero pointer is refused before Marshal.FreeHGlobal is reached, so the caller gets
        // false and nothing is freed.
        if (IntPtr.Zero == p)
        {
            Log("WUNA_UnmanagedManager::FreeHGlobal p == IntPtr.Zero");
            return false;
        }

        Marshal.FreeHGlobal(p);
        return true;
    }

    /// <summary>
    /// 現在の確保数を取得
    /// </summary>
    /// <returns>現在の確保数</returns>
    public static int GetAllocedCount()
    {
        return 0;
    }

    /// <summary>
    /// 現在までの使用メモリ量を返す
    /// </summary>
    /// <returns>使用メモリ量</returns>
    public static int GetUsedAllocsize()
    {
        return 0;
    }

    private static void Log(string log)
    {
    }
}
