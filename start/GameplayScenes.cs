// The gameplay scenes (a level, the tutorial, game over, the gameplay credits), built in code in place of the absent scene files, and the generator of the level files under Resources/Levels.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The builders create every object in a scene and assign it into the scene's manager components,
/// so the managers reach these objects only through those fields.
/// </summary>
public static class GameplayScenes
{
    public const string Gameplay = "GameplaySceneRefresh";
    public const string Tutorial = "TutorialSceneRefresh";
    public const string GameOver = "GameOverSceneRefresh";
    public const string Credits = "GameplayCreditsSceneRefresh";

    // Where the tutorial's pop-ups sit along its level, in grid cells; trigger i shows tutorial image i.
    public static readonly int[] TutorialTriggerCells = { 3, 9, 16 };

    /// <summary>
    /// Must run before any of these scenes loads, since this is what ties each name to its builder;
    /// Boot.Start calls it before the first level load. Gameplay and Tutorial share BuildPlay and
    /// differ only in the tutorial flag.
    /// </summary>
    public static void Register()
    {
        SceneRegistry.Register(Gameplay, () => BuildPlay(false));
        SceneRegistry.Register(Tutorial, () => BuildPlay(true));
        SceneRegistry.Register(GameOver, BuildGameOver);
        SceneRegistry.Register(Credits, BuildCredits);
        TilePrefabs.RegisterResources();
    }

    private static Text Label(string name, Transform parent, string text, float x, float y)
    {
        return SceneKit.Text(name, parent, text, x, y);
    }

    /// <summary>
    /// Every group is a 1600 by 100 rect whatever it holds; only its position differs.
    /// </summary>
    private static GameObject Group(string name, Transform parent, float x, float y)
    {
        return SceneKit.Rect(name, parent, x, y, 1600, 100).gameObject;
    }

    /// <summary>
    /// A row of three labels, Position, Name and Value, placed 250 apart and left empty here.
    /// </summary>
    private static GameObject Row(string name, Transform parent, float x, float y)
    {
        GameObject row = Group(name, parent, x, y);
        Label("Position", row.transform, "", -250, 0);
        Label("Name", row.transform, "", 0, 0);
        Label("Value", row.transform, "", 250, 0);
        return row;
    }

