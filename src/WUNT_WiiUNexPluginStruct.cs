/*
 * Structures and helpers for passing arrays and strings between managed code and the native plugin
 * as a count plus a pointer. CppArray reads native memory into a List or string with ToList and
 * ToStr. Its static builders allocate unmanaged buffers with Util_UnmanagedManager and add every
 * pointer they allocate to useptr, so the caller can free them after the native call. Each builder
 * returns a pointer to an unmanaged CppArray header rather than the header itself.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// C++側のint配列を貰うためだけの構造体
/// count無し
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CppArray_INT
{
    /// <summary>
    /// Holds only the data address; how many ints follow must be known from elsewhere.
    /// </summary>
    public IntPtr ptr;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="src">IntPtr</param>
    public CppArray_INT(IntPtr src)
    {
        this = WiiUNexPlugin.ExchangePtrToStruct<CppArray_INT>(src);
    }
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CppArray
{
    /// <summary>
    /// Number of elements; for strings built by StringToIntPtr this is a count of UTF-16 chars and
    /// includes the terminator.
    /// </summary>
    public int count;
    public IntPtr ptr;

    public CppArray(IntPtr src)
    {
        this = WiiUNexPlugin.ExchangePtrToStruct<CppArray>(src);
    }

    /// <summary>
    /// Appends to the list and never clears it; a null list is replaced with a new one. Each
    /// element is read at ptr + index * Marshal.SizeOf(T). Example: count 3 with an 8-byte T reads
    /// at ptr, ptr+8 and ptr+16.
    /// </summary>
    public void ToList<T>(ref List<T> list)
    {
        if (null == list)
        {
            list = new List<T>();
        }

        IntPtr p = this.ptr;
        for (int index = 0; index < this.count; ++index)
        {
            list.Add((T)Marshal.PtrToStructure(p, typeof(T)));
            p = IntPtr.Add(p, Marshal.SizeOf(typeof(T)));
        }
    }

    public string ToStr()
    {
        if (this.count < 1 || IntPtr.Zero == this.ptr)
        {
            return string.Empty;
        }

        // The length passed here is count, so a header made by StringToIntPtr decodes with its
        // trailing '\0'. Example: "ab" is stored with count 3 and comes back as "ab\0".
        return Marshal.PtrToStringUni(this.ptr, count);
    }

    /// <summary>
    /// 文字列をCppArrayにして格納したポインタを返す
    /// </summary>
    /// <param name="useptr">使用ポインタを格納するリスト</param>
    /// <param name="param">変換する文字列</param>
    /// <returns>変換したポインタ</returns>
    public static IntPtr StringToIntPtr(ref List<IntPtr> useptr, string param)
    {
        CppArray cppArrayParam = new CppArray();
        cppArrayParam.count = 0;
        cppArrayParam.ptr = IntPtr.Zero;

        // A null or empty string yields a header with count 0 and a zero ptr, and no data buffer
        // is allocated.
        if (null != param && param.Length > 0)
        {
            // The terminator is part of count and of the copy. Example: "ab" becomes 3 chars,
            // which is a 6-byte buffer.
            param += '\0';
            cppArrayParam.count = param.Length;
            cppArrayParam.ptr = Util_UnmanagedManager.AllocHGlobal(sizeof(char) * param.Length, true);
            useptr.Add(cppArrayParam.ptr);
            char[] cs = param.ToCharArray();
            Marshal.Copy(cs, 0, cppArrayParam.ptr, cs.Length);
        }

        // The header is always allocated, even for an empty string, and it is added to useptr
        // after the data buffer.
        IntPtr p = Util_UnmanagedManager.AllocHGlobal(Marshal.SizeOf(cppArrayParam), true);
        Marshal.StructureToPtr(cppArrayParam, p, false);
        useptr.Add(p);

        return p;
    }

    /// <summary>
    /// 文字化をリストにCppArrayにして格納したポインタを返す
    /// </summary>
    /// <param name="useptr">使用ポインタを格納するリスト</param>
    /// <param name="param">変換文字列オブジェクトのリスト</param>
    /// <returns>変換したポインタ</returns>
    public static IntPtr StringToIntPtr(ref List<IntPtr> useptr, ref List<string> param)
    {
        List<IntPtr> p = new List<IntPtr>();

        if (null != param && param.Count > 0)
        {
            for (int n = 0; n < param.Count; ++n)
            {
                // Each string gets its own data buffer and header, and the outer array holds the
                // header pointers. Example: 2 strings add 6 entries to useptr (2 data buffers, 2
                // headers, 1 pointer array, 1 outer header).
                p.Add(CppArray.StringToIntPtr(ref useptr, param[n]));
            }
        }

        return CppArray.ListToIntPtr<IntPtr>(ref useptr, ref p);
    }

    /// <summary>
    /// リストをCppArrayにして格納したポインタを返す
    /// </summary>
    /// <param name="useptr">使用ポインタを格納するリスト</param>
    /// <param name="param">変換オブジェクト(プリミティブ型を想定)のリスト</param>
    /// <returns>変換したポインタ</returns>
    public static IntPtr ListToIntPtr<T>(ref List<IntPtr> useptr, ref List<T> param)
    {
        CppArray cppArrayParam = new CppArray();
        cppArrayParam.count = 0;
        cppArrayParam.ptr = IntPtr.Zero;

        if (null != param && param.Count > 0)
        {
            cppArrayParam.count = param.Count;

            // Both the buffer size and the write stride come from Marshal.SizeOf(T), so the native
            // side must use the same element size.
            int size = Marshal.SizeOf(typeof(T));

            if (param.Count > 0)
            {
                cppArrayParam.ptr = Util_UnmanagedManager.AllocHGlobal(size * param.Count, true);
                useptr.Add(cppArrayParam.ptr);
            }

            IntPtr p = cppArrayParam.ptr;

            for (int n = 0; n < param.Count; ++n)
            {
                Marshal.StructureToPtr(param[n], p, false);
                p = IntPtr.Add(p, size);
            }
        }

        // Allocated last, so the returned pointer is always the last entry added to useptr.
        IntPtr paramPtr = Util_UnmanagedManager.AllocHGlobal(Marshal.SizeOf(cppArrayParam), true);
        Marshal.StructureToPtr(cppArrayParam, paramPtr, false);
        useptr.Add(paramPtr);

        return paramPtr;
    }
}
