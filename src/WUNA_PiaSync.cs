/*
 * Wraps the plugin's Pia sync calls for a Unity component. The start, end, end-alone and
 * set-period requests each take a caller's argument object, tag the object returned by Clone with
 * an async number, call the plugin, and pass the plugin's bool to CoreAfter. innerCoreCallback
 * switches on that async number to cast the argument back to its class and invoke its callback.
 * Each Update hands the shared WUNC_Core.s_SyncGetDataList to one static receive callback. The
 * inspector fields feed the start parameters through GetPiaSyncStartParam, and the remaining
 * methods forward straight to the plugin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WUNA_PiaSync : WUNC_Core
{
    /// <summary>
    /// Each member sets exactly one bit, ID_n being 1 &lt;&lt; (n-1), so members can be OR'ed into
    /// a bitmap; for example ID_01 | ID_03 gives 0x5.
    /// </summary>
    public enum SYNC_USE_ID_FLAG : int
    {
        ID_01 = 0x00000001,
        ID_02 = 0x00000002,
        ID_03 = 0x00000004,
        ID_04 = 0x00000008,
        ID_05 = 0x00000010,
        ID_06 = 0x00000020,
        ID_07 = 0x00000040,
        ID_08 = 0x00000080,
        ID_09 = 0x00000100,
        ID_10 = 0x00000200,
        ID_11 = 0x00000400,
        ID_12 = 0x00000800,
        ID_13 = 0x00001000,
        ID_14 = 0x00002000,
        ID_15 = 0x00004000,
        ID_16 = 0x00008000,
    }

    /// <summary>
    /// The default selects only bit 0; GetPiaSyncStartParam casts this bitmap to UInt32 unchanged.
    /// </summary>
    [SerializeField]
    public SYNC_USE_ID_FLAG m_UsingDataIdBitmap = SYNC_USE_ID_FLAG.ID_01;
    /// <summary>
    /// Copied into the start argument as is, without the m_MaxDelay check that ChangePiaSyncDelay
    /// applies.
    /// </summary>
    [SerializeField]
    public Int32            m_Delay = 8;
    /// <summary>
    /// A value of 0 is raised to 1 by GetPiaSyncStartParam before it reaches the start argument.
    /// </summary>
    [SerializeField]
    public Int32            m_SendPeriod = 2;



    public delegate void StartSyncCB( bool ret, ASYNCRESULT asyncResult );
    public delegate void EndSyncCB( bool ret, ASYNCRESULT asyncResult );
    public delegate void EndAloneSyncCB( bool ret, ASYNCRESULT asyncResult );
    public delegate void SetSyncPeriodCB( bool ret, ASYNCRESULT asyncResult );


    //! Receive Callback Function
    public delegate void    SyncReceiveCB( List<List<WiiUNexPlugin.PIA_SYNC_DATA>> syncGetDataList );
    
    /// <summary>
    /// A single static slot shared by every instance, so each SetSyncReceiveCallback call replaces
    /// the previous one and null stops delivery.
    /// </summary>
    static SyncReceiveCB s_ReceiveSyncCallback = null;


    public override void Awake() {
        base.Awake();
    }
    public override void Start() {
        base.Start();
    }
    public override void OnApplicationQuit() {
        base.OnApplicationQuit();
    }
    public override void Update() {
        base.Update();

        // Call because it registers to receive callback
        if(s_ReceiveSyncCallback != null ){
            s_ReceiveSyncCallback(WUNC_Core.s_SyncGetDataList);
        }
    }
    public override void LateUpdate() {
        base.LateUpdate();
    }


    public static void SetSyncReceiveCallback( SyncReceiveCB callback )
    {
        s_ReceiveSyncCallback = callback;
    }

    /// <summary>
    /// A null callback is logged and returns before the plugin is called, so no result is ever
    /// reported for that request.
    /// </summary>
    public void PiaSyncStartAsync( START_SYNC_ARG arg )
    {
        if( arg.callback == null ) {
            WUNC_Core.WUNC_LOG("WUNA::PiaSyncStartAsync: Error! no callback");
            return;
        }

        START_SYNC_ARG cloneArg = arg.Clone<START_SYNC_ARG>();
        // innerCoreCallback uses this number to choose the cast to START_SYNC_ARG, so the number
        // and the argument class must match or the cast throws InvalidCastException.
        cloneArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_START;

        // call plugin api
        bool ret_plugin = WiiUNexPlugin.Sync_Start( ref cloneArg.asyncId, cloneArg.usingDataIdBitmap, cloneArg.delay, cloneArg.sendPeriod );
        
        // end
        CoreAfter( ret_plugin, cloneArg );        
    }

    public void PiaSyncEndAsync( END_SYNC_ARG arg )
    {
        if( arg.callback == null ) {
            WUNC_Core.WUNC_LOG("WUNA::PiaSyncEndAsync: Error! no callback");
            return;
        }

        END_SYNC_ARG cloneArg = arg.Clone<END_SYNC_ARG>();
        // Routes the result to the END_SYNC_ARG case in innerCoreCallback.
        cloneArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END;

        // call plugin api
        bool ret_plugin = WiiUNexPlugin.Sync_End( ref cloneArg.asyncId );
        
        // end
        CoreAfter( ret_plugin, cloneArg );
    }

    public void PiaSyncEndAloneAsync( ENDALONE_SYNC_ARG arg )
    {
        if( arg.callback == null ) {
            WUNC_Core.WUNC_LOG("WUNA::PiaSyncEndAloneAsync: Error! no callback");
            return;
        }

        ENDALONE_SYNC_ARG cloneArg = arg.Clone<ENDALONE_SYNC_ARG>();
        // Routes the result to the ENDALONE_SYNC_ARG case in innerCoreCallback.
        cloneArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END_ALONE;
        
        // call plugin api
        bool ret_plugin = WiiUNexPlugin.Sync_EndAlone( ref cloneArg.asyncId );
        
        // end
        CoreAfter( ret_plugin, cloneArg );
    }

    public void PiaSyncSetPeriodAsync( SET_PERIOD_ARG arg )
    {
        if( arg.callback == null ) {
            WUNC_Core.WUNC_LOG("WUNA::PiaSyncSetPeriodAsync: Error! no callback");
            return;
        }

        SET_PERIOD_ARG cloneArg = arg.Clone<SET_PERIOD_ARG>();
        // Routes the result to the SET_PERIOD_ARG case in innerCoreCallback.
        cloneArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_SET_SENDPERIOD;
        
        // call plugin api
        bool ret_plugin = WiiUNexPlugin.Sync_SetSendPeriod( ref cloneArg.asyncId, cloneArg.sendPeriod );
        
        // end
        CoreAfter( ret_plugin, cloneArg );
    }





    /// <summary>
    /// The delay is checked against m_MaxDelay on the component found through s_NexInitializer. For
    /// example, with a max of 8, a delay of 8 is sent and 9 is logged and rejected with false. True
    /// only means the request was passed to the plugin, because no plugin result is checked.
    /// </summary>
    public bool ChangePiaSyncDelay( uint delay )
    {
        WUNC_Core wnxInit = WUNC_Core.s_NexInitializer.GetComponent<WUNC_Core>();

        uint maxDelay = (uint)wnxInit.m_MaxDelay;
        if( delay > maxDelay ){
            WUNC_Core.WUNC_LOG(string.Format("WUNA_Pia::Input delay[{0}] > Initialized delay[{1}] ", delay, maxDelay ) );
            return false;
        }
        WiiUNexPlugin.Sync_RequestToChangeDelay( delay );
        return true;
    }
    
    public struct SETDATA_SYNC_ARG
    {
        public uint dataId;
        public byte[] buffer;
    }
    public void SetPiaSyncData( SETDATA_SYNC_ARG setSyncDataArg )
    {
        WiiUNexPlugin.Sync_SetSyncData( setSyncDataArg.dataId, setSyncDataArg.buffer );
    }

    public static bool IsPiaSyncArrived()
    {
        return WiiUNexPlugin.Sync_GetDataIsArrived();
    }

    public static WiiUNexPlugin.SyncState GetPiaSyncState()
    {
        return WiiUNexPlugin.Sync_GetSyncState();
    }

    public uint GetPiaSyncDelay()
    {
        return WiiUNexPlugin.Sync_GetDelay();
    }

    public void GetPiaSyncStartParam( ref START_SYNC_ARG syncStartArg ) 
    {
        syncStartArg.usingDataIdBitmap = (UInt32)m_UsingDataIdBitmap;
        WUNC_Core.WUNC_LOG("WUNA_Pia::GetPiaSyncStartParam usingDataIdBitmap       : "+ syncStartArg.usingDataIdBitmap );
        
        // The delay is taken from m_Delay with no range check.
        syncStartArg.delay = (UInt32)m_Delay;
        
        syncStartArg.sendPeriod = (UInt32)m_SendPeriod;
        // Only a period of 0 falls below 1 here. For example, m_SendPeriod 0 gives a sendPeriod of
        // 1.
        if( syncStartArg.sendPeriod < 1 ) {
            syncStartArg.sendPeriod = 1;
        }
        WUNC_Core.WUNC_LOG("WUNA_Pia::GetPiaSyncStartParam sendPeriod       : "+ syncStartArg.sendPeriod );
    }


    public class START_SYNC_ARG : WUNC_Core.CORE_ARG
    {
        public uint usingDataIdBitmap;
        public uint delay;
        public uint sendPeriod;
        public WUNA_PiaSync.StartSyncCB callback;
    };
    public class END_SYNC_ARG : WUNC_Core.CORE_ARG
    {
        public WUNA_PiaSync.EndSyncCB callback;
    };
    public class ENDALONE_SYNC_ARG : WUNC_Core.CORE_ARG
    {
        public WUNA_PiaSync.EndAloneSyncCB callback;
    };
    public class SET_PERIOD_ARG : WUNC_Core.CORE_ARG
    {
        public uint sendPeriod;
        public WUNA_PiaSync.SetSyncPeriodCB callback;
    };


    protected override void innerCoreCallback(bool ret, WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult, WUNC_Core.ASYNCRESULT assetResult, WUNC_Core.CORE_ARG coreArg, WUNC_Core.CALLBACK_CASE callbackCase)
    {
        // Async numbers not listed here fall through with no callback invoked.
        switch(coreArg.asyncNum){
        case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_START:
            (( WUNA_PiaSync.START_SYNC_ARG ) coreArg).callback(ret, assetResult);
            break;

        case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END:
            (( WUNA_PiaSync.END_SYNC_ARG ) coreArg).callback(ret, assetResult);
            break;

        case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_END_ALONE:
            (( WUNA_PiaSync.ENDALONE_SYNC_ARG ) coreArg).callback(ret, assetResult);
            break;

        case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SYNC_SET_SENDPERIOD:
            (( WUNA_PiaSync.SET_PERIOD_ARG ) coreArg).callback(ret, assetResult);
            break;
        }
    }
}
