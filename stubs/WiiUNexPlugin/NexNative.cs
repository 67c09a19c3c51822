// Plain stand-in for the console's online plugin (native side): its NEX entry points, its login state and its result queue.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Every entry point copies its inputs into a NexRequest during the call (the caller frees
/// them on return) and hands it to Request, the one way to the server. The server's answer is
/// queued under the request's id and handed out by the next UpdateNexPiaPluginInt. The login
/// belongs to the console's account: under another account the plugin is logged out.
/// </summary>
public partial class WiiUNexPlugin
{
    /// <summary>
    /// Requests are answered synchronously inside the calling entry point, from the in-process
    /// NexServer.Current with no network traffic, unlike the console's online plugin, which reaches
    /// a remote server. Every result is therefore already queued by the time the entry point
    /// returns, and every timeOut argument is ignored.
    /// </summary>
    private static List<WUNP_ASYNCRESULT_INT> s_PendingResults = new List<WUNP_ASYNCRESULT_INT>();
    private static List<IntPtr> s_PendingBlocks = new List<IntPtr>();
    private static List<IntPtr> s_DeliveredBlocks = new List<IntPtr>();
    private static uint s_LoginPid;
    private static bool s_Logined;

    private static bool Logined
    {
        get
        {
            int principalId = 0;
            WiiUAccountSystemPlugin.GetPrincipalId(ref principalId, WiiUAccountSystemPlugin.GetCurrentAccountSlotNumber());
            return s_Logined && s_LoginPid == (uint)principalId;
        }
    }

    static bool UpdateNexPiaPluginInt(ref IntPtr src)
    {
        foreach (IntPtr ptr in s_DeliveredBlocks)
        {
            Util_UnmanagedManager.FreeHGlobal(ptr, true);
        }
        s_DeliveredBlocks = s_PendingBlocks;
        s_PendingBlocks = new List<IntPtr>();
        src = IntPtr.Zero;
        if (s_PendingResults.Count > 0)
        {
            List<WUNP_ASYNCRESULT_INT> results = s_PendingResults;
            s_PendingResults = new List<WUNP_ASYNCRESULT_INT>();
            src = CppArray.ListToIntPtr(ref s_DeliveredBlocks, ref results);
        }
        return true;
    }

    private static bool Request(WUNP_ASYNCRESULT_NUM asyncNum, uint asyncId, params object[] args)
    {
        bool isServerCall = asyncNum != WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_LOGIN;
        if (isServerCall && !Logined)
        {
            return false;
        }
        NexRequest request = new NexRequest();
        request.asyncId = asyncId;
        request.asyncNum = asyncNum;
        request.principalId = s_LoginPid;
        request.args = args;
        NexAnswer answer = NexServer.Current.Answer(request);
        if (asyncNum == WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_LOGIN && answer.netErrCode == 0 && answer.returnCode == 0)
        {
            s_Logined = true;
            s_LoginPid = (uint)answer.param1;
        }
        Complete(asyncId, asyncNum, answer);
        return true;
    }

    private static void Complete(uint asyncId, WUNP_ASYNCRESULT_NUM asyncNum, NexAnswer answer)
    {
        WUNP_ASYNCRESULT_INT result = new WUNP_ASYNCRESULT_INT();
        result.asyncId = asyncId;
        result.asyncNum = asyncNum;
        result.netErrCode = answer.netErrCode;
        result.returnCode = answer.returnCode;
        result.param1 = (answer.param1 == null) ? IntPtr.Zero : HandOverResult(asyncNum, answer.param1);
        result.param2 = (answer.param2 == null) ? IntPtr.Zero : HandOver(answer.param2, ref s_PendingBlocks);
        s_PendingResults.Add(result);
    }

