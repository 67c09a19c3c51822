/*
 * Drives the booted game's menus headlessly and checks what they show and save. Each test starts
 * from a scene that GameRun reaches, presses or touches through HeadlessPlayer, runs frames or
 * seconds so the menu can react, and then asserts on the current scene, a named text, the selected
 * button, or files under GameRun.DataFolder. Unlocks and level stats are set by writing
 * GameRun.Data before the step that reads them, so no playthrough is needed. Small private helpers
 * chain the navigation steps that several tests share, and they must be called from the scene each
 * one expects.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BootShowsBothLogosThenTheTitle()
    {
        GameRun.ToTitle();
        // Only log lines that start with "scene " are kept, so the equality checks the exact order
        // of scene loads: any extra or missing load fails it.
        string[] scenes = System.Array.FindAll(GameRun.Output.ToString().Split('\n'), line => line.StartsWith("scene "));
        Assert.Equal(new[] { "scene " + MenuScenes.BytesLogo, "scene " + MenuScenes.SplashLogo, "scene " + MenuScenes.Splash }, scenes);
        Assert.Equal("PRESS A TO START", GameRun.Text("PressA"));
    }

    [Fact]
    public void TitleACreatesTheSaveAndOpensTheMainMenu()
    {
        GameRun.ToTitle();
        // The save must be absent before A is pressed, so its creation can only come from the
        // title's A press.
        string save = Path.Combine(GameRun.DataFolder, "SaveData", "LevelData.dat");
        Assert.False(File.Exists(save));
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.MainMenu);
        Assert.True(File.Exists(save));
        Assert.Equal("VER 0.1.25A", GameRun.Text("Version"));
        // The main menu opens with its cursor on PlayGame.
        Assert.Equal("PlayGame", GameRun.SelectedName);
    }

    [Fact]
    public void MainMenuBReturnsToTheTitle()
    {
        GameRun.ToMainMenu();
        // B on the main menu goes back to the title scene, and A there must open the main menu
        // again.
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.Splash);
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.MainMenu);
    }

    /// <summary>
    /// Each row pairs a main menu button with the scene it opens. After B, the cursor is back on
    /// PlayGame rather than on the button that was chosen.
    /// </summary>
    [Theory]
    [InlineData("PlayGame", MenuScenes.PlayGame)]
    [InlineData("Leaderboards", MenuScenes.Leaderboard)]
    [InlineData("Help", MenuScenes.Help)]
    [InlineData("Achievements", MenuScenes.Achievements)]
    public void MainMenuButtonsOpenTheirMenus(string button, string scene)
    {
        GameRun.ToMainMenu();
        GameRun.Choose(button);
        GameRun.Reach(scene);
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.MainMenu);
        Assert.Equal("PlayGame", GameRun.SelectedName);
    }

    [Fact]
    public void MarathonHuntStaysClosedUntilTheSaveUnlocksIt()
    {
        GameRun.ToMainMenu();
        GameRun.Choose("MarathonHunt");
        // Two seconds is time enough for a scene change to start, so still being on the main menu
        // means the choice was refused.
        HeadlessPlayer.RunSeconds(2);
        Assert.Equal(MenuScenes.MainMenu, GameRun.Scene);

        // The unlock is changed only in memory and the cursor is still on MarathonHunt, so the
        // next A shows that the flag is read when the button is pressed.
        GameRun.Data.BonusUnlocked = true;
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.MarathonHunt);
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.MainMenu);
    }

    [Fact]
    public void DifficultyCyclesAndIsSaved()
    {
        GameRun.ToPlayMenu();
        Assert.Equal(": NORMAL", GameRun.Text("DifficultyMode"));
        // Choosing Difficulty already steps it once: NORMAL becomes HARD. Each A after that steps
        // it again, through INSANE and NORMAL, so the cycle holds three values.
        GameRun.Choose("Difficulty");
        HeadlessPlayer.RunFrames(2);
        Assert.Equal(": HARD", GameRun.Text("DifficultyMode"));
        HeadlessPlayer.Press("A");
        HeadlessPlayer.RunFrames(2);
        Assert.Equal(": INSANE", GameRun.Text("DifficultyMode"));
        HeadlessPlayer.Press("A");
        HeadlessPlayer.RunFrames(2);
        Assert.Equal(": NORMAL", GameRun.Text("DifficultyMode"));
        HeadlessPlayer.Press("A");
        HeadlessPlayer.RunFrames(2);
        // After four steps the value is HARD again, and it is read back from the file on disk
        // without leaving the menu, so the change was saved at once.
        GameData saved = GameData.DeserializeExternal(Path.Combine(GameRun.DataFolder, "SaveData", "LevelData.dat"));
        Assert.Equal((int)Globals.Difficulty.HARD, saved.Difficulty);
    }

    [Fact]
    public void GauntletToggleNeedsTheUnlockFromTheSave()
    {
        GameRun.ToPlayMenu();
        GameRun.Choose("GauntletMode");
        HeadlessPlayer.RunFrames(2);
        // Without the unlock, choosing the toggle leaves it OFF.
        Assert.Equal(": OFF", GameRun.Text("GauntletModeValue"));

        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.MainMenu);
        // 41 unlocked levels opens the toggle. The play menu is left first and then opened again
        // so that it reads the new value when it opens.
        GameRun.Data.UnlockedLevels = 41;
        GameRun.OpenPlayMenu();
        Assert.Equal("NEW", GameRun.Text("New"));
        GameRun.Choose("GauntletMode");
        HeadlessPlayer.RunFrames(2);
        // Turning gauntlet mode on gives 99 lives, forces HARD difficulty, and hides the NEW
        // marker.
        Assert.Equal(": 99 LIVES", GameRun.Text("GauntletModeValue"));
        Assert.Equal(": HARD", GameRun.Text("DifficultyMode"));
        Assert.Null(GameRun.Text("New"));
        HeadlessPlayer.Press("A");
        HeadlessPlayer.RunFrames(2);
        Assert.Equal(": OFF", GameRun.Text("GauntletModeValue"));
        // A second A turns it off again, and GameData stores the menu's own OFF constant.
        Assert.Equal(PlayGameMenuManager.GAUNTLET_MODE_OFF, GameRun.Data.GauntletLives);
    }

    [Fact]
    public void DifficultyInGauntletModeShowsTheFixedNotice()
    {
        GameRun.ToGauntletPlayMenu();
        GameRun.Choose("Difficulty");
        HeadlessPlayer.RunFrames(2);
        // In gauntlet mode, choosing Difficulty leaves it at HARD and shows the fixed-difficulty
        // hint instead.
        Assert.Equal(": HARD", GameRun.Text("DifficultyMode"));
        Assert.Equal("DIFFICULTY LEVEL IS FIXED WHEN IN GAUNTLET MODE AND CANNOT BE ADJUSTED!", GameRun.Text("Hint"));
    }

    [Fact]
    public void PlayMenuLeadsToWorldSelectAndControls()
    {
        ToWorldSelect();
        // B from world select goes back to the play menu, where Controls opens its own scene.
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.PlayGame);
        GameRun.Choose("Controls");
        GameRun.Reach(MenuScenes.Controls);
        Assert.Equal("CONTROLS", GameRun.Text("ControlsImage/Title"));
    }

    [Theory]
    [InlineData("QuickPlay", "GameplaySceneRefresh")]
    [InlineData("Tutorial", "TutorialSceneRefresh")]
    public void QuickPlayAndTutorialCloseTheDoorsAndLoadTheirScene(string button, string scene)
    {
        GameRun.ToPlayMenu();
        GameRun.Choose(button);
        // No menu scene is awaited here. The test waits up to five seconds for the target scene's
        // name in the log.
        Assert.True(GameRun.RunUntil(() => GameRun.Output.ToString().Contains("scene " + scene), 5f), GameRun.Output.ToString());
    }

    private static void ToWorldSelect()
    {
        GameRun.ToMainMenu();
        OpenWorldSelect();
    }

    // From the main menu, through the Play menu.
    private static void OpenWorldSelect()
    {
        GameRun.OpenPlayMenu();
        GameRun.Choose("LevelSelect");
        GameRun.Reach(MenuScenes.WorldSelect);
        // The stats texts appear some time after the scene is reached, so SGrades being non-null
        // marks the screen as ready.
        Assert.True(GameRun.RunUntil(() => GameRun.Text("SGrades") != null, 3f));
    }

    [Fact]
    public void WorldSelectScrollsShowsStatsAndRefusesLockedWorlds()
    {
        GameRun.ToMainMenu();
        // 11 unlocked levels opens the second world but not the third.
        GameRun.Data.UnlockedLevels = 11;
        GameRun.Data.Levels[1].RareCollected = true;
        // A collected rare cog and grade 0 on level 1 each count once, giving the 1/10 figures
        // below.
        GameRun.Data.Levels[1].Grade = 0;
        OpenWorldSelect();
        Assert.Equal("LOKI TREE", GameRun.Text("Title"));
        Assert.Equal("RARE COGS:   1/10", GameRun.Text("RareCogs"));
        Assert.Equal("S GRADES:   1/10", GameRun.Text("SGrades"));

        HeadlessPlayer.Press("Right");
        HeadlessPlayer.RunFrames(2);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Title") == "SHARD CAVES", 3f));
        Assert.Equal("RARE COGS:   0/10", GameRun.Text("RareCogs"));

        // A second Right stays on SHARD CAVES because the third world is still locked.
        HeadlessPlayer.Press("Right");
        HeadlessPlayer.RunSeconds(1);
        Assert.Equal("SHARD CAVES", GameRun.Text("Title"));

        HeadlessPlayer.Press("Left");
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Title") == "LOKI TREE", 3f));
    }

    [Fact]
    public void WorldSelectAEntersLevelSelectAndBReturns()
    {
        ToWorldSelect();
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.LevelSelect);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Attempts") != null, 3f));
        Assert.Equal("FREE SPIRIT", GameRun.Text("Title"));
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.WorldSelect);
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.PlayGame);
    }

    [Fact]
    public void WorldSelectStillWorksAfterAReturnToTheTitle()
    {
        GameRun.ToMainMenu();
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.Splash);
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.MainMenu);
        OpenWorldSelect();
        Assert.Equal("LOKI TREE", GameRun.Text("Title"));
        // Returning to the title and back must leave world select working: no exception is logged,
        // and A still enters a level.
        Assert.DoesNotContain("Exception", GameRun.Output.ToString());
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.LevelSelect);
    }

    [Fact]
    public void TouchingTheCentredWorldEntersIt()
    {
        ToWorldSelect();
        // 427 is half of 854, the GamePad width used by the settings test, so this touch lands on
        // the horizontal centre, where the current world sits.
        HeadlessPlayer.Touch(427, 240);
        GameRun.Reach(MenuScenes.LevelSelect);
    }

    [Fact]
    public void LevelSelectScrollsShowsStatsAndRefusesLockedLevels()
    {
        GameRun.ToMainMenu();
        // 2 unlocked levels opens level 2 only. Its stats are set so that their formatting can be
        // checked.
        GameRun.Data.UnlockedLevels = 2;
        GameRun.Data.Levels[2].BestTime = 61234;
        GameRun.Data.Levels[2].BestScore = 4200;
        GameRun.Data.Levels[2].Attempts = 3;
        OpenWorldSelect();
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.LevelSelect);
        HeadlessPlayer.Press("Right");
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Title") == "GENTLE GUST" && GameRun.Text("Attempts") != null, 3f));
        // 61234 ms is 1 minute, 1 second and 234 ms, shown as 01:01:234. The score is padded to
        // eight digits.
        Assert.Equal("BEST TIME:   01:01:234", GameRun.Text("BestTime"));
        Assert.Equal("BEST SCORE:   00004200", GameRun.Text("BestScore"));
        // The stored 3 attempts is shown as 004.
        Assert.Equal("ATTEMPTS:   004", GameRun.Text("Attempts"));

        // Level 3 is locked, so the cursor stays put.
        HeadlessPlayer.Press("Right");
        HeadlessPlayer.RunSeconds(1);
        Assert.Equal("GENTLE GUST", GameRun.Text("Title"));

        HeadlessPlayer.Press("A");
        Assert.True(GameRun.RunUntil(() => GameRun.Output.ToString().Contains("scene GameplaySceneRefresh"), 5f));
        // Starting level 2 records it as the current level and 1 as the current world.
        Assert.Equal(2, GameRun.Data.CurrentLevel);
        Assert.Equal(1, GameRun.Data.CurrentWorld);
    }

    // Presses Right until the cursor stops, and gives the level title shown there.
    private static string LastLevelTitle()
    {
        // Ten presses with half a second each give the cursor more moves than it can make, so it
        // ends on the last open level.
        for (int i = 0; i < 10; i++)
        {
            HeadlessPlayer.Press("Right");
            HeadlessPlayer.RunSeconds(0.5f);
        }
        return GameRun.Text("Title");
    }

    [Fact]
    public void LevelSelectOpensAllOfAnEarlierWorldAndTheUnlockedPartOfTheFurthest()
    {
        GameRun.ToMainMenu();
        // 12 unlocked levels opens all of the first world, which ends at EARTH SHAKER, and the
        // second world up to its second level, ICICLE.
        GameRun.Data.UnlockedLevels = 12;
        OpenWorldSelect();
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.LevelSelect);
        Assert.Equal("EARTH SHAKER", LastLevelTitle());
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.WorldSelect);
        HeadlessPlayer.Press("Right");
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Title") == "SHARD CAVES", 3f));
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.LevelSelect);
        Assert.Equal("ICICLE", LastLevelTitle());
    }

    [Fact]
    public void HowToPlayCyclesItsPagesWithX()
    {
        GameRun.ToHelp();
        GameRun.Choose("HowToPlay");
        GameRun.Reach(MenuScenes.HowToPlay);
        Assert.Equal("CONTROLS", GameRun.Text("ControlsImage/Title"));
        // Only the page being shown has a title, so the other pages' titles read as null.
        Assert.Null(GameRun.Text("HowToPlayImage/Title"));
        // X moves through three pages in order, CONTROLS, HOW TO PLAY and LEGEND, and then wraps
        // back to CONTROLS.
        HeadlessPlayer.Press("X");
        HeadlessPlayer.RunFrames(1);
        Assert.Equal("HOW TO PLAY", GameRun.Text("HowToPlayImage/Title"));
        HeadlessPlayer.Press("X");
        HeadlessPlayer.RunFrames(1);
        Assert.Equal("LEGEND", GameRun.Text("LegendImage/Title"));
        HeadlessPlayer.Press("X");
        HeadlessPlayer.RunFrames(1);
        Assert.Equal("CONTROLS", GameRun.Text("ControlsImage/Title"));
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.Help);
    }

    [Fact]
    public void HelpControlsReturnsWithB()
    {
        GameRun.ToHelp();
        GameRun.Choose("Controls");
        GameRun.Reach(MenuScenes.Controls);
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.Help);
    }

    [Fact]
    public void CreditsScrollAndHoldingASpeedsThemUp()
    {
        GameRun.ToHelp();
        GameRun.Choose("Credits");
        GameRun.Reach(MenuScenes.Credits);
        RectTransform credits = GameObject.Find("CreditsText").GetComponent<RectTransform>();
        // The credits' upward movement in one second without input is the baseline for the held-A
        // speed.
        float start = credits.anchoredPosition.y;
        HeadlessPlayer.RunSeconds(1);
        float slow = credits.anchoredPosition.y - start;
        Assert.True(slow > 0);
        start = credits.anchoredPosition.y;
        HeadlessPlayer.Hold("A", 1);
        float fast = credits.anchoredPosition.y - start;
        // Holding A for one second must move the credits more than three times as far. The failure
        // message gives both distances.
        Assert.True(fast > slow * 3, "slow " + slow + " fast " + fast);
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.Help);
    }

    private static void ToSettings()
    {
        GameRun.ToHelp();
        GameRun.Choose("Settings");
        GameRun.Reach(MenuScenes.Settings);
    }

    [Fact]
    public void SettingsUpAndDownMoveOneRowAPress()
    {
        ToSettings();
        Assert.Equal("MusicVolume", GameRun.SelectedName);
        foreach ((string button, string selected) in new[] { ("Down", "SFXVolume"), ("Down", "GamePadMusicVolume"), ("Up", "SFXVolume") })
        {
            HeadlessPlayer.Press(button);
            // Three frames after each press show that one press moves the selection exactly one
            // row.
            HeadlessPlayer.RunFrames(3);
            Assert.Equal(selected, GameRun.SelectedName);
        }
    }

    // Left/Right move the selected slider by a tenth; the TV music one takes only a drag on the GamePad screen,
// and each Left/Right press on it is reverted.
    [Fact]
    public void SettingsSlidersChangeTheVolumesAndBSavesThem()
    {
        ToSettings();
        // Converts positions on a 1920-wide layout to the 854-wide GamePad: the drag runs from x
        // 860 to 1160, that is about 382 to 516, at a height of 690, about 307.
        const float toPad = 854f / 1920f;
        HeadlessPlayer.Drag(860 * toPad, 690 * toPad, 1160 * toPad, 690 * toPad);
        Assert.Equal(0.5f, AudioManagerRefresh.MusicVolume, 3);
        Assert.Equal(0.5f, AudioManagerRefresh.audios.volume, 3);
        // Right presses on the TV music slider leave its volume at the 0.5 that the drag set.
        for (int press = 0; press < 3; press++)
        {
            HeadlessPlayer.Press("Right");
            HeadlessPlayer.RunFrames(1);
            Assert.Equal(0.5f, AudioManagerRefresh.MusicVolume, 3);
        }
        // Each step moves down one row, checks which slider is selected, and then nudges that
        // slider once.
        foreach ((string button, string slider) in new[] { ("Right", "SFXVolume"), ("Right", "GamePadMusicVolume"), ("Left", "GamePadSFXVolume") })
        {
            HeadlessPlayer.Press("Down");
            HeadlessPlayer.RunFrames(2);
            Assert.Equal(slider, GameRun.SelectedName);
            HeadlessPlayer.Press(button);
            HeadlessPlayer.RunFrames(1);
        }
        Assert.Equal(0.3f, AudioManagerRefresh.SFXVolume, 3);
        Assert.Equal(0.1f, AudioManagerRefresh.gamepadaudios.volume, 3);
        Assert.Equal(0.1f, AudioManagerRefresh.GamePadSFXVolume, 3);

        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.Help);
        // The GamePad music volume is checked through the PlayerPrefs API.
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("SOUND_VOLUME_GAMEPAD_MUSIC"), 3);
        // The GamePad SFX volume is read from the raw prefs file: the third tab-separated field,
        // parsed with the invariant culture so that the decimal point does not depend on the
        // machine.
        string prefs = System.Array.Find(File.ReadAllLines(Path.Combine(GameRun.DataFolder, "PlayerPrefs.txt")), line => line.Contains("SOUND_VOLUME_GAMEPAD_SFX"));
        Assert.Equal(0.1f, float.Parse(prefs.Split('\t')[2], System.Globalization.CultureInfo.InvariantCulture), 3);
        // The TV music and SFX volumes are written to the save file when B leaves the menu.
        GameData saved = GameData.DeserializeExternal(Path.Combine(GameRun.DataFolder, "SaveData", "LevelData.dat"));
        Assert.Equal(0.5f, saved.MusicVolume, 3);
        Assert.Equal(0.3f, saved.SFXVolume, 3);
    }

    private static void ToLeaderboardMenu()
    {
        GameRun.ToMainMenu();
        GameRun.OpenLeaderboardMenu();
    }

    [Fact]
    public void LeaderboardSelectCyclesTheWorlds()
    {
        ToLeaderboardMenu();
        Assert.Equal("LOKI TREE", GameRun.Text("World"));
        Assert.Equal("FREE SPIRIT", GameRun.Text("Level1"));
        HeadlessPlayer.Press("Select");
        HeadlessPlayer.RunFrames(1);
        // Select steps the world: one press gives SHARD CAVES, and three more bring LOKI TREE
        // back, so four worlds are in the cycle.
        Assert.Equal("SHARD CAVES", GameRun.Text("World"));
        Assert.Equal("ICICLE", GameRun.Text("Level2"));
        for (int i = 0; i < 3; i++)
        {
            HeadlessPlayer.Press("Select");
            HeadlessPlayer.RunFrames(1);
        }
        Assert.Equal("LOKI TREE", GameRun.Text("World"));
    }

    [Fact]
    public void LeaderboardLevelOpensItsBoard()
    {
        ToLeaderboardMenu();
        GameRun.Choose("Level3");
        GameRun.Reach(MenuScenes.BoardGG);
        // The board's heading joins the world name, the two-digit level number and the level
        // title.
        Assert.True(GameRun.RunUntil(() => GameRun.Text("World") == "LOKI TREE : 03 : SPRING ROOTS", 5f), HeadlessPlayer.Show());
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.Leaderboard);
    }

    [Fact]
    public void MoreThanNineBoardRequestsShowTheLimitHint()
    {
        ToLeaderboardMenu();
        const string limit = "LEADERBOARD DOWNLOAD LIMIT REACHED. PLEASE WAIT A FEW MINUTES BEFORE TRYING AGAIN";
        int visits = 0;
        // Each loop opens the board of the selected level and comes back. The cap of 15 visits
        // keeps the loop finite if the hint never appears.
        while (GameRun.Text("Hint") != limit && visits < 15)
        {
            HeadlessPlayer.Press("A");
            HeadlessPlayer.RunFrames(2);
            // Once the limit is reached, A shows the hint instead of opening a board, so BoardGG
            // must not be awaited.
            if (GameRun.Text("Hint") == limit)
            {
                break;
            }
            GameRun.Reach(MenuScenes.BoardGG);
            // A non-empty World heading is taken as the sign that the board has loaded before
            // leaving it.
            GameRun.RunUntil(() => GameRun.Text("World") != null && GameRun.Text("World").Length > 0, 5f);
            HeadlessPlayer.Press("B");
            GameRun.Reach(MenuScenes.Leaderboard);
            visits++;
        }
        Assert.Equal(limit, GameRun.Text("Hint"));
        // At least two boards must open before the limit, and the menu stays on the leaderboard
        // scene.
        Assert.True(visits > 1);
        Assert.Equal(MenuScenes.Leaderboard, GameRun.Scene);
    }

    [Fact]
    public void APressDuringAFadeIsRefused()
    {
        GameRun.ToMainMenu();
        GameRun.Choose("PlayGame");
        HeadlessPlayer.RunFrames(1);
        // One frame after the choice, the fade has not finished. B pressed now is refused, because
        // PlayGame is still reached.
        Assert.NotEqual(Fader.FadeState.FaddedOut, Fader.thisFader.State);
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.PlayGame);
    }
}