    /// <summary>
    /// Several steps read the results of earlier ones. The level manager must exist before
    /// TilePrefabs.Fill runs and before gm.levelSceneManager is set. The player must exist before
    /// the camera scripts receive it. The camera's orthographic size must be set before halfWidth
    /// is computed from it.
    /// </summary>
    private static void BuildPlay(bool tutorial)
    {
        Camera cam = SceneKit.Camera();
        // Orthographic size is half the visible height, so the view is 7.2 world units tall.
        cam.orthographicSize = 3.6f;

        // The level manager sits under an object named Level, and the tiles go under LevelTiles
        // beneath it.
        SceneLevelManager slm = SceneKit.Obj("SceneLevelManager", SceneKit.Obj("Level", null).transform).AddComponent<SceneLevelManager>();
        slm.GameTilesParent = SceneKit.Obj("LevelTiles", slm.transform);
        TilePrefabs.Fill(slm);

        GameManagerRefresh gm = SceneKit.Manager<GameManagerRefresh>("_SceneManager");
        gm.isTutorial = tutorial;
        gm.levelSceneManager = slm.gameObject;
        gm.scaler = SceneKit.Obj("Scaler", null);
        gm.back = SceneKit.Clip("back");
        gm.toggle = SceneKit.Clip("toggle");
        gm.accept = SceneKit.Clip("accept");
        gm.coinUp = SceneKit.Clip("coinUp");
        gm.Countdown = SceneKit.Clip("countdown");
        gm.achievement = SceneKit.Clip("achievement");
        gm.swoosh = SceneKit.Clip("swoosh");
        MusicManagerScript music = SceneKit.Obj("Music", gm.transform).AddComponent<MusicManagerScript>();
        music.newMusic = new[] { SceneKit.Clip("World1"), SceneKit.Clip("World2"), SceneKit.Clip("World3"), SceneKit.Clip("World4") };
        gm.damageTextPrefab = TilePrefabs.DamageText();
        gm.playerExplosionPrefab = TilePrefabs.Explosion();

        // TilePrefabs builds the player with the game manager already passed in, and the same
        // player is then handed to the camera scripts.
        Player player = TilePrefabs.Player(gm);
        gm.player = player;

        CameraManagerRefresh cm = cam.gameObject.AddComponent<CameraManagerRefresh>();
        cm.player = player;
        cm.gamemanager = gm;
        cam.gameObject.AddComponent<CameraShake>();
        cam.gameObject.AddComponent<RippleScript>().player = player;
        gm.cameraManager = cm;
        // Half the visible width in world units: at a 16:9 aspect this is 3.6 × 16 / 9 = 6.4.
        float halfWidth = cam.orthographicSize * cam.aspect;
        GameObject clamp = SceneKit.Obj("Clamp", cam.transform);
        BoxCollider2D clampBox = clamp.AddComponent<BoxCollider2D>();
        // A thin 0.1 by 40 collider parented to the camera, so it moves with the view, set one
        // cell to the right of the camera's centre.
        clampBox.size = new Vector2(0.1f, 40f);
        clamp.transform.localPosition = new Vector3(TilePrefabs.Cell, 0f, 0f);
        gm.clamp = clamp;
        gm.clampCollider = clampBox;
        GameObject edge = SceneKit.Obj("DeathEdge", cam.transform);
        edge.tag = "DeathEdge";
        // Just in front of the GameBoundaries left wall (1 wide, centred 1.55 inside the screen
        // edge), which keeps a blocked player from reaching the screen edge.
        edge.transform.localPosition = new Vector3(1.55f + 0.5f + 0.1f - halfWidth, 0f, 0f);
        // With halfWidth 6.4 the edge sits at 2.15 − 6.4 = −4.25 from the camera's centre, so its
        // 0.2-wide trigger box spans −4.35 to −4.15.
        BoxCollider2D edgeBox = edge.AddComponent<BoxCollider2D>();
        edgeBox.size = new Vector2(0.2f, 40f);
        edgeBox.isTrigger = true;
        edge.AddComponent<DeathEdge>().gameManager = gm;
        // The four wall colliders are added with their default size here; nothing in this builder
        // sizes or places them.
        GameBoundaries bounds = SceneKit.Obj("GameBoundaries", cam.transform).AddComponent<GameBoundaries>();
        bounds.mainCamera = cam;
        bounds.topWall = SceneKit.Obj("TopWall", bounds.transform).AddComponent<BoxCollider2D>();
        bounds.bottomWall = SceneKit.Obj("BottomWall", bounds.transform).AddComponent<BoxCollider2D>();
        bounds.leftWall = SceneKit.Obj("LeftWall", bounds.transform).AddComponent<BoxCollider2D>();
        bounds.rightWall = SceneKit.Obj("RightWall", bounds.transform).AddComponent<BoxCollider2D>();

        if (tutorial)
        {
            // Each trigger sits at its cell count times Cell along x, so cells 3, 9 and 16 put the
            // triggers 3, 9 and 16 cell widths from the origin. Each box is 0.2 wide and six cells
            // tall and carries its index.
            for (int i = 0; i < TutorialTriggerCells.Length; i++)
            {
                GameObject trigger = SceneKit.Obj("TutorialTrigger" + i, null);
                trigger.transform.position = new Vector3(TutorialTriggerCells[i] * TilePrefabs.Cell, 0f, 0f);
                BoxCollider2D box = trigger.AddComponent<BoxCollider2D>();
                box.size = new Vector2(0.2f, 6f * TilePrefabs.Cell);
                box.isTrigger = true;
                trigger.AddComponent<TutorialTrigger>().triggerIndex = i;
            }
        }

        Transform canvas = SceneKit.Canvas("Canvas", cam);
        SceneKit.Backgrounds(canvas, 4);
        gm.tints = SceneKit.Image("Tints", canvas, 0, 0, 1920, 1080).gameObject;
        gm.worldTitle = Label("WorldTitle", canvas, "", -1400, 150);
        gm.levelTitle = Label("LevelTitle", canvas, "", 1400, 50);
        gm.countDownText = Label("CountDown", canvas, "", 0, 0);
        gm.countDownText.gameObject.SetActive(false);

        // The HUD starts hidden, and the hint group is its child, so it stays hidden along with
        // the HUD.
        gm.HUD = Group("HUD", canvas, 0, 0);
        gm.gameTimer = Label("Time", gm.HUD.transform, "00:00:000", 0, 480);
        gm.scoreText = Label("Score", gm.HUD.transform, "", -600, 480);
        gm.attemptsText = Label("Attempts", gm.HUD.transform, "", 600, 480);
        gm.playerHealth = SceneKit.Image("Health", gm.HUD.transform, -600, 420, 300, 20);
        gm.gauntletLives = Label("GauntletLives", gm.HUD.transform, "", 600, 420);
        gm.toggableHud = Group("Hints", gm.HUD.transform, 0, -480);
        Label("ColourHint", gm.toggableHud.transform, "HOLD B, Y, X OR A FOR GREEN, BLUE, YELLOW OR RED", 0, 0);
        gm.HUD.SetActive(false);
        // The manager's field takes an array, so the single damage overlay is wrapped in one.
        gm.damageImage = new[] { SceneKit.Image("Damage", canvas, 0, 0, 1920, 1080) };

        // The results and pop-ups are built after the HUD on the same canvas, so as later siblings
        // they draw over it; the doors get a canvas of their own.
        BuildResults(gm, canvas, tutorial);
        gm.popupManager = BuildPopUps(gm, canvas);
        SceneKit.Doors(SceneKit.Canvas("DoorCanvas", cam), false);
        SceneKit.EventSystem(null);
    }

