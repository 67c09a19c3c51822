// Part of the example: the online plugin's DataStore, Ranking2, Ranking and Subscriber components on one
// GameObject under the headless player; the first request logs in, and each call's result is printed as it comes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using WiiUPlugins;

public static class NexServicesExample
{
    public static void Run()
    {
        // Its own data and servers' folder, so that the boards it writes are nobody's.
        string folder = Path.Combine(Path.GetTempPath(), "nex-example-" + Guid.NewGuid().ToString("N"));
        // Both variables are saved before they are pointed at the temporary folder, and they are
        // restored after all four sections. Restoring a null value removes the variable again.
        string[] saved = { Environment.GetEnvironmentVariable("GAME_DATA"), Environment.GetEnvironmentVariable("GAME_SERVERS") };
        Environment.SetEnvironmentVariable("GAME_DATA", folder);
        Environment.SetEnvironmentVariable("GAME_SERVERS", folder);
        HeadlessPlayer.Reset();
        TextWriter log = HeadlessPlayer.Output;
        // While the services run, the player's own output goes to TextWriter.Null, leaving only
        // this example's Console lines. The saved writer is put back at the end.
        HeadlessPlayer.Output = TextWriter.Null;

        Console.WriteLine("== Online services ==");
        GameObject services = new GameObject("NexServices");
        DataStore(services.AddComponent<WUNC_DataStore_Upload>(), services.AddComponent<WUNC_DataStore_Download>());
        Ranking2(services.AddComponent<WUNA_Ranking2>());
        Ranking(services.AddComponent<WUNA_Ranking>());
        Subscriber(services.AddComponent<WUNC_Subscriber>());

        HeadlessPlayer.Output = log;
        Environment.SetEnvironmentVariable("GAME_DATA", saved[0]);
        Environment.SetEnvironmentVariable("GAME_SERVERS", saved[1]);
        // The recursive delete removes whatever the services wrote into the folder.
        Directory.Delete(folder, true);
    }

    // Makes one call and runs frames until its callback has come.
    private static void Call(Action<Action> call)
    {
        // done is set by the callback handed to call. If that callback fires inside call itself,
        // the frame loop is skipped.
        bool done = false;
        call(() => done = true);
        // Waits at most 600 frames and returns silently if no callback came, so the next step runs
        // regardless.
        for (int frame = 0; frame < 600 && !done; frame++)
        {
            HeadlessPlayer.RunFrames(1);
        }
    }

    // A call of the plugin that no component wraps: its result comes to the callback registered for its id.
    private static void Plugin(string call, Func<uint> send, Func<WiiUNexPlugin.WUNP_ASYNCRESULT, string> what)
    {
        // send() runs first and yields the request id that AddNexResultCallback registers for, so
        // the handler is attached only after the request is made. done is invoked from that
        // handler.
        Call(done => WiiUNexPlugin.AddNexResultCallback(send(), r =>
        {
            WUNC_Core.ASYNCRESULT result = new WUNC_Core.ASYNCRESULT(r);
            // what(r) is wrapped in a Func, so Print reads the result data only when the call
            // succeeded.
            Print(call, WUNC_Core.IsAsyncSuccess(result), result, () => what(r));
            done();
        }));
    }

    private static void Print(string call, bool ret, WUNC_Core.ASYNCRESULT result, Func<string> what)
    {
        // A failure line shows netErrCode in hex; for example, 255 prints as 0xFF.
        Console.WriteLine(ret ? call + ": " + what() : string.Format("{0}: failed, error 0x{1:X}", call, result.netErrCode));
    }

    //==============================
    // DataStore
    //==============================

