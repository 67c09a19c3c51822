/*
 * Two tests drive a headless game run through its menus to check save persistence. The first saves
 * progress, reboots on the same data folder and expects the title screen's A press to restore it.
 * The second puts a four-byte file where the save lives, then expects defaults and an unchanged
 * file after saving.
 */
using System.IO;
using Xunit;
using UnityEngine;

public class SaveDataTests
{
    // The title's A loads the save that an earlier run left in the data folder.
    [Fact]
    public void TitleALoadsTheSaveOfAnEarlierRun()
    {
        GameRun.ToMainMenu();
        GameRun.Data.UnlockedLevels = 12;
        GameRun.Data.Levels[11].BestTime = 61234;
        GameRun.Data.Levels[11].RareCollected = true;
        SaveLoadManagerRefresh.Instance.SaveProgress(false);

        // Rebooting on the same DataFolder lets the new run read the file that SaveProgress just
        // wrote.
        GameRun.Boot(GameRun.DataFolder);
        GameRun.Reach(MenuScenes.Splash, 20f);
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.MainMenu);
        Assert.Equal(12, GameRun.Data.UnlockedLevels);
        Assert.Equal(61234, GameRun.Data.Levels[11].BestTime);
        Assert.True(GameRun.Data.Levels[11].RareCollected);
    }

    [Fact]
    public void ACorruptSaveFileFallsBackToTheDefaultsAndIsNotOverwritten()
    {
        GameRun.ToTitle();
        string file = Path.Combine(GameRun.DataFolder, "SaveData", "LevelData.dat");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // These exact bytes are compared at the end to show the save did not replace them.
        File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4 });

        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.MainMenu);
        // One unlocked level, a full-length level array and a zero best time are the defaults
        // expected when the file can't be read.
        Assert.Equal(1, GameRun.Data.UnlockedLevels);
        Assert.Equal(GameData.MAX_LEVELS, GameRun.Data.Levels.Length);
        Assert.Equal(0, GameRun.Data.Levels[11].BestTime);

        // Saving stays off, so the defaults do not overwrite the unreadable file.
        SaveLoadManagerRefresh.Instance.SaveProgress(false);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(file));
    }
}