    // The cached rankings and the subscriber contents cross as arrays of handles (the latter an
    // array of arrays); every other result as one handle.
    private static IntPtr HandOverResult(WUNP_ASYNCRESULT_NUM asyncNum, object result)
    {
        switch (asyncNum)
        {
            case WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCACHEDTOPXRANKINGS:
                return HandOverArray(((List<WUNP_RANKINGRESULT>)result).ConvertAll(r => HandOver(r, ref s_PendingBlocks)));
            case WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_GETCONTENTS:
                return HandOverArray(((List<List<WUNP_SUBSCRIBERCONTENT>>)result).ConvertAll(topic => HandOverArray(topic.ConvertAll(c => HandOver(c, ref s_PendingBlocks)))));
        }
        return HandOver(result, ref s_PendingBlocks);
    }

    private static IntPtr HandOverArray(List<IntPtr> items)
    {
        CppArray_INT array = new CppArray_INT();
        array.ptr = CppArray.ListToIntPtr(ref s_PendingBlocks, ref items);
        return CopyStruct(array, ref s_PendingBlocks);
    }

    private static List<T> ReadArray<T>(IntPtr p)
    {
        List<T> list = new List<T>();
        new CppArray(p).ToList(ref list);
        return list;
    }

    private static List<WUNP_DATASTOREPOSTPARAM> ReadPostParams(IntPtr p, List<uint> sizes)
    {
        List<WUNP_DATASTOREPOSTPARAM> list = new List<WUNP_DATASTOREPOSTPARAM>();
        foreach (IntPtr ptr in ReadArray<IntPtr>(p))
        {
            KeyValuePair<WUNP_DATASTOREPOSTPARAM, uint> param = TakeOver<KeyValuePair<WUNP_DATASTOREPOSTPARAM, uint>>(ptr);
            list.Add(param.Key);
            if (sizes != null)
            {
                sizes.Add(param.Value);
            }
        }
        return list;
    }

    private static byte[] ReadBytes(IntPtr p, uint size)
    {
        byte[] data = new byte[size];
        Marshal.Copy(p, data, 0, data.Length);
        return data;
    }

    //==============================
    // NGS
    //==============================