    private static void DataStore(WUNC_DataStore_Upload upload, WUNC_DataStore_Download download)
    {
        // The post callbacks fill ids in upload order whether or not each post succeeded. As long
        // as both callbacks arrive, ids[0] is level one and ids[1] is level two.
        List<ulong> ids = new List<ulong>();
        // Each entry holds the name, the data type as text, a second tag after "forest", and the
        // payload. Both payloads are 16 UTF-8 bytes.
        foreach (string[] level in new[] { new[] { "level one", "1", "easy", "12 walls, 3 keys" }, new[] { "level two", "2", "hard", "40 walls, 9 keys" } })
        {
            WUNC_DataStore_Upload.POSTDATA_ARG post = new WUNC_DataStore_Upload.POSTDATA_ARG();
            post.param = PostParam(level[0], ushort.Parse(level[1]), "forest", level[2]);
            post.dataArray = Encoding.UTF8.GetBytes(level[3]);
            Call(done =>
            {
                // The callback is set inside Call's lambda so that it can capture done. post and
                // level are captured per iteration, so each callback labels its own level.
                post.callback = (ret, r, dataId) => { ids.Add(dataId); Print("DataStore post \"" + level[0] + "\" (" + post.dataArray.Length + " bytes)", ret, r, () => "data id " + dataId); done(); };
                upload.PostDataAsync(post);
            });
        }
        // GetPid is read only after both posts have completed, and Search below filters on the
        // same id.
        Console.WriteLine("  (logged in by the first request as principal id " + WUNC_Core.GetPid() + ")");
        Search(download, "forest");

        WUNC_DataStore_Download.GETDATA_ARG get = new WUNC_DataStore_Download.GETDATA_ARG();
        // The same GETDATA_ARG is reused at the end for the second id, with its callback replaced.
        get.param.dataId = ids[0];
        Call(done =>
        {
            get.callback = (ret, r, data) => { Print("DataStore get data " + ids[0], ret, r, () => "\"" + Encoding.UTF8.GetString(data) + "\""); done(); };
            download.GetDataAsync(get);
        });

        WUNC_DataStore_Upload.CHANGEMETA_ARG change = new WUNC_DataStore_Upload.CHANGEMETA_ARG();
        change.param.dataId = ids[0];
        // The flags mark name and tags as the fields to change, and only those two are filled in.
        // The tags would go from forest and easy to forest and medium.
        change.param.modificationFlag = WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_NAME | WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_TAGS;
        change.param.name = "level one, remade";
        change.param.tags = new List<string> { "forest", "medium" };
        Call(done =>
        {
            change.callback = (ret, r) => { Print("DataStore change meta " + ids[0] + " (name, tags)", ret, r, () => "done"); done(); };
            upload.ChangeMetaAsync(change);
        });
        WUNC_DataStore_Download.GETMETA_ARG meta = new WUNC_DataStore_Download.GETMETA_ARG();
        meta.param.dataId = ids[0];
        Call(done =>
        {
            // Read after the change, so the printout shows whether the new name and tags were
            // stored.
            meta.callback = (ret, r, info) => { Print("DataStore get meta " + ids[0], ret, r, () => Describe(info) + ", owner " + info.ownerId + ", " + info.size + " bytes"); done(); };
            download.GetMetaAsync(meta);
        });

        // Two ratings, 4 then 5, go to rating slot 0, whose range PostParam set to 1 through 5.
        // Each callback prints the running total and count, so a successful pair would read total
        // 4 from 1 rating, then 9 from 2.
        foreach (int value in new[] { 4, 5 })
        {
            WUNC_DataStore_Upload.RATING_ARG rate = new WUNC_DataStore_Upload.RATING_ARG();
            rate.target.dataId = ids[0];
            rate.param.rateValue = value;
            Call(done =>
            {
                rate.callback = (ret, r, info) => { Print("DataStore rate " + ids[0] + " slot 0 with " + value, ret, r, () => "total " + info.totalValue + " from " + info.count + " ratings"); done(); };
                upload.RatingAsync(rate);
            });
        }

        WUNC_DataStore_Download.DELETEDATA_ARG delete = new WUNC_DataStore_Download.DELETEDATA_ARG();
        // The delete goes through the download component. Afterwards, the forest search and a get
        // of ids[1] show what remains; on success the get prints only the byte count.
        delete.param.dataId = ids[1];
        Call(done =>
        {
            delete.callback = (ret, r) => { Print("DataStore delete " + ids[1], ret, r, () => "done"); done(); };
            download.DeleteDataAsync(delete);
        });
        Search(download, "forest");
        get.param.dataId = ids[1];
        Call(done =>
        {
            get.callback = (ret, r, data) => { Print("DataStore get data " + ids[1], ret, r, () => data.Length + " bytes"); done(); };
            download.GetDataAsync(get);
        });
    }

