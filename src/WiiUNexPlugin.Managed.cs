/*
 * Turns managed requests into native plugin calls and routes the native results back to managed
 * callbacks. A request method takes a fresh id from PublishAsyncId and copies its arguments into
 * unmanaged blocks recorded in a list. It then makes the native call and frees every recorded
 * block once the call returns, so the native side must copy what it needs during the call. The
 * caller registers a callback for the id with AddNexResultCallback. AsyncResultCallback later
 * rebuilds each queued raw result, takes over its parameters and runs the matching callback once,
 * and the *Result methods read typed values out of that result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// The plugin's managed plumbing: request ids, copies to and from unmanaged memory, and the
/// delivery of queued results to the callback registered for each request id.
/// Structs with lists or strings cross to the native side as a block holding a GCHandle to a
/// copy (HandOver); the native side takes the copy during the call (TakeOver). Results cross
/// back the same way, and the native side frees its own blocks on the next update.
/// </summary>
public partial class WiiUNexPlugin : MonoBehaviour
{
    public const int BATCH_PROCESSING_CAPACITY = 100;
    public const int BATCH_PROCESSING_CAPACITY_POST_OBJECT = 20;

    public delegate void NexResultCB(WUNP_ASYNCRESULT result);

    private static uint s_LastAsyncId;
    /// <summary>
    /// Holds one callback per request id. A second registration for the same id replaces the first,
    /// and the entry is removed when its result is delivered.
    /// </summary>
    private static Dictionary<uint, NexResultCB> s_NexResultCallbacks = new Dictionary<uint, NexResultCB>();

    static uint PublishAsyncId()
    {
        // With unchecked arithmetic, incrementing 4294967295 wraps to 0. That value is skipped, so
        // the next id is 1 and 0 is never issued.
        ++s_LastAsyncId;
        if (s_LastAsyncId == 0)
        {
            s_LastAsyncId = 1;
        }
        return s_LastAsyncId;
    }

    public static IntPtr CopyStruct<T>(T v)
    {
        // The caller owns this block and must free it with Util_UnmanagedManager.FreeHGlobal.
        IntPtr p = Util_UnmanagedManager.AllocHGlobal(Marshal.SizeOf(typeof(T)), true);
        Marshal.StructureToPtr(v, p, false);
        return p;
    }

    public static IntPtr CopyStruct<T>(T[] a) where T : struct
    {
        int size = Marshal.SizeOf(typeof(T));
        // Elements are laid out back to back at their marshalled size, so 3 elements of 8 bytes
        // take 24 bytes at offsets 0, 8 and 16. An empty array still gets a 1-byte block.
        IntPtr p = Util_UnmanagedManager.AllocHGlobal(Math.Max(1, size * a.Length), true);
        for (int i = 0; i < a.Length; ++i)
        {
            Marshal.StructureToPtr(a[i], IntPtr.Add(p, i * size), false);
        }
        return p;
    }

    public static T ExchangePtrToStruct<T>(IntPtr p)
    {
        // Copies the block into a new managed value and leaves the block itself allocated.
        return (T)Marshal.PtrToStructure(p, typeof(T));
    }

    public static IntPtr CopyStruct<T>(T v, ref List<IntPtr> useptr)
    {
        IntPtr p = CopyStruct(v);
        useptr.Add(p);
        return p;
    }

    public static IntPtr HandOver(object v, ref List<IntPtr> useptr)
    {
        // The block holds only a GCHandle to v, which keeps v alive until TakeOver frees the
        // handle. The block itself is freed through useptr.
        IntPtr p = Util_UnmanagedManager.AllocHGlobal(IntPtr.Size, true);
        Marshal.WriteIntPtr(p, GCHandle.ToIntPtr(GCHandle.Alloc(v)));
        useptr.Add(p);
        return p;
    }

    public static T TakeOver<T>(IntPtr p)
    {
        // A handle may be taken over only once: this call frees it, after which the block's
        // pointer is stale.
        GCHandle handle = GCHandle.FromIntPtr(Marshal.ReadIntPtr(p));
        object v = handle.Target;
        handle.Free();
        return (T)v;
    }

    public static void AddNexResultCallback(uint asyncId, NexResultCB callback)
    {
        s_NexResultCallbacks[asyncId] = callback;
    }

    /// <summary>
    /// Delivers results in list order, building each WUNP_ASYNCRESULT from the raw codes and
    /// unmanaged parameters.
    /// </summary>
    static void AsyncResultCallback(ref List<WUNP_ASYNCRESULT_INT> asyncResultIntList)
    {
        foreach (WUNP_ASYNCRESULT_INT raw in asyncResultIntList)
        {
            WUNP_ASYNCRESULT result = new WUNP_ASYNCRESULT();
            result.asyncId = raw.asyncId;
            result.asyncNum = raw.asyncNum;
            result.netErrCode = raw.netErrCode;
            result.returnCode = raw.returnCode;
            // A zero pointer means the result carries no value, and param1 is left unset.
            if (raw.param1 != IntPtr.Zero)
            {
                // These two result kinds have their own converters; every other param1 is a
                // handed-over object.
                switch (raw.asyncNum)
                {
                    case WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCACHEDTOPXRANKINGS:
                        result.param1 = Ranking_ExchangeRankingCacheResults(raw.param1);
                        break;
                    case WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_GETCONTENTS:
                        result.param1 = Subscriber_ExchangeSubscriberContentsList(raw.param1);
                        break;
                    default:
                        result.param1 = TakeOver<object>(raw.param1);
                        break;
                }
            }
            if (raw.param2 != IntPtr.Zero)
            {
                result.param2 = TakeOver<object>(raw.param2);
            }

            NexResultCB callback;
            // A result with no registered callback is dropped, though its parameters have already
            // been taken over.
            if (s_NexResultCallbacks.TryGetValue(result.asyncId, out callback))
            {
                // The entry is removed before the call, so each callback runs at most once and may
                // register new ids.
                s_NexResultCallbacks.Remove(result.asyncId);
                callback(result);
            }
        }
    }

    public static bool IsNGSLogined()
    {
        return NGS_IsLoginedInt();
    }

    public static ulong GetStationID()
    {
        return Session_GetStationIdInt();
    }

    //==============================
    // NGS (login to the game server)
    //==============================

    public static bool NGS_LoginAsync(ref uint asyncId, uint gameServerId, string accessKey, int timeOut = 0)
    {
        List<IntPtr> listIntPtr = new List<IntPtr>();
        // The key's unmanaged copy is recorded in listIntPtr and freed after the native call,
        // whatever that call returns.
        IntPtr pAccessKey = CppArray.StringToIntPtr(ref listIntPtr, accessKey);
        // The id is taken before the call, so a refused call still uses one up.
        asyncId = PublishAsyncId();
        bool bRet = NGS_LoginAsyncInt(gameServerId, pAccessKey, asyncId, timeOut);
        foreach (IntPtr ptr in listIntPtr)
        {
            Util_UnmanagedManager.FreeHGlobal(ptr, true);
        }
        return bRet;
    }

    public static bool NGS_LogoutAsync(ref uint asyncId, int timeOut = 0)
    {
        asyncId = PublishAsyncId();
        return NGS_LogoutAsyncInt(asyncId, timeOut);
    }

    public static bool NGS_GetUniqueIdAsync(ref uint asyncId, int timeOut = 0)
    {
        asyncId = PublishAsyncId();
        return NGS_GetUniqueIdAsyncInt(asyncId, timeOut);
    }

    //==============================
    // DataStore posting
    //==============================

    public static bool DataStore_PostObjectAsync(ref uint asyncId, ref WUNP_DATASTOREPOSTPARAM pParam, ref byte[] data, int timeOut = 0)
    {
        List<IntPtr> listIntPtr = new List<IntPtr>();
        // A null data array posts size 0 and is sent as an empty array, which CopyStruct still
        // turns into a 1-byte block.
        uint size = (data == null) ? 0u : (uint)data.Length;
        // ExchangeIntPtr gets the list, so any blocks it records there are freed by the loop
        // below.
        IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr, size);
        IntPtr pData = CopyStruct(data ?? new byte[0]);
        listIntPtr.Add(pData);
        asyncId = PublishAsyncId();
        bool bRet = DataStore_PostObjectAsyncInt(pParamIntPtr, pData, asyncId, timeOut);
        foreach (IntPtr ptr in listIntPtr)
        {
            Util_UnmanagedManager.FreeHGlobal(ptr, true);
        }
        return bRet;
    }

    public static bool DataStore_PostMetaAsync(ref uint asyncId, ref WUNP_DATASTOREPOSTPARAM pParam, int timeOut = 0)
    {
        List<IntPtr> listIntPtr = new List<IntPtr>();
        IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr, 0u);
        asyncId = PublishAsyncId();
        bool bRet = DataStore_PostMetaAsyncInt(pParamIntPtr, asyncId, timeOut);
        foreach (IntPtr ptr in listIntPtr)
        {
            Util_UnmanagedManager.FreeHGlobal(ptr, true);
        }
        return bRet;
    }

    public static bool DataStore_PostMetaAsyncByDataList(ref uint asyncId, ref WUNP_DATASTOREDATALIST pParam, int timeOut = 0)
    {
        List<IntPtr> listIntPtr = new List<IntPtr>();
        List<IntPtr> postParams = new List<IntPtr>();
        if (pParam.dataStorePostParams != null)
        {
            foreach (WUNP_DATASTOREPOSTPARAM param in pParam.dataStorePostParams)
            {
                postParams.Add(param.ExchangeIntPtr(ref listIntPtr, 0u));
            }
        }
        // The collected pointers become one more block, and the same loop frees it along with each
        // param's blocks.
        IntPtr pParamIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref postParams);
        asyncId = PublishAsyncId();
        bool bRet = DataStore_PostMetaAsyncByDataListInt(pParamIntPtr, asyncId, timeOut);
        foreach (IntPtr ptr in listIntPtr)
        {
            Util_UnmanagedManager.FreeHGlobal(ptr, true);
        }
        return bRet;
    }

    public static bool DataStore_CompleteSuspendedPostObjectAsync(ref uint asyncId, ref List<ulong> dataIds, int timeOut = 0)
    {
        List<IntPtr> listIntPtr = new List<IntPtr>();
        IntPtr pDataIds = CppArray.ListToIntPtr(ref listIntPtr, ref dataIds);
        asyncId = PublishAsyncId();
        bool bRet = DataStore_CompleteSuspendedPostObjectAsyncInt(pDataIds, asyncId, timeOut);
        foreach (IntPtr ptr in listIntPtr)
        {
            Util_UnmanagedManager.FreeHGlobal(ptr, true);
        }
        return bRet;
    }

    public static void DataStore_PostObjectResult(ref WUNP_ASYNCRESULT asyncResult, ref ulong dataId)
    {
        // The posted object's data id is read from param1.
        asyncResult.GetAsyncResultParam1(ref dataId);
    }

    public static void DataStore_PostMetaResult(ref WUNP_ASYNCRESULT asyncResult, ref ulong dataId)
    {
        asyncResult.GetAsyncResultParam1(ref dataId);
    }

    public static void DataStore_PostMetaByDataListResult(ref WUNP_ASYNCRESULT asyncResult, ref List<WUNP_DATASTORERESULT> resultList)
    {
        asyncResult.GetAsyncResultParam1(ref resultList);
    }

    //==============================
    // Pia results
    //==============================

    public static void Session_JoinRandomSessionResult(ref WUNP_ASYNCRESULT asyncResult, ref int bitRate)
    {
        asyncResult.GetAsyncResultParam1(ref bitRate);
    }

    public static void Session_JoinSessionResult(ref WUNP_ASYNCRESULT asyncResult, ref int bitRate)
    {
        asyncResult.GetAsyncResultParam1(ref bitRate);
    }

    public static void Session_BrowseSessionResult(ref WUNP_ASYNCRESULT asyncResult, ref List<WUPP_SESSION_SESSIONINFO> infoList)
    {
        asyncResult.GetAsyncResultParam1(ref infoList);
    }

    public static void Session_GenerateSystemPasswordResult(ref WUNP_ASYNCRESULT asyncResult, ref string password)
    {
        asyncResult.GetAsyncResultParam1(ref password);
    }

    public static void Session_GetSessionSystemPasswordResult(ref WUNP_ASYNCRESULT asyncResult, ref string password)
    {
        asyncResult.GetAsyncResultParam1(ref password);
    }

    public static void Transport_GetCurrentTransferSettingResult(ref WUNP_ASYNCRESULT asyncResult, ref WUPP_TRANSPORT_TRANSFERSETTING setting)
    {
        asyncResult.GetAsyncResultParam1(ref setting);
    }

    public static void Transport_GetThroughputLimitResult(ref WUNP_ASYNCRESULT asyncResult, ref uint limit)
    {
        asyncResult.GetAsyncResultParam1(ref limit);
    }

    public static void Transport_GetSendProgressResult(ref WUNP_ASYNCRESULT asyncResult, ref uint progress)
    {
        asyncResult.GetAsyncResultParam1(ref progress);
    }

    public static void Transport_IsSendTargetResult(ref WUNP_ASYNCRESULT asyncResult, ref bool isTarget)
    {
        asyncResult.GetAsyncResultParam1(ref isTarget);
    }

    public static void Clone_TryLockResult(ref WUNP_ASYNCRESULT asyncResult, ref uint cloneId, ref LockStatus state)
    {
        // Clone results carry the clone id in param1 and the lock status in param2.
        asyncResult.GetAsyncResultParam1(ref cloneId);
        asyncResult.GetAsyncResultParam2(ref state);
    }

    public static void Clone_UnLockResult(ref WUNP_ASYNCRESULT asyncResult, ref uint cloneId, ref LockStatus state)
    {
        asyncResult.GetAsyncResultParam1(ref cloneId);
        asyncResult.GetAsyncResultParam2(ref state);
    }

    public static void Clone_GetLockStatusResult(ref WUNP_ASYNCRESULT asyncResult, ref uint cloneId, ref LockStatus state)
    {
        asyncResult.GetAsyncResultParam1(ref cloneId);
        asyncResult.GetAsyncResultParam2(ref state);
    }
}
