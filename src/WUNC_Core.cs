/*
 * Runs online requests for its subclasses and hands each result back through innerCoreCallback. A
 * subclass calls CoreBefore, then the plugin call, then CoreAfter with that call's return; the
 * request's id must be in arg.asyncId by then. CoreAfter keeps the argument in the shared
 * s_CoreArgList and registers CoreResultCB for that id, so the queued result later finds its
 * argument again. Server requests made before the login are parked in s_LoginWaitList, and
 * CoreLoginEnd releases all of them when the single login finishes. The plugin queue and the Pia
 * lists are static and shared by every instance, and the first instance to update in a frame pumps
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Base of every online component. A request goes CoreBefore (login first if needed), the
/// plugin call, then CoreAfter (register for the result or report the refusal). Results come
/// back through the plugin's queue, which Update pumps once per frame, and reach the subclass
/// through innerCoreCallback.
/// </summary>
public class WUNC_Core : WiiUNexPlugin
{
    /// <summary>
    /// This return code marks results made here for a request that could not be sent.
    /// IsAsyncSuccess reports them as failures even though netErrCode stays 0.
    /// </summary>
    public const int RETURN_CODE_REFUSED = -1;

    /// <summary>
    /// CoreLogin parses this as hexadecimal: "1A2B" gives server id 0x1A2B = 6699. Text that
    /// doesn't parse stops the login before any plugin call.
    /// </summary>
    public string m_GameServerId = "0";
    public string m_AccessKey = string.Empty;
    public int m_MaxDelay = 16;

    /// <summary>
    /// These hold the codes of the last result this component received. They are set before each
    /// innerCoreCallback, so the subclass can read them there.
    /// </summary>
    public uint m_NetErrCode;
    public int m_ReturnCode;

    /// <summary>
    /// Holds the game object of the first component to wake; later components leave it as it is.
    /// </summary>
    public static GameObject s_NexInitializer;
    /// <summary>
    /// Holds the arguments of sent requests that are waiting for their result. CoreResultCB matches
    /// each one back by asyncId and removes it.
    /// </summary>
    public static List<CORE_ARG> s_CoreArgList = new List<CORE_ARG>();

    public static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineRankingList = new List<GUIDELINE_ACCESS_FREQUENCY>();
    public static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineRanking2List = new List<GUIDELINE_ACCESS_FREQUENCY>();
    public static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineDataStoreList = new List<GUIDELINE_ACCESS_FREQUENCY>();
    public static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineSubscriberList = new List<GUIDELINE_ACCESS_FREQUENCY>();

    /// <summary>
    /// These lists are passed by ref to UpdateNexPiaPlugin on each pumped frame, for the plugin to
    /// fill or replace with that frame's Pia data.
    /// </summary>
    public static List<WUPP_SESSION_UPDATEDATA> s_PiaSessionUpdateList = new List<WUPP_SESSION_UPDATEDATA>();
    public static List<WUPP_TRANSPORT_RECEIVEDATA> s_PiaTransportList = new List<WUPP_TRANSPORT_RECEIVEDATA>();
    public static List<WUPP_TRANSPORT_RELIABLEBROADCAST> s_PiaBroadCastList = new List<WUPP_TRANSPORT_RELIABLEBROADCAST>();
    public static List<List<PIA_SYNC_DATA>> s_SyncGetDataList = new List<List<PIA_SYNC_DATA>>();
    public static List<WUPP_CLONE_ELEMENTVALUE> s_CloneElementValueList = new List<WUPP_CLONE_ELEMENTVALUE>();

    /// <summary>
    /// Subclasses add to this list through UpdatePiaStationInfoList and empty it through
    /// InitPiaStationInfoList.
    /// </summary>
    protected static List<WUPP_SESSION_UPDATEDATA> s_PiaStationInfoList = new List<WUPP_SESSION_UPDATEDATA>();

    /// <summary>
    /// Starts at -1, which no frame count equals, so the first Update of the game always pumps.
    /// </summary>
    private static int s_PumpedFrame = -1;
    private static uint s_Pid;
    private static ulong s_Uid;
    /// <summary>
    /// True only while a login request is in flight, so CoreBefore starts at most one login for any
    /// number of waiting requests.
    /// </summary>
    private static bool s_LoginRequested;
    private static List<KeyValuePair<WUNC_Core, CORE_ARG>> s_LoginWaitList = new List<KeyValuePair<WUNC_Core, CORE_ARG>>();

    /// <summary>
    /// RESULT carries a finished request. Every subclass names the "send it again" case
    /// differently, so those names share one value.
    /// </summary>
    public enum CALLBACK_CASE
    {
        RESULT = 0,
        REISSUE = 1,
        /// <summary>
        /// All of these aliases share REISSUE's value, so a switch may have a case for only one of
        /// these names.
        /// </summary>
        NONE = REISSUE,
        NORMAL = REISSUE,
        MAIN_THREAD_CALLBACK = REISSUE,
        CASE_BEFORE_IN_THREAD = REISSUE,
        CALLBACK_CANCELED = REISSUE,
        CHILD_PARENT = REISSUE,
        INIT = REISSUE,
        UNIQUEID = 2,
        SESSION_LEAVE = 3
    }

    public enum FINALIZE_DEPTH
    {
        PIACOMMON
    }

    public static class GUIDELINE_DATASTORE
    {
        public const int RATING_RESET_ON_ASYNCRUS = 2;
        public const int CHANGE_META_ON_ASYNCRUS = 5;
        public const int POST_OBJECT_ON_ASYNCRUS = 7;
        public const int UPDATE_ON_ASYNCRUS = 8;
        public const int RATING_OBJECT_ON_ASYNCRUS = 9;
        public const int PERPETUATE_ON_ASYNCRUS = 11;
        public const int UNPERPETUATE_ON_ASYNCRUS = 12;
    }

    public class GUIDELINE_ACCESS_FREQUENCY
    {
        public int type;
        public float time;
    }

    public class CORE_ARG
    {
        public uint asyncId;
        public WUNP_ASYNCRESULT_NUM asyncNum;
        public NexResultCB coreCallback;

        /// <summary>
        /// Makes a shallow copy that keeps this argument's runtime type. The cast throws unless T
        /// is that type or one of its bases, and any lists the argument refers to are shared with
        /// the copy.
        /// </summary>
        public T Clone<T>() where T : CORE_ARG
        {
            return (T)MemberwiseClone();
        }
    }

    public class ASYNCRESULT
    {
        public uint asyncId;
        public uint netErrCode;
        public int returnCode;

        public ASYNCRESULT()
        {
        }

        public ASYNCRESULT(WUNP_ASYNCRESULT result)
        {
            asyncId = result.asyncId;
            netErrCode = result.netErrCode;
            returnCode = result.returnCode;
        }
    }

    public delegate void NexUninitCB(bool ret, bool[] retlist, uint[] neterrcode, int[] returncode);

    public class NEXALL_UNINIT_ARG
    {
        public FINALIZE_DEPTH depth;
        public NexUninitCB callback;
    }

    public virtual void Awake()
    {
        if (s_NexInitializer == null)
        {
            s_NexInitializer = gameObject;
        }
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // Every component calls this each frame, but the static queue is pumped only once; later
        // calls in the same frame return here.
        if (s_PumpedFrame == Time.frameCount)
        {
            return;
        }
        s_PumpedFrame = Time.frameCount;
        UpdateNexPiaPlugin(ref s_PiaSessionUpdateList, ref s_PiaTransportList, ref s_PiaBroadCastList, ref s_SyncGetDataList, ref s_CloneElementValueList);
    }

    public virtual void LateUpdate()
    {
    }

    public virtual void OnApplicationQuit()
    {
    }

    protected virtual void innerCoreCallback(bool ret, WUNP_ASYNCRESULT pluginResult, ASYNCRESULT assetResult, CORE_ARG coreArg, CALLBACK_CASE callbackCase)
    {
    }

    public static uint GetPid()
    {
        return s_Pid;
    }

    public static ulong GetUid()
    {
        return s_Uid;
    }

    public static bool IsAsyncSuccess(ASYNCRESULT result)
    {
        // Both codes must be 0. A netErrCode of 0 with returnCode -1, as CoreErrorCB makes, counts
        // as a failure.
        return result.netErrCode == 0 && result.returnCode == 0;
    }

    public static void WUNC_LOG(string message)
    {
        Debug.Log(message);
    }

    public static void WUNC_LOG(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    public void AsyncResultLog(string message, bool ret, ASYNCRESULT result)
    {
        WUNC_LOG("{0} ret:{1} asyncId:{2} netErrCode:0x{3:X} returnCode:{4}", message, ret, result.asyncId, result.netErrCode, result.returnCode);
    }

    /// <summary>
    /// Pia requests go straight on. A server request waits for the login: it is kept, the login
    /// is started once, and when it ends the request comes back through innerCoreCallback with
    /// REISSUE (or as a failure). False means the caller must not send the request now.
    /// </summary>
    protected bool CoreBefore(WUNP_ASYNCRESULT_NUM asyncNum, CORE_ARG arg)
    {
        // Set before the check, so a parked argument remembers which request to send again on
        // REISSUE.
        arg.asyncNum = asyncNum;
        // Request numbers from PIA_ASYNCRESULT_NUM_FIRST upward skip the login check.
        if ((int)asyncNum >= PIA_ASYNCRESULT_NUM_FIRST || IsNGSLogined())
        {
            return true;
        }
        s_LoginWaitList.Add(new KeyValuePair<WUNC_Core, CORE_ARG>(this, arg));
        if (!s_LoginRequested)
        {
            // A second request made while the login runs only joins the list.
            CoreLogin();
        }
        return false;
    }

    protected void CoreAfter(bool ret, CORE_ARG arg)
    {
        if (ret)
        {
            arg.coreCallback = CoreResultCB;
            AddNexResultCallback(arg.asyncId, arg.coreCallback);
            s_CoreArgList.Add(arg);
        }
        else
        {
            // A refused call reports at once, with RESULT and ret false, and registers nothing.
            CoreErrorCB(arg);
        }
    }

    protected void CoreErrorCB(CORE_ARG arg)
    {
        ASYNCRESULT result = new ASYNCRESULT();
        result.asyncId = arg.asyncId;
        result.returnCode = RETURN_CODE_REFUSED;
        // netErrCode is still 0 here; only returnCode shows the refusal.
        m_NetErrCode = result.netErrCode;
        m_ReturnCode = result.returnCode;
        innerCoreCallback(false, null, result, arg, CALLBACK_CASE.RESULT);
    }

    /// <summary>
    /// Asks the server for the login's unique id; the request comes back with UNIQUEID, after
    /// which GetUid holds it. Always false: the caller sends the request from that callback.
    /// </summary>
    protected bool CoreGetUID(CORE_ARG arg)
    {
        uint asyncId = 0;
        if (NGS_GetUniqueIdAsync(ref asyncId))
        {
            // This request is not entered in s_CoreArgList. The closure keeps arg itself, so
            // CoreResultCB never sees this result.
            AddNexResultCallback(asyncId, delegate(WUNP_ASYNCRESULT r)
            {
                ASYNCRESULT result = new ASYNCRESULT(r);
                bool ret = IsAsyncSuccess(result);
                if (ret)
                {
                    // s_Uid changes only on success; a failed request leaves the previous value.
                    r.GetAsyncResultParam1(ref s_Uid);
                }
                innerCoreCallback(ret, r, result, arg, CALLBACK_CASE.UNIQUEID);
            });
        }
        else
        {
            CoreErrorCB(arg);
        }
        // Even when the request is sent, the caller gets false and must wait for the UNIQUEID
        // callback.
        return false;
    }

    public void UninitNexAssetAll(NEXALL_UNINIT_ARG arg)
    {
        uint asyncId = 0;
        if (NGS_LogoutAsync(ref asyncId))
        {
            AddNexResultCallback(asyncId, delegate(WUNP_ASYNCRESULT r)
            {
                ASYNCRESULT result = new ASYNCRESULT(r);
                bool ret = IsAsyncSuccess(result);
                if (ret)
                {
                    // The ids are cleared only after a successful logout.
                    s_Pid = 0;
                    s_Uid = 0;
                }
                if (arg.callback != null)
                {
                    arg.callback(ret, new bool[] { ret }, new uint[] { result.netErrCode }, new int[] { result.returnCode });
                }
            });
        }
        else if (arg.callback != null)
        {
            // If the logout could not be sent, the callback gets a failure at once, with
            // netErrCode 0 and returnCode -1.
            arg.callback(false, new bool[] { false }, new uint[] { 0 }, new int[] { RETURN_CODE_REFUSED });
        }
    }

    protected void InitPiaStationInfoList()
    {
        s_PiaStationInfoList.Clear();
    }

    protected void UpdatePiaStationInfoList(WUPP_SESSION_UPDATEDATA newData)
    {
        s_PiaStationInfoList.Add(newData);
    }

    private void CoreResultCB(WUNP_ASYNCRESULT pluginResult)
    {
        // Find takes the first argument with this id. Ids from PublishAsyncId don't repeat until
        // the counter wraps.
        CORE_ARG arg = s_CoreArgList.Find(item => item.asyncId == pluginResult.asyncId);
        if (arg == null)
        {
            return;
        }
        s_CoreArgList.Remove(arg);
        ASYNCRESULT result = new ASYNCRESULT(pluginResult);
        m_NetErrCode = result.netErrCode;
        m_ReturnCode = result.returnCode;
        innerCoreCallback(IsAsyncSuccess(result), pluginResult, result, arg, CALLBACK_CASE.RESULT);
    }

    private void CoreLogin()
    {
        uint asyncId = 0;
        uint gameServerId = 0;
        bool ret = uint.TryParse(m_GameServerId, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out gameServerId)
            && NGS_LoginAsync(ref asyncId, gameServerId, m_AccessKey);
        if (!ret)
        {
            ASYNCRESULT result = new ASYNCRESULT();
            result.asyncId = asyncId;
            result.returnCode = RETURN_CODE_REFUSED;
            // A refused login releases the waiting requests at once as failures. s_LoginRequested
            // stays false, so the next server request tries to log in again.
            CoreLoginEnd(false, result);
            return;
        }
        s_LoginRequested = true;
        AddNexResultCallback(asyncId, delegate(WUNP_ASYNCRESULT r)
        {
            // Cleared before the waiting requests run, so a request that parks again from its
            // callback starts a new login.
            s_LoginRequested = false;
            ASYNCRESULT result = new ASYNCRESULT(r);
            bool ok = IsAsyncSuccess(result);
            if (ok)
            {
                r.GetAsyncResultParam1(ref s_Pid);
            }
            CoreLoginEnd(ok, result);
        });
    }

    private static void CoreLoginEnd(bool ret, ASYNCRESULT result)
    {
        // The list is copied and cleared before the callbacks run. A request parked from inside a
        // callback then lands in the fresh list, not in the one being walked.
        List<KeyValuePair<WUNC_Core, CORE_ARG>> waiting = new List<KeyValuePair<WUNC_Core, CORE_ARG>>(s_LoginWaitList);
        s_LoginWaitList.Clear();
        foreach (KeyValuePair<WUNC_Core, CORE_ARG> entry in waiting)
        {
            entry.Key.m_NetErrCode = result.netErrCode;
            entry.Key.m_ReturnCode = result.returnCode;
            // On success each request comes back with REISSUE, to be sent now. On failure it gets
            // RESULT with ret false, so it looks like a finished request.
            entry.Key.innerCoreCallback(ret, null, result, entry.Value, ret ? CALLBACK_CASE.REISSUE : CALLBACK_CASE.RESULT);
        }
    }
}
