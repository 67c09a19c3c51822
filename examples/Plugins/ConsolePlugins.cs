// Part of the example: the console's social posting service (posts, search, download, stamps), Mii faces,
// the account's queries and the network auto-connect, through the game's plugin classes.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;
using WiiUPlugins;

/// <summary>
/// Runs one scripted pass through the console plugins: two posts, a search whose first hit is
/// checked and whose Mii face is rendered, stamp and open calls, account queries, then an
/// asynchronous connect, a close and an immediate connect. Each asynchronous step is followed by
/// Pump, so the printed lines come out in a fixed order.
/// </summary>
public static class ConsolePluginsExample
{
    public static void Run()
    {
        Console.WriteLine("== Console plugins ==");
        HeadlessPlayer.Reset();
        GameObject plugins = new GameObject("ConsolePlugins");
        plugins.AddComponent<LifecycleComponent>();
        plugins.AddComponent<WiiUnnPlugins>();
        MiiBridge.Init();
        Mii.Create();
        HeadlessPlayer.RunFrames(1);
        Miiverse miiverse = Miiverse.Instance();

        Post(miiverse, "Cleared world 1 without a scratch", "Speedruns", new Color(0.9f, 0.3f, 0.1f));
        Post(miiverse, "Who else found the hidden tile in 2-3?", "Secrets", new Color(0.1f, 0.5f, 0.9f));

        List<MiiversePost> found = Search(miiverse, "Secrets");
        // found[0] needs the Secrets search to have returned at least one post; a null or empty
        // list throws here.
        MiiversePost post = found[0];
        byte[] image = post.postImageBytes;
        // Shift binds tighter than |, so each size is read as a little-endian 16-bit value: byte
        // 12 = 0x20 and byte 13 = 0x03 give 0x20 | 0x0300 = 800. The checksum then covers width ×
        // height × 4 bytes from offset 18, four bytes per pixel.
        int width = image[12] | image[13] << 8, height = image[14] | image[15] << 8;
        Console.WriteLine("image of " + post.postID + ": " + width + "x" + height + ", pixel checksum " + Checksum(image, 18, width * height * 4));

        RenderedMiiFace face = null;
        // The handler is attached before the render request, so a face delivered during the later
        // frames is captured. FillInMiiFaceData is given the whole search result before rendering
        // from this post's face data.
        Mii.Get().OnMiiFaceReady += f => face = f;
        Mii.Get().FillInMiiFaceData(found);
        Mii.Get().AsynchRenderMiiFaceDataFromPointer(post.faceData);
        // Pump stops at its limit even if no face has come, and face is then still null on the
        // next line.
        Pump(() => face != null);
        Console.WriteLine("Mii face of " + post.miiNickname + ": " + face.width + "x" + face.height + ", pixel checksum " + Checksum(face.bytes, 0, face.bytes.Length));

        miiverse.AddStamp("star");
        miiverse.OpenMiiverseToPost(post);
        miiverse.OpenMiiverseToTopic("Speedruns");
        Search(miiverse, "Marathons");

        int[] friends = AccountSystemBridge.GetFriendListIDs();
        Console.WriteLine("friends: " + (friends.Length == 0 ? "none" : string.Join(", ", friends)));
        byte language;
        AccountSystemBridge.GetFriendPresenceLanguageCode(out language);
        Console.WriteLine("presence language: " + language);
        Console.WriteLine("server token: " + AccountSystemBridge.GetIndependentServerToken("example-client"));
        Console.WriteLine("account id: " + AccountSystemBridge.GetAccountID() + ", networked: " + AccountSystemBridge.IsCurrentAccountNetworked());
        AccountSystemBridge.AddRecentPlayRecords(AccountSystemBridge.GetMiiName(), new List<string> { "Rival" }, new List<byte> { 2 }, new List<uint> { 77 });

        // ConsolePlugins returns a result at once, which is printed next. Its callback reports
        // completion later, during Pump, which waits on GetIsConnecting rather than on the
        // callback.
        nnPluginResult result = WiiUAutoConnectPlugin.ConnectAsync(r => Console.WriteLine("network: connect finished, failed " + r.isFail), null);
        Console.WriteLine("network: connecting, failed " + result.isFail);
        Pump(() => !WiiUAutoConnectPlugin.GetIsConnecting());
        bool connected = false;
        WiiUAutoConnectPlugin.CheckIsApplicationConnected(ref connected);
        Console.WriteLine("network: connected " + connected);
        WiiUAutoConnectPlugin.Close(r => Console.WriteLine("network: closed, failed " + r.isFail));
        Pump(() => !WiiUAutoConnectPlugin.GetIsClosing());
        WiiUAutoConnectPlugin.CheckIsApplicationConnected(ref connected);
        Console.WriteLine("network: connected " + connected);
        result = WiiUAutoConnectPlugin.Connect(null);
        WiiUAutoConnectPlugin.CheckIsApplicationConnected(ref connected);
        Console.WriteLine("network: connected again at once, failed " + result.isFail + ", connected " + connected);

        MiiBridge.Finalize_Lib();
        HeadlessPlayer.Quit();
    }

