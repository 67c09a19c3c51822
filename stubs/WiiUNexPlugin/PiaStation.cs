// Plain stand-in for the other console of a peer-to-peer session: one remote station in this process, no network.
using System;
using System.Collections.Generic;

/// <summary>
/// The remote station. It joins a session the local peer hosts while it hosts none itself, or
/// hosts one (Offer) for the local peer to browse and join. It answers all data it receives
/// (messages, broadcasts, sync input, clone values) with the same bytes in reverse order.
/// The matchmaking server hands out session and station ids from one counter.
/// </summary>
public static class PiaStation
{
    private static uint s_LastId;

    internal static ulong StationId;
    internal static bool Hosting;
    internal static WiiUNexPlugin.WUPP_SESSION_SESSIONINFO Hosted;

    /// <summary>The remote station hosts a session with this game mode and these attributes (up to six).</summary>
    public static void Offer(uint gameMode, params uint[] attributes)
    {
        Hosted = new WiiUNexPlugin.WUPP_SESSION_SESSIONINFO();
        Hosted.sessionId = NextId();
        Hosted.GameMode = gameMode;
        Hosted.Attributes = new uint[WUNA_PiaSession.MAX_ATTRIBUTE];
        Array.Copy(attributes, Hosted.Attributes, Math.Min(attributes.Length, Hosted.Attributes.Length));
        StationId = NextId();
        Hosting = true;
    }

    /// <summary>No session, no offer, ids from the start: the state a new process begins with.</summary>
    public static void Reset()
    {
        s_LastId = 0;
        StationId = 0;
        Hosting = false;
        WiiUNexPlugin.ResetPia();
    }

    internal static uint NextId()
    {
        return ++s_LastId;
    }

    /// <summary>Its session matches when the game mode is equal and each attribute the search names is among the values asked for.</summary>
    internal static bool Matches(WiiUNexPlugin.WUPP_SESSION_SEARCH_CRITERIA criteria)
    {
        if (!Hosting || criteria == null || criteria.GameMode != Hosted.GameMode)
        {
            return false;
        }
        for (int i = 0; i < Hosted.Attributes.Length; ++i)
        {
            WiiUNexPlugin.WUPP_SESSION_SEARCH_ATTRIBUTE wanted = criteria.AttributeList[i];
            if (wanted.attributeMode != WiiUNexPlugin.WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NONE
                && (wanted.attributes == null || !wanted.attributes.Contains(Hosted.Attributes[i])))
            {
                return false;
            }
        }
        return true;
    }

    internal static byte[] Answer(IList<byte> received)
    {
        byte[] answer = new byte[received.Count];
        for (int i = 0; i < answer.Length; ++i)
        {
            answer[i] = received[answer.Length - 1 - i];
        }
        return answer;
    }
}
