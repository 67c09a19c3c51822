using UnityEngine;
using System;
using System.Collections.Generic;

public class WUNC_DataStore_Upload : WUNC_DataStore_Core {

    public enum DSUPLOAD_OBJKIND
    {
        PARENT = 0,
        CHILD_UPLOAD = 1,
        CHILD_CHANGEMETA = 2,
    }

    public enum DataFlag
    {
        DATA_FLAG_NONE = 0,
        DATA_FLAG_NEED_REVIEW = 1,
        DATA_FLAG_PERIOD_FROM_LAST_REFERRED = 2,
        DATA_FLAG_USE_NOTIFICATION_ON_POST = 8,
        DATA_FLAG_NEED_COMPLETION = 64,
    }

    [Flags]
    public enum ModificationFlag
    {
        MODIFICATION_FLAG_NONE = 0,
        MODIFICATION_FLAG_NAME = 1,
        MODIFICATION_FLAG_ACCESS_PERMISSION = 2,
        MODIFICATION_FLAG_UPDATE_PERMISSION = 4,
        MODIFICATION_FLAG_PERIOD = 8,
        MODIFICATION_FLAG_METABINARY = 16,
        MODIFICATION_FLAG_TAGS = 32,
        MODIFICATION_FLAG_UPDATED_TIME = 64,
        MODIFICATION_FLAG_DATA_TYPE = 128,
        MODIFICATION_FLAG_STATUS = 512,
    }

    [Flags]
    public enum ComparisonFlag
    {
        COMPARISON_FLAG_NONE = 0,
        COMPARISON_FLAG_NAME = 1,
        COMPARISON_FLAG_ACCESS_PERMISSION = 2,
        COMPARISON_FLAG_UPDATE_PERMISSION = 4,
        COMPARISON_FLAG_PERIOD = 8,
        COMPARISON_FLAG_METABINARY = 16,
        COMPARISON_FLAG_TAGS = 32,
        COMPARISON_FLAG_DATA_TYPE = 64,
        COMPARISON_FLAG_STATUS = 256,
        COMPARISON_FLAG_ALL = 65535,
    }

    public DSUPLOAD_OBJKIND ObjectKind = DSUPLOAD_OBJKIND.PARENT;

    public int m_PostType = 0;
    public string m_PostName = System.String.Empty;
    public bool m_PostPeriodDefault = true;
    public int m_PostPeriod = 90;
    public WiiUNexPlugin.Permission m_PostAccessPermission = WiiUNexPlugin.Permission.PERMISSION_PRIVATE;
    [SerializeField]
    public List<string> m_PostAccessPermissionTextList = new List<string>();
    public WiiUNexPlugin.Permission m_PostUpdatePermission = WiiUNexPlugin.Permission.PERMISSION_PRIVATE;
    [SerializeField]
    public List<string> m_PostUpdatePermissionTextList = new List<string>();
    [SerializeField]
    public List<string> m_TagTextList = new List<string>(16);
    public DataFlag m_PostDataFlag = 0;
    [SerializeField]
    public bool m_RateFold = false;
    [SerializeField]
    public List<bool> m_RateSlotFold = new List<bool>(16);
    [SerializeField]
    public int m_RateCount = 0;
    [SerializeField]
    public List<int> m_RateKey = new List<int>(16);
    [SerializeField]
    public List<string> m_RateInitialValue = new List<string>(16);
    [SerializeField]
    public List<int> m_RateMin = new List<int>(16);
    [SerializeField]
    public List<int> m_RateMax = new List<int>(16);
    [SerializeField]
    public List<WiiUNexPlugin.RatingFlag> m_RateFlagList = new List<WiiUNexPlugin.RatingFlag>(16);
    public bool m_PersistEnable = false;
    public int m_PersistSlotId = 0;
    public bool m_PersistDeletelastobj = false;

    public bool m_ChangeMetaFold = false;
    [SerializeField]
    public ModificationFlag m_ChangeMetaModificationFlag = 0;
    [SerializeField]
    public WiiUNexPlugin.DataStatus m_ChangeMetaDataStatus = WiiUNexPlugin.DataStatus.DATA_STATUS_NONE;
    public bool m_ChangeMetaCompareEnable = false;
    [SerializeField]
    public ComparisonFlag m_ChangeMetaComparisonFlag = 0;
    public string m_ChangeMetaCompareName = System.String.Empty;
    public int m_ChangeMetaComparePeriod = 90;
    public WiiUNexPlugin.Permission m_ChangeMetaCompareAccessPermission = WiiUNexPlugin.Permission.PERMISSION_PRIVATE;
    [SerializeField]
    public List<string> m_ChangeMetaCompareAccessPermissionTextList = new List<string>();
    public WiiUNexPlugin.Permission m_ChangeMetaCompareUpdatePermission = WiiUNexPlugin.Permission.PERMISSION_PRIVATE;
    [SerializeField]
    public List<string> m_ChangeMetaCompareUpdatePermissionTextList = new List<string>();
    [SerializeField]
    public List<string> m_ChangeMetaCompareTagTextList = new List<string>(16);
    public int m_ChangeMetaCompareDataType = 0;
    [SerializeField]
    public WiiUNexPlugin.DataStatus m_ChangeMetaCompareDataStatus = WiiUNexPlugin.DataStatus.DATA_STATUS_NONE;

    public int m_DataListObjectCount = 0;
    public int m_ChangeMetaListCount = 0;

