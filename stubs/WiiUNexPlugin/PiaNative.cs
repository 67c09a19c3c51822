// Plain stand-in for the console's peer-to-peer library (native side) and its matchmaking server: session, transport, sync and clone entry points, against one remote station (PiaStation).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// A call that the local peer's state does not allow (before startup, outside a session, not
/// the host, an unknown session, station, clone or element, a missing list) is refused: false
/// and no completion. Otherwise it takes effect at once and queues a completion carrying the
/// call's own number for the next update. What the remote station sends comes with later
/// updates: its station a frame after it joins, its answers with the next update, and its sync
/// input for a frame the set delay later, one sync frame passing with each update.
/// </summary>
public partial class WiiUNexPlugin
{
    /// <summary>The station id outside a session; a reliable broadcast to every station carries it too.</summary>
    public const ulong STATION_ID_INVALID = 0xFFFFFFFFFFFFFFFDul;
    /// <summary>The transport status outside a session.</summary>
    public const uint NET_ERR_PIA_NOT_CONNECTED = 0x10F0A1;
    /// <summary>The bit rate a join measures on the stand-in's link.</summary>
    public const int PIA_LINK_BITRATE = 1000000;
    private const int REMOTE_STATION_INDEX = 1;

    private static bool s_SessionStarted;
    private static bool s_UsingHostMigration;
    private static DisconnectReason s_DisconnectReason;
    private static PiaSession s_Pia;

    /// <summary>The session the local peer is in; leaving drops it with its transport, sync and clone state.</summary>
    private class PiaSession
    {
        public uint id;
        public ulong localId;
        public bool host;
        public bool remoteIn;
        public bool joint;
        public ushort maxParticipants;
        public bool openParticipation;
        public bool open = true;
        public uint[] attributes;
        public byte[] appData;
        public string password = string.Empty;
        public uint passwords;
        public List<WUPP_SESSION_UPDATEDATA> updates = new List<WUPP_SESSION_UPDATEDATA>();
        public List<WUPP_SESSION_UPDATEDATA> nextUpdates = new List<WUPP_SESSION_UPDATEDATA>();
        public List<WUPP_TRANSPORT_RECEIVEDATA> received = new List<WUPP_TRANSPORT_RECEIVEDATA>();
        public List<IntPtr> receiveBlocks = new List<IntPtr>();
        public Dictionary<int, byte[]> requests = new Dictionary<int, byte[]>();
        public Dictionary<int, uint> sent = new Dictionary<int, uint>();
        public Dictionary<int, uint> throughputLimits = new Dictionary<int, uint>();
        public Dictionary<uint, byte[]> broadcasts = new Dictionary<uint, byte[]>();
        public List<WUPP_TRANSPORT_RELIABLEBROADCAST> broadcastInfo = new List<WUPP_TRANSPORT_RELIABLEBROADCAST>();
        public bool syncing;
        public uint syncBitmap;
        public uint syncDelay;
        public int syncFrame;
        public Dictionary<int, Dictionary<uint, byte[]>> syncInput = new Dictionary<int, Dictionary<uint, byte[]>>();
        public CloneState cloneState = CloneState.STATE_STOPPED;
        public HashSet<uint> clones = new HashSet<uint>();
        public HashSet<uint> registered = new HashSet<uint>();
        public HashSet<uint> locked = new HashSet<uint>();
        public HashSet<KeyValuePair<uint, uint>> elements = new HashSet<KeyValuePair<uint, uint>>();
        public Queue<WUPP_CLONE_ELEMENTVALUE> cloneValues = new Queue<WUPP_CLONE_ELEMENTVALUE>();
        public WUPP_CLONE_ELEMENTVALUE cloneValue;
    }

    internal static void ResetPia()
    {
        s_SessionStarted = false;
        s_UsingHostMigration = false;
        s_DisconnectReason = DisconnectReason.UNKNOWN_REASON;
        s_Pia = null;
    }

    private static bool Pia(WUNP_ASYNCRESULT_NUM asyncNum, ref uint asyncId, bool allowed, object param1 = null, object param2 = null)
    {
        asyncId = PublishAsyncId();
        return PiaDone(asyncNum, asyncId, allowed, param1, param2);
    }

