using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Boots a fresh game for one test (a clean engine, the game's statics as a new process has them and
// its own data folder) and runs it as a user would, through the headless player.
internal static class GameRun
{
    public static string DataFolder { get; private set; }
    public static StringWriter Output { get; private set; }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    public static GameData Data { get { return SaveLoadManagerRefresh.Instance.saveLoadManager.GameData; } }

    public static void Boot(string dataFolder = null)
    {
        HeadlessPlayer.Reset();
        ResetGameStatics();
        DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Output = new StringWriter();
        HeadlessPlayer.Output = Output;
        global::Boot.Start(DataFolder);
    }

    private static void ResetGameStatics()
    {
        SplashManager.FirstRun = true;
        MainMenuManager.InMenu = false;
        PlayGameMenuManager.InMenu = true;
        PlayGameMenuManager.isGauntletMode = false;
        PlayGameMenuManager.Difficulty = Globals.Difficulty.NORMAL;
        LevelSelectManager.InMenu = false;
        LevelSelectManager.SelectedLevel = 0;
        MarathonHuntMenuManager.InMenu = false;
        WorldSelectManager.OrgSelected = -1;
        WorldSelectManager.SelectedWorld = 0;
        BackgroundManager.CurrentBackgroundPlaying = 0;
        AudioManagerRefresh.MusicVolume = 0.3f;
        AudioManagerRefresh.SFXVolume = 0.2f;
        AudioManagerRefresh.GamePadMusicVolume = 0f;
        AudioManagerRefresh.GamePadSFXVolume = 0.2f;
        LeaderboardsGGManager.World = 1;
        LeaderboardsGGManager.Level = 1;
        Globals.LevelImages.Clear();
        // A new process starts with empty tile registries; the engine reset destroys objects without OnDestroy.
        BaseTile.MassDelete();
        RareCollectibleTile.RareCollectibleTiles.Clear();
        TutorialTrigger.tutorialTriggers.Clear();
        Globals.WorldHorizontalDirection = Globals.HorizontalDirection.RIGHT;
    }

    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    [DllImport("libc")]
    private static extern int unsetenv(string name);

    // The account stand-in reads the process environment, which Environment.SetEnvironmentVariable leaves alone.
    public static void SetEnv(string name, string value)
    {
        Environment.SetEnvironmentVariable(name, value);
        if (value == null)
        {
            unsetenv(name);
        }
        else
        {
            setenv(name, value, 1);
        }
    }

    // Runs frame by frame until done() holds; false if it still does not after the given seconds.
    public static bool RunUntil(Func<bool> done, float seconds = 15f)
    {
        for (int frames = (int)(seconds * 60); frames > 0; frames--)
        {
            if (done())
            {
                return true;
            }
            HeadlessPlayer.RunFrames(1);
        }
        return done();
    }

    public static bool Idle
    {
        get
        {
            return Fader.thisFader != null && Fader.thisFader.State == Fader.FadeState.FaddedOut && !Fader.thisFader.InTransition
                && (DoorAnimRefresh.Instance == null || !DoorAnimRefresh.Instance.isBusy);
        }
    }

    // Waits for the scene to load and its fade and doors to settle.
    public static void Reach(string scene, float seconds = 15f)
    {
        Assert.True(RunUntil(() => Scene == scene, seconds), "expected scene " + scene + ", still in " + Scene + "\n" + Output);
        HeadlessPlayer.RunFrames(5);
        Assert.True(RunUntil(() => Idle, 5f), "scene " + scene + " never became idle\n" + Output);
        HeadlessPlayer.RunFrames(2);
    }

    public static void ToTitle()
    {
        Boot();
        Reach(MenuScenes.Splash, 20f);
    }

    public static void ToMainMenu()
    {
        ToTitle();
        HeadlessPlayer.Press("A");
        Reach(MenuScenes.MainMenu);
    }

    public static void ToPlayMenu()
    {
        ToMainMenu();
        OpenPlayMenu();
    }

    // From the main menu.
    public static void OpenPlayMenu()
    {
        Choose("PlayGame");
        Reach(MenuScenes.PlayGame);
    }

    // From the main menu.
    public static void OpenLeaderboardMenu()
    {
        Choose("Leaderboards");
        Reach(MenuScenes.Leaderboard);
    }

    // From the main menu: the Leaderboard menu, then the board that the named button opens.
    public static void OpenBoard(string button, string scene)
    {
        OpenLeaderboardMenu();
        Choose(button);
        Reach(scene);
    }

    // Runs the game once for each named account (principal ids 7, 8, ...), each with its own data folder and
    // all sharing one servers' folder, as consoles sharing the online servers would; run gets the name and
    // its index on the main menu.
    public static void AsAccounts(string[] names, Action<string, int> run)
    {
        SetEnv("GAME_SERVERS", Path.Combine(Path.GetTempPath(), "game-servers-" + Guid.NewGuid().ToString("N")));
        try
        {
            for (int i = 0; i < names.Length; i++)
            {
                SetEnv("CONSOLE_PRINCIPAL_ID", (7 + i).ToString());
                SetEnv("CONSOLE_MII_NAME", names[i]);
                ToMainMenu();
                run(names[i], i);
            }
        }
        finally
        {
            SetEnv("GAME_SERVERS", null);
            SetEnv("CONSOLE_PRINCIPAL_ID", null);
            SetEnv("CONSOLE_MII_NAME", null);
        }
    }

    // The Play menu with gauntlet mode unlocked by the save and turned on (99 lives).
    public static void ToGauntletPlayMenu()
    {
        ToMainMenu();
        Data.GauntletModeUnlocked = true;
        OpenPlayMenu();
        Choose("GauntletMode");
        HeadlessPlayer.RunFrames(2);
    }

    public static void ToHelp()
    {
        ToMainMenu();
        Choose("Help");
        Reach(MenuScenes.Help);
    }

    public static string SelectedName
    {
        get { return HeadlessPlayer.Selected == null ? null : HeadlessPlayer.Selected.name; }
    }

    // Moves the selection down, or else up (as the player does) until the named object is selected, then presses A.
    public static void Choose(string name)
    {
        foreach (string direction in new[] { "Down", "Up" })
        {
            for (int i = 0; i < 12 && SelectedName != name; i++)
            {
                HeadlessPlayer.Press(direction);
                HeadlessPlayer.RunFrames(1);
            }
        }
        Assert.Equal(name, SelectedName);
        HeadlessPlayer.Press("A");
    }

    // The text shown at the given object path (its end), or null when nothing shows there.
    public static string Text(string pathEnd)
    {
        foreach ((string path, string text) in HeadlessPlayer.Texts())
        {
            if (path == pathEnd || path.EndsWith("/" + pathEnd))
            {
                return text;
            }
        }
        return null;
    }

    public static bool Shows(string text)
    {
        return HeadlessPlayer.Show().Contains(text);
    }
}