    private static WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM PostParam(string name, ushort dataType, params string[] tags)
    {
        WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM post = new WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM();
        post.name = name;
        post.dataType = dataType;
        // Both levels get period 90, public read access, private update access, and one rating
        // slot with key 0 and values 1 to 5.
        post.period = 90;
        post.accessPermission.permission = WiiUNexPlugin.Permission.PERMISSION_PUBLIC;
        post.updatePermission.permission = WiiUNexPlugin.Permission.PERMISSION_PRIVATE;
        // The params array becomes the tag list, so PostParam(name, 1, "forest", "easy") tags the
        // data forest and easy.
        post.tags = tags.ToList();
        post.ratingInits = new List<WiiUNexPlugin.WUNP_DATASTORERATINGINIT> { new WiiUNexPlugin.WUNP_DATASTORERATINGINIT { key = 0, min = 1, max = 5 } };
        post.persistence.slotId = 0xFFFF;
        return post;
    }

    private static string Describe(WiiUNexPlugin.WUNP_DATASTOREMETAINFO info)
    {
        // Formats the id, quoted name, type and space-separated tags; for a data id of 5 this
        // reads 5 "level one" type 1 [forest easy].
        return string.Format("{0} \"{1}\" type {2} [{3}]", info.dataId, info.name, info.dataType, string.Join(" ", info.tags));
    }

    private static void Search(WUNC_DataStore_Download download, string tag)
    {
        WUNC_DataStore_Download.SEARCHDATA_ARG search = new WUNC_DataStore_Download.SEARCHDATA_ARG();
        // Searches only data owned by the logged-in principal and tagged with the given tag,
        // returning at most 10 results. totalCountEnabled asks for the totalCount that the
        // printout starts with.
        search.param.ownerIds = new List<uint> { WUNC_Core.GetPid() };
        search.param.dataType = 0xFFFF;
        search.param.tags = new List<string> { tag };
        search.param.resultRange.size = 10;
        search.param.totalCountEnabled = true;
        Call(done =>
        {
            search.callback = (ret, r, found) => { Print("DataStore search tag \"" + tag + "\"", ret, r, () => found.totalCount + " found: " + string.Join(", ", found.dataStoreMetaInfos.Select(Describe))); done(); };
            download.SearchDataAsync(search);
        });
    }

    //==============================
    // Ranking2
    //==============================