    private static bool PiaDone(WUNP_ASYNCRESULT_NUM asyncNum, uint asyncId, bool allowed, object param1 = null, object param2 = null)
    {
        if (allowed)
        {
            Complete(asyncId, asyncNum, NexAnswer.Of(param1, param2));
        }
        return allowed;
    }

    //==============================
    // Session
    //==============================

    static ulong Session_GetStationIdInt()
    {
        return s_Pia != null ? s_Pia.localId : STATION_ID_INVALID;
    }

    private static void Enter(uint sessionId, bool host, bool joint)
    {
        s_Pia = new PiaSession();
        s_Pia.id = sessionId;
        s_Pia.localId = PiaStation.NextId();
        s_Pia.host = host;
        s_Pia.joint = joint;
        s_DisconnectReason = DisconnectReason.UNKNOWN_REASON;
        if (!host)
        {
            SeeRemote();
        }
    }

    private static void Host(WUPP_CREATE_SESSION_SETTING setting, bool joint)
    {
        Enter(PiaStation.NextId(), true, joint);
        s_Pia.maxParticipants = setting.MaxParticipants;
        s_Pia.openParticipation = setting.OpenParticipation;
        s_Pia.attributes = (uint[])setting.Attributes.Clone();
        RemoteJoins();
    }

    // The remote station joins the local peer's session once it is open to a second station,
    // unless it hosts its own.
    private static void RemoteJoins()
    {
        if (s_Pia.host && !s_Pia.remoteIn && !PiaStation.Hosting && s_Pia.openParticipation && s_Pia.open && s_Pia.maxParticipants >= 2)
        {
            PiaStation.StationId = PiaStation.NextId();
            SeeRemote();
        }
    }

    private static void SeeRemote()
    {
        s_Pia.remoteIn = true;
        WUPP_SESSION_UPDATEDATA data = new WUPP_SESSION_UPDATEDATA();
        data.stationId = PiaStation.StationId;
        s_Pia.nextUpdates.Add(data);
    }

    private static void Leave()
    {
        if (s_Pia != null)
        {
            s_Pia = null;
            s_DisconnectReason = DisconnectReason.LEAVE_SESSION;
        }
    }

    private static bool Manage(Func<PiaSession, bool> change)
    {
        bool ok = s_Pia != null && s_Pia.host && change(s_Pia);
        if (ok)
        {
            RemoteJoins();
        }
        return ok;
    }

    public static bool Session_Startup(ref uint asyncId, uint matchMakeGameId, ref WUPP_SESSION_STARTUPSETTING setting)
    {
        bool ok = !s_SessionStarted;
        if (ok)
        {
            s_SessionStarted = true;
            s_UsingHostMigration = setting.isUsingHostMigration;
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_STARTUP, ref asyncId, ok);
    }

    public static bool Session_Cleanup(ref uint asyncId)
    {
        bool ok = s_SessionStarted;
        if (ok)
        {
            Leave();
            s_SessionStarted = false;
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEANUP, ref asyncId, ok);
    }

    private static bool JoinRandom(WUNP_ASYNCRESULT_NUM asyncNum, ref uint asyncId, WUPP_CREATE_SESSION_SETTING createSetting, List<WUPP_SESSION_SEARCH_CRITERIA> searchSettings, bool joint)
    {
        bool ok = s_SessionStarted && s_Pia == null && createSetting != null && searchSettings != null;
        if (ok && searchSettings.Exists(PiaStation.Matches))
        {
            Enter(PiaStation.Hosted.sessionId, false, joint);
        }
        else if (ok)
        {
            Host(createSetting, joint);
        }
        return Pia(asyncNum, ref asyncId, ok, PIA_LINK_BITRATE);
    }

    public static bool Session_JoinRandomSessionAsync(ref uint asyncId, ref WUPP_CREATE_SESSION_SETTING createSetting, ref List<WUPP_SESSION_SEARCH_CRITERIA> searchSettings)
    {
        return JoinRandom(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOM, ref asyncId, createSetting, searchSettings, false);
    }

    public static bool Session_JoinRandomJointSessionAsync(ref uint asyncId, ref WUPP_CREATE_SESSION_SETTING createSetting, ref List<WUPP_SESSION_SEARCH_CRITERIA> searchSettings)
    {
        return JoinRandom(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOMJOINTSESSION, ref asyncId, createSetting, searchSettings, true);
    }

