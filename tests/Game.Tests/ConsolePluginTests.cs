/*
 * Drives the posting service, Mii face rendering, account queries and network auto-connect from
 * inside a freshly booted game and checks what each one answers. Posts go through the composer,
 * which keeps the service busy until the headless player pauses and resumes. Searches complete off
 * the frame loop, so the tests step frames with Pump until the awaited callback or state shows up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using WiiUPlugins;
using Xunit;

// The console plugins' calls that no game screen makes, on the booted game: the social posting service's
// posts, search and download, Mii faces, the account's queries and the network auto-connect. The native
// service keeps its posts for the whole process, so each test posts under a topic of its own.
public class ConsolePluginTests
{
    // Runs frames until done, giving the search thread time between them.
    private static bool Pump(Func<bool> done)
    {
        // At most 2000 frames, each followed by a 1 ms sleep; the final done() still lets a result
        // that arrived on the last pass count.
        for (int i = 0; i < 2000 && !done(); i++)
        {
            HeadlessPlayer.RunFrames(1);
            Thread.Sleep(1);
        }
        return done();
    }

    // Boots the game and collects each completed search's posts (null for none) under the search's id.
    private static Dictionary<int, List<MiiversePost>> BootCollectingSearches()
    {
        GameRun.Boot();
        Dictionary<int, List<MiiversePost>> results = new Dictionary<int, List<MiiversePost>>();
        // A search that found nothing stores null under its id, so the tests test ContainsKey
        // rather than a non-null value to see that it completed.
        Miiverse.Instance().OnSearchCompleted += (m, search, posts) => results[search.ID] = posts;
        return results;
    }

    // Opens the composer with the text, topic and screenshot; the game resumes when the composer closes.
    private static void Post(string text, string topic, Texture2D screenshot, bool closeComposer = true)
    {
        PostParameters p = PostParameters.Instance();
        p.text = text;
        p.topic = topic;
        // The app data carries the text length: "A red screenshot" has 16 characters and is read
        // back as "len 16".
        p.appData = Encoding.UTF8.GetBytes("len " + text.Length);
        p.AttachScreenshot(screenshot);
        Miiverse.Instance().MakePost(p);
        if (closeComposer)
        {
            // Pausing and resuming closes the composer; with closeComposer false it stays open and
            // later searches wait behind it.
            HeadlessPlayer.Pause(true);
            HeadlessPlayer.Pause(false);
        }
    }

    /// <summary>
    /// Asks for up to 10 posts under the key; the returned id is the key the completion handler
    /// files the results under.
    /// </summary>
    private static int Fetch(string key)
    {
        SearchParameters search = Miiverse.Instance().GetSearchParameters();
        search.searchKey = key;
        search.postsToDownload = 10;
        return Miiverse.Instance().AsynchFetch(search);
    }

    private static string Topic()
    {
        // A fresh random topic keeps posts that earlier tests left in the service out of this
        // search.
        return "topic-" + Guid.NewGuid().ToString("N");
    }

    [Fact]
    public void ASearchDownloadsThePostsOfItsTopicWithTheirImagesAndTheServiceOpensAtOne()
    {
        Dictionary<int, List<MiiversePost>> results = BootCollectingSearches();
        string topic = Topic();
        Texture2D red = new Texture2D(800, 450);
        red.SetPixels(Enumerable.Repeat(new Color(1f, 0f, 0f, 1f), 800 * 450).ToArray());
        Post("A red screenshot", topic, red);
        // A post under a neighbouring topic must not turn up, since the search for topic expects
        // exactly one post.
        Post("Another topic", topic + "-other", null);

        int found = Fetch(topic);
        int none = Fetch(topic + "-nothing");
        Assert.True(Pump(() => results.ContainsKey(found) && results.ContainsKey(none)));
        Assert.Null(results[none]);
        MiiversePost post = Assert.Single(results[found]);
        Assert.Equal("A red screenshot", post.bodyText);
        Assert.Equal(topic, post.topic);
        Assert.Equal(AccountSystemBridge.GetMiiName(), post.miiNickname);
        Assert.Equal("len 16", Encoding.UTF8.GetString(post.appDataBytes));
        byte[] image = post.postImageBytes;
        // Width is read from bytes 12 and 13 and height from 14 and 15, low byte first: 320 by
        // 120, so the 800 by 450 screenshot comes back scaled down.
        Assert.Equal(320, image[12] | image[13] << 8);
        Assert.Equal(120, image[14] | image[15] << 8);
        // Pixels follow an 18-byte header at 4 bytes each; the centre pixel (row 60, column 160)
        // starts at 18 + 19360 * 4 = 77458, its byte +2 near full and byte +0 near zero for the
        // red fill.
        int centre = 18 + (60 * 320 + 160) * 4;
        Assert.InRange(image[centre + 2], 240, 255);
        Assert.InRange(image[centre], 0, 15);

        // A post or topic that exists opens without an error viewer line in the output; an unknown
        // post id writes one.
        Miiverse.Instance().OpenMiiverseToPost(post);
        Miiverse.Instance().OpenMiiverseToTopic(topic);
        Assert.DoesNotContain("error viewer", GameRun.Output.ToString());
        Miiverse.Instance().OpenMiiverseToPost(new MiiversePost { postID = "POST-none" });
        Assert.Contains("error viewer: Code 1159404", GameRun.Output.ToString());
    }

    [Fact]
    public void ASearchCancelledWhileQueuedIsNeverReported()
    {
        Dictionary<int, List<MiiversePost>> results = BootCollectingSearches();
        string topic = Topic();
        // While the composer is open the service is busy: searches wait in the queue.
        Post("Queued", topic, null, false);
        int kept = Fetch(topic);
        int cancelled = Fetch(topic);
        // Cancelled while the composer still holds the queue, so this search is dropped before it
        // starts.
        Miiverse.Instance().CancelFetch(cancelled);
        HeadlessPlayer.Pause(true);
        HeadlessPlayer.Pause(false);

        Assert.True(Pump(() => results.ContainsKey(kept)));
        // A search queued after the cancelled one completing, plus two more frames, shows the
        // cancelled one had its turn and reported nothing.
        int later = Fetch(topic);
        Assert.True(Pump(() => results.ContainsKey(later)));
        HeadlessPlayer.RunFrames(2);
        Assert.False(results.ContainsKey(cancelled));
        Assert.Equal("Queued", Assert.Single(results[kept]).bodyText);
    }

    [Fact]
    public void APostCarriesThePostersMiiWhoseFaceIsRendered()
    {
        Dictionary<int, List<MiiversePost>> results = BootCollectingSearches();
        // The face renderer belongs to the scene that shows the faces.
        Assert.True(GameRun.RunUntil(() => GameRun.Scene == Boot.FirstScene));
        MiiBridge.Init();
        Mii.Create();
        List<RenderedMiiFace> faces = new List<RenderedMiiFace>();
        Mii.Get().OnMiiFaceReady += face => faces.Add(face);
        string topic = Topic();
        Post("My face", topic, null);
        int search = Fetch(topic);
        Assert.True(Pump(() => results.ContainsKey(search)));

        // Puts each post's face data on it; the render then reads the first post's.
        Mii.Get().FillInMiiFaceData(results[search]);
        int postFace = Mii.Get().AsynchRenderMiiFaceDataFromPointer(results[search][0].faceData);
        int ownFace = Mii.Get().AsynchRenderMainAccountMiiFace();
        Assert.True(Pump(() => faces.Count == 2));

        // Faces arrive in request order, each 256 by 256 at 4 bytes a pixel.
        Assert.Equal(new[] { postFace, ownFace }, faces.Select(face => face.id));
        Assert.Equal(256, faces[0].width);
        Assert.Equal(256 * 256 * 4, faces[0].bytes.Length);
        // The post was made by this same account, so its face and the account's own face render
        // the same bytes.
        Assert.Equal(faces[1].bytes, faces[0].bytes);
        // The corner pixel differs from the centre one at (128 * 256 + 128) * 4, so the face is
        // more than a flat fill.
        Assert.NotEqual(faces[0].bytes.Take(3), faces[0].bytes.Skip((128 * 256 + 128) * 4).Take(3));
    }

    [Fact]
    public void TheAccountAnswersItsFriendsLanguageTokenAndId()
    {
        GameRun.SetEnv("CONSOLE_FRIEND_IDS", "5,7");
        GameRun.SetEnv("CONSOLE_PRINCIPAL_ID", "42");
        try
        {
            GameRun.Boot();
            Assert.Equal(new[] { 5, 7 }, AccountSystemBridge.GetFriendListIDs());
            byte language;
            Assert.True(AccountSystemBridge.GetFriendPresenceLanguageCode(out language));
            Assert.Equal(1, language);
            Assert.Equal("42", AccountSystemBridge.GetAccountID());
            // The token is the client name, a dot, then the principal id.
            Assert.Equal("client.42", AccountSystemBridge.GetIndependentServerToken("client"));
            Assert.True(AccountSystemBridge.IsCurrentAccountNetworked());
            Assert.True(AccountSystemBridge.AddRecentPlayRecords("Me", new List<string> { "Rival" }, new List<byte> { 2 }, new List<uint> { 77 }));
        }
        finally
        {
            GameRun.SetEnv("CONSOLE_FRIEND_IDS", null);
            GameRun.SetEnv("CONSOLE_PRINCIPAL_ID", null);
        }
    }

    [Fact]
    public void TheNetworkConnectedAtBootClosesAndConnectsAgain()
    {
        GameRun.Boot();
        // The game connects by itself after boot; the test only waits for it.
        HeadlessPlayer.RunFrames(2);
        Assert.True(Pump(() => AutoConnection.connectStatus == AutoConnection.Status.Connected));
        bool connected = false;
        Assert.False(WiiUAutoConnectPlugin.CheckIsApplicationConnected(ref connected).isFail);
        Assert.True(connected);

        nnPluginResult? closed = null;
        // Close answers through its callback, so the state is read only once that callback has
        // run.
        Assert.False(WiiUAutoConnectPlugin.Close(result => closed = result).isFail);
        Assert.True(Pump(() => closed != null));
        Assert.False(closed.Value.isFail);
        WiiUAutoConnectPlugin.CheckIsApplicationConnected(ref connected);
        Assert.False(connected);

        // Connect with no callback is checked at once, with no frames in between.
        Assert.False(WiiUAutoConnectPlugin.Connect(null).isFail);
        WiiUAutoConnectPlugin.CheckIsApplicationConnected(ref connected);
        Assert.True(connected);
        Assert.True(WiiUAutoConnectPlugin.GetIsConnected());
    }
}
