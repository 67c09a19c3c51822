/*
 * Wraps the plugin's transport calls for station-to-station messages and reliable broadcast inside
 * a Unity component. Each request method clones its argument, tags the clone with an async result
 * number, starts the plugin operation and hands the success flag and the clone to CoreAfter. When
 * an operation completes, innerCoreCallback uses that number to pick the typed callback and, for
 * queries, to fetch the result value first. Entries queued in two shared lists are drained by
 * Update every frame and forwarded to static receive and broadcast handlers registered through the
 * setters. Ids of successful StartReceive calls are kept per handle so Update can collect finished
 * receive data for matching broadcast entries.
 */
using System.Collections.Generic;
using UnityEngine;

using Impl = WiiUNexPlugin;
using WUPP_RESULT = WiiUNexPlugin.WUPP_RESULT;
/// <summary>
/// The receive handler, the broadcast handler and the async id map are static, so every instance of
/// this component shares them, and registering a handler replaces the one set before.
/// </summary>
public class WUNA_PiaTransport : WUNC_Core
{
    /// <summary>
    /// Arguments for an unreliable send; handle and stationId go straight into the plugin's send
    /// struct and message is appended byte by byte to its data list.
    /// </summary>
    public class UNRELIABLE_ARG : CORE_ARG
    {
        public int handle;
        public ulong stationId;
        public byte[] message;
        public UnreliableCB callback;
    }
    /// <summary>
    /// ret is the flag innerCoreCallback receives from the core when the operation finishes;
    /// asyncResult carries the plugin's error and return codes.
    /// </summary>
    public delegate void UnreliableCB(bool ret, ASYNCRESULT asyncResult);

    /// <summary>
    /// Same fields as UNRELIABLE_ARG, used by PiaReliableSendMsg; kept as a separate type because
    /// innerCoreCallback casts by the async number.
    /// </summary>
    public class RELIABLE_ARG : CORE_ARG
    {
        public int handle;
        public ulong stationId;
        public byte[] message;
        public ReliableCB callback;
    }
    public delegate void ReliableCB(bool ret, ASYNCRESULT asyncResult);

    /// <summary>
    /// Unlike the other broadcast arguments, this carries the whole plugin send struct, which is
    /// passed by ref to Transport_StartSend as is.
    /// </summary>
    public class START_SEND_ARG : CORE_ARG
    {
        public Impl.WUPP_TRANSPORT_STARTSEND param;
        public PiaBroadCastStartSendCB callback;
    }
    public delegate void PiaBroadCastStartSendCB(bool ret, ASYNCRESULT asyncResult);

    /// <summary>
    /// size is passed unchanged to Transport_StartReceive together with handle and stationId.
    /// </summary>
    public class START_RECEIVE_ARG : CORE_ARG
    {
        public int handle;
        public ulong stationId;
        public uint size;
        public PiaBroadCastStartReceiveCB callback;
    }
    public delegate void PiaBroadCastStartReceiveCB(bool ret, ASYNCRESULT asyncResult);

    public class REJECT_REQUEST_ARG : CORE_ARG
    {
        public int handle;
        public ulong stationId;
        public PiaBroadCastRejectRequestCB callback;
    }
    public delegate void PiaBroadCastRejectRequestCB(bool ret, ASYNCRESULT asyncResult);

    public class CANCEL_RECEIVE_ARG : CORE_ARG
    {
        public int handle;
        public PiaBroadCastCancelCB callback;
    }
    public delegate void PiaBroadCastCancelCB(bool ret, ASYNCRESULT asyncResult);

    public class RESET_ARG : CORE_ARG
    {
        public int handle;
        public PiaBroadCastResetResultCB callback;
    }
    public delegate void PiaBroadCastResetResultCB(bool ret, ASYNCRESULT asyncResult);

    public class FINISH_SENDENDLESS_ARG : CORE_ARG
    {
        public int handle;
        public PiaBroadCastFinishSendEndlessCB callback;
    }
    public delegate void PiaBroadCastFinishSendEndlessCB(bool ret, ASYNCRESULT asyncResult);

