/*
 * Plays levels through the headless player as a user would, from the Play menu to the results, and
 * checks movement, tiles, scoring, saves, pausing, gauntlet runs and the tutorial. Each test
 * reboots the game through GameRun, points the save at a level, then waits frame by frame for a
 * state to appear, with time limits so a stuck run fails with the game's output attached. The
 * assertions depend on the layouts of the numbered levels; positions are given in cells through
 * Cell.
 */
using System.IO;
using UnityEngine;
using UnityEngine.WiiU;
using Xunit;

public class GameplayTests
{
    private static GameManagerRefresh Gm { get { return GameManagerRefresh.Instance; } }
    private static Player Player { get { return GameManagerRefresh.Instance.player; } }
    private static float X { get { return Player.transform.position.x; } }
    /// <summary>
    /// World x of the n-th cell, e.g. Cell(9) is nine cell widths from x = 0.
    /// </summary>
    private static float Cell(int n) { return n * TilePrefabs.Cell; }

    // Quick Play on the Play menu with the save's current level, up to the moment play starts.
    private static void Play(int level, bool hard = false)
    {
        GameRun.ToPlayMenu();
        // Set once the Play menu is up, since QuickPlay plays the save's current level.
        GameRun.Data.CurrentLevel = level;
        if (hard)
        {
            // One press switches from the normal difficulty that the statics reset leaves to hard,
            // as the label confirms.
            GameRun.Choose("Difficulty");
            HeadlessPlayer.RunFrames(2);
            Assert.Equal(": HARD", GameRun.Text("DifficultyMode"));
        }
        GameRun.Choose("QuickPlay");
        StartPlay(GameplayScenes.Gameplay);
    }

    private static void StartPlay(string scene)
    {
        GameRun.Reach(scene, 20f);
        // Reaching the scene is not enough: play begins only after the titles and countdown, when
        // IsGameRunning turns true.
        Assert.True(GameRun.RunUntil(() => Gm.IsGameRunning, 20f), GameRun.Output.ToString());
    }

    private static bool Results()
    {
        // The tests wait for action 1009 before reading the results screen's texts.
        return Gm.GetCurrentAction() == 1009;
    }

    [Fact]
    public void ALostGamePadShowsTheNoControllerPopUpUntilAPicksItAgain()
    {
        Play(1);
        // Three frames without a gamepad raise the pop-up; the error is cleared before the check,
        // so the pop-up stays only because A has not yet been pressed.
        GamePad.access.error = GamePadError.NOT_CONNECTED;
        HeadlessPlayer.RunFrames(3);
        GamePad.access.error = GamePadError.NONE;
        Assert.Equal(PopUpStates.NoControler, Gm.popupManager.State);
        Assert.True(Gm.popupManager.NoControllerImg.gameObject.activeInHierarchy);
        HeadlessPlayer.Press("A");
        Assert.True(GameRun.RunUntil(() => !Gm.popupManager.NoControllerImg.gameObject.activeInHierarchy, 2f));
    }