    private static void BuildResults(GameManagerRefresh gm, Transform canvas, bool tutorial)
    {
        // The whole results area is switched off only at the end, after its children exist and
        // their own active states have been set.
        GameObject area = Group("Results", canvas, 0, 0);
        Transform t = area.transform;
        gm.resultsArea = area;
        // Each item comes as three groups: a Start, a Target and the item itself, which begins at
        // its Start position. The title's pair is y 700 and 380, and the three stat rows use x
        // −2500 and −300.
        gm.resultsLevelTitleStart = Group("LevelTitleStart", t, 0, 700);
        gm.resultsLevelTitleTarget = Group("LevelTitleTarget", t, 0, 380);
        gm.resultsLevelTitle = Group("LevelTitle", t, 0, 700);
        gm.worldTitleResults = Label("World", gm.resultsLevelTitle.transform, "", 0, 40);
        gm.levelTitleResults = Label("Level", gm.resultsLevelTitle.transform, "", 0, -40);

        gm.timeobjStart = Group("TimeStart", t, -2500, 220);
        gm.timeobjTarget = Group("TimeTarget", t, -300, 220);
        gm.timeobj = Group("Time", t, -2500, 220);
        Label("Label", gm.timeobj.transform, "TIME", -300, 0);
        gm.timeActualText = Label("Actual", gm.timeobj.transform, "", 0, 0);
        gm.timeBonus = Label("Bonus", gm.timeobj.transform, "", 300, 0);
        gm.timeBonus.gameObject.SetActive(false);

        // The stat rows sit 80 apart, at y 220, 140 and 60.
        gm.attemptobjStart = Group("AttemptsStart", t, -2500, 140);
        gm.attemptobjTarget = Group("AttemptsTarget", t, -300, 140);
        gm.attemptobj = Group("Attempts", t, -2500, 140);
        Label("Label", gm.attemptobj.transform, "ATTEMPTS", -300, 0);
        gm.attemptsActualText = Label("Actual", gm.attemptobj.transform, "", 0, 0);
        gm.attemptBonus = Label("Bonus", gm.attemptobj.transform, "", 300, 0);
        gm.attemptBonus.gameObject.SetActive(false);

        gm.rareobjStart = Group("RareStart", t, -2500, 60);
        gm.rareobjTarget = Group("RareTarget", t, -300, 60);
        gm.rareobj = Group("Rare", t, -2500, 60);
        Label("Label", gm.rareobj.transform, "RARE COG", -300, 0);
        gm.rareActualText = Label("Actual", gm.rareobj.transform, "000", 0, 0);
        gm.rareBonus = Label("Bonus", gm.rareobj.transform, "", 300, 0);
        gm.rareBonus.gameObject.SetActive(false);

        Label("ScoreLabel", t, "SCORE", -600, -40);
        gm.resultsScore = Label("Score", t, "00000000", -300, -40);
        gm.gradePrompt = Label("GradePrompt", t, "GRADE", -600, -140).gameObject;
        gm.gradePrompt.SetActive(false);
        gm.gradeImage = Group("Grade", t, -300, -140);
        // Scaled to zero, the grade group is invisible while still active, and each grade label
        // under it is also hidden.
        gm.gradeImage.transform.localScale = Vector3.zero;
        // Grades[0] is the S label and Grades[4] is the D label, following this array's order.
        string[] grades = { "S", "A", "B", "C", "D" };
        gm.Grades = new GameObject[grades.Length];
        for (int i = 0; i < grades.Length; i++)
        {
            gm.Grades[i] = Label("Grade" + grades[i], gm.gradeImage.transform, grades[i], 0, 0).gameObject;
            gm.Grades[i].SetActive(false);
        }

        gm.subTitle = Label("SubTitle", t, "", 500, 300);
        // Five rows at y 220, 150, 80, 10 and −60 (220 − 70 × i), then the divider at −140 and the
        // player's own row at −200.
        gm.rows = new GameObject[5];
        for (int i = 0; i < gm.rows.Length; i++)
        {
            gm.rows[i] = Row("Row" + (i + 1), t, 500, 220 - 70 * i);
        }
        gm.divider = SceneKit.Image("Divider", t, 500, -140, 600, 4).gameObject;
        gm.rowPlayer = Row("RowPlayer", t, 500, -200);
        // The player row is also the only entry of rowsPlayer.
        gm.rowsPlayer = new[] { gm.rowPlayer };
        // Both toggle labels share one position, x 500 and y −280, and both start hidden.
        gm.toggle1 = Label("ToggleTimes", t, "Y: BEST TIMES", 500, -280).gameObject;
        gm.toggle2 = Label("ToggleScores", t, "Y: HIGH SCORES", 500, -280).gameObject;
        gm.toggle1.SetActive(false);
        gm.toggle2.SetActive(false);
        gm.shareButton = Label("Share", t, "SELECT: POST TO MIIVERSE", 500, -340).gameObject;
        gm.shareButton.SetActive(false);
        // The tutorial's results offer only continue and retry; a normal level adds next level and
        // menu.
        gm.buttonMenu = Label("Buttons", t, tutorial ? "B: CONTINUE   X: RETRY" : "A: NEXT LEVEL   X: RETRY   B: MENU", 0, -440).gameObject;
        gm.buttonMenu.SetActive(false);
        // The graduation texts are created only in the tutorial scene, so in a normal level those
        // fields are not set here.
        if (tutorial)
        {
            gm.graduationtext = Label("Graduation", t, "TUTORIAL COMPLETE", 0, 200);
            gm.graduationtext.transform.localScale = Vector3.zero;
            gm.graduationSubText = Label("GraduationSub", t, "YOU ARE READY TO PLAY", 0, 100);
            gm.graduationSubText.gameObject.SetActive(false);
        }
        area.SetActive(false);
    }