    static bool NGS_LoginAsyncInt(uint gameServerId, IntPtr accessKey, uint asyncId, int timeOut)
    {
        int principalId = 0;
        WiiUAccountSystemPlugin.GetPrincipalId(ref principalId, WiiUAccountSystemPlugin.GetCurrentAccountSlotNumber());
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_LOGIN, asyncId, gameServerId, new CppArray(accessKey).ToStr().TrimEnd('\0'), (uint)principalId);
    }

    static bool NGS_LogoutAsyncInt(uint asyncId, int timeOut)
    {
        s_Logined = false;
        s_LoginPid = 0;
        Complete(asyncId, WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_LOGOUT, new NexAnswer());
        return true;
    }

    static bool NGS_GetUniqueIdAsyncInt(uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_GETUNIQUEID, asyncId);
    }

    static bool NGS_IsLoginedInt()
    {
        return Logined;
    }

    //==============================
    // Ranking
    //==============================

    static bool Ranking_UploadScoreAsyncInt(IntPtr score, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADSCORE, asyncId, ExchangePtrToStruct<WUNP_RANKINGSCORE>(score), nexUniqueId);
    }

    static bool Ranking_UploadCommonDataAsyncInt(IntPtr data, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA, asyncId, ReadArray<byte>(data), nexUniqueId);
    }

    static bool Ranking_GetRankingAsyncInt(IntPtr order, uint principalId, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKING, asyncId, ExchangePtrToStruct<WUNP_RANKINGORDER>(order), principalId, nexUniqueId);
    }

    static bool Ranking_DeleteScoreAsyncInt(int useCategory, uint category, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETESCORE, asyncId, useCategory != 0, category, nexUniqueId);
    }

    static bool Ranking_GetRankingByPIDListAsyncInt(IntPtr order, IntPtr principalIds, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKINGBYPIDLIST, asyncId, ExchangePtrToStruct<WUNP_RANKINGORDER>(order), ReadArray<uint>(principalIds), nexUniqueId);
    }

    static bool Ranking_GetRankingByUIDListAsyncInt(IntPtr order, IntPtr nexUniqueIds, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKINGBYUIDLIST, asyncId, ExchangePtrToStruct<WUNP_RANKINGORDER>(order), ReadArray<ulong>(nexUniqueIds), nexUniqueId);
    }

    static bool Ranking_GetApproxOrderAsyncInt(IntPtr order, uint principalId, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETAPPROXORDER, asyncId, ExchangePtrToStruct<WUNP_RANKINGORDER>(order), principalId, nexUniqueId);
    }

    static bool Ranking_GetStatsAsyncInt(IntPtr order, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETSTATS, asyncId, ExchangePtrToStruct<WUNP_RANKINGORDER>(order));
    }

    static bool Ranking_ChangeAttributesAsyncInt(IntPtr attrb, int useCategory, uint category, ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEATTRIBUTES, asyncId, TakeOver<WUNP_RANKINGCHANGEATTRB>(attrb), useCategory != 0, category, nexUniqueId);
    }

    static bool Ranking_GetCachedTopXRankingsAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCACHEDTOPXRANKINGS, asyncId, TakeOver<WUNP_GETCACHEDTOPXRANKINGSPARAM>(param));
    }

    static bool Ranking_DeleteCommonDataAsyncInt(ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA, asyncId, nexUniqueId);
    }

    static bool Ranking_GetCommonDataAsyncInt(ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCOMMONDATA, asyncId, nexUniqueId);
    }

    //==============================
    // Ranking2
    //==============================

    static bool Ranking2_PutScoreAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_RANKING2PUTSCOREPARAM_INT p = ExchangePtrToStruct<WUNP_RANKING2PUTSCOREPARAM_INT>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTSCORE, asyncId, ReadArray<WUNP_RANKING2SCOREDATA>(p.ranking2ScoreDataList), p.nexUniqueId);
    }

    static bool Ranking2_PutCommonDataAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_PUTCOMMONDATAPARAM_INT p = ExchangePtrToStruct<WUNP_PUTCOMMONDATAPARAM_INT>(param);
        WUNP_RANKING2COMMONDATA commonData = new WUNP_RANKING2COMMONDATA();
        commonData.userName = new CppArray(p.ranking2CommonData).ToStr().TrimEnd('\0');
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTCOMMONDATA, asyncId, commonData, p.nexUniqueId);
    }

    static bool Ranking2_GetCommonDataAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCOMMONDATA, asyncId, ExchangePtrToStruct<WUNP_GETCOMMONDATAPARAM_INT>(param));
    }

    static bool Ranking2_DeleteCommonDataAsyncInt(ulong nexUniqueId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_DELETECOMMONDATA, asyncId, nexUniqueId);
    }

    static bool Ranking2_GetRankingAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKING, asyncId, ExchangePtrToStruct<WUNP_RANKING2GETPARAM>(param));
    }

    static bool Ranking2_GetRankingByListAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_GETRANKINGBYLISTPARAM_INT p = ExchangePtrToStruct<WUNP_GETRANKINGBYLISTPARAM_INT>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKINGBYLISTPARAM, asyncId, TakeOver<WUNP_RANKING2GETBYLISTPARAM>(p.ranking2GetByListParam), ReadArray<uint>(p.principalIdList));
    }

    static bool Ranking2_GetCategorySettingAsyncInt(uint category, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCATEGORYSETTING, asyncId, category);
    }

    //==============================
    // Subscriber
    //==============================

    static bool Subscriber_PostContentAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_POSTCONTENT, asyncId, TakeOver<WUNP_POSTCONTENT_PARAM>(param));
    }

    static bool Subscriber_GetContentsAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_GETCONTENTS_PARAM_INT p = ExchangePtrToStruct<WUNP_GETCONTENTS_PARAM_INT>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_GETCONTENTS, asyncId, ReadArray<WUNP_GETCONTENT_PARAM>(p.getContentParams));
    }

    static bool Subscriber_DeleteContentAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_DELETECONTENT_PARAM_INT p = ExchangePtrToStruct<WUNP_DELETECONTENT_PARAM_INT>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_DELETECONTENT, asyncId, ReadArray<uint>(p.topics), p.contentId);
    }

    //==============================
    // DataStore
    //==============================

    static bool DataStore_SearchObjectAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECT, asyncId, TakeOver<WUNP_DATASTORESEARCHPARAM>(param));
    }

    static bool DataStore_SearchObjectLightAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECTLIGHT, asyncId, TakeOver<WUNP_DATASTORESEARCHPARAM>(param));
    }

    static bool DataStore_DeleteObjectAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT, asyncId, ExchangePtrToStruct<WUNP_DATASTOREDELETEPARAM>(param));
    }

    static bool DataStore_DeleteObjectAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT_DATALIST, asyncId, TakeOver<WUNP_DATASTOREDELETEDATALIST>(param));
    }

    static bool DataStore_UpdateObjectAsyncInt(IntPtr param, IntPtr data, uint asyncId, int timeOut)
    {
        WUNP_DATASTOREUPDATEPARAM p = ExchangePtrToStruct<WUNP_DATASTOREUPDATEPARAM>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPDATEOBJECT, asyncId, p, ReadBytes(data, p.size));
    }

    static bool DataStore_GetObjectAsyncInt(IntPtr param, uint bufSize, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETOBJECT, asyncId, ExchangePtrToStruct<WUNP_DATASTOREGETPARAM>(param), bufSize);
    }

    static bool DataStore_TouchObjectAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_TOUCHOBJECT, asyncId, ExchangePtrToStruct<WUNP_DATASTORETOUCHPARAM>(param));
    }

    static bool DataStore_GetMetaAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA, asyncId, ExchangePtrToStruct<WUNP_DATASTOREGETMETAPARAM>(param));
    }

    static bool DataStore_GetMetaAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA_DATALIST, asyncId, ReadArray<WUNP_DATASTOREGETMETAPARAM>(param));
    }

    static bool DataStore_ChangeMetaAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA, asyncId, TakeOver<WUNP_DATASTORECHANGEMETAPARAM>(param));
    }

    static bool DataStore_ChangeMetaAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA_DATALIST, asyncId, TakeOver<WUNP_DATASTORECHANGEMETADATALIST>(param));
    }

    static bool DataStore_RateObjectAsyncInt(IntPtr target, IntPtr rateParam, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT, asyncId, ExchangePtrToStruct<WUNP_DATASTORERATINGTARGET>(target), ExchangePtrToStruct<WUNP_DATASTORERATEOBJECTPARAM>(rateParam));
    }

    static bool DataStore_RateObjectAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT_DATALIST, asyncId, TakeOver<WUNP_DATASTORERATEOBJECTDATALIST>(param));
    }

    static bool DataStore_RateObjectsWithPostingInt(IntPtr targets, IntPtr rateParams, IntPtr postParams, int useOneParam, int transactional, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECTSWITHPOSTING, asyncId, ReadArray<WUNP_DATASTORERATINGTARGET>(targets), ReadArray<WUNP_DATASTORERATEOBJECTPARAM>(rateParams), ReadPostParams(postParams, null), useOneParam != 0, transactional != 0);
    }

    static bool DataStore_GetRatingAsyncInt(IntPtr target, ulong accessPassword, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING, asyncId, ExchangePtrToStruct<WUNP_DATASTORERATINGTARGET>(target), accessPassword);
    }

    static bool DataStore_GetRatingAsyncByDataListInt(IntPtr dataIds, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING_DATALIST, asyncId, ReadArray<ulong>(dataIds));
    }

    static bool DataStore_ResetRatingAsyncInt(IntPtr target, ulong accessPassword, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING, asyncId, ExchangePtrToStruct<WUNP_DATASTORERATINGTARGET>(target), accessPassword);
    }

    static bool DataStore_ResetRatingAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_DATASTORERESETRATINGDATALIST_INT p = ExchangePtrToStruct<WUNP_DATASTORERESETRATINGDATALIST_INT>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING_DATALIST, asyncId, ReadArray<ulong>(p.dataIds), p.transactional != 0);
    }

    static bool DataStore_GetPersistenceInfoAsyncInt(uint principalId, ushort slotId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO, asyncId, principalId, slotId);
    }

    static bool DataStore_GetPersistenceInfoAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_DATASTOREGETPERSISTENCEINFODATALIST_INT p = ExchangePtrToStruct<WUNP_DATASTOREGETPERSISTENCEINFODATALIST_INT>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO_DATALIST, asyncId, p.pid, ReadArray<ushort>(p.persistenceSlotIds));
    }

    static bool DataStore_PerpetuateObjectAsyncInt(ushort slotId, ulong dataId, int deleteFlag, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_PERPETUATEOBJECT, asyncId, slotId, dataId, deleteFlag != 0);
    }

    static bool DataStore_UnperpetuateObjectAsyncInt(ushort slotId, int deleteFlag, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UNPERPETUATEOBJECT, asyncId, slotId, deleteFlag != 0);
    }

    static bool DataStore_GetPasswordInfoAsyncInt(ulong dataId, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO, asyncId, dataId);
    }

    static bool DataStore_GetPasswordInfoAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        WUNP_DATASTOREGETPASSWORDINFODATALIST_INT p = ExchangePtrToStruct<WUNP_DATASTOREGETPASSWORDINFODATALIST_INT>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO_DATALIST, asyncId, ReadArray<ulong>(p.dataIds));
    }

    static bool DataStore_PostObjectAsyncInt(IntPtr param, IntPtr data, uint asyncId, int timeOut)
    {
        KeyValuePair<WUNP_DATASTOREPOSTPARAM, uint> p = TakeOver<KeyValuePair<WUNP_DATASTOREPOSTPARAM, uint>>(param);
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTOBJECT, asyncId, p.Key, ReadBytes(data, p.Value));
    }

    static bool DataStore_PostMetaAsyncInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA, asyncId, TakeOver<KeyValuePair<WUNP_DATASTOREPOSTPARAM, uint>>(param).Key);
    }

    static bool DataStore_PostMetaAsyncByDataListInt(IntPtr param, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA_DATALIST, asyncId, ReadPostParams(param, null));
    }

    static bool DataStore_CompleteSuspendedPostObjectAsyncInt(IntPtr dataIds, uint asyncId, int timeOut)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_COMPLETEPOSTOBJECT, asyncId, ReadArray<ulong>(dataIds));
    }

    //==============================
    // DataStore settings
    //==============================

    static bool DataStore_SetHttpThreadPriorityInt(uint asyncId, uint priority)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPTHREADPRIORITY, asyncId, priority);
    }

    static bool DataStore_GetHttpThreadPriorityInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPTHREADPRIORITY, asyncId);
    }

    static bool DataStore_SetRelayBufferSizeInt(uint asyncId, uint size)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETRELAYBUFFERSIZE, asyncId, size);
    }

    static bool DataStore_GetRelayBufferSizeInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRELAYBUFFERSIZE, asyncId);
    }

    static bool DataStore_SetHttpBufferSizeInt(uint asyncId, uint size)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPBUFFERSIZE, asyncId, size);
    }

    static bool DataStore_GetHttpBufferSizeInt(uint asyncId)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPBUFFERSIZE, asyncId);
    }

    static bool DataStore_SetDataTransferTimeoutInt(uint asyncId, uint timeoutBytesPerSecond, int minimumTimeoutMilliSecond)
    {
        return Request(WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETDATATRANSFERTIMEOUT, asyncId, timeoutBytesPerSecond, minimumTimeoutMilliSecond);
    }
}