    private static void Ranking2(WUNA_Ranking2 ranking2)
    {
        WUNA_Ranking2.PUTCOMMON_ARG common = new WUNA_Ranking2.PUTCOMMON_ARG();
        common.param = new WiiUNexPlugin.WUNP_RANKING2COMMONDATA();
        // The Mii name is put as common data; the board rows later print it from each entry's
        // ranking2CommonData.
        common.param.userName = AccountSystemBridge.GetMiiName();
        Call(done =>
        {
            common.callback = (ret, r) => { Print("Ranking2 put common data, user name \"" + common.param.userName + "\"", ret, r, () => "done"); done(); };
            ranking2.PutCommonAsync(common);
        });
        // Each array is two (category, score) pairs. The first put sends 1200 to category 3 and
        // 900 to category 4, and the second sends 1500 and 700. misc 7 and 8 tag the two entries
        // of each put.
        foreach (uint[] scores in new[] { new uint[] { 3, 1200, 4, 900 }, new uint[] { 3, 1500, 4, 700 } })
        {
            WUNA_Ranking2.PUTSCORE_ARG put = new WUNA_Ranking2.PUTSCORE_ARG();
            put.paramList = new List<WiiUNexPlugin.WUNP_RANKING2SCOREDATA>
            {
                new WiiUNexPlugin.WUNP_RANKING2SCOREDATA { category = scores[0], score = scores[1], misc = 7 },
                new WiiUNexPlugin.WUNP_RANKING2SCOREDATA { category = scores[2], score = scores[3], misc = 8 }
            };
            Call(done =>
            {
                put.callback = (ret, r) => { Print("Ranking2 put scores " + string.Join(", ", put.paramList.Select(s => s.score + " in category " + s.category)), ret, r, () => "done"); done(); };
                ranking2.PutScoreAsync(put);
            });
        }
        foreach (uint category in new uint[] { 3, 4 })
        {
            WUNA_Ranking2.GETRANKING_ARG get = new WUNA_Ranking2.GETRANKING_ARG();
            get.param.category = category;
            // Both boards are read in range mode, 10 rows each, for the current login's principal.
            get.param.mode = WiiUNexPlugin.Ranking2Mode.RANGE_RANKING;
            get.param.length = 10;
            get.principalIdUseCurrentLogin = true;
            Call(done =>
            {
                get.callback = (ret, r, info) => { Print("Ranking2 board of category " + category, ret, r, () => string.Join(", ", info.ranking2RankData.Select(d => "#" + d.rank + " " + d.ranking2CommonData.userName + " " + d.score + " (misc " + d.misc + ")"))); done(); };
                ranking2.GetRankingAsync(get);
            });
        }
    }

    //==============================
    // Ranking
    //==============================

