/*
 * Checks the online plugin's ranking, ranking2, data store and subscriber components by issuing
 * their asynchronous calls one at a time and asserting on what the servers answer. Each call takes
 * a callback that marks it done, while frames run until it comes or five seconds pass, so later
 * steps can rely on the state that earlier calls left on the servers. The tests cover stored
 * scores and their order, common data, ratings, metadata, persistence slots and topics, the error
 * codes for ids or slots that do not exist, and a refused login. The last test plays the game's
 * level board under two accounts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The online plugin's components that no game code calls, on a GameObject in a booted game (its own
// data folder, so its own servers), and the game's level board under two accounts sharing the servers.
public class OnlineServicesTests
{
    private static T Component<T>() where T : Component
    {
        // Boots a game for each test, then adds the component to a new GameObject kept across
        // scene loads, since frames keep running while the test waits for answers.
        GameRun.Boot();
        GameObject services = new GameObject("Services");
        UnityEngine.Object.DontDestroyOnLoad(services);
        return services.AddComponent<T>();
    }

    // Makes one call and runs frames until its callback has come.
    private static void Call(Action<Action> call)
    {
        bool done = false;
        // The call receives a setter for the flag. The flag is polled between frames, so a
        // callback that comes at once is also seen.
        call(() => done = true);
        Assert.True(GameRun.RunUntil(() => done, 5f), "no answer\n" + GameRun.Output);
    }

    private static string Rows(WiiUNexPlugin.WUNP_RANKINGRESULT result)
    {
        // Formats each row as "#order id:score" and adds " pN" only when param is nonzero.
        // Example: "#1 12:500 p99".
        return string.Join(", ", result.rankDataList.Select(d => "#" + d.order + " " + d.nexUniqueId + ":" + d.score + (d.param != 0 ? " p" + d.param : "")));
    }

    [Fact]
    public void RankingCallsAnswerFromTheUploadedScores()
    {
        WUNA_Ranking ranking = Component<WUNA_Ranking>();
        // Uploads ids 11, 12 and 13 with scores 300, 500 and 400 to category 7, highest score
        // first.
        foreach (uint[] upload in new[] { new uint[] { 11, 300 }, new uint[] { 12, 500 }, new uint[] { 13, 400 } })
        {
            WUNA_Ranking.UPLOADRANK_ARG arg = new WUNA_Ranking.UPLOADRANK_ARG();
            arg.param.category = 7;
            arg.param.score = upload[1];
            arg.param.orderBy = WiiUNexPlugin.OrderBy.DESC;
            arg.uniqueId = upload[0];
            Call(done => { arg.callback = (ret, r) => { Assert.True(ret); done(); }; ranking.UploadAsync(arg); });
        }
        WUNA_Ranking.UPLOADCOMMON_ARG name = new WUNA_Ranking.UPLOADCOMMON_ARG();
        // Common data is stored as UTF-16 bytes and decoded the same way when read back.
        name.param = Encoding.Unicode.GetBytes("Ann").ToList();
        Call(done => { name.callback = (ret, r) => done(); ranking.UploadCommonAsync(name); });

        WiiUNexPlugin.WUNP_RANKINGORDER order = new WiiUNexPlugin.WUNP_RANKINGORDER { category = 7, length = 10 };
        WiiUNexPlugin.WUNP_RANKINGSTATS stats = null;
        WUNA_Ranking.GETSTATS_ARG getStats = new WUNA_Ranking.GETSTATS_ARG { param = order };
        Call(done => { getStats.callback = (ret, r, s) => { stats = s; done(); }; ranking.GetStatsAsync(getStats); });
        // Three scores: the sum is 300+500+400=1200, the minimum 300, the maximum 500, and the
        // average 1200/3=400.
        Assert.Equal(new double[] { 3, 1200, 300, 500, 400 }, new[] { stats.count, stats.sum, stats.min, stats.max, stats.average });

        WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB attributes = new WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB { group0 = 2, param = 99 };
        WiiUNexPlugin.WUNP_GETCACHEDTOPXRANKINGSPARAM top = new WiiUNexPlugin.WUNP_GETCACHEDTOPXRANKINGSPARAM { categories = new List<uint> { 7 }, length = 2 };
        List<ulong> uids = new List<ulong> { 11, 13 };
        List<object> results = new List<object>();
        // Each lambda starts a raw plugin call that fills in its async id. The callback registered
        // for that id stores param1, so results keep the order of the calls, and the third result
        // is not checked.
        foreach (Func<uint> send in new Func<uint>[]
        {
            () => { uint id = 0; WiiUNexPlugin.Ranking_GetRankingByUIDListAsync(ref id, ref order, ref uids, 0); return id; },
            () => { uint id = 0; WiiUNexPlugin.Ranking_GetApproxOrderAsync(ref id, ref order, 13, 0); return id; },
            () => { uint id = 0; WiiUNexPlugin.Ranking_ChangeAttributesAsync(ref id, ref attributes, true, 7, 12); return id; },
            () => { uint id = 0; WiiUNexPlugin.Ranking_GetCachedTopXRankingsAsync(ref id, ref top); return id; },
        })
        {
            Call(done => WiiUNexPlugin.AddNexResultCallback(send(), r => { results.Add(r.param1); done(); }));
        }
        // The UID list 11, 13 is ranked within the whole board: 13's 400 is second behind 12's
        // 500, and 11's 300 is third.
        Assert.Equal("#2 13:400, #3 11:300", Rows((WiiUNexPlugin.WUNP_RANKINGRESULT)results[0]));
        Assert.Equal(2u, results[1]);
        // The attribute change gives id 12 the param 99, seen in the cached top two.
        Assert.Equal("#1 12:500 p99, #2 13:400", Rows(((List<WiiUNexPlugin.WUNP_RANKINGCACHEDRESULT>)results[3])[0].result));

        WUNA_Ranking.DELETERANK_ARG delete = new WUNA_Ranking.DELETERANK_ARG { useCategory = true, category = 7, uniqueId = 12 };
        Call(done => { delete.callback = (ret, r) => done(); ranking.DeleteAsync(delete); });
        WUNA_Ranking.GETRANK_ARG get = new WUNA_Ranking.GETRANK_ARG { param = order };
        // After id 12 is deleted, the remaining scores are ranked again from #1.
        Call(done => { get.callback = (ret, r, result) => { Assert.Equal("#1 13:400, #2 11:300", Rows(result)); done(); }; ranking.GetRankAsync(get); });

        List<string> names = new List<string>();
        // The first read returns "Ann" and is followed by a delete, so the second read fails and
        // is recorded as "none".
        for (int i = 0; i < 2; i++)
        {
            WUNA_Ranking.GETCOMMON_ARG common = new WUNA_Ranking.GETCOMMON_ARG();
            Call(done => { common.callback = (ret, r, data) => { names.Add(ret ? Encoding.Unicode.GetString(data.ToArray()) : "none"); done(); }; ranking.GetCommonAsync(common); });
            WUNA_Ranking.DELETECOMMON_ARG drop = new WUNA_Ranking.DELETECOMMON_ARG();
            Call(done => { drop.callback = (ret, r) => done(); ranking.DeleteCommonAsync(drop); });
        }
        Assert.Equal(new[] { "Ann", "none" }, names);
    }

    [Fact]
    public void Ranking2KeepsEachPlayersBestScoreAndName()
    {
        WUNA_Ranking2 ranking2 = Component<WUNA_Ranking2>();
        WUNA_Ranking2.PUTCOMMON_ARG name = new WUNA_Ranking2.PUTCOMMON_ARG { param = new WiiUNexPlugin.WUNP_RANKING2COMMONDATA { userName = "Ann" } };
        Call(done => { name.callback = (ret, r) => done(); ranking2.PutCommonAsync(name); });
        // Three scores for one player in category 3. Only the best, 1500, is kept, with the misc
        // value 15 that came with it.
        foreach (uint score in new uint[] { 1200, 1500, 900 })
        {
            WUNA_Ranking2.PUTSCORE_ARG put = new WUNA_Ranking2.PUTSCORE_ARG();
            put.paramList = new List<WiiUNexPlugin.WUNP_RANKING2SCOREDATA> { new WiiUNexPlugin.WUNP_RANKING2SCOREDATA { category = 3, score = score, misc = score / 100 } };
            Call(done => { put.callback = (ret, r) => { Assert.True(ret); done(); }; ranking2.PutScoreAsync(put); });
        }

        WUNA_Ranking2.GETRANKING_ARG get = new WUNA_Ranking2.GETRANKING_ARG { principalIdUseCurrentLogin = true };
        get.param.category = 3;
        get.param.mode = WiiUNexPlugin.Ranking2Mode.NEAR_RANKING;
        get.param.length = 5;
        Call(done =>
        {
            get.callback = (ret, r, info) =>
            {
                // A near ranking of length 5 holds only this player's single row, ranked first
                // under the stored name.
                Assert.Equal(new[] { "1 Ann 1500 15" }, info.ranking2RankData.Select(d => d.rank + " " + d.ranking2CommonData.userName + " " + d.score + " " + d.misc));
                done();
            };
            ranking2.GetRankingAsync(get);
        });
        WUNA_Ranking2.GETCATEGORY_ARG setting = new WUNA_Ranking2.GETCATEGORY_ARG { category = 3 };
        // With one stored score, the minimum and maximum are both 1500 and the lowest rank is 1.
        Call(done => { setting.callback = (ret, r, s) => { Assert.Equal(new uint[] { 1500, 1500, 1 }, new[] { s.minimumScore, s.maximumScore, s.lowestRank }); done(); }; ranking2.GetCategorySettingAsync(setting); });

        WUNA_Ranking2.DELETECOMMON_ARG delete = new WUNA_Ranking2.DELETECOMMON_ARG();
        Call(done => { delete.callback = (ret, r) => done(); ranking2.DeleteCommonAsync(delete); });
        WUNA_Ranking2.GETCOMMON_ARG common = new WUNA_Ranking2.GETCOMMON_ARG { principalIdUseCurrentLogin = true };
        // Once the common data is deleted, reading it fails with the ranking server's no-data
        // code.
        Call(done => { common.callback = (ret, r, data) => { Assert.Equal(NexRankingServer.NET_ERR_RANKING_NO_DATA, r.netErrCode); done(); }; ranking2.GetCommonAsync(common); });
    }

    private static WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM Post(string name, params string[] tags)
    {
        WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM post = new WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM { name = name, dataType = 5, period = 30, tags = tags.ToList() };
        post.persistence.slotId = 0xFFFF;
        return post;
    }

    [Fact]
    public void DataStoreKeepsObjectsTheirMetaDataAndRatings()
    {
        WUNC_DataStore_Upload upload = Component<WUNC_DataStore_Upload>();
        WUNC_DataStore_Download download = upload.gameObject.AddComponent<WUNC_DataStore_Download>();
        List<ulong> ids = new List<ulong>();
        // Posts two objects tagged forest and easy or hard, each with its own tile bytes. Their
        // ids are kept in order.
        foreach (string tag in new[] { "easy", "hard" })
        {
            WUNC_DataStore_Upload.POSTDATA_ARG post = new WUNC_DataStore_Upload.POSTDATA_ARG { param = Post("level " + tag, "forest", tag), dataArray = Encoding.UTF8.GetBytes(tag + " tiles") };
            Call(done => { post.callback = (ret, r, id) => { ids.Add(id); done(); }; upload.PostDataAsync(post); });
        }

        WUNC_DataStore_Upload.CHANGEMETA_ARG change = new WUNC_DataStore_Upload.CHANGEMETA_ARG();
        // Only the name of the second object changes, as the name flag selects.
        change.param = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM { dataId = ids[1], modificationFlag = WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_NAME, name = "level remade" };
        Call(done => { change.callback = (ret, r) => { Assert.True(ret); done(); }; upload.ChangeMetaAsync(change); });
        WUNC_DataStore_Upload.RATING_ARG rate = new WUNC_DataStore_Upload.RATING_ARG { target = new WiiUNexPlugin.WUNP_DATASTORERATINGTARGET { dataId = ids[1], slot = 2 }, param = new WiiUNexPlugin.WUNP_DATASTORERATEOBJECTPARAM { rateValue = 4 } };
        // A first rating of 4 gives a total of 4 over one rating.
        Call(done => { rate.callback = (ret, r, info) => { Assert.Equal(new long[] { 4, 1 }, new long[] { info.totalValue, info.count }); done(); }; upload.RatingAsync(rate); });

        WUNC_DataStore_Download.SEARCHDATA_ARG search = new WUNC_DataStore_Download.SEARCHDATA_ARG();
        search.param.dataType = 5;
        search.param.tags = new List<string> { "forest" };
        // Two objects match the forest tag, but an offset of 1 skips the first, so only the
        // renamed one is returned while totalCount still reports 2.
        search.param.resultRange = new WiiUNexPlugin.WUNP_DATASTORERESULTRANGE { offset = 1, size = 5 };
        search.param.totalCountEnabled = true;
        Call(done =>
        {
            search.callback = (ret, r, found) =>
            {
                Assert.Equal(2u, found.totalCount);
                Assert.Equal(new[] { ids[1] + " level remade forest hard" }, found.dataStoreMetaInfos.Select(m => m.dataId + " " + m.name + " " + string.Join(" ", m.tags)));
                done();
            };
            download.SearchDataAsync(search);
        });
        WUNC_DataStore_Download.GETDATA_ARG get = new WUNC_DataStore_Download.GETDATA_ARG();
        get.param.dataId = ids[0];
        Call(done => { get.callback = (ret, r, data) => { Assert.Equal("easy tiles", Encoding.UTF8.GetString(data)); done(); }; download.GetDataAsync(get); });

        // Placing the first object in slot 3 lets the slot lookup return its id.
        WUNC_DataStore_Upload.PERPETUATE_ARG perpetuate = new WUNC_DataStore_Upload.PERPETUATE_ARG { dataId = ids[0], slotId = 3 };
        Call(done => { perpetuate.callback = (ret, r) => done(); upload.PerpetuateAsync(perpetuate); });
        WUNC_DataStore_Download.GETPERSISTENCE_ARG persistence = new WUNC_DataStore_Download.GETPERSISTENCE_ARG { slotId = 3 };
        Call(done => { persistence.callback = (ret, r, info) => { Assert.Equal(ids[0], info.dataId); done(); }; download.GetPersistenceAsync(persistence); });

        WUNC_DataStore_Core.SET_RELAYBUFFER_SIZE_ARG size = new WUNC_DataStore_Core.SET_RELAYBUFFER_SIZE_ARG { bufferSize = 4096 };
        // The relay buffer size set here must be read back unchanged.
        Call(done => { size.callback = (ret, r) => done(); upload.SetRelayBufferSizeAsync(size); });
        WUNC_DataStore_Core.GET_RELAYBUFFER_SIZE_ARG getSize = new WUNC_DataStore_Core.GET_RELAYBUFFER_SIZE_ARG();
        Call(done => { getSize.callback = (ret, r, bytes) => { Assert.Equal(4096u, bytes); done(); }; upload.GetRelayBufferSizeAsync(getSize); });
    }

    [Fact]
    public void DataStoreAnswersAnUnknownDataIdOrMissingSlotWithAnError()
    {
        WUNC_DataStore_Download download = Component<WUNC_DataStore_Download>();
        WUNC_DataStore_Upload upload = download.gameObject.AddComponent<WUNC_DataStore_Upload>();
        // Nothing is posted, so id 42 and slot 3 do not exist. Each callback records 0 on success
        // or the error code, and all three must be the not-found code.
        List<uint> errors = new List<uint>();
        WUNC_DataStore_Download.GETDATA_ARG get = new WUNC_DataStore_Download.GETDATA_ARG();
        get.param.dataId = 42;
        Call(done => { get.callback = (ret, r, data) => { errors.Add(ret ? 0 : r.netErrCode); done(); }; download.GetDataAsync(get); });
        WUNC_DataStore_Download.DELETEDATA_ARG delete = new WUNC_DataStore_Download.DELETEDATA_ARG();
        delete.param.dataId = 42;
        Call(done => { delete.callback = (ret, r) => { errors.Add(ret ? 0 : r.netErrCode); done(); }; download.DeleteDataAsync(delete); });
        WUNC_DataStore_Upload.UNPERPETUATE_ARG unperpetuate = new WUNC_DataStore_Upload.UNPERPETUATE_ARG { slotId = 3 };
        Call(done => { unperpetuate.callback = (ret, r) => { errors.Add(ret ? 0 : r.netErrCode); done(); }; upload.UnperpetuateAsync(unperpetuate); });
        Assert.Equal(Enumerable.Repeat(NexDataStoreServer.NET_ERR_DATASTORE_NOT_FOUND, 3), errors);
    }

    [Fact]
    public void SubscriberContentsArePostedReadAndDeletedByTopic()
    {
        WUNC_Subscriber subscriber = Component<WUNC_Subscriber>();
        List<ulong> ids = new List<ulong>();
        // The first content goes to topic 1, and the second to topics 1 and 2.
        foreach (uint[] topics in new[] { new uint[] { 1 }, new uint[] { 1, 2 } })
        {
            WUNC_Subscriber.POSTCONTENT_ARG post = new WUNC_Subscriber.POSTCONTENT_ARG();
            post.param = new WiiUNexPlugin.WUNP_POSTCONTENT_PARAM { topics = topics.ToList(), message = "to " + string.Join(" ", topics) };
            Call(done => { post.callback = (ret, r, id) => { ids.Add(id); done(); }; subscriber.PostContentAsync(post); });
        }
        // Deleting the second content from topic 1 leaves it under topic 2.
        WUNC_Subscriber.DELETECONTENT_ARG delete = new WUNC_Subscriber.DELETECONTENT_ARG { topics = new List<uint> { 1 }, contentId = ids[1] };
        Call(done => { delete.callback = (ret, r) => { Assert.True(ret); done(); }; subscriber.DeleteContentAsync(delete); });

        WUNC_Subscriber.GETCONTENTS_ARG get = new WUNC_Subscriber.GETCONTENTS_ARG();
        get.paramList = new List<WiiUNexPlugin.WUNP_GETCONTENT_PARAM> { new WiiUNexPlugin.WUNP_GETCONTENT_PARAM { topic = 1 }, new WiiUNexPlugin.WUNP_GETCONTENT_PARAM { topic = 2 } };
        Call(done =>
        {
            get.callback = (ret, r, contents) =>
            {
                // One string per requested topic: topic 1 now holds only the first content, and
                // topic 2 holds only the second.
                Assert.Equal(new[] { ids[0] + " to 1", ids[1] + " to 1 2" }, contents.Select(topic => string.Join(", ", topic.Select(c => c.contentId + " " + c.message))));
                done();
            };
            subscriber.GetContentsAsync(get);
        });
    }

    [Fact]
    public void ARequestBeforeLoginFailsWhenTheLoginIsRefused()
    {
        WUNC_Subscriber subscriber = Component<WUNC_Subscriber>();
        // A principal id of 0 is set before the first request, so the login is refused and the
        // request fails as not available. The finally block clears it again.
        GameRun.SetEnv("CONSOLE_PRINCIPAL_ID", "0");
        try
        {
            WUNC_Subscriber.POSTCONTENT_ARG post = new WUNC_Subscriber.POSTCONTENT_ARG();
            post.param = new WiiUNexPlugin.WUNP_POSTCONTENT_PARAM { topics = new List<uint> { 1 }, message = "hello" };
            Call(done => { post.callback = (ret, r, id) => { Assert.False(ret); Assert.Equal(NexServer.NET_ERR_NOT_AVAILABLE, r.netErrCode); done(); }; subscriber.PostContentAsync(post); });
            Assert.False(WiiUNexPlugin.IsNGSLogined());
        }
        finally
        {
            GameRun.SetEnv("CONSOLE_PRINCIPAL_ID", null);
        }
    }

    [Fact]
    public void TwoAccountsSharingTheServersFolderShareTheLevelBoard()
    {
        int[] scores = { 1500, 900 };
        GameRun.AsAccounts(new[] { "Ann", "Bob" }, (name, i) =>
        {
            // Each account stores its own best score for level 3 with the same time and then opens
            // that board, waiting until its own name is shown.
            GameRun.Data.Levels[3].BestScore = scores[i];
            GameRun.Data.Levels[3].BestTime = 20000;
            GameRun.OpenBoard("Level3", MenuScenes.BoardGG);
            GameRun.RunUntil(() => HeadlessPlayer.Texts().Any(t => t.Text == name), 5f);
        });
        string board = string.Join(" ", HeadlessPlayer.Texts().Where(t => t.Path.Contains("/Results/")).Select(t => t.Text));
        Assert.Equal("#1 Ann 1500 #2 Bob 900 #2 Bob 900", board); // Bob's own row under the list
    }
}