    private static PopUpMessageManager BuildPopUps(GameManagerRefresh gm, Transform canvas)
    {
        GameObject go = Group("PopUps", canvas, 0, 0);
        PopUpMessageManager pm = go.AddComponent<PopUpMessageManager>();
        pm.NoControllerImg = SceneKit.Image("NoController", go.transform, 0, 0, 1000, 500);
        Label("Message", pm.NoControllerImg.transform, "PLEASE CONNECT A CONTROLLER", 0, 0);
        pm.NoSignInImg = SceneKit.Image("NoSignIn", go.transform, 0, 0, 1000, 500);
        Label("Message", pm.NoSignInImg.transform, "NO USER IS SIGNED IN", 0, 0);
        pm.PauseImg = SceneKit.Image("Pause", go.transform, 0, 0, 1000, 500);
        Label("Title", pm.PauseImg.transform, "PAUSED", 0, 180);
        // The three pause buttons call the game manager's methods directly, which is why gm is
        // passed in.
        Button resume = SceneKit.Button("Resume", pm.PauseImg.transform, "RESUME", gm.ResumeGame, 0, 60);
        Button restart = SceneKit.Button("Restart", pm.PauseImg.transform, "RESTART", gm.PausedRestartGame, 0, -40);
        Button levels = SceneKit.Button("LevelSelect", pm.PauseImg.transform, "LEVEL SELECT", gm.PausedGoLevelSelect, 0, -140);
        SceneKit.LinkForManager(resume, restart, levels);
        // Each button also gets a MenuOptionScript, in the same order as the buttons.
        pm.Options = new[] { resume.gameObject.AddComponent<MenuOptionScript>(), restart.gameObject.AddComponent<MenuOptionScript>(), levels.gameObject.AddComponent<MenuOptionScript>() };
        pm.menuSlider = pm.PauseImg.gameObject.AddComponent<MenuSlideIn>();
        pm.Tutorial = SceneKit.Image("Tutorial", go.transform, 0, 0, 1200, 700);
        Label("Message", pm.Tutorial.transform, "TUTORIAL: PRESS A TO CONTINUE", 0, -300);
        pm.TutorialContent = SceneKit.Rect("Content", pm.Tutorial.transform, 0, 40, 1000, 500).gameObject.AddComponent<RawImage>();
        // One 1000 by 500 texture per trigger, named Tutorial0 upward, so the number of images
        // follows TutorialTriggerCells.
        pm.TutorialImages = new Texture2D[TutorialTriggerCells.Length];
        for (int i = 0; i < pm.TutorialImages.Length; i++)
        {
            pm.TutorialImages[i] = new Texture2D(1000, 500);
            pm.TutorialImages[i].name = "Tutorial" + i;
        }
        // Every pop-up starts hidden.
        pm.NoControllerImg.gameObject.SetActive(false);
        pm.NoSignInImg.gameObject.SetActive(false);
        pm.PauseImg.gameObject.SetActive(false);
        pm.Tutorial.gameObject.SetActive(false);
        return pm;
    }