    public class GET_SETTING_ARG : CORE_ARG
    {
        public int handle;
        public PiaBroadCastGetCurrentSettingCB callback;
    }
    /// <summary>
    /// setting is default-constructed when ret is false, because the result is only fetched on
    /// success.
    /// </summary>
    public delegate void PiaBroadCastGetCurrentSettingCB(bool ret, ASYNCRESULT asyncResult, Impl.WUPP_TRANSPORT_TRANSFERSETTING setting);

    public class GET_THROUGHPUTLIMIT_ARG : CORE_ARG
    {
        public int handle;
        public PiaBroadCastGetThroughputLimitCB callback;
    }
    /// <summary>
    /// throughputLimit is 0 when ret is false.
    /// </summary>
    public delegate void PiaBroadCastGetThroughputLimitCB(bool ret, ASYNCRESULT asyncResult, uint throughputLimit);

    public class SET_THROUGHPUTLIMIT_ARG : CORE_ARG
    {
        public int handle;
        public uint throughputLimit;
        public PiaBroadCastSetThroughputLimitCB callback;
    }
    public delegate void PiaBroadCastSetThroughputLimitCB(bool ret, ASYNCRESULT asyncResult);

    public class GET_PROGRESS_ARG : CORE_ARG
    {
        public int handle;
        public ulong stationId;
        public PiaBroadCastGetProgressCB callback;
    }
    /// <summary>
    /// progress is 0 when ret is false.
    /// </summary>
    public delegate void PiaBroadCastGetProgressCB(bool ret, ASYNCRESULT asyncResult, uint progress);

    public class IS_SENDTARGET_ARG : CORE_ARG
    {
        public int handle;
        public ulong stationId;
        public PiaBroadCastIsSendTargetCB callback;
    }
    /// <summary>
    /// isSendTarget is false when ret is false, so a failed query cannot be told apart from a
    /// negative answer without checking ret.
    /// </summary>
    public delegate void PiaBroadCastIsSendTargetCB(bool ret, ASYNCRESULT asyncResult, bool isSendTarget);

    public delegate void ReceiveCB(ulong stationId, Impl.TransportProtocol protocol, int handle, byte[] recvBuffer, WUPP_RESULT result);
    /// <summary>
    /// Stays null until SetTransportReceiveCallback is called; while null, Update still drains and
    /// clears the queued entries, so they are lost.
    /// </summary>
    static ReceiveCB s_ReceiveCallback = null;

    public delegate void BroadCastCB(ulong requestStationId, Impl.ReliableBroadcastState state, uint progress, int handle, Impl.WUPP_TRANSPORT_TRANSFERSETTING setting, bool isrunning, List<byte> buffer);
    /// <summary>
    /// Same rule as the receive handler: broadcast entries dequeued while this is null are dropped.
    /// </summary>
    static BroadCastCB s_BroadCastCallback = null;

    /// <summary>
    /// Maps a transport handle to the async id of its latest successful StartReceive; an entry
    /// leaves the map only in Update, after its receive result has been fetched.
    /// </summary>
    static Dictionary<int, uint> m_AsyncIdDict = new Dictionary<int, uint>();

    public override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        // Drain queued transport receives in list order, each one forwarded to the receive
        // handler.
        if (s_PiaTransportList.Count > 0)
        {
            for (int i = 0; 
                 i < s_PiaTransportList.Count; 
                 i++)
            {
                // The entry's buffer is turned into a byte array via ToArray because the handler
                // signature takes byte[].
                byte[] buffer = s_PiaTransportList[i].buffer.ToArray();

                PiaTransportReceiveCallback(
                    s_PiaTransportList[i].stationId,
                    s_PiaTransportList[i].protocol,
                    s_PiaTransportList[i].handle,
                    buffer,
                    s_PiaTransportList[i].result);
            }
            // Clearing after the loop means every entry the loop visited is delivered once and not
            // handed out again next frame.
            s_PiaTransportList.Clear();
        }

