// Plain stand-in for the console's online servers: the Ranking2 service, kept in memory.
using System;
using System.Collections.Generic;

/// <summary>
/// Scores per category and player (the best one kept, higher ranking first, ties to the
/// earlier score) and each player's common data, the user name.
/// </summary>
public class NexRanking2Server : NexRankingServer
{
    private class Score
    {
        public uint category;
        public uint principalId;
        public ulong nexUniqueId;
        public uint score;
        public ulong misc;
        public long sequence;
    }

    private List<Score> m_Scores = new List<Score>();
    private Dictionary<uint, string> m_UserNames = new Dictionary<uint, string>();
    private long m_Sequence;

    public override NexAnswer Answer(NexRequest request)
    {
        object[] args = request.args;
        uint pid = request.principalId;
        switch (request.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTSCORE:
                foreach (WiiUNexPlugin.WUNP_RANKING2SCOREDATA data in (List<WiiUNexPlugin.WUNP_RANKING2SCOREDATA>)args[0])
                {
                    PutScore(pid, (ulong)args[1], data);
                }
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTCOMMONDATA:
                m_UserNames[pid] = ((WiiUNexPlugin.WUNP_RANKING2COMMONDATA)args[0]).userName;
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCOMMONDATA:
                uint owner = ((WiiUNexPlugin.WUNP_GETCOMMONDATAPARAM_INT)args[0]).principalId;
                owner = owner == 0 ? pid : owner;
                return m_UserNames.ContainsKey(owner) ? NexAnswer.Of(CommonData(owner)) : NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_DELETECOMMONDATA:
                return m_UserNames.Remove(pid) ? new NexAnswer() : NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKING:
                return GetRanking((WiiUNexPlugin.WUNP_RANKING2GETPARAM)args[0], pid);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKINGBYLISTPARAM:
                List<uint> pids = (List<uint>)args[1];
                return Rows(Board(((WiiUNexPlugin.WUNP_RANKING2GETBYLISTPARAM)args[0]).category), 0, int.MaxValue, s => pids.Contains(s.principalId));
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCATEGORYSETTING:
                List<Score> board = Board((uint)args[0]);
                if (board.Count == 0)
                {
                    return NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
                }
                WiiUNexPlugin.WUNP_RANKING2CATEGORYSETTING setting = new WiiUNexPlugin.WUNP_RANKING2CATEGORYSETTING();
                setting.maximumScore = board[0].score;
                setting.minimumScore = board[board.Count - 1].score;
                setting.lowestRank = (uint)board.Count;
                return NexAnswer.Of(setting);
        }
        return base.Answer(request);
    }

    private void PutScore(uint principalId, ulong nexUniqueId, WiiUNexPlugin.WUNP_RANKING2SCOREDATA data)
    {
        Score entry = m_Scores.Find(s => s.category == data.category && s.principalId == principalId && s.nexUniqueId == nexUniqueId);
        if (entry == null)
        {
            entry = new Score();
            entry.category = data.category;
            entry.principalId = principalId;
            entry.nexUniqueId = nexUniqueId;
            m_Scores.Add(entry);
        }
        else if (data.score <= entry.score)
        {
            return;
        }
        entry.score = data.score;
        entry.misc = data.misc;
        entry.sequence = ++m_Sequence;
    }

    private List<Score> Board(uint category)
    {
        List<Score> board = m_Scores.FindAll(s => s.category == category);
        board.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : a.sequence.CompareTo(b.sequence));
        return board;
    }

    // The user's row, a window of length around it, length rows from offset, or the user among
    // friends (this server stand-in keeps no friend graph, so the user's row alone).
    private NexAnswer GetRanking(WiiUNexPlugin.WUNP_RANKING2GETPARAM param, uint loggedIn)
    {
        uint player = param.principalId == 0 ? loggedIn : param.principalId;
        List<Score> board = Board(param.category);
        int own = board.FindIndex(s => s.principalId == player);
        switch (param.mode)
        {
            case WiiUNexPlugin.Ranking2Mode.RANGE_RANKING:
                return Rows(board, (int)param.offset, param.length, s => true);
            case WiiUNexPlugin.Ranking2Mode.NEAR_RANKING:
                return Rows(board, NearFirst(own, board.Count, param.length), param.length, s => true);
        }
        return Rows(board, own < 0 ? board.Count : own, 1, s => true);
    }

    private WiiUNexPlugin.WUNP_RANKING2COMMONDATA CommonData(uint principalId)
    {
        WiiUNexPlugin.WUNP_RANKING2COMMONDATA data = new WiiUNexPlugin.WUNP_RANKING2COMMONDATA();
        string userName;
        data.userName = m_UserNames.TryGetValue(principalId, out userName) ? userName : string.Empty;
        return data;
    }

    private NexAnswer Rows(List<Score> board, int first, int count, Predicate<Score> match)
    {
        WiiUNexPlugin.WUNP_RANKING2INFO info = new WiiUNexPlugin.WUNP_RANKING2INFO();
        for (int i = Math.Max(0, first); i < board.Count && info.ranking2RankData.Count < count; ++i)
        {
            if (!match(board[i]))
            {
                continue;
            }
            WiiUNexPlugin.WUNP_RANKING2RANKDATA row = new WiiUNexPlugin.WUNP_RANKING2RANKDATA();
            row.rank = (uint)i + 1;
            row.principalId = board[i].principalId;
            row.nexUniqueId = board[i].nexUniqueId;
            row.score = board[i].score;
            row.misc = board[i].misc;
            row.ranking2CommonData = CommonData(row.principalId);
            info.ranking2RankData.Add(row);
        }
        return info.ranking2RankData.Count == 0 ? NexAnswer.Error(NET_ERR_RANKING_NO_DATA) : NexAnswer.Of(info);
    }
}
