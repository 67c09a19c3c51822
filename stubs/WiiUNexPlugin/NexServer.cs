// Plain stand-in for the console's online servers: the one place that answers the plugin's requests.
using System.Collections.Generic;

/// <summary>
/// One request as the plugin parsed it: args holds the entry point's inputs in call order
/// (structs read back from the caller's blocks, lists read from its arrays).
/// </summary>
public class NexRequest
{
    public uint asyncId;
    public WiiUNexPlugin.WUNP_ASYNCRESULT_NUM asyncNum;
    public uint principalId;
    public object[] args;
}

public class NexAnswer
{
    public uint netErrCode;
    public int returnCode;
    public object param1;
    public object param2;

    public static NexAnswer Error(uint netErrCode)
    {
        NexAnswer answer = new NexAnswer();
        answer.netErrCode = netErrCode;
        return answer;
    }
}

/// <summary>
/// Answers every request with "not available". A server for more services derives from this
/// class, answers the requests it serves and leaves the rest to base.Answer; it is put in place
/// by setting Current.
/// </summary>
public class NexServer
{
    public const uint NET_ERR_NOT_AVAILABLE = 0x10FFFF;

    public static NexServer Current = new NexRankingServer();

    public virtual NexAnswer Answer(NexRequest request)
    {
        return NexAnswer.Error(NET_ERR_NOT_AVAILABLE);
    }
}

/// <summary>
/// The game server's login and its ranking service, kept in memory: scores per category and
/// principal id, each player's common data (the name), and a unique id per player.
/// </summary>
public class NexRankingServer : NexServer
{
    public const uint NET_ERR_RANKING_NO_DATA = 0x1030F1;

    private class Score
    {
        public uint principalId;
        public ulong nexUniqueId;
        public uint score;
        public byte group0;
        public byte group1;
        public ulong param;
        public long sequence;
    }

    private Dictionary<uint, List<Score>> m_Scores = new Dictionary<uint, List<Score>>();
    private Dictionary<uint, WiiUNexPlugin.OrderBy> m_OrderBy = new Dictionary<uint, WiiUNexPlugin.OrderBy>();
    private Dictionary<uint, List<byte>> m_CommonData = new Dictionary<uint, List<byte>>();
    private Dictionary<uint, ulong> m_UniqueIds = new Dictionary<uint, ulong>();
    private long m_Sequence;

    public override NexAnswer Answer(NexRequest request)
    {
        switch (request.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_LOGIN:
                return Login((uint)request.args[2]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_GETUNIQUEID:
                return UniqueId(request.principalId);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADSCORE:
                return UploadScore(request.principalId, (WiiUNexPlugin.WUNP_RANKINGSCORE)request.args[0], (ulong)request.args[1]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA:
                m_CommonData[request.principalId] = new List<byte>((List<byte>)request.args[0]);
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKING:
                uint principalId = (uint)request.args[1];
                return GetRanking((WiiUNexPlugin.WUNP_RANKINGORDER)request.args[0], principalId == 0 ? request.principalId : principalId);
        }
        return base.Answer(request);
    }

    private NexAnswer Login(uint principalId)
    {
        if (principalId == 0)
        {
            return NexAnswer.Error(NET_ERR_NOT_AVAILABLE);
        }
        NexAnswer answer = new NexAnswer();
        answer.param1 = principalId;
        return answer;
    }

    private NexAnswer UniqueId(uint principalId)
    {
        ulong uniqueId;
        if (!m_UniqueIds.TryGetValue(principalId, out uniqueId))
        {
            uniqueId = (ulong)m_UniqueIds.Count + 1;
            m_UniqueIds[principalId] = uniqueId;
        }
        NexAnswer answer = new NexAnswer();
        answer.param1 = uniqueId;
        return answer;
    }

    private NexAnswer UploadScore(uint principalId, WiiUNexPlugin.WUNP_RANKINGSCORE upload, ulong nexUniqueId)
    {
        List<Score> scores;
        if (!m_Scores.TryGetValue(upload.category, out scores))
        {
            scores = new List<Score>();
            m_Scores[upload.category] = scores;
        }
        m_OrderBy[upload.category] = upload.orderBy;
        Score entry = scores.Find(s => s.principalId == principalId && s.nexUniqueId == nexUniqueId);
        if (entry == null)
        {
            entry = new Score();
            entry.principalId = principalId;
            entry.nexUniqueId = nexUniqueId;
            entry.score = upload.score;
            entry.sequence = ++m_Sequence;
            scores.Add(entry);
        }
        else if (IsBetter(upload.score, entry.score, upload.orderBy))
        {
            entry.score = upload.score;
            entry.sequence = ++m_Sequence;
        }
        entry.group0 = upload.group0;
        entry.group1 = upload.group1;
        entry.param = upload.param;
        return new NexAnswer();
    }

    private static bool IsBetter(uint score, uint than, WiiUNexPlugin.OrderBy orderBy)
    {
        return orderBy == WiiUNexPlugin.OrderBy.DESC ? score > than : score < than;
    }

    private NexAnswer GetRanking(WiiUNexPlugin.WUNP_RANKINGORDER order, uint principalId)
    {
        List<Score> scores;
        if (!m_Scores.TryGetValue(order.category, out scores) || scores.Count == 0)
        {
            return NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
        }
        WiiUNexPlugin.OrderBy orderBy = m_OrderBy[order.category];
        List<Score> sorted = new List<Score>(scores);
        sorted.Sort((a, b) => a.score != b.score ? (IsBetter(a.score, b.score, orderBy) ? -1 : 1) : a.sequence.CompareTo(b.sequence));

        int first = (int)order.offset;
        if (order.mode == WiiUNexPlugin.RankingMode.RANKING_MODE_NEAR)
        {
            int own = sorted.FindIndex(s => s.principalId == principalId);
            if (own < 0)
            {
                return NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
            }
            first = System.Math.Max(0, System.Math.Min(own - order.length / 2, sorted.Count - order.length));
        }
        if (first >= sorted.Count)
        {
            return NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
        }

        WiiUNexPlugin.WUNP_RANKINGRESULT result = new WiiUNexPlugin.WUNP_RANKINGRESULT();
        for (int i = first; i < sorted.Count && i < first + order.length; ++i)
        {
            WiiUNexPlugin.WUNP_RANKINGRANKDATA row = new WiiUNexPlugin.WUNP_RANKINGRANKDATA();
            row.principalId = sorted[i].principalId;
            row.nexUniqueId = sorted[i].nexUniqueId;
            row.order = (uint)i + 1;
            row.category = order.category;
            row.score = sorted[i].score;
            row.group0 = sorted[i].group0;
            row.group1 = sorted[i].group1;
            row.param = sorted[i].param;
            List<byte> commonData;
            row.commonData = m_CommonData.TryGetValue(row.principalId, out commonData) ? new List<byte>(commonData) : null;
            result.rankDataList.Add(row);
        }
        NexAnswer answer = new NexAnswer();
        answer.param1 = result;
        return answer;
    }
}