    public override void Awake()
    {
#if UNITY_EDITOR
        UnityEditor.Undo.undoRedoPerformed += this.UndoRedoPerformed;
#endif // UNITY_EDITOR
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnApplicationQuit()
    {
#if UNITY_EDITOR
        UnityEditor.Undo.undoRedoPerformed -= this.UndoRedoPerformed;
#endif // UNITY_EDITOR
        base.OnApplicationQuit();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    /* public client interface */
    public delegate void PostDataCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult, System.UInt64 dataId);
    public delegate void PostMetaByListCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results);
    public delegate void CompDataCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult);
    public delegate void UpdateDataCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult);
    public delegate void ChangeMetaCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult);
    public delegate void ChangeMetaByListCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results);
    public delegate void PerpetuateCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult);
    public delegate void UnperpetuateCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult);
    public delegate void RatingCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_DATASTORERATINGINFO result);
    public delegate void RatingByListCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results, List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO> infoList);
    public delegate void ResetRatingCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult);
    public delegate void ResetRatingByListCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results);
    public delegate void RateWithPostCB(System.Boolean ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results, List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO> infoList);

    public class POSTDATA_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM param;
        public Byte[] dataArray;
        public int timeOut;
        public PostDataCB callback;

        public POSTDATA_ARG()
        {
        }
    }

    public class POSTMETA_BYLIST_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTOREDATALIST param;
        public int timeOut;
        public PostMetaByListCB callback;

        public POSTMETA_BYLIST_ARG()
        {
        }
    }

    public class COMPDATA_ARG : WUNC_Core.CORE_ARG
    {
        public List<UInt64> dataIdList;
        public int timeOut;
        public CompDataCB callback;

        public COMPDATA_ARG()
        {
        }
    }

    public class UPDATEDATA_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTOREUPDATEPARAM param;
        public Byte[] dataArray;
        public int timeOut;
        public UpdateDataCB callback;

        public UPDATEDATA_ARG()
        {
        }
    }

    public class CHANGEMETA_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM param;
        public int timeOut;
        public ChangeMetaCB callback;

        public CHANGEMETA_ARG()
        {
        }
    }

    public class CHANGEMETA_BYLIST_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTORECHANGEMETADATALIST param;
        public int timeOut;
        public ChangeMetaByListCB callback;

        public CHANGEMETA_BYLIST_ARG()
        {
        }
    }

    public class PERPETUATE_ARG : WUNC_Core.CORE_ARG
    {
        public System.UInt64 dataId;
        public System.UInt16 slotId;
        public bool deleteFlag;
        public int timeOut;
        public PerpetuateCB callback;

        public PERPETUATE_ARG()
        {
        }
    }

    public class UNPERPETUATE_ARG : WUNC_Core.CORE_ARG
    {
        public System.UInt16 slotId;
        public bool deleteFlag;
        public int timeOut;
        public UnperpetuateCB callback;

        public UNPERPETUATE_ARG()
        {
        }
    }

    public class RATING_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTORERATINGTARGET target;
        public WiiUNexPlugin.WUNP_DATASTORERATEOBJECTPARAM param;
        public int timeOut;
        public RatingCB callback;

        public RATING_ARG()
        {
        }
    }

    public class RATING_BYLIST_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTORERATEOBJECTDATALIST param;
        public int timeOut;
        public RatingByListCB callback;

        public RATING_BYLIST_ARG()
        {
        }
    }

    public class RESETRATING_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_DATASTORERATINGTARGET param;
        public System.UInt64 accessPassword;
        public int timeOut;
        public ResetRatingCB callback;

        public RESETRATING_ARG()
        {
        }
    }

    public class RESETRATING_BYLIST_ARG : WUNC_Core.CORE_ARG
    {
        public List<System.UInt64> dataIdList;
        public System.Boolean transactional;
        public int timeOut;
        public ResetRatingByListCB callback;

        public RESETRATING_BYLIST_ARG()
        {
        }
    }

    public class RATEWITH_POST_ARG : WUNC_Core.CORE_ARG
    {
        public List<WiiUNexPlugin.WUNP_DATASTORERATINGTARGET> targetList;
        public List<WiiUNexPlugin.WUNP_DATASTORERATEOBJECTPARAM> rateParamList;
        public List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM> postParamList;
        public System.Boolean transactional;
        public int timeOut;
        public RateWithPostCB callback;

        public RATEWITH_POST_ARG()
        {
        }
    }

    public void PostDataAsync(POSTDATA_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::PostDataAsync: Error! no callback");
            return;
        }
        POSTDATA_ARG newCoreArg = arg.Clone<POSTDATA_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTOBJECT, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_PostObjectAsync(ref newCoreArg.asyncId, ref newCoreArg.param, ref newCoreArg.dataArray, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.POST_OBJECT_ON_ASYNCRUS);
    }

    public void PostMetaAsync(POSTDATA_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::PostMetaAsync: Error! no callback");
            return;
        }
        POSTDATA_ARG newCoreArg = arg.Clone<POSTDATA_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_PostMetaAsync(ref newCoreArg.asyncId, ref newCoreArg.param, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.POST_OBJECT_ON_ASYNCRUS);
    }

    public void PostMetaByDataListAsync(POSTMETA_BYLIST_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::PostMetaByDataListAsync: Error! no callback");
            return;
        }
        POSTMETA_BYLIST_ARG newCoreArg = arg.Clone<POSTMETA_BYLIST_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA_DATALIST, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_PostMetaAsyncByDataList(ref newCoreArg.asyncId, ref newCoreArg.param, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.POST_OBJECT_ON_ASYNCRUS);
    }

    public void CompDataAsync(COMPDATA_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::CompDataAsync: Error! no callback");
            return;
        }
        COMPDATA_ARG newCoreArg = arg.Clone<COMPDATA_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_COMPLETEPOSTOBJECT, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_CompleteSuspendedPostObjectAsync( ref newCoreArg.asyncId, ref newCoreArg.dataIdList, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);
    }

    public void UpdateDataAsync(UPDATEDATA_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::UpdateDataAsync: Error! no callback");
            return;
        }
        UPDATEDATA_ARG newCoreArg = arg.Clone<UPDATEDATA_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPDATEOBJECT, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_UpdateObjectAsync(ref newCoreArg.asyncId, ref newCoreArg.param, ref newCoreArg.dataArray, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.UPDATE_ON_ASYNCRUS);
    }

    public void ChangeMetaAsync(CHANGEMETA_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::ChangeMetaAsync: Error! no callback");
            return;
        }
        CHANGEMETA_ARG newCoreArg = arg.Clone<CHANGEMETA_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_ChangeMetaAsync(ref newCoreArg.asyncId, ref newCoreArg.param, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.CHANGE_META_ON_ASYNCRUS);
    }

    public void ChangeMetaByDataListAsync(CHANGEMETA_BYLIST_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::ChangeMetaByDataListAsync: Error! no callback");
            return;
        }
        CHANGEMETA_BYLIST_ARG newCoreArg = arg.Clone<CHANGEMETA_BYLIST_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA_DATALIST, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_ChangeMetaAsyncByDataList(ref newCoreArg.asyncId, ref newCoreArg.param, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);
        
		GuidelineSafeDataStore(GUIDELINE_DATASTORE.CHANGE_META_ON_ASYNCRUS);
    }

    public void PerpetuateAsync(PERPETUATE_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::PerpetuateAsync: Error! no callback");
            return;
        }
        PERPETUATE_ARG newCoreArg = arg.Clone<PERPETUATE_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_PERPETUATEOBJECT, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_PerpetuateObjectAsync(ref newCoreArg.asyncId, newCoreArg.slotId, newCoreArg.dataId, newCoreArg.deleteFlag, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.PERPETUATE_ON_ASYNCRUS);
    }

    public void UnperpetuateAsync(UNPERPETUATE_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::UnperpetuateAsync: Error! no callback");
            return;
        }
        UNPERPETUATE_ARG newCoreArg = arg.Clone<UNPERPETUATE_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UNPERPETUATEOBJECT, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_UnperpetuateObjectAsync(ref newCoreArg.asyncId, newCoreArg.slotId, newCoreArg.deleteFlag, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.UNPERPETUATE_ON_ASYNCRUS);
    }

    public void RatingAsync(RATING_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::RatingAsync: Error! no callback");
            return;
        }
        RATING_ARG newCoreArg = arg.Clone<RATING_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_RateObjectAsync(ref newCoreArg.asyncId, ref newCoreArg.target, ref newCoreArg.param, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.RATING_OBJECT_ON_ASYNCRUS);
    }

    public void RatingByDataListAsync(RATING_BYLIST_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::RatingByDataListAsync: Error! no callback");
            return;
        }
        RATING_BYLIST_ARG newCoreArg = arg.Clone<RATING_BYLIST_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT_DATALIST, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_RateObjectAsyncByDataList(ref newCoreArg.asyncId, ref newCoreArg.param, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.RATING_OBJECT_ON_ASYNCRUS);
    }

    public void ResetRatingAsync(RESETRATING_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::ResetRatingAsync: Error! no callback");
            return;
        }
        RESETRATING_ARG newCoreArg = arg.Clone<RESETRATING_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_ResetRatingAsync(ref newCoreArg.asyncId, ref newCoreArg.param, newCoreArg.accessPassword, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.RATING_RESET_ON_ASYNCRUS);
    }

    public void ResetRatingByDataListAsync(RESETRATING_BYLIST_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::ResetRatingAsync By List: Error! no callback");
            return;
        }
        RESETRATING_BYLIST_ARG newCoreArg = arg.Clone<RESETRATING_BYLIST_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING_DATALIST, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_ResetRatingAsyncByDataList(ref newCoreArg.asyncId, ref newCoreArg.dataIdList, newCoreArg.transactional, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);

        GuidelineSafeDataStore(GUIDELINE_DATASTORE.RATING_RESET_ON_ASYNCRUS);
    }

    public void RatingWithPostAsync(RATEWITH_POST_ARG arg)
    {
        System.Boolean pluginRet = false;

        if (arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNC::RatingWithPostAsync: Error! no callback");
            return;
        }
        RATEWITH_POST_ARG newCoreArg = arg.Clone<RATEWITH_POST_ARG>();

        if (!this.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECTSWITHPOSTING, newCoreArg))
        {
            return;
        }

        pluginRet = WiiUNexPlugin.DataStore_RateObjectsWithPosting(ref newCoreArg.asyncId, ref newCoreArg.targetList, ref newCoreArg.rateParamList, ref newCoreArg.postParamList, newCoreArg.transactional, newCoreArg.timeOut);

        this.CoreAfter(pluginRet, newCoreArg);
    }

    public void InitUpdateParam(ref WiiUNexPlugin.WUNP_DATASTOREUPDATEPARAM pUpdateParam)
    {
        pUpdateParam.dataId = (ulong)0;
        pUpdateParam.updatePassword = (ulong)0;
        pUpdateParam.size = (uint)0;
    }

    public void GetPostParam( ref WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM pPostParam )
    {
        pPostParam.name = this.m_PostName;
        // cast: For int to ushort conversion, only 0-65536 is valid. Outside the range when set up casually there will be possibility that is unintentional processing.
        pPostParam.dataType = (ushort)this.m_PostType;
        // cast: For int to ushort conversion, only 0-65536 is valid. Outside the range when set up casually there will be possibility that is unintentional processing.
        pPostParam.period = (ushort)this.m_PostPeriod;
        pPostParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
        pPostParam.accessPermission.permission = this.m_PostAccessPermission;

        if (m_PostAccessPermissionTextList.Count > 0)
        {
            pPostParam.accessPermission.recipientIds = new List<UInt32>();
            for (int i = 0; i < this.m_PostAccessPermissionTextList.Count; i++)
            {
                UInt32 uint32Value = 0;
                if (!UInt32.TryParse(this.m_PostAccessPermissionTextList[i], out uint32Value))
                {
                    uint32Value = 0;
                }
                pPostParam.accessPermission.recipientIds.Add(uint32Value);
            }
        }

        pPostParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
        pPostParam.updatePermission.permission = this.m_PostUpdatePermission;
        if (m_PostUpdatePermissionTextList.Count > 0)
        {
            pPostParam.updatePermission.recipientIds = new List<UInt32>();
            for (int i = 0; i < this.m_PostUpdatePermissionTextList.Count; i++)
            {
                UInt32 uint32Value = 0;
                if (!UInt32.TryParse(this.m_PostUpdatePermissionTextList[i], out uint32Value))
                {
                    uint32Value = 0;
                }
                pPostParam.updatePermission.recipientIds.Add(uint32Value);
            }
        }

        int postFlag1 = ((int)this.m_PostDataFlag >> 1) & 3;

        // USE_NOTIFICATION bit not use.

        // USE_NOTIFICATION_ON_POST -> USE_NOTIFICATION_ON_POST
        int postFlag2 = ((int)this.m_PostDataFlag & (int)DataFlag.DATA_FLAG_USE_NOTIFICATION_ON_POST);

        // change from UI flags to nex flags
        int postFlag3 = ((int)this.m_PostDataFlag & 0x10) << 2;

        pPostParam.dataFlag = (WiiUNexPlugin.DataFlag)(postFlag1 | postFlag2 | postFlag3);

        if (this.m_TagTextList.Count > 0)
        {
            pPostParam.tags = new List<string>();
            for (int i = 0; i < this.m_TagTextList.Count; i++)
            {
                // check length of tag name
                if (this.m_TagTextList[i].Length > 24)
                {
                    this.m_TagTextList[i] = this.m_TagTextList[i].Remove(24);
                }
                pPostParam.tags.Add(this.m_TagTextList[i]);
            }
        }

        if (this.m_RateCount > 0)
        {
            pPostParam.ratingInits = new List<WiiUNexPlugin.WUNP_DATASTORERATINGINIT>();
            for (int i = 0; i < this.m_RateCount; i++)
            {
                WiiUNexPlugin.WUNP_DATASTORERATINGINIT ratingItem;
                ratingItem = new WiiUNexPlugin.WUNP_DATASTORERATINGINIT();

                ratingItem.key = (SByte)this.m_RateKey[i];
                if (!long.TryParse(this.m_RateInitialValue[i], out ratingItem.initialValue))
                {
                    ratingItem.initialValue = 0;
                }
                ratingItem.min = this.m_RateMin[i];
                ratingItem.max = this.m_RateMax[i];
                ratingItem.flag = this.m_RateFlagList[i];
                pPostParam.ratingInits.Add(ratingItem);
            }
        }

        pPostParam.persistence = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCE();
        if (!this.m_PersistEnable)
        {
            pPostParam.persistence.slotId = 65535; //not using the maintenance
        }
        else
        {
            pPostParam.persistence.slotId = (UInt16)this.m_PersistSlotId;
        }
        pPostParam.persistence.deleteLastObj = this.m_PersistDeletelastobj;
    }
    private void GetChildObjectList(ref List<WUNC_DataStore_Upload> childObjList, DSUPLOAD_OBJKIND kind)
    {
        if (childObjList == null)
        {
            return;
        }

        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject childObj = this.transform.GetChild(i).gameObject;
            WUNC_DataStore_Upload uploader = childObj.GetComponent<WUNC_DataStore_Upload>();
            if ((null != uploader)
             && (kind == uploader.ObjectKind))
            {
                childObjList.Add(uploader);
            }
        }
    }

    public System.Boolean GetPostMetaDataListParam(ref WiiUNexPlugin.WUNP_DATASTOREDATALIST pPostMetaDataListParam)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_UPLOAD);
        int childCount = uploadObjectList.Count;
        if (childCount == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParam Child Object Count = 0");
            return false;
        }
        if (childCount > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT)
        {
            uploadObjectList.RemoveRange(WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT, (int)(childCount - WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT));
        }

        uint dataCount = (uint)uploadObjectList.Count;

        pPostMetaDataListParam.dataStorePostParams = new List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM>();

        for (uint dataid = 0; dataid < dataCount; dataid++)
        {
            WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM myPostParam;
            myPostParam = new WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM();

            uploadObjectList[(int)dataid].GetPostParam(ref myPostParam);
            pPostMetaDataListParam.dataStorePostParams.Add(myPostParam);
        }

        return true;
    }

    public System.Boolean GetPostMetaDataListParamDo(ref WiiUNexPlugin.WUNP_DATASTOREDATALIST pPostMetaDataListParam, System.Int32 index, System.UInt32 num)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_UPLOAD);
        if (uploadObjectList.Count == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParamDo Child Object Count = 0");
            return false;
        }
        if (index >= uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParamDo Child Object Count <= index");
            return false;
        }
        if (num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParamDo num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT( {0} )", WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT);
            return false;
        }

        pPostMetaDataListParam.dataStorePostParams = new List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM>();

        for (System.Int32 i = 0; i < num; i++)
        {
            WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM myPostParam = new WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM();

            uploadObjectList[index].GetPostParam(ref myPostParam);
            pPostMetaDataListParam.dataStorePostParams.Add(myPostParam);
        }

        return true;
    }

    public System.Boolean GetPostMetaDataListParamRange(ref WiiUNexPlugin.WUNP_DATASTOREDATALIST pPostMetaDataListParam, System.UInt32 begin, System.UInt32 end)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_UPLOAD);
        if (uploadObjectList.Count == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParamRange Child Object Count = 0");
            return false;
        }
        if (begin >= end)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParamRange begin >= end");
            return false;
        }
        if (begin >= uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParamRange Child Object Count <= begin");
            return false;
        }
        if (end > uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetPostMetaDataListParamRange Child Object Count < end");
            return false;
        }

        uint num = end - begin;
        if (num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT)
        {
            num = WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT;
            end = begin + WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT;
        }

        pPostMetaDataListParam.dataStorePostParams = new List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM>();

        for (uint i = begin; i < end; i++)
        {
            WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM myPostParam = new WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM();

            uploadObjectList[(int)i].GetPostParam(ref myPostParam);
            pPostMetaDataListParam.dataStorePostParams.Add(myPostParam);
        }

        return true;
    }

    public System.Boolean GetPostMetaDataListParamIndex(ref WiiUNexPlugin.WUNP_DATASTOREDATALIST pPostMetaDataListParam, System.UInt32 index, System.UInt32 num)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_UPLOAD);
        if (uploadObjectList.Count == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader:: Child Object Count = 0");
            return false;
        }
        if (index >= uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader:: Child Object Count <= index");
            return false;
        }
        if (num > uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader:: Child Object Count < num");
            return false;
        }
        if ((index + num) > uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader:: Child Object Count < index + num");
            return false;
        }

        uint tempnum = num;
        if (tempnum > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT)
        {
            tempnum = WiiUNexPlugin.BATCH_PROCESSING_CAPACITY_POST_OBJECT;
        }

        pPostMetaDataListParam.dataStorePostParams = new List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM>();

        for (uint i = index; i < (index + tempnum); i++)
        {
            WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM myPostParam = new WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM();

            uploadObjectList[(int)i].GetPostParam(ref myPostParam);
            pPostMetaDataListParam.dataStorePostParams.Add(myPostParam);
        }

        return true;
    }

    public void GetChangeMetaParam(ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM pChangeMetaParam)
    {
        pChangeMetaParam.dataId = (ulong)0;

        int changeMetaFlag1 = ((int)this.m_ChangeMetaModificationFlag & 0x01FE) >> 1;
        int changeMetaFlag2 = ((int)this.m_ChangeMetaModificationFlag & 0x0200);
        pChangeMetaParam.modificationFlag = (WiiUNexPlugin.ModificationFlag)(changeMetaFlag1 | changeMetaFlag2);

        // re-use data params
        pChangeMetaParam.name = this.m_PostName;

        // cast: For int to ushort conversion, only 0-65536 is valid. Outside the range when set up casually there will be possibility that is unintentional processing.
        pChangeMetaParam.dataType = (ushort)this.m_PostType;
        // cast: For int to ushort conversion, only 0-65536 is valid. Outside the range when set up casually there will be possibility that is unintentional processing.
        pChangeMetaParam.period = (ushort)this.m_PostPeriod;


        pChangeMetaParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
        pChangeMetaParam.accessPermission.permission = this.m_PostAccessPermission;

        if (m_PostAccessPermissionTextList.Count > 0)
        {
            pChangeMetaParam.accessPermission.recipientIds = new List<UInt32>();
            for (int i = 0; i < this.m_PostAccessPermissionTextList.Count; i++)
            {
                UInt32 uint32Value = 0;
                if (!UInt32.TryParse(this.m_PostAccessPermissionTextList[i], out uint32Value))
                {
                    uint32Value = 0;
                }
                pChangeMetaParam.accessPermission.recipientIds.Add(uint32Value);
            }
        }

        pChangeMetaParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
        pChangeMetaParam.updatePermission.permission= this.m_PostUpdatePermission;
        if (m_PostUpdatePermissionTextList.Count > 0)
        {
            pChangeMetaParam.updatePermission.recipientIds = new List<UInt32>();
            for (int i = 0; i < this.m_PostUpdatePermissionTextList.Count; i++)
            {
                UInt32 uint32Value = 0;
                if (!UInt32.TryParse(this.m_PostUpdatePermissionTextList[i], out uint32Value))
                {
                    uint32Value = 0;
                }
                pChangeMetaParam.updatePermission.recipientIds.Add(uint32Value);
            }
        }

        if (this.m_TagTextList.Count > 0)
        {
            pChangeMetaParam.tags = new List<string>();
            for (int i = 0; i < this.m_TagTextList.Count; i++)
            {
                // check length of tag name
                if (this.m_TagTextList[i].Length > 24)
                {
                    this.m_TagTextList[i] = this.m_TagTextList[i].Remove(24);
                }
                pChangeMetaParam.tags.Add(this.m_TagTextList[i]);
            }
        }

        pChangeMetaParam.dataStatus = this.m_ChangeMetaDataStatus;

        pChangeMetaParam.updatePassword = (ulong)0;

        // ChangeMetaCompareParam
        pChangeMetaParam.compareParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM();
        pChangeMetaParam.compareParam.comparisonFlag = WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_NONE;
        pChangeMetaParam.compareParam.name = System.String.Empty;
        pChangeMetaParam.compareParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
        pChangeMetaParam.compareParam.accessPermission.permission = WiiUNexPlugin.Permission.PERMISSION_PUBLIC;
        pChangeMetaParam.compareParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
        pChangeMetaParam.compareParam.updatePermission.permission = WiiUNexPlugin.Permission.PERMISSION_PUBLIC;
        pChangeMetaParam.compareParam.period = 90;
        pChangeMetaParam.compareParam.dataType = 0;
        pChangeMetaParam.compareParam.dataStatus = WiiUNexPlugin.DataStatus.DATA_STATUS_NONE;

        if (this.m_ChangeMetaCompareEnable)
        {
            int compareFlag1 = ((int)this.m_ChangeMetaComparisonFlag & 0x00FF) >> 1;
            int compareFlag2 = ((int)this.m_ChangeMetaComparisonFlag & 0x0100);
            int compareFlag3 = ((int)this.m_ChangeMetaComparisonFlag & 0x0200);
            if (compareFlag3 > 0)
            {
                pChangeMetaParam.compareParam.comparisonFlag = WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_ALL;
            }
            else
            {
                pChangeMetaParam.compareParam.comparisonFlag = (WiiUNexPlugin.ComparisonFlag)(compareFlag1 | compareFlag2 | compareFlag3);
            }

            if((pChangeMetaParam.compareParam.comparisonFlag & WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_NAME) == WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_NAME)
            {
                pChangeMetaParam.compareParam.name = this.m_ChangeMetaCompareName;
            }
            else
            {
                pChangeMetaParam.compareParam.name = System.String.Empty;
            }

            pChangeMetaParam.compareParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
            if ((pChangeMetaParam.compareParam.comparisonFlag & WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_ACCESS_PERMISSION) == WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_ACCESS_PERMISSION)
            {
                pChangeMetaParam.compareParam.accessPermission.permission = this.m_ChangeMetaCompareAccessPermission;

                if (m_ChangeMetaCompareAccessPermissionTextList.Count > 0)
                {
                    pChangeMetaParam.compareParam.accessPermission.recipientIds = new List<UInt32>();
                    for (int i = 0; i < this.m_ChangeMetaCompareAccessPermissionTextList.Count; i++)
                    {
                        UInt32 uint32Value = 0;
                        if (!UInt32.TryParse(this.m_ChangeMetaCompareAccessPermissionTextList[i], out uint32Value))
                        {
                            uint32Value = 0;
                        }
                        pChangeMetaParam.compareParam.accessPermission.recipientIds.Add(uint32Value);
                    }
                }
            }
            else
            {
                pChangeMetaParam.compareParam.accessPermission.permission = WiiUNexPlugin.Permission.PERMISSION_PUBLIC;
            }

            pChangeMetaParam.compareParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
            if ((pChangeMetaParam.compareParam.comparisonFlag & WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_UPDATE_PERMISSION) == WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_UPDATE_PERMISSION)
            {
                pChangeMetaParam.compareParam.updatePermission.permission = this.m_ChangeMetaCompareUpdatePermission;

                if (m_ChangeMetaCompareUpdatePermissionTextList.Count > 0)
                {
                    pChangeMetaParam.compareParam.updatePermission.recipientIds = new List<UInt32>();
                    for (int i = 0; i < this.m_ChangeMetaCompareUpdatePermissionTextList.Count; i++)
                    {
                        UInt32 uint32Value = 0;
                        if (!UInt32.TryParse(this.m_ChangeMetaCompareUpdatePermissionTextList[i], out uint32Value))
                        {
                            uint32Value = 0;
                        }
                        pChangeMetaParam.compareParam.updatePermission.recipientIds.Add(uint32Value);
                    }
                }
            }
            else
            {
                pChangeMetaParam.compareParam.updatePermission.permission = WiiUNexPlugin.Permission.PERMISSION_PUBLIC;
            }

            if ((pChangeMetaParam.compareParam.comparisonFlag & WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_PERIOD) == WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_PERIOD)
            {
                pChangeMetaParam.compareParam.period = (ushort)this.m_ChangeMetaComparePeriod;
            }
            else
            {
                pChangeMetaParam.compareParam.period = (ushort)this.m_ChangeMetaComparePeriod;
            }

            if (this.m_ChangeMetaCompareTagTextList.Count > 0)
            {
                pChangeMetaParam.compareParam.tags = new List<string>();
                for (int i = 0; i < this.m_ChangeMetaCompareTagTextList.Count; i++)
                {
                    // check length of tag name
                    if (this.m_ChangeMetaCompareTagTextList[i].Length > 24)
                    {
                        this.m_ChangeMetaCompareTagTextList[i] = this.m_ChangeMetaCompareTagTextList[i].Remove(24);
                    }
                    pChangeMetaParam.compareParam.tags.Add(this.m_ChangeMetaCompareTagTextList[i]);
                }
            }

            if ((pChangeMetaParam.compareParam.comparisonFlag & WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_DATA_TYPE) == WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_DATA_TYPE)
            {
                // cast: For int to ushort conversion, only 0-65536 is valid. Outside the range when set up casually there will be possibility that is unintentional processing.
                pChangeMetaParam.compareParam.dataType = (ushort)this.m_ChangeMetaCompareDataType;
            }
            else
            {
                pChangeMetaParam.compareParam.dataType = 0;
            }

            if ((pChangeMetaParam.compareParam.comparisonFlag & WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_STATUS) == WiiUNexPlugin.ComparisonFlag.COMPARISON_FLAG_STATUS)
            {
                pChangeMetaParam.compareParam.dataStatus = this.m_ChangeMetaCompareDataStatus;
            }
            else
            {
                pChangeMetaParam.compareParam.dataStatus = WiiUNexPlugin.DataStatus.DATA_STATUS_NONE;
            }
        }
    }

    public System.Boolean GetChangeMetaDataListParam(ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETADATALIST pChangeMetaListParam)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_CHANGEMETA);
        int childCount = uploadObjectList.Count;
        if (childCount == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParam Child Object Count = 0");
            return false;
        }
        if (childCount > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY)
        {
            uploadObjectList.RemoveRange(WiiUNexPlugin.BATCH_PROCESSING_CAPACITY, (int)(childCount - WiiUNexPlugin.BATCH_PROCESSING_CAPACITY));
        }

        uint dataCount = (uint)uploadObjectList.Count;

        pChangeMetaListParam.dataStoreChangeMetaParams = new List<WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM>();

        for (uint dataid = 0; dataid < dataCount; dataid++)
        {
            WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM myChangeMetaParam;
            myChangeMetaParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM();

            uploadObjectList[(int)dataid].GetChangeMetaParam(ref myChangeMetaParam);
            pChangeMetaListParam.dataStoreChangeMetaParams.Add(myChangeMetaParam);
        }

        return true;
    }

    public System.Boolean GetChangeMetaDataListParamDo(ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETADATALIST pChangeMetaListParam, System.Int32 index, System.UInt32 num)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_CHANGEMETA);

        if (index >= uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamDo Child Object Count <= index");
            return false;
        }
        if (num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamDo num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY( {0} )", WiiUNexPlugin.BATCH_PROCESSING_CAPACITY);
            return false;
        }
        if (uploadObjectList.Count == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamDo Child Object Count = 0");
            return false;
        }

        pChangeMetaListParam.dataStoreChangeMetaParams = new List<WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM>();

        for (uint i = 0; i < num; i++)
        {
            WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM myChangeMetaParam;
            myChangeMetaParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM();

            uploadObjectList[index].GetChangeMetaParam(ref myChangeMetaParam);
            pChangeMetaListParam.dataStoreChangeMetaParams.Add(myChangeMetaParam);
        }

        return true;
    }

    public System.Boolean GetChangeMetaDataListParamRange(ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETADATALIST pChangeMetaListParam, System.UInt32 begin, System.UInt32 end)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_CHANGEMETA);
        if (uploadObjectList.Count == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamRange Child Object Count = 0");
            return false;
        }
        if (begin >= end)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamRange begin >= end");
            return false;
        }
        if (begin >= uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamRange Child Object Count <= begin");
            return false;
        }
        if (end > uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamRange Child Object Count < end");
            return false;
        }

        uint num = end - begin;
        if (num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY)
        {
            num = WiiUNexPlugin.BATCH_PROCESSING_CAPACITY;
            end = begin + WiiUNexPlugin.BATCH_PROCESSING_CAPACITY;
        }

        pChangeMetaListParam.dataStoreChangeMetaParams = new List<WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM>();

        for (uint i = begin; i < end; i++)
        {
            WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM myChangeMetaParam;
            myChangeMetaParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM();

            uploadObjectList[(int)i].GetChangeMetaParam(ref myChangeMetaParam);
            pChangeMetaListParam.dataStoreChangeMetaParams.Add(myChangeMetaParam);
        }

        return true;
    }

    public System.Boolean GetChangeMetaDataListParamIndex(ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETADATALIST pChangeMetaListParam, System.UInt32 index, System.UInt32 num)
    {
        List<WUNC_DataStore_Upload> uploadObjectList = new List<WUNC_DataStore_Upload>();
        GetChildObjectList(ref uploadObjectList, DSUPLOAD_OBJKIND.CHILD_CHANGEMETA);
        if (uploadObjectList.Count == 0)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamIndex Child Object Count = 0");
            return false;
        }
        if (index >= uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamIndex Child Object Count <= index");
            return false;
        }
        if (num > uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamIndex Child Object Count < num");
            return false;
        }
        if ((index + num) > uploadObjectList.Count)
        {
            WUNC_Core.WUNC_LOG("WUNC_DataStore_Uploader::GetChangeMetaDataListParamIndex Child Object Count < index + num");
            return false;
        }

        uint tempnum = num;
        if (tempnum > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY)
        {
            tempnum = WiiUNexPlugin.BATCH_PROCESSING_CAPACITY;
        }

        pChangeMetaListParam.dataStoreChangeMetaParams = new List<WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM>();

        for (uint i = index; i < (index + tempnum); i++)
        {
            WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM myChangeMetaParam;
            myChangeMetaParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM();

            uploadObjectList[(int)i].GetChangeMetaParam(ref myChangeMetaParam);
            pChangeMetaListParam.dataStoreChangeMetaParams.Add(myChangeMetaParam);
        }

        return true;
    }

    /* inner core asyncCallback */
    protected override void innerCoreCallback(System.Boolean ret,
                                      WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult, WUNC_Core.ASYNCRESULT assetResult,
                                      WUNC_Core.CORE_ARG coreArg, WUNC_Core.CALLBACK_CASE callbackCase)
    {
        base.innerCoreCallback(ret, pluginResult, assetResult, coreArg, callbackCase);

        switch (coreArg.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTOBJECT:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.PostDataAsync((POSTDATA_ARG)coreArg);
                    }
                    else
                    {
                        ulong dataId = 0;
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_PostObjectResult(ref pluginResult, ref dataId);
                        }

                        ((POSTDATA_ARG)coreArg).callback.Invoke(ret, assetResult, dataId);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.PostMetaAsync((POSTDATA_ARG)coreArg);
                    }
                    else
                    {
                        ulong dataId = 0;
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_PostMetaResult(ref pluginResult, ref dataId);
                        }

                        ((POSTDATA_ARG)coreArg).callback.Invoke(ret, assetResult, dataId);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA_DATALIST:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.PostMetaByDataListAsync((POSTMETA_BYLIST_ARG)coreArg);
                    }
                    else
                    {
                        List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_PostMetaByDataListResult(ref pluginResult, ref results);
                        }

                        ((POSTMETA_BYLIST_ARG)coreArg).callback.Invoke(ret, assetResult, results);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_COMPLETEPOSTOBJECT:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.CompDataAsync((COMPDATA_ARG)coreArg);
                    }
                    else
                    {
                        ((COMPDATA_ARG)coreArg).callback.Invoke(ret, assetResult);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPDATEOBJECT:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.UpdateDataAsync((UPDATEDATA_ARG)coreArg);
                    }
                    else
                    {
                        ((UPDATEDATA_ARG)coreArg).callback.Invoke(ret, assetResult);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.ChangeMetaAsync((CHANGEMETA_ARG)coreArg);
                    }
                    else
                    {
                        ((CHANGEMETA_ARG)coreArg).callback.Invoke(ret, assetResult);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA_DATALIST:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.ChangeMetaByDataListAsync((CHANGEMETA_BYLIST_ARG)coreArg);
                    }
                    else
                    {
                        List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_ChangeMetaByDataListResult(ref pluginResult, ref results);
                        }

                        ((CHANGEMETA_BYLIST_ARG)coreArg).callback.Invoke(ret, assetResult, results);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_PERPETUATEOBJECT:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.PerpetuateAsync((PERPETUATE_ARG)coreArg);
                    }
                    else
                    {
                        ((PERPETUATE_ARG)coreArg).callback.Invoke(ret, assetResult);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UNPERPETUATEOBJECT:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.UnperpetuateAsync((UNPERPETUATE_ARG)coreArg);
                    }
                    else
                    {
                        ((UNPERPETUATE_ARG)coreArg).callback.Invoke(ret, assetResult);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.RatingAsync((RATING_ARG)coreArg);
                    }
                    else
                    {
                        WiiUNexPlugin.WUNP_DATASTORERATINGINFO results = new WiiUNexPlugin.WUNP_DATASTORERATINGINFO();
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_RateObjectResult(ref pluginResult, ref results);
                        }

                        ((RATING_ARG)coreArg).callback.Invoke(ret, assetResult, results);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT_DATALIST:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.RatingByDataListAsync((RATING_BYLIST_ARG)coreArg);
                    }
                    else
                    {
                        List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
                        List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO> info = new List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO>();
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_RateObjectByDataListResult(ref pluginResult, ref info, ref results);
                        }

                        ((RATING_BYLIST_ARG)coreArg).callback.Invoke(ret, assetResult, results, info);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.ResetRatingAsync((RESETRATING_ARG)coreArg);
                    }
                    else
                    {
                        ((RESETRATING_ARG)coreArg).callback.Invoke(ret, assetResult);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING_DATALIST:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.ResetRatingByDataListAsync((RESETRATING_BYLIST_ARG)coreArg);
                    }
                    else
                    {
                        List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_ResetRatingByDataListResult(ref pluginResult, ref results);
                        }

                        ((RESETRATING_BYLIST_ARG)coreArg).callback.Invoke(ret, assetResult, results);
                    }
                }
                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECTSWITHPOSTING:
                {
                    if (CALLBACK_CASE.CALLBACK_CANCELED == callbackCase && ret)
                    {
                        this.RatingWithPostAsync((RATEWITH_POST_ARG)coreArg);
                    }
                    else
                    {
                        List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO> info = new List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO>();
                        List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
                        if (ret)
                        {
                            // call native code
                            WiiUNexPlugin.DataStore_RateObjectsWithPostingResult(ref pluginResult, ref info, ref results);
                        }

                        ((RATEWITH_POST_ARG)coreArg).callback.Invoke(ret, assetResult, results, info);
                    }
                }
                break;
        }
    }
};