    /// <summary>
    /// Builds the same shell as the other scenes: a camera, a canvas, a manager and a door canvas,
    /// with the game-over text and the back prompt starting hidden.
    /// </summary>
    private static void BuildGameOver()
    {
        Camera cam = SceneKit.Camera();
        Transform canvas = SceneKit.Canvas("Canvas", cam);
        GameOverManagerRefresh m = SceneKit.Manager<GameOverManagerRefresh>("_GameOverManager");
        m.back = SceneKit.Clip("back");
        m.gameover = SceneKit.Clip("gameover");
        m.gameOverText = Label("GameOver", canvas, "GAME OVER", 0, 100);
        m.gameOverText.gameObject.SetActive(false);
        m.backButton = Label("Back", canvas, "B: BACK", 0, -300).gameObject;
        m.backButton.SetActive(false);
        SceneKit.Doors(SceneKit.Canvas("DoorCanvas", cam), false);
    }

    private static void BuildCredits()
    {
        Camera cam = SceneKit.Camera();
        Transform canvas = SceneKit.Canvas("Canvas", cam);
        GameplayCreditsManager m = SceneKit.Manager<GameplayCreditsManager>("_GameplayCreditsManager");
        m.returnMenu = MenuScenes.MainMenu;
        m.back = SceneKit.Clip("back");
        m.toggle = SceneKit.Clip("toggle");
        m.speed = 1f;
        m.HostCanvas = canvas.GetComponent<RectTransform>();
        // The credits rect is 2400 tall and starts at y −540, which is half the 1080 height of the
        // full-screen images built elsewhere here.
        m.creditsTextRectTransform = SceneKit.Rect("CreditsText", canvas, 0, -540, 1600, 2400);
        m.creditsTextRectTransform.gameObject.AddComponent<Text>().text = "CONGRATULATIONS! ALL FOUR WORLDS COMPLETE\nDESIGN, CODE, ART AND MUSIC BY THE DEVELOPERS\nTHANK YOU FOR PLAYING";
        Label("Back", canvas, "B: BACK   HOLD A: FASTER", 0, -480);
        SceneKit.Doors(SceneKit.Canvas("DoorCanvas", cam), false);
    }

