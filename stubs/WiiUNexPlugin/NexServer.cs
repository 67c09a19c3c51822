// Plain stand-in for the console's online servers: the one place that answers the plugin's requests, the login and the ranking service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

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

    public static NexAnswer Of(object param1, object param2 = null)
    {
        NexAnswer answer = new NexAnswer();
        answer.param1 = param1;
        answer.param2 = param2;
        return answer;
    }
}

/// <summary>
/// Answers every request with "not available". A server for more services derives from this
/// class, answers the requests it serves and leaves the rest to base.Answer; each service's
/// server derives from the one before it (login and Ranking, Ranking2, DataStore, Subscriber).
/// The server belongs to the servers' folder (GAME_SERVERS, by default the data folder): a run
/// under another folder meets another server, whose Ranking boards are that folder's file.
/// </summary>
public class NexServer
{
    public const uint NET_ERR_NOT_AVAILABLE = 0x10FFFF;

    private static NexServer s_Current;

    public readonly string Folder = ServersFolder;

    public static string ServersFolder
    {
        get
        {
            string folder = Environment.GetEnvironmentVariable("GAME_SERVERS");
            return string.IsNullOrEmpty(folder) ? Application.persistentDataPath : folder;
        }
    }

    public static NexServer Current
    {
        get
        {
            if (s_Current == null || s_Current.Folder != ServersFolder)
            {
                s_Current = new NexSubscriberServer();
            }
            return s_Current;
        }
        set { s_Current = value; }
    }

    public virtual NexAnswer Answer(NexRequest request)
    {
        return NexAnswer.Error(NET_ERR_NOT_AVAILABLE);
    }
}

/// <summary>
/// The game server's login and its ranking service: scores per category and player, each
/// player's common data (the name) and unique id. They are kept in the file RankingBoards.json
/// in the servers' folder, read for each request and written back when it changes them, so that
/// runs under other accounts sharing the folder play on the same boards.
/// </summary>
public class NexRankingServer : NexServer
{
    public const uint NET_ERR_RANKING_NO_DATA = 0x1030F1;

    public class Score
    {
        public uint category;
        public uint principalId;
        public ulong nexUniqueId;
        public uint score;
        public byte group0;
        public byte group1;
        public ulong param;
        public long sequence;
    }

    public class Boards
    {
        public List<Score> scores = new List<Score>();
        public Dictionary<uint, WiiUNexPlugin.OrderBy> orderBy = new Dictionary<uint, WiiUNexPlugin.OrderBy>();
        public Dictionary<uint, List<byte>> commonData = new Dictionary<uint, List<byte>>();
        public Dictionary<uint, ulong> uniqueIds = new Dictionary<uint, ulong>();
        public long sequence;
    }