    private static void Ranking(WUNA_Ranking ranking)
    {
        const uint category = 7;
        WUNA_Ranking.UPLOADCOMMON_ARG common = new WUNA_Ranking.UPLOADCOMMON_ARG();
        // Encoding.Unicode is UTF-16, two bytes per character, so a four-letter name uploads 8
        // bytes. The get at the end decodes with the same encoding.
        common.param = Encoding.Unicode.GetBytes(AccountSystemBridge.GetMiiName()).ToList();
        Call(done =>
        {
            common.callback = (ret, r) => { Print("Ranking upload common data (" + common.param.Count + " bytes)", ret, r, () => "done"); done(); };
            ranking.UploadCommonAsync(common);
        });
        // Each array pairs a unique id with a score: 11 → 300, 12 → 500, 13 → 400, all in category
        // 7 and ordered descending, so the top would read 500, 400, 300.
        foreach (uint[] upload in new[] { new uint[] { 11, 300 }, new uint[] { 12, 500 }, new uint[] { 13, 400 } })
        {
            WUNA_Ranking.UPLOADRANK_ARG arg = new WUNA_Ranking.UPLOADRANK_ARG();
            arg.param.category = category;
            arg.param.score = upload[1];
            arg.param.orderBy = WiiUNexPlugin.OrderBy.DESC;
            arg.uniqueId = upload[0];
            Call(done =>
            {
                arg.callback = (ret, r) => { Print("Ranking upload " + upload[1] + " in category " + category + " as unique id " + upload[0], ret, r, () => "done"); done(); };
                ranking.UploadAsync(arg);
            });
        }

        // One order, category 7 with 10 rows, serves the top read, both stats reads and the calls
        // made straight through the plugin.
        WiiUNexPlugin.WUNP_RANKINGORDER order = new WiiUNexPlugin.WUNP_RANKINGORDER();
        order.category = category;
        order.length = 10;
        GetRank(ranking, order);
        Stats(ranking, order);

        List<uint> pids = new List<uint> { WUNC_Core.GetPid() };
        Plugin("Ranking by principal ids " + string.Join(" ", pids), () =>
        {
            uint id = 0;
            // Each direct plugin call writes its request id into id through ref. Returning that id
            // lets Plugin register the result callback for it.
            WiiUNexPlugin.Ranking_GetRankingByPIDListAsync(ref id, ref order, ref pids, 0);
            return id;
        }, r => Rows(r.param1 as WiiUNexPlugin.WUNP_RANKINGRESULT));
        List<ulong> uids = new List<ulong> { 11, 13 };
        Plugin("Ranking by unique ids " + string.Join(" ", uids), () =>
        {
            uint id = 0;
            WiiUNexPlugin.Ranking_GetRankingByUIDListAsync(ref id, ref order, ref uids, 0);
            return id;
        }, r => Rows(r.param1 as WiiUNexPlugin.WUNP_RANKINGRESULT));
        Plugin("Ranking approximate order of unique id 13", () =>
        {
            uint id = 0;
            WiiUNexPlugin.Ranking_GetApproxOrderAsync(ref id, ref order, 13, 0);
            return id;
        }, r => "#" + r.param1);
        WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB attributes = new WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB { group0 = 2, group1 = 5, param = 99 };
        // Sets group0 2, group1 5 and param 99 on unique id 12 in category 7. Rows prints these
        // three fields, so a later row for id 12 can show the change.
        Plugin("Ranking change attributes of unique id 12 to groups 2, 5 and param 99", () =>
        {
            uint id = 0;
            WiiUNexPlugin.Ranking_ChangeAttributesAsync(ref id, ref attributes, true, category, 12);
            return id;
        }, r => "done");
        // Reads the cached top 2 for the one category; each cached result's rows are printed,
        // separated by semicolons.
        WiiUNexPlugin.WUNP_GETCACHEDTOPXRANKINGSPARAM top = new WiiUNexPlugin.WUNP_GETCACHEDTOPXRANKINGSPARAM { categories = new List<uint> { category }, length = 2 };
        Plugin("Ranking cached top 2 of category " + category, () =>
        {
            uint id = 0;
            WiiUNexPlugin.Ranking_GetCachedTopXRankingsAsync(ref id, ref top);
            return id;
        }, r => string.Join("; ", ((List<WiiUNexPlugin.WUNP_RANKINGCACHEDRESULT>)r.param1).Select(c => Rows(c.result))));

        WUNA_Ranking.DELETERANK_ARG delete = new WUNA_Ranking.DELETERANK_ARG();
        delete.useCategory = true;
        delete.category = category;
        delete.uniqueId = 11;
        Call(done =>
        {
            delete.callback = (ret, r) => { Print("Ranking delete the score of unique id 11 in category " + category, ret, r, () => "done"); done(); };
            ranking.DeleteAsync(delete);
        });
        // Stats are read before and after the delete of unique id 11. If the delete succeeds, 3
        // scores, sum 1200, min 300, max 500, average 400 become 2 scores, sum 900, min 400, max
        // 500, average 450.
        Stats(ranking, order);

        // The first pass reads the common data and then deletes it. The second pass reads it
        // again, showing what GetCommon returns once it is gone.
        foreach (bool deleteAfter in new[] { true, false })
        {
            WUNA_Ranking.GETCOMMON_ARG get = new WUNA_Ranking.GETCOMMON_ARG();
            Call(done =>
            {
                get.callback = (ret, r, data) => { Print("Ranking get common data", ret, r, () => "\"" + Encoding.Unicode.GetString(data.ToArray()) + "\""); done(); };
                ranking.GetCommonAsync(get);
            });
            if (deleteAfter)
            {
                WUNA_Ranking.DELETECOMMON_ARG drop = new WUNA_Ranking.DELETECOMMON_ARG();
                Call(done =>
                {
                    drop.callback = (ret, r) => { Print("Ranking delete common data", ret, r, () => "done"); done(); };
                    ranking.DeleteCommonAsync(drop);
                });
            }
        }
    }

    private static string Rows(WiiUNexPlugin.WUNP_RANKINGRESULT result)
    {
        // Each row becomes "#order score" with its unique id, groups and param, and the rows are
        // joined with commas.
        return string.Join(", ", result.rankDataList.Select(d => string.Format("#{0} {1} (unique id {2}, groups {3} {4}, param {5})", d.order, d.score, d.nexUniqueId, d.group0, d.group1, d.param)));
    }