    public static bool Session_CreateSessionAsync(ref uint asyncId, ref WUPP_CREATE_SESSION_SETTING createSetting)
    {
        bool ok = s_SessionStarted && s_Pia == null && createSetting != null;
        if (ok)
        {
            Host(createSetting, false);
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CREATE, ref asyncId, ok);
    }

    public static bool Session_BrowseSessionAsync(ref uint asyncId, ref WUPP_SESSION_SEARCH_CRITERIA searchSetting)
    {
        List<WUPP_SESSION_SESSIONINFO> found = new List<WUPP_SESSION_SESSIONINFO>();
        if (PiaStation.Matches(searchSetting))
        {
            found.Add(PiaStation.Hosted);
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_BROWSE, ref asyncId, s_SessionStarted, found);
    }

    public static bool Session_JoinSessionAsync(ref uint asyncId, ref WUPP_JOIN_SESSION_SETTING joinSetting)
    {
        bool ok = s_SessionStarted && s_Pia == null && PiaStation.Hosting && joinSetting.sessionId == PiaStation.Hosted.sessionId;
        if (ok)
        {
            Enter(joinSetting.sessionId, false, false);
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOIN, ref asyncId, ok, PIA_LINK_BITRATE);
    }

    // Joins complete at once, so a cancel finds nothing running and only completes.
    public static bool Session_CancelJoinRandomSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOINRANDOM, ref asyncId, s_SessionStarted);
    }

    public static bool Session_CancelJoinSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOIN, ref asyncId, s_SessionStarted);
    }

    public static bool Session_LeaveSessionAsync(ref uint asyncId)
    {
        bool ok = s_Pia != null;
        Leave();
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_LEAVE, ref asyncId, ok);
    }

    public static bool Session_OpenParticipationAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPENPARTICIPATION, ref asyncId, Manage(s => { s.openParticipation = true; return true; }));
    }

    public static bool Session_CloseParticipationAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSEPARTICIPATION, ref asyncId, Manage(s => { s.openParticipation = false; return true; }));
    }

    public static bool Session_OpenSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPEN, ref asyncId, Manage(s => { s.open = true; return true; }));
    }

    public static bool Session_CloseSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSE, ref asyncId, Manage(s => { s.open = false; return true; }));
    }

    // The session cannot hold fewer stations than it has.
    public static bool Session_UpdateSessionSettingAsync(ref uint asyncId, ref WUPP_UPDATE_SESSION_SETTING setting)
    {
        ushort max = setting.MaxParticipants;
        bool ok = Manage(s =>
        {
            if (max < Transport_GetStationCount())
            {
                return false;
            }
            s.maxParticipants = max;
            return true;
        });
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESESSIONSETTING, ref asyncId, ok);
    }

    public static bool Session_ModifyAttributeAsync(ref uint asyncId, uint attributeIndex, uint newValue)
    {
        bool ok = Manage(s =>
        {
            if (attributeIndex >= s.attributes.Length)
            {
                return false;
            }
            s.attributes[attributeIndex] = newValue;
            return true;
        });
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_MODIFYATTRIBUTE, ref asyncId, ok);
    }

    public static bool Session_UpdateApplicationDataAsync(ref uint asyncId, ref byte[] appData)
    {
        byte[] data = appData == null ? null : (byte[])appData.Clone();
        bool ok = data != null && Manage(s =>
        {
            s.appData = data;
            return true;
        });
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATEAPPLICATIONDATA, ref asyncId, ok);
    }

    // A new system password from the session id and the count the session has generated.
    public static bool Session_GenerateSystemPasswordAsync(ref uint asyncId)
    {
        bool ok = Manage(s =>
        {
            s.password = (s.id * 100000u + ++s.passwords).ToString("D8");
            return true;
        });
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GENERATE_SYSTEMPASSWORD, ref asyncId, ok, ok ? s_Pia.password : null);
    }

    public static bool Session_ClearSystemPasswordAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEAR_SYSTEMPASSWORD, ref asyncId, Manage(s => { s.password = string.Empty; return true; }));
    }

    public static bool Session_GetSessionSystemPassword(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GET_SYSTEMPASSWORD, ref asyncId, s_Pia != null, s_Pia != null ? s_Pia.password : null);
    }

    public static bool Session_UpdateSelectionPriority(ref uint asyncId, byte priority)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESELECTIONPRIORITY, ref asyncId, Manage(s => true));
    }

    public static bool Session_IsUpdatableSelectionPriority(ref uint asyncId, byte priority)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_ISUPDATABLESELECTIONPRIORITY, ref asyncId, Manage(s => true));
    }

    public static bool Session_DestroyJointSessionAsync(ref uint asyncId)
    {
        bool ok = Manage(s =>
        {
            bool joint = s.joint;
            s.joint = false;
            return joint;
        });
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_DESTROYJOINTSESSION, ref asyncId, ok);
    }

    public static bool Session_IsStartUped()
    {
        return s_SessionStarted;
    }

    public static bool Session_IsHost()
    {
        return s_Pia != null && s_Pia.host;
    }

    public static bool Session_IsUsingHostMigration()
    {
        return s_SessionStarted && s_UsingHostMigration;
    }

    public static bool Session_IsJointSessionHost()
    {
        return s_Pia != null && s_Pia.joint && s_Pia.host;
    }

    public static void Session_GetSessionId(ref uint sessionId)
    {
        sessionId = s_Pia != null ? s_Pia.id : 0;
    }

    public static void Session_GetStatus(ref Status status)
    {
        status = s_Pia != null ? Status.STATUS_CONNECTED : Status.STATUS_NOT_CONNECTED;
    }

    public static void Session_GetSessionDisconnectReason(ref DisconnectReason reason)
    {
        reason = s_DisconnectReason;
    }

    // Called once by every update: hands out the station events of the update before, and moves sync on one frame.
    static void Session_Update(ref List<WUPP_SESSION_UPDATEDATA> sessionData)
    {
        if (s_Pia == null)
        {
            return;
        }
        sessionData.AddRange(s_Pia.updates);
        s_Pia.updates = s_Pia.nextUpdates;
        s_Pia.nextUpdates = new List<WUPP_SESSION_UPDATEDATA>();
        if (s_Pia.syncing)
        {
            ++s_Pia.syncFrame;
            foreach (int frame in new List<int>(s_Pia.syncInput.Keys))
            {
                if (frame < ArrivingFrame())
                {
                    s_Pia.syncInput.Remove(frame);
                }
            }
        }
    }

    //==============================
    // Transport
    //==============================

    private static bool ToRemote(ulong stationId)
    {
        return s_Pia != null && s_Pia.remoteIn && stationId == PiaStation.StationId;
    }

    private static bool Send(WUNP_ASYNCRESULT_NUM asyncNum, ref uint asyncId, WUPP_TRANSPORT_SENDDATA param, TransportProtocol protocol)
    {
        bool ok = ToRemote(param.stationId) && param.data != null;
        if (ok)
        {
            WUPP_TRANSPORT_RECEIVEDATA answer = new WUPP_TRANSPORT_RECEIVEDATA();
            answer.stationId = PiaStation.StationId;
            answer.protocol = protocol;
            answer.handle = param.handle;
            answer.buffer = new List<byte>(PiaStation.Answer(param.data));
            s_Pia.received.Add(answer);
        }
        return Pia(asyncNum, ref asyncId, ok);
    }

    public static bool Transport_SendUnreliable(ref uint asyncId, ref WUPP_TRANSPORT_SENDDATA param)
    {
        return Send(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_UNRELIABLE, ref asyncId, param, TransportProtocol.PROTOCOL_UNRELIABLE);
    }

    public static bool Transport_SendReliable(ref uint asyncId, ref WUPP_TRANSPORT_SENDDATA param)
    {
        return Send(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_RELIABLE, ref asyncId, param, TransportProtocol.PROTOCOL_RELIABLE);
    }

    // The remote station receives the broadcast at once and asks to broadcast its answer back on the same handle.
    public static bool Transport_StartSend(ref uint asyncId, ref WUPP_TRANSPORT_STARTSEND param)
    {
        bool ok = s_Pia != null && s_Pia.remoteIn && param.data != null;
        if (ok)
        {
            s_Pia.sent[param.handle] = (uint)param.data.Count;
            s_Pia.requests[param.handle] = PiaStation.Answer(param.data);
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_SEND, ref asyncId, ok);
    }

    // Takes the remote station's broadcast on the handle; it fails when it is larger than size.
    public static bool Transport_StartReceive(ref uint asyncId, int handle, ulong stationId, uint size)
    {
        byte[] data = null;
        bool ok = ToRemote(stationId) && s_Pia.requests.Remove(handle, out data);
        asyncId = PublishAsyncId();
        if (ok)
        {
            WUPP_TRANSPORT_RELIABLEBROADCAST info = new WUPP_TRANSPORT_RELIABLEBROADCAST();
            info.requestStationId = stationId;
            info.state = data.Length <= size ? ReliableBroadcastState.STATE_RECEIVE_SUCCESS : ReliableBroadcastState.STATE_RECEIVE_FAILURE;
            info.handle = handle;
            info.setting.stationId = STATION_ID_INVALID;
            s_Pia.broadcasts[asyncId] = info.state == ReliableBroadcastState.STATE_RECEIVE_SUCCESS ? data : new byte[0];
            info.progress = (uint)s_Pia.broadcasts[asyncId].Length;
            s_Pia.broadcastInfo.Add(info);
        }
        return PiaDone(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_RECEIVE, asyncId, ok);
    }

    public static void Transport_StartReceiveResult(uint asyncId, ref List<byte> data)
    {
        byte[] received;
        if (s_Pia != null && s_Pia.broadcasts.Remove(asyncId, out received))
        {
            data.AddRange(received);
        }
    }

    public static bool Transport_RejectRequest(ref uint asyncId, int handle, ulong stationId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_REJECT_REQUEST, ref asyncId, ToRemote(stationId) && s_Pia.requests.Remove(handle));
    }

    public static bool Transport_GetSendProgress(ref uint asyncId, int handle, ulong stationId)
    {
        uint bytes = 0;
        bool ok = ToRemote(stationId) && s_Pia.sent.TryGetValue(handle, out bytes);
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_SENDPROGRESS, ref asyncId, ok, bytes);
    }

    public static bool Transport_IsSendTarget(ref uint asyncId, int handle, ulong stationId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_IS_SENDTARGET, ref asyncId, s_Pia != null, ToRemote(stationId) && s_Pia.sent.ContainsKey(handle));
    }

    public static bool Transport_Cancel(ref uint asyncId, int handle)
    {
        if (s_Pia != null)
        {
            s_Pia.requests.Remove(handle);
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_CANCEL, ref asyncId, s_Pia != null);
    }

    public static bool Transport_Reset(ref uint asyncId, int handle)
    {
        if (s_Pia != null)
        {
            s_Pia.sent.Remove(handle);
            s_Pia.requests.Remove(handle);
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_RESET, ref asyncId, s_Pia != null);
    }

    public static bool Transport_FinishSendEndless(ref uint asyncId, int handle)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_FINISH_SENDENDLESS, ref asyncId, s_Pia != null && s_Pia.sent.ContainsKey(handle));
    }

    // A broadcast goes to every station.
    public static bool Transport_GetCurrentTransferSetting(ref uint asyncId, int handle)
    {
        WUPP_TRANSPORT_TRANSFERSETTING setting = new WUPP_TRANSPORT_TRANSFERSETTING();
        setting.stationId = STATION_ID_INVALID;
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_CURRENT_TRANSFERSETTING, ref asyncId, s_Pia != null, setting);
    }

    public static bool Transport_GetThroughputLimit(ref uint asyncId, int handle)
    {
        uint limit = 0;
        if (s_Pia != null)
        {
            s_Pia.throughputLimits.TryGetValue(handle, out limit);
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_THROUGHPUTLIMIT, ref asyncId, s_Pia != null, limit);
    }

    public static bool Transport_SetThroughputLimit(ref uint asyncId, int handle, uint throughputLimit)
    {
        if (s_Pia != null)
        {
            s_Pia.throughputLimits[handle] = throughputLimit;
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SET_THROUGHPUTLIMIT, ref asyncId, s_Pia != null);
    }

    public static bool Transport_GetRequest(int handle, ulong stationId)
    {
        return ToRemote(stationId) && s_Pia.requests.ContainsKey(handle);
    }

    public static bool Transport_CheckTransportStatus(ref uint netErrCode, ref int returnCode)
    {
        netErrCode = s_Pia != null ? 0 : NET_ERR_PIA_NOT_CONNECTED;
        returnCode = 0;
        return s_Pia != null;
    }

    public static bool Transport_IsTemporaryUnavailable()
    {
        return false;
    }

    static bool Transport_IsInitialized()
    {
        return s_Pia != null;
    }

    static bool Transport_ReceiveData(ref IntPtr receiveData)
    {
        receiveData = IntPtr.Zero;
        if (s_Pia == null || s_Pia.received.Count == 0)
        {
            return false;
        }
        receiveData = HandOver(s_Pia.received[0], ref s_Pia.receiveBlocks);
        return true;
    }

    static void Transport_EraseData()
    {
        foreach (IntPtr block in s_Pia.receiveBlocks)
        {
            Util_UnmanagedManager.FreeHGlobal(block, true);
        }
        s_Pia.receiveBlocks.Clear();
        s_Pia.received.RemoveAt(0);
    }

    static void Transport_GetReliableBroadcastInfo(ref List<WUPP_TRANSPORT_RELIABLEBROADCAST> info)
    {
        info.AddRange(s_Pia.broadcastInfo);
        s_Pia.broadcastInfo.Clear();
    }

    static int Transport_GetStationCount()
    {
        return s_Pia == null ? 0 : s_Pia.remoteIn ? 2 : 1;
    }

    //==============================
    // Sync: station index 0 is the local peer, 1 the remote station
    //==============================

    private static bool Syncing()
    {
        return s_Pia != null && s_Pia.syncing;
    }

    // An update sends the frame's input and starts the next frame; the input of the frame sent
    // the set delay before the last one is what arrives.
    private static int ArrivingFrame()
    {
        return s_Pia.syncFrame - 1 - (int)s_Pia.syncDelay;
    }

    public static bool Sync_Start(ref uint asyncId, uint usingDataIdBitmap, uint delay, uint sendPeriod)
    {
        bool ok = s_Pia != null && !s_Pia.syncing && usingDataIdBitmap != 0 && sendPeriod > 0;
        if (ok)
        {
            s_Pia.syncing = true;
            s_Pia.syncBitmap = usingDataIdBitmap;
            s_Pia.syncDelay = delay;
            s_Pia.syncFrame = 0;
        }
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_START, ref asyncId, ok);
    }

    private static bool EndSync(WUNP_ASYNCRESULT_NUM asyncNum, ref uint asyncId)
    {
        bool ok = Syncing();
        if (ok)
        {
            s_Pia.syncing = false;
            s_Pia.syncInput.Clear();
        }
        return Pia(asyncNum, ref asyncId, ok);
    }

    public static bool Sync_End(ref uint asyncId)
    {
        return EndSync(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END, ref asyncId);
    }

    public static bool Sync_EndAlone(ref uint asyncId)
    {
        return EndSync(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END_ALONE, ref asyncId);
    }

    // Every update sends, so the period changes nothing that arrives.
    public static bool Sync_SetSendPeriod(ref uint asyncId, uint sendPeriod)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_SET_SENDPERIOD, ref asyncId, Syncing() && sendPeriod > 0);
    }

    public static void Sync_RequestToChangeDelay(uint delay)
    {
        if (Syncing())
        {
            s_Pia.syncDelay = delay;
        }
    }

    public static void Sync_SetSyncData(uint dataId, byte[] data)
    {
        if (Syncing() && dataId < 32 && (s_Pia.syncBitmap & (1u << (int)dataId)) != 0 && data != null)
        {
            Dictionary<uint, byte[]> input;
            if (!s_Pia.syncInput.TryGetValue(s_Pia.syncFrame, out input))
            {
                input = new Dictionary<uint, byte[]>();
                s_Pia.syncInput[s_Pia.syncFrame] = input;
            }
            input[dataId] = (byte[])data.Clone();
        }
    }

    public static bool Sync_GetDataIsArrived()
    {
        return Syncing() && s_Pia.syncInput.ContainsKey(ArrivingFrame());
    }

    public static SyncState Sync_GetSyncState()
    {
        return Syncing() ? SyncState.STATE_SYNCHRONIZED : SyncState.STATE_NOT_SYNCHRONIZED;
    }

    public static uint Sync_GetDelay()
    {
        return Syncing() ? s_Pia.syncDelay : 0;
    }

    static bool Sync_IsInitialized()
    {
        return s_Pia != null;
    }

    // The input given the set delay ago: the local peer's own, and the remote station's derived from it.
    static bool Sync_GetSyncData(int stationIndex, uint dataUnit, ref PIA_SYNC_DATA data)
    {
        Dictionary<uint, byte[]> input;
        byte[] bytes;
        if (!s_Pia.syncInput.TryGetValue(ArrivingFrame(), out input) || !input.TryGetValue(dataUnit, out bytes))
        {
            return false;
        }
        data.data = stationIndex == REMOTE_STATION_INDEX ? PiaStation.Answer(bytes) : bytes;
        return true;
    }

    //==============================
    // Clone
    //==============================

    // Nothing calls Clone_Initialize or Clone_Finalize: a session's clones need no setup.
    static bool Clone_InitializeInt(uint asyncId, IntPtr setting)
    {
        return false;
    }

    static bool Clone_FinalizeInt(uint asyncId)
    {
        return false;
    }

    private static List<uint> CloneIds(IntPtr cloneParams)
    {
        return ReadArray<WUPP_CLONE_PARAM_INT>(cloneParams).ConvertAll(c => c.cloneId);
    }

    private static List<KeyValuePair<uint, uint>> Elements(IntPtr elementParams)
    {
        return ReadArray<WUPP_CLONE_ELEMENT_PARAM_INT>(elementParams).ConvertAll(e => new KeyValuePair<uint, uint>(e.cloneId, e.elementId));
    }

    private static bool SetCloneState(CloneState from, CloneState to)
    {
        bool ok = s_Pia != null && s_Pia.cloneState == from;
        if (ok)
        {
            s_Pia.cloneState = to;
        }
        return ok;
    }

    static bool Clone_StartCloneInt(uint asyncId)
    {
        return PiaDone(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_START, asyncId, SetCloneState(CloneState.STATE_STOPPED, CloneState.STATE_STARTED));
    }

    static bool Clone_StopInt(uint asyncId)
    {
        return PiaDone(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_STOP, asyncId, SetCloneState(CloneState.STATE_STARTED, CloneState.STATE_STOPPED));
    }

    static bool Clone_RegulateClockInt(uint asyncId)
    {
        return PiaDone(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGULATECLOCK, asyncId, s_Pia != null && s_Pia.cloneState == CloneState.STATE_STARTED);
    }

    // A clone is created, then registered to be sent; an element belongs to a registered clone.
    // A change that unregisters clones also drops their locks and elements.
    private static bool ChangeClones(WUNP_ASYNCRESULT_NUM asyncNum, uint asyncId, Func<PiaSession, bool> allowed, Action<PiaSession> change)
    {
        bool ok = s_Pia != null && allowed(s_Pia);
        if (ok)
        {
            change(s_Pia);
            s_Pia.locked.IntersectWith(s_Pia.registered);
            s_Pia.elements.RemoveWhere(e => !s_Pia.registered.Contains(e.Key));
        }
        return PiaDone(asyncNum, asyncId, ok);
    }

    static bool Clone_CreateCloneInt(uint asyncId, IntPtr cloneParams)
    {
        List<uint> ids = CloneIds(cloneParams);
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_CREATE, asyncId, s => true, s => s.clones.UnionWith(ids));
    }

    static bool Clone_RegisterCloneInt(uint asyncId, IntPtr cloneParams)
    {
        List<uint> ids = CloneIds(cloneParams);
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGISTER, asyncId, s => s.clones.IsSupersetOf(ids), s => s.registered.UnionWith(ids));
    }

    static bool Clone_UnregisterCloneInt(uint asyncId, IntPtr cloneParams)
    {
        List<uint> ids = CloneIds(cloneParams);
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER, asyncId, s => s.registered.IsSupersetOf(ids), s => s.registered.ExceptWith(ids));
    }

    static bool Clone_DeleteCloneInt(uint asyncId, IntPtr cloneParams)
    {
        List<uint> ids = CloneIds(cloneParams);
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETE, asyncId, s => s.clones.IsSupersetOf(ids), s =>
        {
            s.clones.ExceptWith(ids);
            s.registered.ExceptWith(ids);
        });
    }

    static bool Clone_UnregisterAllCloneInt(uint asyncId)
    {
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER_ALL, asyncId, s => true, s => s.registered.Clear());
    }

    static bool Clone_DeleteAllCloneInt(uint asyncId)
    {
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETEALL, asyncId, s => true, s =>
        {
            s.clones.Clear();
            s.registered.Clear();
        });
    }

    static bool Clone_RegisterElementInt(uint asyncId, IntPtr elementParams)
    {
        List<KeyValuePair<uint, uint>> elements = Elements(elementParams);
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_REGISTER, asyncId, s => elements.TrueForAll(e => s.registered.Contains(e.Key)), s => s.elements.UnionWith(elements));
    }

    static bool Clone_UnregisterElementInt(uint asyncId, IntPtr elementParams)
    {
        List<KeyValuePair<uint, uint>> elements = Elements(elementParams);
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER, asyncId, s => s.elements.IsSupersetOf(elements), s => s.elements.ExceptWith(elements));
    }

    static bool Clone_UnregisterAllElementInt(uint asyncId)
    {
        return ChangeClones(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER_ALL, asyncId, s => true, s => s.elements.Clear());
    }

    // The lock calls answer (cloneId, LockStatus) for a registered clone.
    private static bool Lock(WUNP_ASYNCRESULT_NUM asyncNum, uint asyncId, uint cloneId, bool? locking)
    {
        bool ok = s_Pia != null && s_Pia.registered.Contains(cloneId);
        if (ok && locking == true)
        {
            s_Pia.locked.Add(cloneId);
        }
        else if (ok && locking == false)
        {
            s_Pia.locked.Remove(cloneId);
        }
        LockStatus status = ok && s_Pia.locked.Contains(cloneId) ? LockStatus.LOCK_STATUS_LOCKED : LockStatus.LOCK_STATUS_UNLOCKED;
        return PiaDone(asyncNum, asyncId, ok, cloneId, status);
    }

    static bool Clone_TryLockInt(uint asyncId, uint cloneId)
    {
        return Lock(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_TRYLOCK, asyncId, cloneId, true);
    }

    public static bool Clone_UnLock(ref uint asyncId, uint cloneId)
    {
        asyncId = PublishAsyncId();
        return Lock(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNLOCK, asyncId, cloneId, false);
    }

    public static bool Clone_GetLockStatus(ref uint asyncId, uint cloneId)
    {
        asyncId = PublishAsyncId();
        return Lock(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_GET_LOCKSTATUS, asyncId, cloneId, null);
    }

    // The value goes to the remote station, which sends its own value for the element back.
    public static bool Clone_SetElementValue<T>(WUPP_CLONE_SETELEMENT_PARAM param, T data) where T : struct
    {
        if (s_Pia == null || s_Pia.cloneState != CloneState.STATE_STARTED || !s_Pia.elements.Contains(new KeyValuePair<uint, uint>(param.cloneId, param.elementId)))
        {
            return false;
        }
        byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
        IntPtr p = Marshal.AllocHGlobal(bytes.Length);
        Marshal.StructureToPtr(data, p, false);
        Marshal.Copy(p, bytes, 0, bytes.Length);
        Marshal.FreeHGlobal(p);
        if (s_Pia.remoteIn)
        {
            WUPP_CLONE_ELEMENTVALUE value = new WUPP_CLONE_ELEMENTVALUE();
            value.elementId = param.elementId;
            value.cloneId = param.cloneId;
            value.stationIdx = REMOTE_STATION_INDEX;
            value.value = PiaStation.Answer(bytes);
            s_Pia.cloneValues.Enqueue(value);
        }
        return true;
    }

    public static CloneState Clone_GetCloneState()
    {
        return s_Pia == null ? CloneState.STATE_NOT_INITIALIZED : s_Pia.cloneState;
    }

    static bool Clone_IsInitialized()
    {
        return s_Pia != null;
    }

    static bool Clone_GetElement(ref uint elementId, ref uint cloneId, ref uint stationIdx, ref uint cloneType, ref uint elementType, ref uint elementNo, ref int notifyType)
    {
        if (s_Pia.cloneValues.Count == 0)
        {
            return false;
        }
        s_Pia.cloneValue = s_Pia.cloneValues.Dequeue();
        elementId = s_Pia.cloneValue.elementId;
        cloneId = s_Pia.cloneValue.cloneId;
        stationIdx = s_Pia.cloneValue.stationIdx;
        return true;
    }

    static void Clone_GetElementValue(ref WUPP_CLONE_ELEMENTVALUE data, int notifyType)
    {
        data.value = s_Pia.cloneValue.value;
    }
}
