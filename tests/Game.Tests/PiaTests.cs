/*
 * Runs the Pia session, transport, sync and clone components against a headless engine and a
 * simulated remote station, and checks what they report. Every test begins with Online and then
 * issues asynchronous requests: it fills an argument struct, sets its callback, makes the call,
 * and pumps frames with RunUntil or HeadlessPlayer.RunFrames until the callback has fired.
 * CreateSession and Wait wrap the usual create-and-wait steps. Results are gathered as strings and
 * compared in one assertion, so their order matters. Tests that install a static receive callback
 * set it back to null before they finish.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

public class PiaTests
{
    // A clean engine and network with the four Pia components on one object.
    private static GameObject Online()
    {
        // Both resets run before the object is built, so each test starts from the fresh engine
        // and station state described above.
        HeadlessPlayer.Reset();
        PiaStation.Reset();
        GameObject online = null;
        // The object is created inside the delegate passed to Build and stored in the captured
        // local, so online is only non-null here if Build runs that delegate before it returns.
        HeadlessPlayer.Build(() => online = new GameObject("PiaOnline", typeof(WUNA_PiaSession), typeof(WUNA_PiaTransport), typeof(WUNA_PiaSync), typeof(WUNA_PiaClone)));
        return online;
    }

    private static void RunUntil(Func<bool> done)
    {
        // Fails the test if done is still false when GameRun gives up after its 0.5 budget, rather
        // than looping forever.
        Assert.True(GameRun.RunUntil(done, 0.5f));
    }

    // Creates a session (starting up on the way) and returns the remote station that joins it.
    private static ulong CreateSession(GameObject online)
    {
        WUNA_PiaSession session = online.GetComponent<WUNA_PiaSession>();
        WUNA_PiaSession.CREATE_SESSION_ARG create = new WUNA_PiaSession.CREATE_SESSION_ARG();
        create.createSetting = new WiiUNexPlugin.WUPP_CREATE_SESSION_SETTING();
        // The setting is filled from the component's own fields before the request is made.
        session.GetCreateParam(ref create.createSetting);
        ulong remote = 0;
        // The completion callback is ignored, and success is detected through sessionUpdateCB
        // instead. RunUntil therefore waits for a nonzero station id, so a station id of 0 would
        // run until the timeout.
        create.callback = (ret, result) => { };
        create.sessionUpdateCB = data => remote = data.stationId;
        session.PiaSessionCreateAsync(create);
        RunUntil(() => remote != 0);
        return remote;
    }

    private static void Wait(Action<Action<bool>> request)
    {
        // A nullable bool tells "callback not yet called" apart from a false result. After the
        // wait, only true passes the assertion.
        bool? ok = null;
        // The caller must attach this completion action to its argument's callback before issuing
        // the call, which is why every caller does both inside one lambda.
        request(ret => ok = ret);
        RunUntil(() => ok.HasValue);
        Assert.True(ok.Value);
    }

    [Fact]
    public void ARandomJoinJoinsTheRemoteSessionOnlyWhenItMatchesAndLeavingEndsEither()
    {
        WUNA_PiaSession session = Online().GetComponent<WUNA_PiaSession>();
        // The offered session should be found only by the matching search. Attribute "8" fails to
        // match, so the join makes this station the host; attribute "9" joins the offered session.
        PiaStation.Offer(3, 0, 9);
        session.m_SearchGameMode = "3";
        // Only attribute slot 1 is switched to normal mode, so it is the attribute that the search
        // compares.
        session.m_SearchAttrType[1] = WiiUNexPlugin.WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NORMAL;
        List<string> seen = new List<string>();
        foreach (string attribute in new[] { "8", "9" })
        {
            session.m_SearchAttr[1] = attribute;
            WUNA_PiaSession.RANDOM_SESSION_ARG random = new WUNA_PiaSession.RANDOM_SESSION_ARG();
            session.GetRandomSessionParam(ref random);
            random.callback = (ret, result, bitRate) => seen.Add(ret + " " + bitRate + ", host " + session.IsSessionHost() + ", " + WUNA_PiaSession.GetSessionStatus());
            random.sessionUpdateCB = data => seen.Add("station " + data.stationId);
            session.PiaSessionRandomJoinAsync(random);
            // This waits only for the first recorded entry. The two extra frames let a later
            // station update, such as "station 2", arrive before leaving.
            RunUntil(() => seen.Count > 0);
            HeadlessPlayer.RunFrames(2);

            WUNA_PiaSession.LEAVE_SESSION_ARG leave = new WUNA_PiaSession.LEAVE_SESSION_ARG();
            Wait(done => { leave.callback = (ret, result) => done(ret); session.PiaSessionLeaveAsync(leave); });
            // Recorded after every leave, so both iterations add the same station id and
            // disconnect reason.
            seen.Add(WiiUNexPlugin.GetStationID().ToString("X") + " " + WUNA_PiaSession.GetSessionDisconnectReason());
        }

        // The offer took session id 1 and station id 2.
        string bitRate = "True " + WiiUNexPlugin.PIA_LINK_BITRATE;
        // In the first pass there is no station update because no one joined. In the second pass
        // the join callback comes before the remote station's update.
        Assert.Equal(new[]
        {
            bitRate + ", host True, STATUS_CONNECTED", "FFFFFFFFFFFFFFFD LEAVE_SESSION",
            bitRate + ", host False, STATUS_CONNECTED", "station 2", "FFFFFFFFFFFFFFFD LEAVE_SESSION",
        }, seen);
    }

    [Fact]
    public void TheRemoteStationAnswersEachMessageWithItsBytesReversed()
    {
        GameObject online = Online();
        WUNA_PiaTransport transport = online.GetComponent<WUNA_PiaTransport>();
        ulong remote = CreateSession(online);
        List<string> received = new List<string>();
        // The callback is static and formats each message as station, protocol, handle and ASCII
        // text.
        WUNA_PiaTransport.SetTransportReceiveCallback((station, protocol, handle, buffer, result) =>
            received.Add(station + " " + protocol + " " + handle + " " + Encoding.ASCII.GetString(buffer)));

        WUNA_PiaTransport.RELIABLE_ARG reliable = new WUNA_PiaTransport.RELIABLE_ARG();
        reliable.handle = 4;
        reliable.stationId = remote;
        reliable.message = Encoding.ASCII.GetBytes("abc");
        // Wait asserts that the send reported success before the unreliable message goes out.
        Wait(done => { reliable.callback = (ret, result) => done(ret); transport.PiaReliableSendMsg(reliable); });
        WUNA_PiaTransport.UNRELIABLE_ARG unreliable = new WUNA_PiaTransport.UNRELIABLE_ARG();
        unreliable.handle = 5;
        unreliable.stationId = remote;
        unreliable.message = Encoding.ASCII.GetBytes("xyz!");
        Wait(done => { unreliable.callback = (ret, result) => done(ret); transport.PiaUnreliableSendMsgStation(unreliable); });

        // Both messages come back from the remote station with the handle and protocol kept and
        // the bytes reversed: "abc" becomes "cba" and "xyz!" becomes "!zyx".
        Assert.Equal(new[] { remote + " PROTOCOL_RELIABLE 4 cba", remote + " PROTOCOL_UNRELIABLE 5 !zyx" }, received);
        WUNA_PiaTransport.SetTransportReceiveCallback(null);
    }

    [Fact]
    public void SyncHandsOutBothStationsInputTheDelayLater()
    {
        GameObject online = Online();
        WUNA_PiaSync sync = online.GetComponent<WUNA_PiaSync>();
        CreateSession(online);
        WUNA_PiaSync.START_SYNC_ARG start = new WUNA_PiaSync.START_SYNC_ARG();
        // Set before GetPiaSyncStartParam so that the delay is copied into the start argument.
        sync.m_Delay = 2;
        sync.GetPiaSyncStartParam(ref start);
        Wait(done => { start.callback = (ret, result) => done(ret); sync.PiaSyncStartAsync(start); });

        List<string> arrived = new List<string>();
        int frame = 0;
        // The callback can run on frames before any input has arrived, so it records only when
        // IsPiaSyncArrived is true.
        WUNA_PiaSync.SetSyncReceiveCallback(stations =>
        {
            if (WUNA_PiaSync.IsPiaSyncArrived())
            {
                // Index 0 holds this station's input and index 1 the remote station's, which the
                // remote returns with its bytes reversed.
                arrived.Add(frame + ": " + BitConverter.ToString(stations[0][0].data) + " " + BitConverter.ToString(stations[1][0].data));
            }
        });
        // frame is captured by the callback, so each recorded line shows the frame being run.
        // Every frame sets one input and then advances one frame.
        for (frame = 1; frame <= 4; frame++)
        {
            WUNA_PiaSync.SETDATA_SYNC_ARG input = new WUNA_PiaSync.SETDATA_SYNC_ARG();
            input.buffer = new byte[] { (byte)frame, 0xA0 };
            sync.SetPiaSyncData(input);
            HeadlessPlayer.RunFrames(1);
        }
        WUNA_PiaSync.SetSyncReceiveCallback(null);

        // With a delay of 2, frame 1's input arrives on frame 3 and frame 2's on frame 4. The
        // inputs from frames 3 and 4 would need frames 5 and 6, which never run.
        Assert.Equal(new[] { "3: 01-A0 A0-01", "4: 02-A0 A0-02" }, arrived);
        Assert.Equal(WiiUNexPlugin.SyncState.STATE_SYNCHRONIZED, WUNA_PiaSync.GetPiaSyncState());
    }

    [Fact]
    public void TheRemoteStationSendsACloneElementValueBack()
    {
        GameObject online = Online();
        WUNA_PiaClone clone = online.GetComponent<WUNA_PiaClone>();
        CreateSession(online);
        WiiUNexPlugin.WUPP_CLONE_PARAM cloneParam = new WiiUNexPlugin.WUPP_CLONE_PARAM();
        cloneParam.cloneId = 5;
        List<WiiUNexPlugin.WUPP_CLONE_PARAM> clones = new List<WiiUNexPlugin.WUPP_CLONE_PARAM> { cloneParam };
        WiiUNexPlugin.WUPP_CLONE_ELEMENT_PARAM element = new WiiUNexPlugin.WUPP_CLONE_ELEMENT_PARAM();
        element.cloneId = 5;
        element.elementId = 2;
        WUNA_PiaClone.START_CLONE_ARG start = new WUNA_PiaClone.START_CLONE_ARG();
        // Start, create, register and register-element each wait for success in turn before the
        // lock is tried.
        Wait(done => { start.callback = (ret, result) => done(ret); clone.PiaCloneStartAsync(start); });
        WUNA_PiaClone.CREATE_CLONE_ARG create = new WUNA_PiaClone.CREATE_CLONE_ARG();
        create.createCloneList = clones;
        Wait(done => { create.callback = (ret, result) => done(ret); clone.PiaCloneCreateAsync(create); });
        WUNA_PiaClone.REGISTER_CLONE_ARG register = new WUNA_PiaClone.REGISTER_CLONE_ARG();
        register.registerCloneList = clones;
        Wait(done => { register.callback = (ret, result) => done(ret); clone.PiaCloneRegisterAsync(register); });
        WUNA_PiaClone.REGISTER_ELEMENT_ARG registerElement = new WUNA_PiaClone.REGISTER_ELEMENT_ARG();
        registerElement.registerElementList = new List<WiiUNexPlugin.WUPP_CLONE_ELEMENT_PARAM> { element };
        Wait(done => { registerElement.callback = (ret, result) => done(ret); clone.PiaCloneRegisterElementAsync(registerElement); });
        string locked = null;
        WUNA_PiaClone.TRYLOCK_ARG tryLock = new WUNA_PiaClone.TRYLOCK_ARG();
        tryLock.cloneId = 5;
        // The lock state is stored before done is called, so it is already set when Wait returns.
        Wait(done => { tryLock.callback = (ret, result, cloneId, state) => { locked = cloneId + " " + state; done(ret); }; clone.PiaCloneTryLockAsync(tryLock); });
        Assert.Equal("5 LOCK_STATUS_LOCKED", locked);

        List<string> values = new List<string>();
        // Each received value is shown as clone, element, station index and the first four bytes
        // read as an Int32 in hex.
        WUNA_PiaClone.SetCloneReceiveCallback(list => list.ForEach(v => values.Add(v.cloneId + " " + v.elementId + " " + v.stationIdx + " " + BitConverter.ToInt32(v.value, 0).ToString("X8"))));
        WiiUNexPlugin.WUPP_CLONE_SETELEMENT_PARAM set = new WiiUNexPlugin.WUPP_CLONE_SETELEMENT_PARAM();
        set.cloneId = 5;
        set.elementId = 2;
        // The set call returns true at once, and the remote station's answer arrives only on later
        // frames.
        Assert.True(clone.PiaCloneSetElementValue(set, 0x01020304));
        RunUntil(() => values.Count == 1);
        WUNA_PiaClone.SetCloneReceiveCallback(null);

        // 04030201 is 0x01020304 with its four bytes reversed, from station index 1, which fits
        // the remote station's reversing replies.
        Assert.Equal("5 2 1 04030201", values[0]);
    }

    [Fact]
    public void RequestsBeforeStartupAreRefused()
    {
        GameObject online = Online();
        List<string> results = new List<string>();
        WUNA_PiaSession.OPEN_PARTICIPATION_ARG open = new WUNA_PiaSession.OPEN_PARTICIPATION_ARG();
        open.callback = (ret, result) => results.Add(ret + " " + result.returnCode);
        // No session has been created and no frame is run, so these requests are made before
        // startup.
        online.GetComponent<WUNA_PiaSession>().PiaSessionOpenParticipationAsync(open);
        WUNA_PiaTransport.RELIABLE_ARG send = new WUNA_PiaTransport.RELIABLE_ARG();
        send.message = new byte[] { 1 };
        send.callback = (ret, result) => results.Add(ret + " " + result.returnCode);
        online.GetComponent<WUNA_PiaTransport>().PiaReliableSendMsg(send);
        WUNA_PiaSync.START_SYNC_ARG sync = new WUNA_PiaSync.START_SYNC_ARG();
        online.GetComponent<WUNA_PiaSync>().GetPiaSyncStartParam(ref sync);
        sync.callback = (ret, result) => results.Add(ret + " " + result.returnCode);
        online.GetComponent<WUNA_PiaSync>().PiaSyncStartAsync(sync);
        WUNA_PiaClone.START_CLONE_ARG clone = new WUNA_PiaClone.START_CLONE_ARG();
        clone.callback = (ret, result) => results.Add(ret + " " + result.returnCode);
        online.GetComponent<WUNA_PiaClone>().PiaCloneStartAsync(clone);

        string refused = "False " + WUNC_Core.RETURN_CODE_REFUSED;
        // There are no frames between the calls and this assertion, so each of the four refusal
        // callbacks must fire during its own call, in the order the calls were made.
        Assert.Equal(new[] { refused, refused, refused, refused }, results);
    }

    [Fact]
    public void ARandomJoinWithoutASearchListIsRefusedAfterStartingUp()
    {
        WUNA_PiaSession session = Online().GetComponent<WUNA_PiaSession>();
        WUNA_PiaSession.RANDOM_SESSION_ARG random = new WUNA_PiaSession.RANDOM_SESSION_ARG();
        session.GetRandomSessionParam(ref random);
        // Removing the search list leaves nothing to search with even after startup has finished.
        random.searchSettingList = null;
        string result = null;
        random.callback = (ret, asyncResult, bitRate) => result = ret + " " + asyncResult.returnCode + " " + bitRate;
        session.PiaSessionRandomJoinAsync(random);
        RunUntil(() => result != null);

        Assert.Equal("False " + WUNC_Core.RETURN_CODE_REFUSED + " 0", result);
        // The refused join leaves no station id assigned.
        Assert.Equal(WiiUNexPlugin.STATION_ID_INVALID, WiiUNexPlugin.GetStationID());
    }
}