        if (s_PiaBroadCastList.Count > 0)
        {
            for (int i = 0; i < s_PiaBroadCastList.Count; i++)
            {
                // data starts empty and stays empty unless the receive-result branch below fills
                // it, so most broadcast entries reach the handler with an empty buffer.
                List<byte> data = new List<byte>();
                uint asyncId;

               WiiUNexPlugin.WUPP_TRANSPORT_RELIABLEBROADCAST cast = s_PiaBroadCastList[i];
               // The collection path runs only for an entry whose setting.stationId equals this
               // exact value, that is no longer running, and whose state is receive success or
               // receive failure; any other entry skips straight to forwarding.
               if(cast.setting.stationId == 0xFFFFFFFFFFFFFFFD)
               {
                     if (!s_PiaBroadCastList[i].isRunning)
                    {
                        switch (s_PiaBroadCastList[i].state)
                        {
                            case Impl.ReliableBroadcastState.STATE_RECEIVE_SUCCESS:
                            case Impl.ReliableBroadcastState.STATE_RECEIVE_FAILURE:
                                // Without a recorded StartReceive id for the handle, nothing is
                                // fetched and the entry is forwarded with an empty buffer.
                                if (m_AsyncIdDict.ContainsKey(s_PiaBroadCastList[i].handle))
                                {
                                    asyncId = m_AsyncIdDict[s_PiaBroadCastList[i].handle];
                                    // The plugin writes the received bytes for that async id into
                                    // data through the ref parameter.
                                    Impl.Transport_StartReceiveResult(asyncId, ref data);
                                    // Removing the id means a later finished entry for the same
                                    // handle gets an empty buffer unless a new successful
                                    // StartReceive has recorded a fresh id.
                                    m_AsyncIdDict.Remove(s_PiaBroadCastList[i].handle);
                                }
                                break;
                            default:
                                break;
                        }
                    }
               }
               // Every broadcast entry is forwarded, whether or not the branch above fetched any
               // data.
               PiaTransportReceiveCallback(
                   s_PiaBroadCastList[i].requestStationId,
                   s_PiaBroadCastList[i].state,
                   s_PiaBroadCastList[i].progress,
                   s_PiaBroadCastList[i].handle,
                   s_PiaBroadCastList[i].setting,
                   s_PiaBroadCastList[i].isRunning,
                   data);
            }

            s_PiaBroadCastList.Clear();
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    /// <summary>
    /// Passing null stops forwarding; queued entries are still drained and discarded.
    /// </summary>
    public static void SetTransportReceiveCallback(ReceiveCB callback)
    {
        s_ReceiveCallback = callback;
    }

    public static void SetTransportBroadCastCallback(BroadCastCB callback)
    {
        s_BroadCastCallback = callback;
    }

    /// <summary>
    /// A null callback is logged and the call returns before the plugin is touched, so no callback
    /// will ever fire for that request. message must not be null, since List.AddRange throws
    /// ArgumentNullException on null.
    /// </summary>
    public void PiaUnreliableSendMsgStation(UNRELIABLE_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaUnreliableSendMsgStation: Error! no callback");
            return;
        }

        UNRELIABLE_ARG local = arg.Clone<UNRELIABLE_ARG>();

        Impl.WUPP_TRANSPORT_SENDDATA param = new Impl.WUPP_TRANSPORT_SENDDATA();
		param.stationId = local.stationId;
		param.handle = local.handle;
		param.data = new List<byte>();
		param.data.AddRange(local.message);
		
		// asyncNum has to be set before the plugin call and CoreAfter because innerCoreCallback
		// casts coreArg by this number; a number that does not match the argument type would throw
		// InvalidCastException there.
		local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_UNRELIABLE;
		// asyncId is passed by ref so the plugin writes this operation's id into the clone that
		// CoreAfter receives.
		bool isOk = Impl.Transport_SendUnreliable(ref local.asyncId, ref param);

		// CoreAfter gets the clone whether or not the plugin accepted the request, with isOk
		// telling it which case applies.
		CoreAfter(isOk, local);
    }

