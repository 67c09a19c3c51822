using System;
using System.IO;
using Assets.AssetsGearGauntlet.Scripts.Gameplay;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    // A clean engine with the save manager and the doors (whose spinner the storage turns off), over
    // a new data folder; returns the save file's path.
    private static string FreshDataFolder()
    {
        HeadlessPlayer.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA", folder);
        HeadlessPlayer.Build(() =>
        {
            new GameObject("SaveLoadManager", typeof(SaveLoadManagerRefresh));
            SceneKit.Doors(SceneKit.Canvas("Canvas", SceneKit.Camera()), true);
        });
        return Path.Combine(folder, "SaveData", "LevelData.dat");
    }

    [Fact]
    public void SavedProgressIsReadBackFromTheDataFolder()
    {
        string file = FreshDataFolder();
        SaveLoadManagerRefresh.Instance.CreateStorage();
        Assert.True(File.Exists(file));

        GameData data = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData;
        data.UnlockedLevels = 12;
        data.Levels[11].BestTime = 61234;
        data.Levels[11].RareCollected = true;
        SaveLoadManagerRefresh.Instance.SaveProgress(false);

        PCSaveLoadManager reader = new PCSaveLoadManager();
        reader.CreateStorage();
        Assert.Equal(12, reader.GameData.UnlockedLevels);
        Assert.Equal(61234, reader.GameData.Levels[11].BestTime);
        Assert.True(reader.GameData.Levels[11].RareCollected);
    }

    [Fact]
    public void ACorruptSaveFileFallsBackToTheDefaults()
    {
        string file = FreshDataFolder();
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4 });

        SaveLoadManagerRefresh.Instance.CreateStorage();

        GameData data = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData;
        Assert.Equal(1, data.UnlockedLevels);
        Assert.Equal(GameData.MAX_LEVELS, data.Levels.Length);
        Assert.Equal(0, data.Levels[11].BestTime);
    }
}