    // The level files: Levels/TUTORIAL/0 and Levels/<WORLD>/<n> for the global levels 1..40, as the game's own GameTileContainer streams.
    private static readonly string[] Worlds = { "LOKI TREE", "SHARD CAVES", "DAMNED INFERNO", "INFINITE GEAR" };

    /// <summary>
    /// Writes 41 files: the tutorial as TUTORIAL/0.bytes, then levels 1 to 40 at ten per world. The
    /// expression (n − 1) / 10 picks the world, so n = 10 goes to LOKI TREE and n = 11 to SHARD
    /// CAVES.
    /// </summary>
    public static void MakeLevels(string folder)
    {
        Write(folder, "TUTORIAL", 0, TutorialLevel());
        for (int n = 1; n <= 40; n++)
        {
            Write(folder, Worlds[(n - 1) / 10], n, LevelTiles(n));
        }
    }

    private static void Write(string folder, string world, int n, List<GameTile> tiles)
    {
        // The level number is stored as a string, and the file name repeats it, for example SHARD
        // CAVES/11.bytes.
        GameTileContainer c = new GameTileContainer();
        c.InitGameTileContainer();
        c.World = world;
        c.Level = n.ToString();
        c.GameTiles = tiles.ToArray();
        string dir = Path.Combine(folder, world);
        // Creates the world folder if needed and does nothing when it already exists.
        Directory.CreateDirectory(dir);
        GameTileContainer.Serialize(c, Path.Combine(dir, n + ".bytes"));
    }

    private static void Add(List<GameTile> t, int idx, float x, float y, string p = "")
    {
        GameTile g = new GameTile();
        // Every tile gets 0 as InitGameTile's fourth argument; p is the tile's parameter string
        // and is empty by default.
        g.InitGameTile(idx, x, y, 0, p);
        t.Add(g);
    }

    /// <summary>
    /// Fills the inclusive rectangle x0..x1 by y0..y1 with one tile per cell. For example, (26,−2)
    /// to (26,2) gives five tiles. If x0 &gt; x1 or y0 &gt; y1, nothing is added.
    /// </summary>
    private static void Line(List<GameTile> t, int idx, int x0, int y0, int x1, int y1, string p = "")
    {
        for (int x = x0; x <= x1; x++)
        {
            for (int y = y0; y <= y1; y++)
            {
                Add(t, idx, x, y, p);
            }
        }
    }

    // A corridor three cells either side of the start row, from behind the start to past the end.
    private static void Corridor(List<GameTile> t, int x0, int x1)
    {
        // Walls at y −3 and 3 leave rows −2 to 2 open, a five-cell passage that matches the
        // five-tile finish and gate lines.
        Line(t, GameTile.WALL_TILE, x0, -3, x1, -3);
        Line(t, GameTile.WALL_TILE, x0, 3, x1, 3);
    }

    private static List<GameTile> TutorialLevel()
    {
        List<GameTile> t = new List<GameTile>();
        // The corridor runs from −6 to 30, so it extends four cells past the finish at x 26.
        Corridor(t, -6, 30);
        Add(t, GameTile.COLLECTIBLE_TILE, 5, 0, "0");
        Add(t, GameTile.COLLECTIBLE_TILE, 6, 0, "1");
        // Only one gate tile is placed here, at (12, −2), not a full line.
        Add(t, GameTile.GATE_TILE, 12, -2, "5");
        Add(t, GameTile.SAVE_TILE, 14, 0);
        Add(t, GameTile.BOOST_TILE, 19, 0);
        Line(t, GameTile.FINISH_TILE, 26, -2, 26, 2);
        return t;
    }

