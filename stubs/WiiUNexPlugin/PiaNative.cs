// Plain stand-in for the console's peer-to-peer plugin (native side): session, transport, sync and clone entry points.
using System;
using System.Collections.Generic;

/// <summary>
/// Every asynchronous call is parsed and sent through Request like the NEX calls, so the
/// server decides its outcome. Until a session has started (which only a server answering
/// SESSION_STARTUP brings about), the synchronous queries report that nothing is running.
/// </summary>
public partial class WiiUNexPlugin
{
    public const ulong STATION_ID_INVALID = 0xFFFFFFFFFFFFFFFDul;

    private static bool s_SessionStarted;

    private static bool Pia(WUNP_ASYNCRESULT_NUM asyncNum, ref uint asyncId, params object[] args)
    {
        asyncId = PublishAsyncId();
        return Request(asyncNum, asyncId, args);
    }

    //==============================
    // Session
    //==============================

    static ulong Session_GetStationIdInt()
    {
        return STATION_ID_INVALID;
    }

    public static bool Session_Startup(ref uint asyncId, uint matchMakeGameId, ref WUPP_SESSION_STARTUPSETTING setting)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_STARTUP, ref asyncId, matchMakeGameId, setting);
    }

    public static bool Session_Cleanup(ref uint asyncId)
    {
        s_SessionStarted = false;
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEANUP, ref asyncId);
    }

    public static bool Session_JoinRandomSessionAsync(ref uint asyncId, ref WUPP_CREATE_SESSION_SETTING createSetting, ref List<WUPP_SESSION_SEARCH_CRITERIA> searchSettings)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOM, ref asyncId, createSetting, new List<WUPP_SESSION_SEARCH_CRITERIA>(searchSettings));
    }

    public static bool Session_JoinRandomJointSessionAsync(ref uint asyncId, ref WUPP_CREATE_SESSION_SETTING createSetting, ref List<WUPP_SESSION_SEARCH_CRITERIA> searchSettings)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOMJOINTSESSION, ref asyncId, createSetting, new List<WUPP_SESSION_SEARCH_CRITERIA>(searchSettings));
    }

    public static bool Session_CreateSessionAsync(ref uint asyncId, ref WUPP_CREATE_SESSION_SETTING createSetting)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CREATE, ref asyncId, createSetting);
    }

    public static bool Session_BrowseSessionAsync(ref uint asyncId, ref WUPP_SESSION_SEARCH_CRITERIA searchSetting)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_BROWSE, ref asyncId, searchSetting);
    }

    public static bool Session_JoinSessionAsync(ref uint asyncId, ref WUPP_JOIN_SESSION_SETTING joinSetting)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOIN, ref asyncId, joinSetting);
    }

    public static bool Session_CancelJoinRandomSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOINRANDOM, ref asyncId);
    }

    public static bool Session_CancelJoinSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOIN, ref asyncId);
    }

    public static bool Session_LeaveSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_LEAVE, ref asyncId);
    }

    public static bool Session_OpenParticipationAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPENPARTICIPATION, ref asyncId);
    }

    public static bool Session_CloseParticipationAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSEPARTICIPATION, ref asyncId);
    }

    public static bool Session_OpenSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPEN, ref asyncId);
    }

    public static bool Session_CloseSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSE, ref asyncId);
    }

    public static bool Session_UpdateSessionSettingAsync(ref uint asyncId, ref WUPP_UPDATE_SESSION_SETTING setting)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESESSIONSETTING, ref asyncId, setting);
    }

    public static bool Session_ModifyAttributeAsync(ref uint asyncId, uint attributeIndex, uint newValue)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_MODIFYATTRIBUTE, ref asyncId, attributeIndex, newValue);
    }

    public static bool Session_UpdateApplicationDataAsync(ref uint asyncId, ref byte[] appData)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATEAPPLICATIONDATA, ref asyncId, (byte[])appData.Clone());
    }

    public static bool Session_GenerateSystemPasswordAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GENERATE_SYSTEMPASSWORD, ref asyncId);
    }

    public static bool Session_ClearSystemPasswordAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEAR_SYSTEMPASSWORD, ref asyncId);
    }

    public static bool Session_GetSessionSystemPassword(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GET_SYSTEMPASSWORD, ref asyncId);
    }

    public static bool Session_UpdateSelectionPriority(ref uint asyncId, byte priority)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESELECTIONPRIORITY, ref asyncId, priority);
    }

    public static bool Session_IsUpdatableSelectionPriority(ref uint asyncId, byte priority)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_ISUPDATABLESELECTIONPRIORITY, ref asyncId, priority);
    }

    public static bool Session_DestroyJointSessionAsync(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_DESTROYJOINTSESSION, ref asyncId);
    }

    public static bool Session_IsStartUped()
    {
        return s_SessionStarted;
    }

    public static bool Session_IsHost()
    {
        return false;
    }

    public static bool Session_IsUsingHostMigration()
    {
        return false;
    }

    public static bool Session_IsJointSessionHost()
    {
        return false;
    }

    public static void Session_GetSessionId(ref uint sessionId)
    {
        sessionId = 0;
    }

    public static void Session_GetStatus(ref Status status)
    {
        status = Status.STATUS_NOT_CONNECTED;
    }

    public static void Session_GetSessionDisconnectReason(ref DisconnectReason reason)
    {
        reason = DisconnectReason.UNKNOWN_REASON;
    }

    static void Session_Update(ref List<WUPP_SESSION_UPDATEDATA> sessionData)
    {
    }

    //==============================
    // Transport
    //==============================

    public static bool Transport_SendUnreliable(ref uint asyncId, ref WUPP_TRANSPORT_SENDDATA param)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_UNRELIABLE, ref asyncId, param.stationId, param.handle, new List<byte>(param.data));
    }

    public static bool Transport_SendReliable(ref uint asyncId, ref WUPP_TRANSPORT_SENDDATA param)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_RELIABLE, ref asyncId, param.stationId, param.handle, new List<byte>(param.data));
    }

    public static bool Transport_StartSend(ref uint asyncId, ref WUPP_TRANSPORT_STARTSEND param)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_SEND, ref asyncId, param);
    }

    public static bool Transport_StartReceive(ref uint asyncId, int handle, ulong stationId, uint size)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_START_RECEIVE, ref asyncId, handle, stationId, size);
    }

    public static void Transport_StartReceiveResult(uint asyncId, ref List<byte> data)
    {
    }

    public static bool Transport_RejectRequest(ref uint asyncId, int handle, ulong stationId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_REJECT_REQUEST, ref asyncId, handle, stationId);
    }

    public static bool Transport_GetSendProgress(ref uint asyncId, int handle, ulong stationId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_SENDPROGRESS, ref asyncId, handle, stationId);
    }

    public static bool Transport_IsSendTarget(ref uint asyncId, int handle, ulong stationId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_IS_SENDTARGET, ref asyncId, handle, stationId);
    }

    public static bool Transport_Cancel(ref uint asyncId, int handle)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_CANCEL, ref asyncId, handle);
    }

    public static bool Transport_Reset(ref uint asyncId, int handle)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_RESET, ref asyncId, handle);
    }

    public static bool Transport_FinishSendEndless(ref uint asyncId, int handle)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_FINISH_SENDENDLESS, ref asyncId, handle);
    }

    public static bool Transport_GetCurrentTransferSetting(ref uint asyncId, int handle)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_CURRENT_TRANSFERSETTING, ref asyncId, handle);
    }

    public static bool Transport_GetThroughputLimit(ref uint asyncId, int handle)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_THROUGHPUTLIMIT, ref asyncId, handle);
    }

    public static bool Transport_SetThroughputLimit(ref uint asyncId, int handle, uint throughputLimit)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_TRANSPORT_SET_THROUGHPUTLIMIT, ref asyncId, handle, throughputLimit);
    }

    public static bool Transport_GetRequest(int handle, ulong stationId)
    {
        return false;
    }

    public static bool Transport_CheckTransportStatus(ref uint netErrCode, ref int returnCode)
    {
        netErrCode = NexServer.NET_ERR_NOT_AVAILABLE;
        returnCode = 0;
        return false;
    }

    public static bool Transport_IsTemporaryUnavailable()
    {
        return false;
    }

    static bool Transport_IsInitialized()
    {
        return false;
    }

    static bool Transport_ReceiveData(ref IntPtr receiveData)
    {
        receiveData = IntPtr.Zero;
        return false;
    }

    static void Transport_EraseData()
    {
    }

    static void Transport_GetReliableBroadcastInfo(ref List<WUPP_TRANSPORT_RELIABLEBROADCAST> info)
    {
    }

    static int Transport_GetStationCount()
    {
        return 0;
    }

    //==============================
    // Sync
    //==============================

    public static bool Sync_Start(ref uint asyncId, uint usingDataIdBitmap, uint delay, uint sendPeriod)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_START, ref asyncId, usingDataIdBitmap, delay, sendPeriod);
    }

    public static bool Sync_End(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END, ref asyncId);
    }

    public static bool Sync_EndAlone(ref uint asyncId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END_ALONE, ref asyncId);
    }

    public static bool Sync_SetSendPeriod(ref uint asyncId, uint sendPeriod)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_SET_SENDPERIOD, ref asyncId, sendPeriod);
    }

    public static void Sync_RequestToChangeDelay(uint delay)
    {
    }

    public static void Sync_SetSyncData(uint dataId, byte[] data)
    {
    }

    public static bool Sync_GetDataIsArrived()
    {
        return false;
    }

    public static SyncState Sync_GetSyncState()
    {
        return SyncState.STATE_NOT_SYNCHRONIZED;
    }

    public static uint Sync_GetDelay()
    {
        return 0;
    }

    static bool Sync_IsInitialized()
    {
        return false;
    }

    static bool Sync_GetSyncData(int stationIndex, uint dataUnit, ref PIA_SYNC_DATA data)
    {
        return false;
    }

    //==============================
    // Clone
    //==============================

    static bool Clone_InitializeInt(uint asyncId, IntPtr setting)
    {
        return false;
    }

    static bool Clone_FinalizeInt(uint asyncId)
    {
        return false;
    }

    static bool Clone_StartCloneInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_START, asyncId);
    }

    static bool Clone_StopInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_STOP, asyncId);
    }

    static bool Clone_RegulateClockInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGULATECLOCK, asyncId);
    }

    static bool Clone_CreateCloneInt(uint asyncId, IntPtr cloneParams)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_CREATE, asyncId, ReadArray<WUPP_CLONE_PARAM_INT>(cloneParams));
    }

    static bool Clone_RegisterCloneInt(uint asyncId, IntPtr cloneParams)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGISTER, asyncId, ReadArray<WUPP_CLONE_PARAM_INT>(cloneParams));
    }

    static bool Clone_UnregisterCloneInt(uint asyncId, IntPtr cloneParams)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER, asyncId, ReadArray<WUPP_CLONE_PARAM_INT>(cloneParams));
    }

    static bool Clone_DeleteCloneInt(uint asyncId, IntPtr cloneParams)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETE, asyncId, ReadArray<WUPP_CLONE_PARAM_INT>(cloneParams));
    }

    static bool Clone_UnregisterAllCloneInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER_ALL, asyncId);
    }

    static bool Clone_DeleteAllCloneInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETEALL, asyncId);
    }

    static bool Clone_RegisterElementInt(uint asyncId, IntPtr elementParams)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_REGISTER, asyncId, ReadArray<WUPP_CLONE_ELEMENT_PARAM_INT>(elementParams));
    }

    static bool Clone_UnregisterElementInt(uint asyncId, IntPtr elementParams)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER, asyncId, ReadArray<WUPP_CLONE_ELEMENT_PARAM_INT>(elementParams));
    }

    static bool Clone_UnregisterAllElementInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER_ALL, asyncId);
    }

    static bool Clone_TryLockInt(uint asyncId, uint cloneId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_TRYLOCK, asyncId, cloneId);
    }

    public static bool Clone_UnLock(ref uint asyncId, uint cloneId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNLOCK, ref asyncId, cloneId);
    }

    public static bool Clone_GetLockStatus(ref uint asyncId, uint cloneId)
    {
        return Pia(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_GET_LOCKSTATUS, ref asyncId, cloneId);
    }

    public static bool Clone_SetElementValue<T>(WUPP_CLONE_SETELEMENT_PARAM param, T data) where T : struct
    {
        return false;
    }

    public static CloneState Clone_GetCloneState()
    {
        return CloneState.STATE_NOT_INITIALIZED;
    }

    static bool Clone_IsInitialized()
    {
        return false;
    }

    static bool Clone_GetElement(ref uint elementId, ref uint cloneId, ref uint stationIdx, ref uint cloneType, ref uint elementType, ref uint elementNo, ref int notifyType)
    {
        return false;
    }

    static void Clone_GetElementValue(ref WUPP_CLONE_ELEMENTVALUE data, int notifyType)
    {
    }
}