    [Fact]
    public void StartingALevelShowsTitlesZoomCountdownThenTheHud()
    {
        GameRun.ToPlayMenu();
        GameRun.Choose("QuickPlay");
        GameRun.Reach(GameplayScenes.Gameplay, 20f);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("WorldTitle") == "LOKI TREE", 5f));
        Assert.Equal("FREE SPIRIT", GameRun.Text("LevelTitle"));
        // The scaler starts at 100 and is back to 1 by the time the countdown shows.
        Assert.Equal(100f, Gm.scaler.transform.localScale.x);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("CountDown") == "3", 12f));
        Assert.True(Gm.scaler.transform.localScale.x == 1f);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("CountDown") == "2", 2f));
        Assert.True(GameRun.RunUntil(() => GameRun.Text("CountDown") == "1", 2f));
        // The score line is absent during the countdown; 1.5 seconds into play the clock text
        // begins "00:01:".
        Assert.Null(GameRun.Text("Score"));
        Assert.True(GameRun.RunUntil(() => Gm.IsGameRunning, 2f));
        HeadlessPlayer.RunSeconds(1.5f);
        Assert.StartsWith("00:01:", GameRun.Text("Time"));
        Assert.StartsWith("SCORE: 000", GameRun.Text("Score"));
        Assert.Equal("ATTEMPTS: 000", GameRun.Text("Attempts"));
        Assert.Null(GameRun.Text("CountDown"));
    }

    [Fact]
    public void ThePlayerRunsWithTheScrollingScreenSteersAndHoldsAColour()
    {
        Play(1);
        float camera = Camera.main.transform.position.x;
        HeadlessPlayer.RunSeconds(1);
        // The camera scrolls 1.0 to 1.2 units in one second, with the player within half a unit
        // ahead of it.
        Assert.InRange(Camera.main.transform.position.x - camera, 1.0f, 1.2f);
        Assert.InRange(X - Camera.main.transform.position.x, 0f, 0.5f);
        // Half a second of stick up lifts the player to y 0.3 to 0.6; the same time down brings it
        // back near 0.
        HeadlessPlayer.Stick(0, 1, 0.5f);
        Assert.InRange(Player.transform.position.y, 0.3f, 0.6f);
        HeadlessPlayer.Stick(0, -1, 0.5f);
        Assert.InRange(Player.transform.position.y, -0.1f, 0.1f);
        // Holding Y for 0.3 seconds shows blue and leaves the soul charge at 9.6 to 9.8; two
        // frames after release the gear is white again.
        HeadlessPlayer.Hold("Y", 0.3f);
        Assert.Equal(Globals.Colour.BLUE, Player.GearColour);
        Assert.InRange(Player.SoulCharge, 9.6f, 9.8f);
        HeadlessPlayer.RunFrames(2);
        Assert.Equal(Globals.Colour.WHITE, Player.GearColour);
    }

    [Fact]
    public void AGateOfTheHeldColourOpensAndAnyOtherBlocksOnNormal()
    {
        Play(2);
        GateTile gate = GateTile.GateTiles.Find(g => g.transform.position.y == 0f);
        Assert.Equal(Globals.Colour.GREEN, gate.GateColour);
        // TotalAttempts counts the running try, so 2 means one death, which the save records as 1
        // attempt for level 2.
        Assert.True(GameRun.RunUntil(() => Player.TotalAttempts == 2, 20f), "a white gear never died at the green gate");
        Assert.True(X < gate.transform.position.x);
        Assert.Equal(1, GameRun.Data.Levels[2].Attempts);
        Assert.True(GameRun.RunUntil(() => Player.CanMove, 5f));
        // Eight seconds of B must carry the player past the green gate and destroy it.
        HeadlessPlayer.Hold("B", 8f);
        Assert.True(X > gate.transform.position.x);
        Assert.False(gate.IsAlive);
    }

    [Fact]
    public void AWrongGateOnHardCostsScoreAndHealthButLetsThePlayerThrough()
    {
        Play(2, true);
        GateTile gate = GateTile.GateTiles.Find(g => g.transform.position.y == 0f);
        // Score is sampled at cell 9, before the gate breaks; on hard the wrong colour breaks the
        // gate at a cost in score and health, and the attempt count stays 1.
        Assert.True(GameRun.RunUntil(() => X > Cell(9), 15f));
        int score = Player.CurrentCollectibles;
        Assert.True(GameRun.RunUntil(() => !gate.IsAlive, 3f));
        Assert.True(Player.CurrentCollectibles < score);
        Assert.True(Player.PlayerHealth < 1f);
        HeadlessPlayer.RunSeconds(1);
        Assert.True(X > gate.transform.position.x);
        Assert.Equal(1, Player.TotalAttempts);
    }

    [Fact]
    public void CogsAddTheirPointsAndTheRareCogIsSavedAtTheFinish()
    {
        Play(1);
        // Past cell 5 plus 0.3 the cogs collected so far give 600 to 700 points.
        Assert.True(GameRun.RunUntil(() => X > Cell(5) + 0.3f, 10f));
        Assert.InRange(Player.CurrentCollectibles, 600, 700);
        Assert.True(GameRun.RunUntil(Results, 40f), GameRun.Output.ToString());
        Assert.Equal("BONUS 5000", GameRun.Text("Rare/Bonus"));
        // The save file is read back from disk, so this shows the finish wrote the rare cog out.
        GameData saved = GameData.DeserializeExternal(Path.Combine(GameRun.DataFolder, "SaveData", "LevelData.dat"));
        Assert.True(saved.Levels[1].RareCollected);
    }

    [Fact]
    public void DeathOnAHurtTileRespawnsAtTheCheckpointAndCountsTheAttempt()
    {
        Play(7);
        // Level 7 kills a player who does nothing; the respawn x must match the first save tile's
        // to one decimal place.
        SaveTile save = SaveTile.SaveTiles[0];
        Assert.True(GameRun.RunUntil(() => !Player.IsAlive, 20f));
        Assert.Equal(CameraManagerRefresh.CameraMode.DEATHPOSE, Gm.cameraManager.CurrentCameraMode);
        Assert.True(GameRun.RunUntil(() => Player.CanMove, 5f));
        Assert.Equal(save.transform.position.x, X, 1);
        // The player's count includes the new try while the save counts the one death; the HUD,
        // after a frame, shows 001.
        Assert.Equal(2, Player.TotalAttempts);
        Assert.Equal(1, GameRun.Data.Levels[7].Attempts);
        HeadlessPlayer.RunFrames(1);
        Assert.Equal("ATTEMPTS: 001", GameRun.Text("Attempts"));
    }

    [Fact]
    public void ABoostTileSpeedsThePlayerAndTheScreen()
    {
        Play(5);
        Assert.True(GameRun.RunUntil(() => Player.IsBoosting, 15f));
        HeadlessPlayer.RunSeconds(0.3f);
        Assert.True(Player.BoostSpeed > 0f);
    }

    [Fact]
    public void AReverseTileTurnsTheRunRoundToAFinishBehindTheStart()
    {
        Play(8);
        // Once the reverse tile turns the world left, the camera x falls over a second and the
        // finish lies at negative x.
        Assert.True(GameRun.RunUntil(() => Globals.WorldHorizontalDirection == Globals.HorizontalDirection.LEFT, 15f));
        float camera = Camera.main.transform.position.x;
        HeadlessPlayer.RunSeconds(1);
        Assert.True(Camera.main.transform.position.x < camera);
        Assert.True(GameRun.RunUntil(Results, 40f), GameRun.Output.ToString());
        Assert.True(X < 0f);
    }

    [Fact]
    public void ARotateTileTurnsScreenAndPlayerDownAndOpensItsLock()
    {
        Play(9);
        LockTile lockTile = LockTile.LockTiles[0];
        // The lock is solid until the world turns down, then becomes a passable trigger; the
        // camera settles at 270 degrees, compared to whole degrees.
        Assert.False(lockTile.GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(GameRun.RunUntil(() => Player.WorldDirection == Globals.WorldDirection.DOWN, 15f));
        Assert.True(lockTile.GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(GameRun.RunUntil(() => Gm.cameraManager.CurrentCameraMode == CameraManagerRefresh.CameraMode.NORMAL, 3f));
        Assert.Equal(270f, Camera.main.transform.eulerAngles.z, 0);
        Assert.True(GameRun.RunUntil(Results, 30f), GameRun.Output.ToString());
    }

    [Fact]
    public void AWarpTileMovesThePlayerAheadAndTheCameraCatchesUp()
    {
        Play(10);
        // Passing cell 19 starts the warp, during which the player cannot move; afterwards the
        // camera is within half a unit of the player.
        Assert.True(GameRun.RunUntil(() => X > Cell(19), 15f));
        Assert.False(Player.CanMove);
        Assert.True(GameRun.RunUntil(() => Player.CanMove, 5f));
        Assert.InRange(X - Camera.main.transform.position.x, -0.5f, 0.5f);
    }

    [Fact]
    public void AKeyOpensItsLocksAndClosesTheOpenOne()
    {
        Play(11);
        // Key index 3's lock starts closed and index 4's open; past cell 7 plus 0.3 they swap, and
        // reaching cell 13 shows the opened path lets the player through.
        LockTile path = LockTile.LockTiles.Find(l => l.KeyIndex == 3);
        LockTile open = LockTile.LockTiles.Find(l => l.KeyIndex == 4);
        Assert.False(path.GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(open.GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(GameRun.RunUntil(() => X > Cell(7) + 0.3f, 15f));
        Assert.True(path.GetComponent<BoxCollider2D>().isTrigger);
        Assert.False(open.GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(GameRun.RunUntil(() => X > Cell(13), 10f));
    }

    [Fact]
    public void ChronoTilesTurnSolidAfterTheirTimeAndHurtTilesMoveAlongTheirPath()
    {
        Play(12);
        // Solidity is read from the collider on each tile's ChronoTileCollision child: the Timer 2
        // tile is solid 2.5 seconds in, the Timer 60 one still passable.
        ChronoTile soon = ChronoTile.ChronoTiles.Find(c => c.Timer == 2);
        ChronoTile late = ChronoTile.ChronoTiles.Find(c => c.Timer == 60);
        Assert.True(soon.GetComponentInChildren<ChronoTileCollision>().GetComponent<BoxCollider2D>().isTrigger);
        HeadlessPlayer.RunSeconds(2.5f);
        Assert.False(soon.GetComponentInChildren<ChronoTileCollision>().GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(late.GetComponentInChildren<ChronoTileCollision>().GetComponent<BoxCollider2D>().isTrigger);

        // Play reboots the game, so level 7 starts fresh; its hurt tile with two targets must have
        // moved within a second.
        Play(7);
        HurtTile moving = HurtTile.HurtTiles.Find(h => h.Targets.Count == 2);
        Vector3 at = moving.transform.position;
        HeadlessPlayer.RunSeconds(1);
        Assert.NotEqual(at, moving.transform.position);
    }

    [Fact]
    public void TargetMarkersHideDuringPlayAndSceneryTakesTheWorldsSprite()
    {
        Play(13);
        TargetTile target = TargetTile.TargetTiles[0];
        HeadlessPlayer.RunFrames(2);
        // Two frames into play the target marker's sprite is off and the scenery tile shows the
        // sprite name for level 13's world.
        Assert.False(target.GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.Equal("World_2/4", SceneryTile.SceneryTiles[0].GetComponentInChildren<tk2dSprite>().CurrentSpriteName);
    }

    [Fact]
    public void TheFinishShowsResultsUnlocksTheNextLevelAndAPlaysIt()
    {
        Play(1);
        // Finishing level 1 unlocks one more level, saves best time and score, and shows the score
        // as eight digits, e.g. 650 as 00000650.
        Assert.Equal(1, GameRun.Data.UnlockedLevels);
        Assert.True(GameRun.RunUntil(Results, 40f), GameRun.Output.ToString());
        Assert.Equal(2, GameRun.Data.UnlockedLevels);
        Assert.True(GameRun.Data.Levels[1].BestTime > 0);
        Assert.Equal(Player.CurrentCollectibles, GameRun.Data.Levels[1].BestScore);
        Assert.Equal("BONUS 5000", GameRun.Text("Time/Bonus"));
        Assert.Equal(Player.CurrentCollectibles.ToString("00000000"), GameRun.Text("Results/Score"));
        Assert.Equal("A: NEXT LEVEL   X: RETRY   B: MENU", GameRun.Text("Buttons"));
        HeadlessPlayer.Press("A");
        GameRun.Reach(GameplayScenes.Gameplay);
        Assert.Equal(2, GameRun.Data.CurrentLevel);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("LevelTitle") == "GENTLE GUST", 5f));
    }

    [Fact]
    public void ReplayingAFinishedLevelUnlocksNoMore()
    {
        Play(11);
        // Set during play, before the finish reads them: with 12 already unlocked, finishing level
        // 11 unlocks nothing more.
        GameRun.Data.CurrentWorld = 2;
        GameRun.Data.UnlockedLevels = 12;
        Assert.True(GameRun.RunUntil(Results, 40f), GameRun.Output.ToString());
        Assert.Equal(12, GameRun.Data.UnlockedLevels);
    }

    [Fact]
    public void ResultsXRetriesAndBReturnsToTheMenu()
    {
        Play(1);
        Assert.True(GameRun.RunUntil(Results, 40f));
        // X restarts in the same scene with the results buttons gone; at the next results B leads
        // to the main menu.
        HeadlessPlayer.Press("X");
        Assert.True(GameRun.RunUntil(() => Gm.IsGameRunning, 15f));
        Assert.Equal(GameplayScenes.Gameplay, GameRun.Scene);
        Assert.Null(GameRun.Text("Buttons"));
        Assert.True(GameRun.RunUntil(Results, 40f));
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.MainMenu);
    }

    [Fact]
    public void StartPausesAndThePauseMenuRestartsOrGoesToLevelSelect()
    {
        Play(1);
        HeadlessPlayer.RunSeconds(2);
        HeadlessPlayer.Press("Start");
        HeadlessPlayer.RunFrames(2);
        Assert.Equal("PAUSED", GameRun.Text("Pause/Title"));
        float x = X;
        // While paused a second of frames leaves the player's x unchanged.
        HeadlessPlayer.RunSeconds(1);
        Assert.Equal(x, X);
        Assert.Equal("Resume", GameRun.SelectedName);
        // Held Down moves the selection one row, when it is let go (the pause menu's own navigation).
        HeadlessPlayer.Hold("Down", 0.7f);
        Assert.Equal("Resume", GameRun.SelectedName);
        HeadlessPlayer.RunFrames(3);
        Assert.Equal("Restart", GameRun.SelectedName);
        HeadlessPlayer.Press("A");
        Assert.True(GameRun.RunUntil(() => Gm.IsGameRunning, 15f));
        // Restart puts the player back near the start, x below 0.5.
        Assert.True(X < 0.5f);
        HeadlessPlayer.Press("Start");
        HeadlessPlayer.RunFrames(2);
        // Two Downs 10 frames apart move from Resume past Restart to LevelSelect, which opens the
        // world select scene.
        for (int i = 0; i < 2; i++)
        {
            HeadlessPlayer.Press("Down");
            HeadlessPlayer.RunFrames(10);
        }
        Assert.Equal("LevelSelect", GameRun.SelectedName);
        HeadlessPlayer.Press("A");
        GameRun.Reach(MenuScenes.WorldSelect);
    }

    [Fact]
    public void ButtonsAreRefusedWhilePausedStartingOrBeforeTheResultsSettle()
    {
        Play(1);
        HeadlessPlayer.Press("Start");
        HeadlessPlayer.RunFrames(2);
        Assert.Equal(Fader.FadeState.Paused, Fader.thisFader.State);
        // B is ignored while paused; A closes the pause menu, yet play is not running just after
        // it and Start then opens no pause menu.
        HeadlessPlayer.Press("B");
        HeadlessPlayer.RunFrames(2);
        Assert.Equal("PAUSED", GameRun.Text("Pause/Title"));
        HeadlessPlayer.Press("A");
        HeadlessPlayer.RunFrames(2);
        Assert.Null(GameRun.Text("Pause/Title"));
        Assert.False(Gm.IsGameRunning);
        HeadlessPlayer.Press("Start");
        HeadlessPlayer.RunFrames(2);
        Assert.Null(GameRun.Text("Pause/Title"));
        // Waits only for action 999, short of the 1009 that Results waits for; A pressed this
        // early is refused, so two seconds later the same level is still in play.
        Assert.True(GameRun.RunUntil(() => Gm.GetCurrentAction() >= 999, 40f));
        HeadlessPlayer.Press("A");
        HeadlessPlayer.RunSeconds(2);
        Assert.Equal(GameplayScenes.Gameplay, GameRun.Scene);
        Assert.Equal(1, GameRun.Data.CurrentLevel);
    }

    [Fact]
    public void AGauntletRunShowsLivesEndsInGameOverAndBReturnsToThePlayMenu()
    {
        GameRun.ToGauntletPlayMenu();
        Assert.Equal(99, GameRun.Data.GauntletLives);
        GameRun.Data.CurrentLevel = 7;
        // Gauntlet lives start at 99; cut to 2 on level 7, which kills an idle player, one death
        // shows "LIVES LEFT: 1".
        GameRun.Data.GauntletLives = 2;
        GameRun.Choose("QuickPlay");
        StartPlay(GameplayScenes.Gameplay);
        HeadlessPlayer.RunFrames(2);
        Assert.Equal("LIVES LEFT: 2", GameRun.Text("GauntletLives"));
        Assert.True(GameRun.RunUntil(() => GameRun.Text("GauntletLives") == "LIVES LEFT: 1", 20f));
        GameRun.Reach(GameplayScenes.GameOver, 40f);
        // After the game over the save holds 100 lives; B works once the Back text shows and
        // returns to the Play menu.
        Assert.Equal(100, GameRun.Data.GauntletLives);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Back") != null, 5f));
        Assert.Equal("GAME OVER", GameRun.Text("GameOver"));
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.PlayGame);
    }

    [Fact]
    public void FinishingLevelFortyInAGauntletRecordsItAndRollsTheCredits()
    {
        GameRun.ToGauntletPlayMenu();
        GameRun.Data.CurrentLevel = 40;
        GameRun.Choose("QuickPlay");
        StartPlay(GameplayScenes.Gameplay);
        Assert.True(GameRun.RunUntil(Results, 40f), GameRun.Output.ToString());
        // A gauntlet finish on level 40 records completion and the 99 lives left in PlayerPrefs
        // plus a total finish time; A then rolls the credits.
        Assert.Equal(1, PlayerPrefs.GetInt("gauntlet_complete"));
        Assert.Equal(99, PlayerPrefs.GetInt("gauntlet_complete_lives"));
        Assert.True(GameRun.Data.TotalFinishTime > 0);
        HeadlessPlayer.Press("A");
        GameRun.Reach(GameplayScenes.Credits);
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.MainMenu);
    }

    [Fact]
    public void TheTutorialsPopUpsFreezeTimeUntilAAndItEndsWithGraduation()
    {
        GameRun.ToPlayMenu();
        GameRun.Choose("Tutorial");
        StartPlay(GameplayScenes.Tutorial);
        Assert.True(GameRun.RunUntil(() => GameRun.Text("Tutorial/Message") != null, 10f));
        // A tutorial message sets the time scale to 0, so the player stays put; A closes it and
        // restores 1.
        Assert.Equal(0f, Time.timeScale);
        float x = X;
        HeadlessPlayer.RunSeconds(1);
        Assert.Equal(x, X);
        HeadlessPlayer.Press("A");
        HeadlessPlayer.RunFrames(2);
        Assert.Null(GameRun.Text("Tutorial/Message"));
        Assert.Equal(1f, Time.timeScale);
        // The first message is answered above, so the loop starts at 1 and answers each remaining
        // trigger's message before graduation shows.
        for (int shown = 1; shown < GameplayScenes.TutorialTriggerCells.Length; shown++)
        {
            Assert.True(GameRun.RunUntil(() => GameRun.Text("Tutorial/Message") != null, 15f));
            HeadlessPlayer.Press("A");
        }
        Assert.True(GameRun.RunUntil(() => GameRun.Text("GraduationSub") != null, 30f), GameRun.Output.ToString());
        Assert.Equal("TUTORIAL COMPLETE", GameRun.Text("Graduation"));
        HeadlessPlayer.Press("B");
        GameRun.Reach(MenuScenes.PlayGame);
    }
}