    private static void GetRank(WUNA_Ranking ranking, WiiUNexPlugin.WUNP_RANKINGORDER order)
    {
        WUNA_Ranking.GETRANK_ARG get = new WUNA_Ranking.GETRANK_ARG();
        get.param = order;
        Call(done =>
        {
            get.callback = (ret, r, result) => { Print("Ranking top " + order.length + " of category " + order.category, ret, r, () => Rows(result)); done(); };
            ranking.GetRankAsync(get);
        });
    }

    private static void Stats(WUNA_Ranking ranking, WiiUNexPlugin.WUNP_RANKINGORDER order)
    {
        WUNA_Ranking.GETSTATS_ARG stats = new WUNA_Ranking.GETSTATS_ARG();
        stats.param = order;
        Call(done =>
        {
            stats.callback = (ret, r, s) => { Print("Ranking stats of category " + order.category, ret, r, () => string.Format("{0} scores, sum {1}, min {2}, max {3}, average {4}", s.count, s.sum, s.min, s.max, s.average)); done(); };
            ranking.GetStatsAsync(stats);
        });
    }

    //==============================
    // Subscriber
    //==============================

    private static void Subscriber(WUNC_Subscriber subscriber)
    {
        // Content ids are collected in post order whether or not each post succeeded;
        // contentIds[0] is the first message's id, used for the delete.
        List<ulong> contentIds = new List<ulong>();
        // Each pair is a message and its topics. The first goes to topic 1 and the second to
        // topics 1 and 2, so topic 1 holds both before the delete.
        foreach (object[] content in new[] { new object[] { "the forest gate is open", new List<uint> { 1 } }, new object[] { "a new best time on level two", new List<uint> { 1, 2 } } })
        {
            WUNC_Subscriber.POSTCONTENT_ARG post = new WUNC_Subscriber.POSTCONTENT_ARG();
            post.param.message = (string)content[0];
            post.param.topics = (List<uint>)content[1];
            Call(done =>
            {
                post.callback = (ret, r, contentId) => { contentIds.Add(contentId); Print("Subscriber post \"" + post.param.message + "\" to topics " + string.Join(" ", post.param.topics), ret, r, () => "content id " + contentId); done(); };
                subscriber.PostContentAsync(post);
            });
        }
        Contents(subscriber);
        WUNC_Subscriber.DELETECONTENT_ARG delete = new WUNC_Subscriber.DELETECONTENT_ARG();
        // Deletes the first content from topic 1 only; the second Contents call shows topic 1
        // afterwards.
        delete.topics = new List<uint> { 1 };
        delete.contentId = contentIds[0];
        Call(done =>
        {
            delete.callback = (ret, r) => { Print("Subscriber delete content " + contentIds[0] + " from topic 1", ret, r, () => "done"); done(); };
            subscriber.DeleteContentAsync(delete);
        });
        Contents(subscriber);
    }

    private static void Contents(WUNC_Subscriber subscriber)
    {
        WUNC_Subscriber.GETCONTENTS_ARG get = new WUNC_Subscriber.GETCONTENTS_ARG();
        get.paramList = new List<WiiUNexPlugin.WUNP_GETCONTENT_PARAM> { new WiiUNexPlugin.WUNP_GETCONTENT_PARAM { topic = 1, size = 10 }, new WiiUNexPlugin.WUNP_GETCONTENT_PARAM { topic = 2, size = 10 } };
        Call(done =>
        {
            get.callback = (ret, r, contents) =>
            {
                // contents is indexed in step with paramList, so the Select index i labels each
                // inner list with the topic requested at that position.
                Print("Subscriber contents of topics 1 and 2", ret, r, () => string.Join("; ", contents.Select((topic, i) => "topic " + get.paramList[i].topic + ": " + string.Join(", ", topic.Select(c => c.contentId + " \"" + c.message + "\" by " + c.principalId)))));
                done();
            };
            subscriber.GetContentsAsync(get);
        });
    }
}