    /// <summary>
    /// Same flow as PiaUnreliableSendMsgStation, differing only in the async number and in calling
    /// Transport_SendReliable.
    /// </summary>
    public void PiaReliableSendMsg(RELIABLE_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaReliableSendMsg: Error! no callback");
            return;
        }

        RELIABLE_ARG local = arg.Clone<RELIABLE_ARG>();

        Impl.WUPP_TRANSPORT_SENDDATA param = new Impl.WUPP_TRANSPORT_SENDDATA();
		param.stationId = local.stationId;
		param.handle = local.handle;
		param.data = new List<byte>();
		param.data.AddRange(local.message);

		local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_RELIABLE;
		bool isOk = Impl.Transport_SendReliable(ref local.asyncId, ref param);

		CoreAfter(isOk, local);

    }

    // Broadcast
    public void PiaBroadCastStartSendAsync(START_SEND_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastStartSendAsync: Error! no callback");
            return;
        }

        START_SEND_ARG local = arg.Clone<START_SEND_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_SEND;
        // The param struct from the clone is passed by ref, so the plugin may write back into
        // local.param.
        bool isOk = Impl.Transport_StartSend(ref local.asyncId, ref local.param);


        CoreAfter(isOk, local);

    }

    public void PiaBroadCastStartReceiveAsync(START_RECEIVE_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastStartReceiveAsync: Error! no callback");
            return;
        }

        START_RECEIVE_ARG local = arg.Clone<START_RECEIVE_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_RECEIVE;
        // On success, asyncId holds the id that Update later passes to
        // Transport_StartReceiveResult.
        bool isOk = Impl.Transport_StartReceive(ref local.asyncId, local.handle, local.stationId, local.size);

        // Failed starts record nothing, so an id from an earlier successful start on the same
        // handle stays in place.
        if(isOk)
        {
            // Each successful StartReceive records its id for the handle. If an entry for the
            // handle already exists, the newer id replaces the earlier one.
            if (m_AsyncIdDict.ContainsKey(local.handle) == false)
            {
                WUNC_LOG("Not m_AsyncIdDict.ContainsKey!{0}:{1}", local.handle, local.asyncId);
                m_AsyncIdDict.Add(local.handle, local.asyncId);
                // This check runs right after Add and only logs; it does not affect the stored id.
                if (m_AsyncIdDict.ContainsKey(local.handle) == true)
                {

                    WUNC_LOG("Add Success! m_AsyncIdDict.ContainsKey!{0}:{1}", local.handle, m_AsyncIdDict[local.handle]);
                }
            }
            else
            {
                m_AsyncIdDict[local.handle] = local.asyncId;
            }
        }
        // Called on success and failure alike, after the id has been recorded, so the map is up to
        // date before any completion is handled.
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastRejectRequestAsync(REJECT_REQUEST_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastRejectRequestAsync: Error! no callback");
            return;
        }

        REJECT_REQUEST_ARG local = arg.Clone<REJECT_REQUEST_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_REJECT_REQUEST;
        // Rejects the request coming from stationId on the given handle; only the success flag and
        // codes come back.
        bool isOk = Impl.Transport_RejectRequest(ref local.asyncId, local.handle, local.stationId);
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastCancelAsync(CANCEL_RECEIVE_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastCancelAsync: Error! no callback");
            return;
        }

        CANCEL_RECEIVE_ARG local = arg.Clone<CANCEL_RECEIVE_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_CANCEL;
        // Cancels by handle alone; the map entry for that handle is not removed here and stays
        // until Update collects a result for it.
        bool isOk = Impl.Transport_Cancel(ref local.asyncId, local.handle);
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastResetResultAsync(RESET_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastResetResultAsync: Error! no callback");
            return;
        }

        RESET_ARG local = arg.Clone<RESET_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_RESET;
        // Resets by handle alone; like cancel, it leaves any recorded StartReceive id in the map.
        bool isOk = Impl.Transport_Reset(ref local.asyncId, local.handle);
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastFinishSendEndlessAsync(FINISH_SENDENDLESS_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastFinishSendEndlessAsync: Error! no callback");
            return;
        }

        FINISH_SENDENDLESS_ARG local = arg.Clone<FINISH_SENDENDLESS_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_FINISH_SENDENDLESS;
        // Ends an endless send on the handle; completion reports only the success flag.
        bool isOk = Impl.Transport_FinishSendEndless(ref local.asyncId, local.handle);
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastGetCurrentSettingAsync(GET_SETTING_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastGetCurrentSettingAsync: Error! no callback");
            return;
        }

        GET_SETTING_ARG local = arg.Clone<GET_SETTING_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_CURRENT_TRANSFERSETTING;
        // Only starts the query; the setting itself is read in innerCoreCallback once the
        // operation completes.
        bool isOk = Impl.Transport_GetCurrentTransferSetting(ref local.asyncId, local.handle);
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastGetThroughputLimitAsync(GET_THROUGHPUTLIMIT_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastGetThroughputLimitAsync: Error! no callback");
            return;
        }

        GET_THROUGHPUTLIMIT_ARG local = arg.Clone<GET_THROUGHPUTLIMIT_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_THROUGHPUTLIMIT;
        // The limit value is read in innerCoreCallback, not returned here.
        bool isOk = Impl.Transport_GetThroughputLimit(ref local.asyncId, local.handle);        
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastSetThroughputLimitAsync(SET_THROUGHPUTLIMIT_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastSetThroughputLimitAsync: Error! no callback");
            return;
        }

        SET_THROUGHPUTLIMIT_ARG local = arg.Clone<SET_THROUGHPUTLIMIT_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SET_THROUGHPUTLIMIT;
        // throughputLimit is passed unchanged; the new value is not echoed back in the callback.
        bool isOk = Impl.Transport_SetThroughputLimit(ref local.asyncId, local.handle, local.throughputLimit);
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastGetProgressAsync(GET_PROGRESS_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastGetProgressAsync: Error! no callback");
            return;
        }

        GET_PROGRESS_ARG local = arg.Clone<GET_PROGRESS_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_SENDPROGRESS;
        // Progress is per station on the handle and is read in innerCoreCallback on completion.
        bool isOk = Impl.Transport_GetSendProgress(ref local.asyncId, local.handle, local.stationId);
        CoreAfter(isOk, local);

    }

    public void PiaBroadCastIsSendTargetAsync(IS_SENDTARGET_ARG arg)
    {
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaBroadCastIsSendTargetAsync: Error! no callback");
            return;
        }

        IS_SENDTARGET_ARG local = arg.Clone<IS_SENDTARGET_ARG>();

        local.asyncNum = Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_IS_SENDTARGET;
        // The yes-or-no answer for stationId is read in innerCoreCallback on completion.
        bool isOk = Impl.Transport_IsSendTarget(ref local.asyncId, local.handle, local.stationId);
        CoreAfter(isOk, local);

    }


    /// <summary>
    /// Synchronous: the plugin's answer is returned directly, with no async id, no CoreAfter and no
    /// callback.
    /// </summary>
    public static bool GetRequestBroadcast(int handle, ulong stationId)
    {
        return Impl.Transport_GetRequest(handle, stationId);
    }

    /// <summary>
    /// The plugin fills netErrCode and returnCode of assetResult through ref parameters, and the
    /// returned bool is the plugin's own result.
    /// </summary>
    public static bool CheckTransportStatus(ref ASYNCRESULT assetResult)
    {
        return Impl.Transport_CheckTransportStatus(ref assetResult.netErrCode, ref assetResult.returnCode);
    }

    /// <summary>
    /// Synchronous pass-through to the plugin with no side effects in this class.
    /// </summary>
    public static bool IsTemporaryUnavailable()
    {
        return Impl.Transport_IsTemporaryUnavailable();
    }
    
    /// <summary>
    /// Overload used by Update for transport receive entries; it does nothing while no receive
    /// handler is registered.
    /// </summary>
    void PiaTransportReceiveCallback(ulong stationId, Impl.TransportProtocol protocol, int handle, byte[] recvBuffer, WUPP_RESULT result)
    {
        // コールバックで帰ってきたものをコールバックする
        if (s_ReceiveCallback != null)
        {
            s_ReceiveCallback(stationId, protocol, handle, recvBuffer, result);
        }
    }

    /// <summary>
    /// Overload used by Update for broadcast entries; data collected by Update is passed on here as
    /// buffer.
    /// </summary>
    void PiaTransportReceiveCallback(ulong requestStationId, Impl.ReliableBroadcastState state, uint progress, int handle, Impl.WUPP_TRANSPORT_TRANSFERSETTING setting, bool isrunning,List<byte> buffer)
    {
        // コールバックで帰ってきたものをコールバックする
        if (s_BroadCastCallback != null)
        {
            s_BroadCastCallback(requestStationId, state, progress, handle, setting, isrunning, buffer);
        }
    }

    /// <summary>
    /// Dispatches a finished operation to the callback stored in its argument. Each cast relies on
    /// the request method having set asyncNum to the case that matches its argument type, and every
    /// request method shown pairs them that way.
    /// </summary>
    protected override void innerCoreCallback(bool ret, WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult, ASYNCRESULT assetResult, CORE_ARG coreArg, CALLBACK_CASE callbackCase)
    {
        switch (coreArg.asyncNum)
        {
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_RELIABLE:
                {
                    ((RELIABLE_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_UNRELIABLE:
                {
                    ((UNRELIABLE_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_SEND:
                {
                    ((START_SEND_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_RECEIVE:
                {
                    ((START_RECEIVE_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_REJECT_REQUEST:
                {
                    ((REJECT_REQUEST_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_CANCEL:
                {
                    ((CANCEL_RECEIVE_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_RESET:
                {
                    ((RESET_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_FINISH_SENDENDLESS:
                {
                    ((FINISH_SENDENDLESS_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_CURRENT_TRANSFERSETTING:
                {
                    // For query cases the result is fetched only when ret is true; otherwise the
                    // default value goes to the callback, for example a failed throughput query
                    // calls back with (false, assetResult, 0).
                    Impl.WUPP_TRANSPORT_TRANSFERSETTING setting = new Impl.WUPP_TRANSPORT_TRANSFERSETTING();
                    if (ret)
                    {
                        // pluginResult identifies the finished operation to the plugin, which
                        // writes the setting back through the ref parameter.
                        Impl.Transport_GetCurrentTransferSettingResult(ref pluginResult, ref setting);
                    }

                    ((GET_SETTING_ARG)coreArg).callback(ret, assetResult, setting);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_THROUGHPUTLIMIT:
                {
                    uint throughputLimit = 0;
                    if (ret)
                    {
                        Impl.Transport_GetThroughputLimitResult(ref pluginResult, ref throughputLimit);
                    }

                    ((GET_THROUGHPUTLIMIT_ARG)coreArg).callback(ret, assetResult, throughputLimit);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SET_THROUGHPUTLIMIT:
                {
                    ((SET_THROUGHPUTLIMIT_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_SENDPROGRESS:
                {
                    uint progress = 0;
                    if (ret)
                    {
                        Impl.Transport_GetSendProgressResult(ref pluginResult, ref progress);
                    }

                    ((GET_PROGRESS_ARG)coreArg).callback(ret, assetResult, progress);
                }
                break;
            case Impl.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_IS_SENDTARGET:
                {
                    bool isSendTarget = false;
                    if (ret)
                    {
                        Impl.Transport_IsSendTargetResult(ref pluginResult, ref isSendTarget);
                    }

                    ((IS_SENDTARGET_ARG)coreArg).callback(ret, assetResult, isSendTarget);
                }
                break;
            // Async numbers not issued by this class fall through here and no callback is called.
            default:
                break;     
        }
    }
}
