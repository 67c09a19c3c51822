using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.WiiU;
using WiiUPlugins;
using Xunit;

// The share from the results screen through the GamePad camera, the post and its error, and the
// boards: the gauntlet time order with the player's own row, an empty level board, the Marathon Hunt
// pages. (The player's own row on a level board: OnlineServicesTests.)
public class LeaderboardTests
{
    [DllImport("OLVPlugin")]
    private static extern void OLV_SetPostError(uint code);

    // Quick Play of level 1 up to the results screen with its board and share button.
    private static void PlayToResults()
    {
        GameRun.ToPlayMenu();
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
        PlayToResults();
        OLV_SetPostError(1159100);
        HeadlessPlayer.Press("Select");
        Assert.True(GameRun.RunUntil(() => Count("error viewer: Code 1159100") == 1, 2f), GameRun.Output.ToString());
        Assert.Contains("WiiUAdapter: On Resume: ErrorViewer", GameRun.Output.ToString());
        Assert.Equal(0, Count("Miiverse : posted"));
    }

    // Two accounts with their own data folders and one servers' folder finish the gauntlet, Ann
    // faster; Bob sees Ann first, and his own row under the list.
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
            Assert.True(GameRun.RunUntil(() => Board().Contains(name + " 00:"), 5f), HeadlessPlayer.Show());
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
