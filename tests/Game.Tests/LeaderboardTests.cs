using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.WiiU;
using WiiUPlugins;
using Xunit;

// The share from the results screen through the GamePad camera, the post and its error, the results'
// own row, and the boards: the level and gauntlet boards' arrows, the gauntlet time order with the
// player's own row, an empty level board, the Marathon Hunt pages. (The player's own row on a level
// board: OnlineServicesTests.)
public class LeaderboardTests
{
    [DllImport("OLVPlugin")]
    private static extern void OLV_SetPostError(uint code);

    // Quick Play of level 1, from the main menu, up to the results screen with its board and share button.
    private static void PlayToResults()
    {
        GameRun.OpenPlayMenu();
        GameRun.Choose("QuickPlay");
        GameRun.Reach(GameplayScenes.Gameplay, 20f);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Share") == "SELECT: POST TO MIIVERSE", 60f), GameRun.Output.ToString());
    }

    private static int Count(string text)
    {
        return GameRun.Output.ToString().Split('\n').Count(l => l.Contains(text));
    }

    private static string Board()
    {
        return string.Join(" ", HeadlessPlayer.Texts().Where(t => t.Path.Contains("/Results/")).Select(t => t.Text));
    }

    [Fact]
    public void SelectOnTheResultsPostsTheGamePadScreenAndSharesAgain()
    {
        GameRun.ToMainMenu();
        PlayToResults();
        Assert.Equal(0, Count("Unable to load WiiU camera Adapter"));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Camera>(), c => c.targetDisplay == 1);
        foreach (int posts in new[] { 1, 2 })
        {
            HeadlessPlayer.Press("Select");
            Assert.True(GameRun.RunUntil(() => Count("Miiverse : posted") == posts, 2f), GameRun.Output.ToString());
        }
        Assert.Equal(2, Count("Miiverse : got screenshot"));
        bool cancelled;
        Assert.All(MiiverseBridge.DownloadPosts("", 2, false, null, out cancelled), p => Assert.Equal("Completed LOKI TREE: FREE SPIRIT", p.bodyText));
    }

    [Fact]
    public void AComposerErrorShowsTheErrorDialogAndTheGamePadTexturesAreMadeAgain()
    {
        GameRun.ToMainMenu();
        PlayToResults();
        OLV_SetPostError(1159100);
        HeadlessPlayer.Press("Select");
        Assert.True(GameRun.RunUntil(() => Count("error viewer: Code 1159100") == 1, 2f), GameRun.Output.ToString());
        Assert.Contains("WiiUAdapter: On Resume: ErrorViewer", GameRun.Output.ToString());
        Assert.Equal(0, Count("Miiverse : posted"));
    }

    // Ann then Bob finish level 1 with the same score: the row under the divider is each one's own,
    // also Ann's at the top of the list around her.
    [Fact]
    public void TheResultsShowThePlayersOwnRowUnderTheTopFive()
    {
        GameRun.AsAccounts(new[] { "Ann", "Bob" }, (name, i) =>
        {
            PlayToResults();
            Assert.True(GameRun.RunUntil(() => GameRun.Text("RowPlayer/Name") != null, 5f), HeadlessPlayer.Show());
            Assert.Equal("#" + (i + 1) + " " + name, GameRun.Text("RowPlayer/Position") + " " + GameRun.Text("RowPlayer/Name"));
        });
        Assert.Equal("Bob", GameRun.Text("Row2/Name"));
    }

    // Twelve players on the board of the given category, the first scoring most.
    private static void SeedBoard(uint category)
    {
        for (uint player = 100; player < 112; player++)
        {
            WiiUNexPlugin.WUNP_RANKINGSCORE score = new WiiUNexPlugin.WUNP_RANKINGSCORE { category = category, score = 1000 - player, orderBy = WiiUNexPlugin.OrderBy.DESC };
            NexServer.Current.Answer(new NexRequest { asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADSCORE, principalId = player, args = new object[] { score, 0UL } });
        }
    }

    // Presses the button on a board, which shows what it asks for from a new download.
    private static void PressOnBoard(string button, Func<string> shown, string expected)
    {
        int downloads = Count("downloading rank data");
        HeadlessPlayer.Press(button);
        HeadlessPlayer.RunSeconds(1);
        Assert.True(Count("downloading rank data") > downloads, button + " sent no request");
        Assert.StartsWith(expected, shown());
    }

    // Down pages on, a Down past the last page stays on it, and Up goes back.
    private static void PageDownAndUp()
    {
        Assert.True(GameRun.RunUntil(() => Board().StartsWith("#1 "), 5f), HeadlessPlayer.Show());
        foreach ((string button, string first) in new[] { ("Down", "#11 "), ("Down", "#11 "), ("Up", "#1 ") })
        {
            PressOnBoard(button, Board, first);
        }
    }

    // Right and Left change the level board's level; A reloads.
    [Fact]
    public void TheLevelBoardsArrowsChangeItsLevelAndPage()
    {
        GameRun.ToMainMenu();
        SeedBoard(0);
        GameRun.OpenBoard("Level1", MenuScenes.BoardGG);
        PageDownAndUp();
        foreach ((string button, string level) in new[] { ("Right", "02 : GENTLE GUST"), ("Left", "01 : FREE SPIRIT"), ("A", "01 : FREE SPIRIT") })
        {
            PressOnBoard(button, () => GameRun.Text("World"), "LOKI TREE : " + level);
        }
    }

    [Fact]
    public void UpAndDownPageTheGauntletBoard()
    {
        GameRun.ToMainMenu();
        SeedBoard(200);
        GameRun.OpenBoard("GauntletMode", MenuScenes.BoardGM);
        PageDownAndUp();
    }

    // Two accounts with their own data folders and one servers' folder finish the gauntlet, Ann
    // faster; each sees their own row under the list, Ann at the top of it, and Bob sees Ann first.
    [Fact]
    public void TheGauntletTimeBoardRanksTheFastestFirstAndShowsThePlayersOwnRow()
    {
        int[] times = { 40123, 50456 };
        GameRun.AsAccounts(new[] { "Ann", "Bob" }, (name, i) =>
        {
            PlayerPrefs.SetInt("gauntlet_complete", 1);
            PlayerPrefs.SetInt("gauntlet_complete_lives", 50);
            PlayerPrefs.SetInt("gauntlet_complete_time", times[i]);
            GameRun.OpenBoard("GauntletMode", MenuScenes.BoardGM);
            Assert.True(GameRun.RunUntil(() => GameRun.Text("ShowHiScores") != null, 5f), HeadlessPlayer.Show());
            HeadlessPlayer.Press("X");
            string own = "#" + (i + 1) + " " + name + " " + (i == 0 ? "00:40:123" : "00:50:456");
            Assert.True(GameRun.RunUntil(() => Board().EndsWith(own + " " + own), 5f), HeadlessPlayer.Show());
        });
        Assert.Equal("#1 Ann 00:40:123 #2 Bob 00:50:456 #2 Bob 00:50:456", Board());
    }

    [Fact]
    public void XOnAnEmptyLevelBoardShowsItsEmptyTimes()
    {
        GameRun.ToMainMenu();
        GameRun.OpenBoard("Level4", MenuScenes.BoardGG);
        Assert.True(GameRun.RunUntil(() => Board() == "#0 No Scores Posted Yet 0", 5f), HeadlessPlayer.Show());
        HeadlessPlayer.Press("X");
        Assert.True(GameRun.RunUntil(() => Board() == "#0 No Times Posted Yet 00:00:00", 5f), HeadlessPlayer.Show());
        HeadlessPlayer.RunSeconds(1);
        Assert.Equal(MenuScenes.BoardGG, GameRun.Scene);
        Assert.Equal("BEST TIMES", GameRun.Text("SubTitle"));
    }

    [Fact]
    public void DownOnTheMarathonHuntBoardShowsItsSecondPage()
    {
        GameRun.ToMainMenu();
        GameRun.OpenBoard("MarathonHunt", MenuScenes.BoardMH);
        Assert.StartsWith("#1 GEAR GAUNTLET11 00010000 #2", Board());
        HeadlessPlayer.Press("Down");
        Assert.True(GameRun.RunUntil(() => Board().StartsWith("#11 GEAR GAUNTLET21 00010000 #12"), 3f), HeadlessPlayer.Show() + GameRun.Output);
        Assert.Equal(0, Count("error:"));
    }
}
