// Part of the example: a peer-to-peer session with the stand-in's remote station through the four Pia components.
using System;
using System.Text;
using UnityEngine;

public static class PiaSessionsExample
{
    /// <summary>
    /// Shared completion flag: Wait clears it and Done sets it, so only one request can be
    /// outstanding at a time.
    /// </summary>
    private static bool s_Done;

    public static void Run()
    {
        Console.WriteLine("== Pia sessions ==");
        HeadlessPlayer.Reset();
        PiaStation.Reset();
        GameObject online = null;
        // All four components are added in one GameObject constructor inside HeadlessPlayer.Build;
        // the lambda assigns online, which is read back right after.
        HeadlessPlayer.Build(() => online = new GameObject("PiaOnline", typeof(WUNA_PiaSession), typeof(WUNA_PiaTransport), typeof(WUNA_PiaSync), typeof(WUNA_PiaClone)));
        WUNA_PiaSession session = online.GetComponent<WUNA_PiaSession>();
        WUNA_PiaTransport transport = online.GetComponent<WUNA_PiaTransport>();
        WUNA_PiaSync sync = online.GetComponent<WUNA_PiaSync>();
        WUNA_PiaClone clone = online.GetComponent<WUNA_PiaClone>();

        WUNA_PiaSession.PIASESSION_START_ARG startUp = new WUNA_PiaSession.PIASESSION_START_ARG();
        startUp.callback = (ret, result) => Done("start up", ret, result);
        Wait(() => session.PiaSessionStartUpAsync(ref startUp));

        ulong remote = 0;
        WUNA_PiaSession.CREATE_SESSION_ARG create = new WUNA_PiaSession.CREATE_SESSION_ARG();
        create.createSetting = new WiiUNexPlugin.WUPP_CREATE_SESSION_SETTING();
        // GetCreateParam fills the settings in place through ref before the callbacks are
        // attached.
        session.GetCreateParam(ref create.createSetting);
        create.callback = (ret, result) => Done("create session " + session.GetSessionID() + ", host " + session.IsSessionHost(), ret, result);
        // remote starts at 0. RunUntil below waits for this handler to set a nonzero id, which
        // both sends then target.
        create.sessionUpdateCB = data =>
        {
            remote = data.stationId;
            Console.WriteLine("station {0} joined the session, which has us as station {1}", data.stationId, WiiUNexPlugin.GetStationID());
        };
        Wait(() => session.PiaSessionCreateAsync(create));
        RunUntil(() => remote != 0);

        int replies = 0;
        // Set before the sends so that both replies are counted; RunUntil waits for the count to
        // reach 2.
        WUNA_PiaTransport.SetTransportReceiveCallback((station, protocol, handle, buffer, result) =>
        {
            replies++;
            Console.WriteLine("{0} reply from station {1} on handle {2}: \"{3}\"", protocol, station, handle, Encoding.ASCII.GetString(buffer));
        });
        WUNA_PiaTransport.RELIABLE_ARG reliable = new WUNA_PiaTransport.RELIABLE_ARG();
        reliable.handle = 1;
        reliable.stationId = remote;
        reliable.message = Encoding.ASCII.GetBytes("hello, station");
        reliable.callback = (ret, result) => Done("send \"hello, station\" reliably", ret, result);
        Wait(() => transport.PiaReliableSendMsg(reliable));
        WUNA_PiaTransport.UNRELIABLE_ARG unreliable = new WUNA_PiaTransport.UNRELIABLE_ARG();
        unreliable.handle = 2;
        unreliable.stationId = remote;
        unreliable.message = Encoding.ASCII.GetBytes("ping 42");
        unreliable.callback = (ret, result) => Done("send \"ping 42\" unreliably", ret, result);
        Wait(() => transport.PiaUnreliableSendMsgStation(unreliable));
        RunUntil(() => replies == 2);

        WUNA_PiaSync.START_SYNC_ARG startSync = new WUNA_PiaSync.START_SYNC_ARG();
        // The delay is set on the component before GetPiaSyncStartParam fills startSync, and the
        // start callback reads it back with GetPiaSyncDelay.
        sync.m_Delay = 3;
        sync.GetPiaSyncStartParam(ref startSync);
        startSync.callback = (ret, result) => Done("start sync with delay " + sync.GetPiaSyncDelay(), ret, result);
        Wait(() => sync.PiaSyncStartAsync(startSync));
        int frame = 0;
        // The handler reads frame, which the loop below advances, so each line shows the frame
        // being run when the sync data arrived. Index 0 is printed as ours and index 1 as the
        // remote's.
        WUNA_PiaSync.SetSyncReceiveCallback(stations =>
        {
            if (WUNA_PiaSync.IsPiaSyncArrived())
            {
                Console.WriteLine("sync at frame {0}: ours {1}, remote's {2}", frame, Hex(stations[0][0].data), Hex(stations[1][0].data));
            }
        });
        for (frame = 1; frame <= 6; frame++)
        {
            WUNA_PiaSync.SETDATA_SYNC_ARG input = new WUNA_PiaSync.SETDATA_SYNC_ARG();
            // Two bytes go out per frame: frame 3 sends 3 and 48, which Hex prints as 03-30.
            input.buffer = new byte[] { (byte)frame, (byte)(frame * 16) };
            sync.SetPiaSyncData(input);
            HeadlessPlayer.RunFrames(1);
        }
        // The handler is cleared before sync ends, so no sync lines print after the six frames.
        WUNA_PiaSync.SetSyncReceiveCallback(null);
        WUNA_PiaSync.END_SYNC_ARG endSync = new WUNA_PiaSync.END_SYNC_ARG();
        endSync.callback = (ret, result) => Done("end sync", ret, result);
        Wait(() => sync.PiaSyncEndAsync(endSync));

        WiiUNexPlugin.WUPP_CLONE_PARAM cloneParam = new WiiUNexPlugin.WUPP_CLONE_PARAM();
        cloneParam.cloneId = 7;
        WUNA_PiaClone.START_CLONE_ARG startClone = new WUNA_PiaClone.START_CLONE_ARG();
        startClone.callback = (ret, result) => Done("start clone", ret, result);
        Wait(() => clone.PiaCloneStartAsync(startClone));
        WUNA_PiaClone.CREATE_CLONE_ARG createClone = new WUNA_PiaClone.CREATE_CLONE_ARG();
        createClone.createCloneList = new System.Collections.Generic.List<WiiUNexPlugin.WUPP_CLONE_PARAM> { cloneParam };
        createClone.callback = (ret, result) => Done("create clone 7", ret, result);
        Wait(() => clone.PiaCloneCreateAsync(createClone));
        WUNA_PiaClone.REGISTER_CLONE_ARG registerClone = new WUNA_PiaClone.REGISTER_CLONE_ARG();
        // Registration reuses the created list, so the same clone 7 parameters are both created
        // and registered.
        registerClone.registerCloneList = createClone.createCloneList;
        registerClone.callback = (ret, result) => Done("register clone 7", ret, result);
        Wait(() => clone.PiaCloneRegisterAsync(registerClone));
        WiiUNexPlugin.WUPP_CLONE_ELEMENT_PARAM element = new WiiUNexPlugin.WUPP_CLONE_ELEMENT_PARAM();
        element.cloneId = 7;
        element.elementId = 3;
        WUNA_PiaClone.REGISTER_ELEMENT_ARG registerElement = new WUNA_PiaClone.REGISTER_ELEMENT_ARG();
        registerElement.registerElementList = new System.Collections.Generic.List<WiiUNexPlugin.WUPP_CLONE_ELEMENT_PARAM> { element };
        registerElement.callback = (ret, result) => Done("register element 3 of clone 7", ret, result);
        Wait(() => clone.PiaCloneRegisterElementAsync(registerElement));
        bool valueBack = false;
        WUNA_PiaClone.SetCloneReceiveCallback(values =>
        {
            foreach (WiiUNexPlugin.WUPP_CLONE_ELEMENTVALUE value in values)
            {
                valueBack = true;
                // The value bytes are read as a 32-bit int in the machine's byte order, so
                // 0x12345678 prints as 0x12345678 when the bytes come back unchanged.
                Console.WriteLine("clone {0} element {1} from station index {2}: 0x{3:X8}", value.cloneId, value.elementId, value.stationIdx, BitConverter.ToInt32(value.value, 0));
            }
        });
        WiiUNexPlugin.WUPP_CLONE_SETELEMENT_PARAM set = new WiiUNexPlugin.WUPP_CLONE_SETELEMENT_PARAM();
        set.cloneId = 7;
        set.elementId = 3;
        // The set call's return value is printed directly. The value itself comes back later
        // through the receive callback, which RunUntil waits for.
        Console.WriteLine("set clone 7 element 3 to 0x12345678: {0}", clone.PiaCloneSetElementValue(set, 0x12345678));
        RunUntil(() => valueBack);

        WUNA_PiaSession.PIASESSION_CLEAN_ARG clean = new WUNA_PiaSession.PIASESSION_CLEAN_ARG();
        clean.callback = (ret, result) => Done("leave and clean up", ret, result);
        Wait(() => session.PiaSessionLeaveAndCleanAsync(clean));
        Console.WriteLine("station id 0x{0:X}, status {1}, disconnect reason {2}", WiiUNexPlugin.GetStationID(), WUNA_PiaSession.GetSessionStatus(), WUNA_PiaSession.GetSessionDisconnectReason());
    }

    private static void Done(string what, bool ret, WUNC_Core.ASYNCRESULT result)
    {
        Console.WriteLine("{0}: {1}", what, ret ? "ok" : string.Format("failed (netErrCode 0x{0:X}, returnCode {1})", result.netErrCode, result.returnCode));
        // Set for failures too, so Wait stops on any callback.
        s_Done = true;
    }

    // Makes a request and runs frames until its callback has printed.
    private static void Wait(Action request)
    {
        // Cleared before the request, since clearing it after would erase a callback that runs
        // inside request.
        s_Done = false;
        request();
        RunUntil(() => s_Done);
    }

    private static void RunUntil(Func<bool> done)
    {
        // Runs at most 60 frames; on timeout it returns silently and the next step runs anyway.
        for (int i = 0; i < 60 && !done(); i++)
        {
            HeadlessPlayer.RunFrames(1);
        }
    }

    private static string Hex(byte[] data)
    {
        // Null data prints as a dash; otherwise the bytes show as dash-separated hex, with {3, 48}
        // becoming 03-30.
        return data == null ? "-" : BitConverter.ToString(data);
    }
}