    private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };

    private string BoardsFile { get { return Path.Combine(Folder, "RankingBoards.json"); } }

    public override NexAnswer Answer(NexRequest request)
    {
        switch (request.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_LOGIN:
                return Login((uint)request.args[2]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_GETUNIQUEID:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADSCORE:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKING:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETESCORE:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCOMMONDATA:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETSTATS:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKINGBYPIDLIST:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKINGBYUIDLIST:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETAPPROXORDER:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEATTRIBUTES:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCACHEDTOPXRANKINGS:
                string read = File.Exists(BoardsFile) ? File.ReadAllText(BoardsFile) : null;
                Boards boards = read == null ? new Boards() : JsonSerializer.Deserialize<Boards>(read, s_Json);
                NexAnswer answer = Ranking(boards, request, request.args);
                string written = JsonSerializer.Serialize(boards, s_Json);
                if (written != read)
                {
                    Save(written);
                }
                return answer;
        }
        return base.Answer(request);
    }

    private void Save(string json)
    {
        Directory.CreateDirectory(Folder);
        string written = BoardsFile + "." + Environment.ProcessId;
        File.WriteAllText(written, json);
        File.Move(written, BoardsFile, true);
    }

    private NexAnswer Login(uint principalId)
    {
        return principalId == 0 ? NexAnswer.Error(NET_ERR_NOT_AVAILABLE) : NexAnswer.Of(principalId);
    }

    private static NexAnswer Ranking(Boards boards, NexRequest request, object[] args)
    {
        uint pid = request.principalId;
        switch (request.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_NGS_GETUNIQUEID:
                ulong uniqueId;
                if (!boards.uniqueIds.TryGetValue(pid, out uniqueId))
                {
                    uniqueId = (ulong)boards.uniqueIds.Count + 1;
                    boards.uniqueIds[pid] = uniqueId;
                }
                return NexAnswer.Of(uniqueId);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADSCORE:
                UploadScore(boards, pid, (WiiUNexPlugin.WUNP_RANKINGSCORE)args[0], (ulong)args[1]);
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA:
                boards.commonData[pid] = new List<byte>((List<byte>)args[0]);
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCOMMONDATA:
                List<byte> common;
                return boards.commonData.TryGetValue(pid, out common) ? NexAnswer.Of(new List<byte>(common)) : NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA:
                return boards.commonData.Remove(pid) ? new NexAnswer() : NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETESCORE:
                return boards.scores.RemoveAll(Own(pid, (bool)args[0], (uint)args[1], (ulong)args[2])) > 0 ? new NexAnswer() : NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEATTRIBUTES:
                WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB attributes = (WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB)args[0];
                List<Score> changed = boards.scores.FindAll(Own(pid, (bool)args[1], (uint)args[2], (ulong)args[3]));
                foreach (Score s in changed)
                {
                    s.group0 = attributes.group0;
                    s.group1 = attributes.group1;
                    s.param = attributes.param;
                }
                return changed.Count > 0 ? new NexAnswer() : NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCACHEDTOPXRANKINGS:
                WiiUNexPlugin.WUNP_GETCACHEDTOPXRANKINGSPARAM top = (WiiUNexPlugin.WUNP_GETCACHEDTOPXRANKINGSPARAM)args[0];
                List<WiiUNexPlugin.WUNP_RANKINGRESULT> results = new List<WiiUNexPlugin.WUNP_RANKINGRESULT>();
                foreach (uint category in top.categories)
                {
                    results.Add(Rows(boards, Board(boards, category), 0, top.length, s => true));
                }
                return NexAnswer.Of(results);
        }

        WiiUNexPlugin.WUNP_RANKINGORDER order = (WiiUNexPlugin.WUNP_RANKINGORDER)args[0];
        List<Score> board = Board(boards, order.category);
        if (board.Count == 0)
        {
            return NexAnswer.Error(NET_ERR_RANKING_NO_DATA);
        }
        switch (request.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETSTATS:
                WiiUNexPlugin.WUNP_RANKINGSTATS stats = new WiiUNexPlugin.WUNP_RANKINGSTATS();
                stats.count = (uint)board.Count;
                stats.min = double.MaxValue;
                foreach (Score s in board)
                {
                    stats.sum += s.score;
                    stats.min = Math.Min(stats.min, s.score);
                    stats.max = Math.Max(stats.max, s.score);
                }
                stats.average = stats.sum / stats.count;
                return NexAnswer.Of(stats);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKINGBYPIDLIST:
                List<uint> pids = (List<uint>)args[1];
                return Found(Rows(boards, board, 0, int.MaxValue, s => pids.Contains(s.principalId)));
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKINGBYUIDLIST:
                List<ulong> uids = (List<ulong>)args[1];
                return Found(Rows(boards, board, 0, int.MaxValue, s => uids.Contains(s.nexUniqueId)));
        }

        // GETRANKING and GETAPPROXORDER name a player (0: the one logged in) and a unique id.
        uint player = (uint)args[1] == 0 ? pid : (uint)args[1];
        int own = board.FindIndex(s => s.principalId == player && s.nexUniqueId == (ulong)args[2]);
        if (request.asyncNum == WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETAPPROXORDER)
        {
            return own < 0 ? NexAnswer.Error(NET_ERR_RANKING_NO_DATA) : NexAnswer.Of((uint)own + 1);
        }
        if (order.mode == WiiUNexPlugin.RankingMode.RANKING_MODE_NEAR)
        {
            return Found(Rows(boards, board, NearFirst(own, board.Count, order.length), order.length, s => true));
        }
        // A top list page past the end of the board comes back empty, not as no data.
        return NexAnswer.Of(Rows(boards, board, (int)order.offset, order.length, s => true));
    }

    // The first of length rows around the row at own, kept within the board; past its end when own is -1.
    protected static int NearFirst(int own, int count, int length)
    {
        return own < 0 ? count : Math.Max(0, Math.Min(own - length / 2, count - length));
    }

    private static Predicate<Score> Own(uint principalId, bool useCategory, uint category, ulong nexUniqueId)
    {
        return s => s.principalId == principalId && s.nexUniqueId == nexUniqueId && (!useCategory || s.category == category);
    }

    private static void UploadScore(Boards boards, uint principalId, WiiUNexPlugin.WUNP_RANKINGSCORE upload, ulong nexUniqueId)
    {
        boards.orderBy[upload.category] = upload.orderBy;
        Score entry = boards.scores.Find(Own(principalId, true, upload.category, nexUniqueId));
        if (entry == null)
        {
            entry = new Score();
            entry.category = upload.category;
            entry.principalId = principalId;
            entry.nexUniqueId = nexUniqueId;
            entry.score = upload.score;
            entry.sequence = ++boards.sequence;
            boards.scores.Add(entry);
        }
        else if (IsBetter(upload.score, entry.score, upload.orderBy))
        {
            entry.score = upload.score;
            entry.sequence = ++boards.sequence;
        }
        entry.group0 = upload.group0;
        entry.group1 = upload.group1;
        entry.param = upload.param;
    }

    private static bool IsBetter(uint score, uint than, WiiUNexPlugin.OrderBy orderBy)
    {
        return orderBy == WiiUNexPlugin.OrderBy.DESC ? score > than : score < than;
    }

    // A category's scores, best first by the order of its last upload, ties to the earlier score.
    private static List<Score> Board(Boards boards, uint category)
    {
        List<Score> board = boards.scores.FindAll(s => s.category == category);
        WiiUNexPlugin.OrderBy orderBy;
        boards.orderBy.TryGetValue(category, out orderBy);
        board.Sort((a, b) => a.score != b.score ? (IsBetter(a.score, b.score, orderBy) ? -1 : 1) : a.sequence.CompareTo(b.sequence));
        return board;
    }

    // Up to count rows of the board from first on that match, each with its order on the board.
    private static WiiUNexPlugin.WUNP_RANKINGRESULT Rows(Boards boards, List<Score> board, int first, int count, Predicate<Score> match)
    {
        WiiUNexPlugin.WUNP_RANKINGRESULT result = new WiiUNexPlugin.WUNP_RANKINGRESULT();
        for (int i = Math.Max(0, first); i < board.Count && result.rankDataList.Count < count; ++i)
        {
            if (!match(board[i]))
            {
                continue;
            }
            WiiUNexPlugin.WUNP_RANKINGRANKDATA row = new WiiUNexPlugin.WUNP_RANKINGRANKDATA();
            row.principalId = board[i].principalId;
            row.nexUniqueId = board[i].nexUniqueId;
            row.order = (uint)i + 1;
            row.category = board[i].category;
            row.score = board[i].score;
            row.group0 = board[i].group0;
            row.group1 = board[i].group1;
            row.param = board[i].param;
            List<byte> commonData;
            row.commonData = boards.commonData.TryGetValue(row.principalId, out commonData) ? new List<byte>(commonData) : null;
            result.rankDataList.Add(row);
        }
        return result;
    }

    private static NexAnswer Found(WiiUNexPlugin.WUNP_RANKINGRESULT result)
    {
        return result.rankDataList.Count == 0 ? NexAnswer.Error(NET_ERR_RANKING_NO_DATA) : NexAnswer.Of(result);
    }
}