    // Posts through the composer with a screenshot of one colour fading to black, and the game's app data.
    static void Post(Miiverse miiverse, string text, string topic, Color colour)
    {
        Texture2D screenshot = new Texture2D(800, 450);
        Color[] pixels = new Color[800 * 450];
        for (int i = 0; i < pixels.Length; i++)
        {
            // i % 800 is the pixel's column, so brightness rises linearly across each row. Column
            // 0 is black, and column 400 (i = 400, 1200, ...) gets half of each channel.
            float f = i % 800 / 800f;
            pixels[i] = new Color(colour.r * f, colour.g * f, colour.b * f, 1f);
        }
        screenshot.SetPixels(pixels);
        PostParameters p = PostParameters.Instance();
        p.text = text;
        p.topic = topic;
        // The app data records the text length: "Cleared world 1 without a scratch" gives level=33
        // and the second post gives level=38. Search decodes it back as UTF-8.
        p.appData = Encoding.UTF8.GetBytes("level=" + text.Length);
        p.AttachScreenshot(screenshot);
        miiverse.MakePost(p);
        // The composer is a system applet: the game is paused while it runs and resumes after.
        HeadlessPlayer.Pause(true);
        HeadlessPlayer.Pause(false);
    }

    static List<MiiversePost> Search(Miiverse miiverse, string key)
    {
        SearchParameters search = miiverse.GetSearchParameters();
        search.searchKey = key;
        search.postsToDownload = 10;
        // The id is captured so that the completion handler can ignore results of other searches
        // raised on the same event.
        int id = search.ID;
        bool done = false;
        List<MiiversePost> posts = null;
        Action<Miiverse, SearchParameters, List<MiiversePost>> completed = (m, s, list) =>
        {
            // |= keeps done true once it is set. posts is replaced only when the ids match, so a
            // later unrelated completion clears neither.
            done |= s.ID == id;
            posts = s.ID == id ? list : posts;
        };
        miiverse.OnSearchCompleted += completed;
        miiverse.AsynchFetch(search);
        Pump(() => done);
        // The handler is removed after waiting, so repeated Search calls do not stack handlers on
        // the event. If Pump gave up, posts is still null and is returned as null.
        miiverse.OnSearchCompleted -= completed;
        Console.WriteLine("search '" + key + "': " + (posts == null || posts.Count == 0 ? "no posts found" : posts.Count + " found"));
        foreach (MiiversePost p in posts ?? new List<MiiversePost>())
        {
            Console.WriteLine("  " + p.postID + " " + p.miiNickname + ": \"" + p.bodyText + "\" in " + p.topic + ", app data " + Encoding.UTF8.GetString(p.appDataBytes));
        }
        return posts;
    }

    // Runs frames until done, giving the plugins' threads time between frames.
    static void Pump(Func<bool> done)
    {
        // At most 1000 rounds of one frame plus a 2 ms sleep. The loop ends silently on timeout,
        // and the caller checks its own state.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            HeadlessPlayer.RunFrames(1);
            Thread.Sleep(2);
        }
    }

    static uint Checksum(byte[] bytes, int start, int count)
    {
        uint hash = 2166136261;
        for (int i = start; i < start + count; i++)
        {
            // Each byte is XORed into the hash and the product wraps modulo 2^32, since uint
            // multiplication is unchecked by default. start + count must stay within the array.
            hash = (hash ^ bytes[i]) * 16777619;
        }
        return hash;
    }
}