    private static List<GameTile> LevelTiles(int n)
    {
        List<GameTile> t = new List<GameTile>();
        // Levels 8 and 9 return early with their own layouts. Every other level gets a corridor
        // ending four cells past end, so the finish line at end has walls beyond it.
        int end = 24;
        if (n == 8)
        {
            // The reverse tile turns the run round; the finish lies behind the start.
            Corridor(t, -18, 14);
            Add(t, GameTile.COLLECTIBLE_TILE, 5, 0, "0");
            Line(t, GameTile.REVERSE_TILE, 10, -2, 10, 2, "1");
            Add(t, GameTile.COLLECTIBLE_TILE, -4, 0, "2");
            Line(t, GameTile.FINISH_TILE, -12, -2, -12, 2);
            return t;
        }
        if (n == 9)
        {
            // The rotate tile turns the run downwards into a shaft, opening the lock that closes it.
            Line(t, GameTile.WALL_TILE, -6, -3, 13, -3);
            Line(t, GameTile.WALL_TILE, -6, 3, 7, 3);
            Line(t, GameTile.WALL_TILE, 13, -2, 13, 22);
            Line(t, GameTile.WALL_TILE, 7, 4, 7, 22);
            Add(t, GameTile.COLLECTIBLE_TILE, 5, 0, "0");
            Add(t, GameTile.ROTATE_TILE, 10, 0, "7,10,8,0");
            Line(t, GameTile.LOCK_TILE, 8, 8, 12, 8, "7,1");
            Line(t, GameTile.FINISH_TILE, 8, 16, 12, 16);
            return t;
        }
        if (n == 10)
        {
            // Level 10 moves its finish to x 28, so its corridor runs to 32.
            end = 28;
        }
        Corridor(t, -6, end + 4);
        Line(t, GameTile.FINISH_TILE, end, -2, end, 2);
        // Every level that reaches this point starts with two collectibles at x 4 and 5. The
        // switch then adds that level's features, and levels 1 and 14 to 40 fall to the default
        // case.
        Add(t, GameTile.COLLECTIBLE_TILE, 4, 0, "0");
        Add(t, GameTile.COLLECTIBLE_TILE, 5, 0, "1");
        switch (n)
        {
            case 2:
                // The gate levels share one five-tile line at x 10 and differ only in its
                // parameter.
                Line(t, GameTile.GATE_TILE, 10, -2, 10, 2, "5");
                break;
            case 3:
                Line(t, GameTile.GATE_TILE, 10, -2, 10, 2, "2");
                break;
            case 4:
                Line(t, GameTile.GATE_TILE, 10, -2, 10, 2, "3");
                break;
            case 6:
                Line(t, GameTile.GATE_TILE, 10, -2, 10, 2, "4");
                break;
            case 5:
                Line(t, GameTile.BOOST_TILE, 8, -1, 8, 1);
                break;
            case 7:
                Add(t, GameTile.SAVE_TILE, 8, 0);
                Add(t, GameTile.HURT_TILE, 13, 0);
                Add(t, GameTile.HURT_TILE, 18, -2, "8.64,0.96,1,0|10.56,0.96,1,0");
                break;
            case 10:
                Line(t, GameTile.WARP_TILE, 8, -2, 8, 2, "640,0,0,1");
                break;
            case 11:
                Add(t, GameTile.KEY_TILE, 7, 0, "3,12,0|4,16,2");
                Line(t, GameTile.LOCK_TILE, 12, -2, 12, 2, "3,1");
                Add(t, GameTile.LOCK_TILE, 16, 2, "4,0");
                break;
            case 12:
                Line(t, GameTile.CHRONO_TILE, 14, -2, 14, 2, "60");
                Add(t, GameTile.CHRONO_TILE, 9, -2, "2");
                Add(t, GameTile.CHRONO_TILE, 9, 2, "2");
                break;
            case 13:
                Add(t, GameTile.TARGET_TILE, 10, -2, "2,1");
                Add(t, GameTile.TARGET_TILE, 14, 2, "1,2,0.5");
                Add(t, GameTile.SCENERY_TILE, 12, -1, "4");
                break;
            // Reached by level 1 and by levels 14 to 40, which therefore share one layout.
            default:
                Add(t, GameTile.COLLECTIBLE_TILE, 9, 0, "2");
                Add(t, GameTile.SAVE_TILE, 12, 0);
                Add(t, GameTile.RARE_COLLECTIBLE_TILE, 16, 0);
                Add(t, GameTile.SCENERY_TILE, 8, -2, "3");
                Add(t, GameTile.SCENERY_TILE, 14, 2, "5,Background");
                break;
        }
        return t;
    }
}
