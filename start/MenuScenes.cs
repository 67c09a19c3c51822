// The menu scenes, built in code in place of the absent scene files: only the objects and fields their scripts read.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each menu scene in code. Register maps every scene name to a builder. Each builder makes
/// a fresh camera and canvas, adds the scene's manager, and fills the manager's fields with texts,
/// buttons, clips and the names of the scenes it leads to.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// Each scene name is both a registry key and the value put into managers' scene fields
    /// (nextSceneName, returnMenu, MainMenuScene and so on), so renaming one changes the key and
    /// every link to that scene at once.
    /// </summary>
    public const string BytesLogo = "BytesLogoScene";
    public const string SplashLogo = "SplashLogoScene";
    public const string Splash = "SplashSceneRefresh";
    public const string MainMenu = "MenuSceneRefresh";
    public const string PlayGame = "PlayGameMenuSceneRefresh";
    public const string WorldSelect = "WorldSelectSceneRefresh";
    public const string LevelSelect = "LevelSelectSceneRefresh";
    public const string Help = "HelpMenuSceneRefresh";
    public const string HowToPlay = "HowToPlaySceneRefresh";
    public const string Controls = "ControlsSceneRefresh";
    public const string Credits = "CreditsSceneRefresh";
    public const string Settings = "SettingsSceneRefresh";
    public const string Leaderboard = "LeaderboardMenuSceneRefresh";
    public const string MarathonHunt = "MarathonHuntMenuSceneRefresh";
    public const string Achievements = "AchievementsMenuSceneRefresh";
    public const string BoardGG = "LeaderboardGGSceneRefresh";
    public const string BoardGM = "LeaderboardGMSceneRefresh";
    public const string BoardMH = "LeaderboardMHSceneRefresh";

    /// <summary>
    /// Holds one name per world. LevelSelect reads them by index 0 to 3 in its world loop, so the
    /// array must hold at least as many entries as that loop counts.
    /// </summary>
    private static readonly string[] WorldNames = { "LOKI TREE", "SHARD CAVES", "DAMNED INFERNO", "INFINITE GEAR" };

    /// <summary>
    /// Both templates are set once in Register and shared by all three board scenes; the row serves
    /// as the normal row and as the player's row.
    /// </summary>
    private static GameObject s_Row;
    private static GameObject s_Divider;

    /// <summary>
    /// Registers every builder, then sets s_Row and s_Divider at the end. The board builders read
    /// those two fields, so a board scene built before this method returns would get null
    /// templates.
    /// </summary>
    public static void Register()
    {
        SceneRegistry.Register(BytesLogo, BuildBytesLogo);
        SceneRegistry.Register(SplashLogo, BuildSplashLogo);
        SceneRegistry.Register(Splash, BuildSplash);
        SceneRegistry.Register(MainMenu, BuildMainMenu);
        SceneRegistry.Register(PlayGame, BuildPlayGame);
        SceneRegistry.Register(WorldSelect, BuildWorldSelect);
        SceneRegistry.Register(LevelSelect, BuildLevelSelect);
        SceneRegistry.Register(Help, BuildHelp);
        SceneRegistry.Register(HowToPlay, BuildHowToPlay);
        SceneRegistry.Register(Controls, BuildControls);
        SceneRegistry.Register(Credits, BuildCredits);
        SceneRegistry.Register(Settings, BuildSettings);
        SceneRegistry.Register(Leaderboard, BuildLeaderboard);
        SceneRegistry.Register(MarathonHunt, BuildMarathonHunt);
        SceneRegistry.Register(Achievements, BuildAchievements);
        SceneRegistry.Register(BoardGG, BuildBoardGG);
        SceneRegistry.Register(BoardGM, BuildBoardGM);
        SceneRegistry.Register(BoardMH, BuildBoardMH);
        s_Row = PrefabRegistry.Build(() =>
        {
            // The row template has no parent and holds three empty text columns across a 1200 by
            // 34 strip: rank at x -500, name at 0 and value at 500.
            RectTransform row = SceneKit.Rect("Row", null, 0, 0, 1200, 34);
            SceneKit.Text("Rank", row, "", -500, 0);
            SceneKit.Text("Name", row, "", 0, 0);
            SceneKit.Text("Value", row, "", 500, 0);
            return row.gameObject;
        });
        // The divider is a parentless 1200 by 4 image, as wide as a row.
        s_Divider = PrefabRegistry.Build(() => SceneKit.Image("Divider", null, 0, 0, 1200, 4).gameObject);
    }

    /// <summary>
    /// Every screen gets its own new camera and a 1920 by 1080 canvas rendered through it, so each
    /// builder that calls this owns one camera and one main canvas.
    /// </summary>
    private static Transform Screen()
    {
        return SceneKit.Canvas("Canvas", SceneKit.Camera());
    }

    private static void BuildBytesLogo()
    {
        Transform canvas = Screen();
        SceneKit.Image("BytesLogo", canvas, 0, 0, 800, 400);
        // nextSceneName chains the logo screens: BytesLogo leads to SplashLogo, which leads to the
        // Splash title screen, each with a fadeOffDelay of 2.
        BytesLogoSceneManager m = SceneKit.Manager<BytesLogoSceneManager>("_BytesLogoSceneManager");
        m.nextSceneName = SplashLogo;
        m.fadeOffDelay = 2f;
    }

    private static void BuildSplashLogo()
    {
        Transform canvas = Screen();
        SceneKit.Image("SplashLogo", canvas, 0, 0, 800, 400);
        SplashLogoSceneManager m = SceneKit.Manager<SplashLogoSceneManager>("_SplashLogoSceneManager");
        m.nextSceneName = Splash;
        m.fadeOffDelay = 2f;
    }

    private static void BuildSplash()
    {
        Transform canvas = Screen();
        SceneKit.Image("Title", canvas, 0, 200, 1200, 400);
        SceneKit.Text("PressA", canvas, "PRESS A TO START", 0, -300);
        SceneKit.Version(canvas);
        // The doors start open here; the main menu and Marathon Hunt build theirs closed.
        SceneKit.Doors(true);
        SplashManager m = SceneKit.Manager<SplashManager>("_SplashManager");
        m.acceptClip = SceneKit.Clip("accept");
    }

    private static void BuildMainMenu()
    {
        Transform canvas = Screen();
        // The manager is created before the buttons because each button's click handler is a
        // method of this manager instance.
        MainMenuManager m = SceneKit.Manager<MainMenuManager>("_MenuSceneRoot");
        m.accept = SceneKit.Clip("accept");
        m.SplashScene = Splash;
        m.PlayGameScene = PlayGame;
        m.LeaderBoardScene = Leaderboard;
        m.AchievmentsScene = Achievements;
        m.HelpScene = Help;
        SceneKit.Backgrounds(canvas, 4);
        m.userName = SceneKit.Text("UserName", canvas, "", -700, 480);
        // The buttons stack from y 200 down to -200 in steps of 100. LinkVertical receives them in
        // the same top-to-bottom order, so Up and Down move along the visible column, starting
        // from PLAY GAME.
        Button play = SceneKit.Button("PlayGame", canvas, "PLAY GAME", m.PlayGameSelected, 0, 200);
        Button boards = SceneKit.Button("Leaderboards", canvas, "LEADERBOARDS", m.LeaderboardsSelected, 0, 100);
        Button marathon = SceneKit.Button("MarathonHunt", canvas, "MARATHON HUNT", m.OnMarathonHuntPressed, 0, 0);
        Button achievements = SceneKit.Button("Achievements", canvas, "ACHIEVEMENTS", m.AcheivementsSelected, 0, -100);
        Button help = SceneKit.Button("Help", canvas, "HELP & OPTIONS", m.HelpSelected, 0, -200);
        SceneKit.LinkVertical(play, boards, marathon, achievements, help);
        SceneKit.Version(canvas);
        SceneKit.Doors(false);
        SceneKit.EventSystem(play.gameObject);
    }

    private static void BuildPlayGame()
    {
        Transform canvas = Screen();
        PlayGameMenuManager m = SceneKit.Manager<PlayGameMenuManager>("_PlayGameMenuManager");
        m.accept = SceneKit.Clip("accept");
        m.back = SceneKit.Clip("back");
        m.toggle = SceneKit.Clip("toggle");
        m.MainMenuScene = MainMenu;
        SceneKit.Backgrounds(canvas, 4);
        m.userName = SceneKit.Text("UserName", canvas, "", -700, 480);
        Button quick = SceneKit.Button("QuickPlay", canvas, "QUICK PLAY", m.OnQuickPlayPressed, 0, 250);
        Button difficulty = SceneKit.Button("Difficulty", canvas, "DIFFICULTY", m.OnDifficultyPressed, 0, 150);
        // The value labels are children of their buttons, placed 300 to the right (NEW is 300 to
        // the left), so they move with the button. textDifficultyMode starts as ": NORMAL" and
        // textGauntletMode as ": OFF".
        m.textDifficultyMode = SceneKit.Text("DifficultyMode", difficulty.transform, ": NORMAL", 300, 0);
        Button levels = SceneKit.Button("LevelSelect", canvas, "LEVEL SELECT", m.OnLevelSelectPressed, 0, 50);
        Button gauntlet = SceneKit.Button("GauntletMode", canvas, "GAUNTLET MODE", m.OnGauntletModePressed, 0, -50);
        m.buttonGauntletMode = gauntlet;
        m.textGauntletMode = SceneKit.Text("GauntletModeValue", gauntlet.transform, ": OFF", 300, 0);
        m.newLabel = SceneKit.Text("New", gauntlet.transform, "NEW", -300, 0);
        Button tutorial = SceneKit.Button("Tutorial", canvas, "TUTORIAL", m.OnTutorialPressed, 0, -150);
        Button controls = SceneKit.Button("Controls", canvas, "CONTROLS", m.OnControlsPressed, 0, -250);
        SceneKit.LinkVertical(quick, difficulty, levels, gauntlet, tutorial, controls);
        Text hint = SceneKit.Text("Hint", canvas, "", 0, -450);
        // Both option scripts sit on the DIFFICULTY button itself. The hint text below the menu
        // goes to the MenuOptionScript, and the three difficulty descriptions go to the
        // DifficultyOptionScript.
        MenuOptionScript option = difficulty.gameObject.AddComponent<MenuOptionScript>();
        DifficultyOptionScript difficultyOption = difficulty.gameObject.AddComponent<DifficultyOptionScript>();
        difficultyOption.NormalText = "NORMAL: GATES OF THE WRONG COLOUR BLOCK YOUR WAY";
        difficultyOption.HardText = "HARD: WRONG GATES COST SCORE AND HEALTH";
        difficultyOption.InsaineText = "INSANE: WRONG GATES COST EVEN MORE";
        m.difficultyOption = difficultyOption;
        option.hintLabel = hint;
        // The level details panel sits at x 650, right of the button column. LevelUIDetails is
        // added to it before its five child texts and images are assigned.
        RectTransform details = SceneKit.Rect("LevelDetails", canvas, 650, 0, 500, 400);
        m.levelUIDetails = details.gameObject.AddComponent<LevelUIDetails>();
        m.levelUIDetails.worldName = SceneKit.Text("WorldName", details, "", 0, 150);
        m.levelUIDetails.levelName = SceneKit.Text("LevelName", details, "", 0, 90);
        m.levelUIDetails.levelImage = SceneKit.Image("LevelImage", details, 0, -50, 200, 150);
        m.levelUIDetails.gradeImage = SceneKit.Image("GradeImage", details, -150, -170, 80, 80);
        m.levelUIDetails.rareImage = SceneKit.Image("RareImage", details, 150, -170, 80, 80);
        SceneKit.Version(canvas);
        SceneKit.Doors(true);
        SceneKit.EventSystem(quick.gameObject);
    }

    private static void BuildWorldSelect()
    {
        Transform canvas = Screen();
        WorldSelectManager m = SceneKit.Manager<WorldSelectManager>("_WorldSelectManager");
        m.returnMenu = PlayGame;
        m.back = SceneKit.Clip("back");
        m.dudChoice = SceneKit.Clip("dud");
        m.select = SceneKit.Clip("select");
        m.scroll = SceneKit.Clip("scroll");
        m.ScrollSpeed = 0.1f;
        // The manager gets its own copy of the world names, so a change it makes to LevelNames
        // leaves the shared array that LevelSelect reads untouched.
        m.LevelNames = (string[])WorldNames.Clone();
        SceneKit.Backgrounds(canvas, 4);
        // Builds four tiles, one per world. Carousel fills LevelSelectors and LevelSelectorMasks
        // through out parameters and returns the tile holder as LevelList; it also moves and
        // rescales this scene's root canvas.
        m.LevelList = Carousel(canvas, 4, out m.LevelSelectors, out m.LevelSelectorMasks);
        m.Title = SceneKit.Text("Title", canvas, "", 0, 400);
        m.LevelProgress = SceneKit.Text("LevelProgress", canvas, "", 0, -250);
        m.RareCogs = SceneKit.Text("RareCogs", canvas, "", 0, -320);
        m.SGrade = SceneKit.Text("SGrades", canvas, "", 0, -390);
        SceneKit.Version(canvas);
        SceneKit.Doors(true);
        // Neither select scene gives the EventSystem a first selection, since the carousel tiles
        // are plain Images rather than Selectables.
        SceneKit.EventSystem(null);
    }

    private static void BuildLevelSelect()
    {
        Transform canvas = Screen();
        LevelSelectManager m = SceneKit.Manager<LevelSelectManager>("_LevelSelectManager");
        m.returnMenu = WorldSelect;
        m.back = SceneKit.Clip("back");
        m.dudChoice = SceneKit.Clip("dud");
        m.select = SceneKit.Clip("select");
        m.scroll = SceneKit.Clip("scroll");
        m.ScrollSpeed = 0.1f;
        SceneKit.Backgrounds(canvas, 4);
        // Creates one container per world, all centred at the same spot and full width, each
        // labelled at y 300 with its name from WorldNames.
        m.WorldLevels = new RectTransform[4];
        for (int w = 0; w < 4; w++)
        {
            m.WorldLevels[w] = SceneKit.Rect("World" + (w + 1) + "Levels", canvas, 0, 0, 1920, 400);
            SceneKit.Text("World", m.WorldLevels[w], WorldNames[w], 0, 300);
        }
        // Level Select builds ten carousel tiles, against four in World Select.
        m.LevelList = Carousel(canvas, 10, out m.LevelSelectors, out m.LevelSelectorMasks);
        m.Title = SceneKit.Text("Title", canvas, "", 0, 400);
        m.Time = SceneKit.Text("BestTime", canvas, "", 0, -250);
        m.Score = SceneKit.Text("BestScore", canvas, "", 0, -320);
        m.Deaths = SceneKit.Text("Attempts", canvas, "", 0, -390);
        m.GradeHolder = SceneKit.Rect("Grade", canvas, -600, -300, 200, 200);
        // The grade images are created in the order S, A, B, C, then "-", all at the centre of
        // GradeHolder, so index 0 is S and index 4 is the dash. Each carries a "GRADE: " label.
        string[] grades = { "S", "A", "B", "C", "-" };
        m.Grades = new Image[grades.Length];
        for (int i = 0; i < grades.Length; i++)
        {
            m.Grades[i] = SceneKit.Image("Grade" + grades[i], m.GradeHolder);
            SceneKit.Text("Label", m.Grades[i].transform, "GRADE: " + grades[i]);
        }
        m.RareHolder = SceneKit.Rect("Rare", canvas, 600, -300, 200, 200);
        // Rare[0] is the not-found image and Rare[1] the found one; both are stacked in
        // RareHolder.
        m.Rare = new Image[2];
        m.Rare[0] = SceneKit.Image("RareOff", m.RareHolder);
        SceneKit.Text("Label", m.Rare[0].transform, "RARE COG: NOT FOUND");
        m.Rare[1] = SceneKit.Image("RareOn", m.RareHolder);
        SceneKit.Text("Label", m.Rare[1].transform, "RARE COG: FOUND");
        SceneKit.Version(canvas);
        SceneKit.Doors(true);
        SceneKit.EventSystem(null);
    }

    // A horizontal list of tiles two tile-heights apart, each with a lock mask, as World and Level Select scroll it.
    // The canvas sits at the managers' CanvasZ, scaled so that a tile shrinks with its distance from the centre.
    private static RectTransform Carousel(Transform parent, int count, out Image[] tiles, out Image[] masks)
    {
        // size is both the tile width and height, and the list strip is as tall as one tile.
        const float size = 200f;
        // parent.root is the topmost transform above parent, here the screen canvas, so the
        // position and scale set next change the whole canvas, not only the list.
        Transform canvas = parent.root;
        canvas.position = new Vector3(0, 0, 90);
        canvas.localScale = new Vector3(0.02f, 0.02f, 0.02f);
        RectTransform list = SceneKit.Rect("List", parent, 0, 0, 1920, size);
        tiles = new Image[count];
        masks = new Image[count];
        for (int i = 0; i < count; i++)
        {
            // Tile centres start half a tile in from the left edge of the 1920-wide strip and step
            // 400 apart. Tile 1 sits at 100 - 960 = -860, tile 2 at -460 and tile 4 at 340; with
            // ten tiles the last lands at 2740, past the strip's right edge.
            tiles[i] = SceneKit.Image("Tile" + (i + 1), list, i * size * 2 + size / 2 - 960, 0, size, size);
            // Each lock mask is a child of its tile, 200 by 200 at the tile's centre, so it covers
            // the tile and moves with it.
            masks[i] = SceneKit.Image("Locked", tiles[i].transform, 0, 0, size, size);
        }
        return list;
    }

    private static void BuildHelp()
    {
        // Help builds no backgrounds or doors, unlike Play Game and the select screens.
        Transform canvas = Screen();
        HelpMenuManager m = SceneKit.Manager<HelpMenuManager>("_HelpMenuManager");
        m.accept = SceneKit.Clip("accept");
        m.back = SceneKit.Clip("back");
        m.MainMenuScene = MainMenu;
        m.userName = SceneKit.Text("UserName", canvas, "", -700, 480);
        Button howTo = SceneKit.Button("HowToPlay", canvas, "HOW TO PLAY", m.OnHowToPlayPressed, 0, 150);
        Button controls = SceneKit.Button("Controls", canvas, "CONTROLS", m.OnControlsPressed, 0, 50);
        Button credits = SceneKit.Button("Credits", canvas, "CREDITS", m.OnCreditsPressed, 0, -50);
        Button settings = SceneKit.Button("Settings", canvas, "SETTINGS", m.OnSettingsPressed, 0, -150);
        SceneKit.LinkVertical(howTo, controls, credits, settings);
        SceneKit.Version(canvas);
        SceneKit.EventSystem(howTo.gameObject);
    }

    private static void BuildHowToPlay()
    {
        Transform canvas = Screen();
        HowToPlayManager m = SceneKit.Manager<HowToPlayManager>("_HowToPlayManager");
        m.returnMenu = Help;
        m.toggle = SceneKit.Clip("toggle");
        m.accept = SceneKit.Clip("accept");
        m.back = SceneKit.Clip("back");
        // The three pages are full-size images stacked at the canvas centre, each with its own
        // title; the manager receives each one as a separate field.
        m.howToPlayImage = Page(canvas, "HowToPlayImage", "HOW TO PLAY");
        m.legendImage = Page(canvas, "LegendImage", "LEGEND");
        m.controlsImage = Page(canvas, "ControlsImage", "CONTROLS");
        SceneKit.Text("Hint", canvas, "X: NEXT PAGE   B: BACK", 0, -480);
    }

    /// <summary>
    /// Returns a 1600 by 800 image with a title text 350 above its centre; How To Play and Controls
    /// both use it.
    /// </summary>
    private static Image Page(Transform canvas, string name, string title)
    {
        Image img = SceneKit.Image(name, canvas, 0, 0, 1600, 800);
        SceneKit.Text("Title", img.transform, title, 0, 350);
        return img;
    }

    private static void BuildControls()
    {
        Transform canvas = Screen();
        ControlsManager m = SceneKit.Manager<ControlsManager>("_ControlsManager");
        m.returnMenu = Help;
        m.back = SceneKit.Clip("back");
        // The page is built here but not handed to the manager, which gets only the return scene
        // and the back clip.
        Page(canvas, "ControlsImage", "CONTROLS");
    }

    private static void BuildCredits()
    {
        Transform canvas = Screen();
        CreditsManager m = SceneKit.Manager<CreditsManager>("_CreditsManager");
        m.returnMenu = Help;
        m.back = SceneKit.Clip("back");
        m.toggle = SceneKit.Clip("toggle");
        m.speed = 1f;
        // HostCanvas is the screen canvas's own RectTransform, sized 1920 by 1080 by
        // SceneKit.Canvas.
        m.HostCanvas = canvas.GetComponent<RectTransform>();
        // The credits box is 1600 by 2400 and starts with its centre at y -540, the canvas's
        // bottom edge. Its Text is added straight onto this rect rather than through
        // SceneKit.Text, which would create a separate 600 by 60 object.
        m.creditsTextRectTransform = SceneKit.Rect("CreditsText", canvas, 0, -540, 1600, 2400);
        m.creditsTextRectTransform.gameObject.AddComponent<Text>().text = "CREDITS\nDESIGN, CODE, ART AND MUSIC BY THE DEVELOPERS\nTHANK YOU FOR PLAYING";
    }

    private static void BuildSettings()
    {
        Transform canvas = Screen();
        SettingsManager m = SceneKit.Manager<SettingsManager>("_SettingsManager");
        m.returnMenu = Help;
        m.back = SceneKit.Clip("back");
        m.toggle = SceneKit.Clip("toggle");
        // Stacks four sliders at y 150, 50, -50 and -150; each passes itself to its matching Alter
        // method whenever its value changes.
        m.MusicVolumeSlider = VolumeSlider(canvas, "MusicVolume", "TV MUSIC", 150, m.AlterMusicVolume);
        m.SFXVolumeSlider = VolumeSlider(canvas, "SFXVolume", "TV SOUND EFFECTS", 50, m.AlterSFXVolume);
        m.GamePadMusicVolumeSlider = VolumeSlider(canvas, "GamePadMusicVolume", "GAMEPAD MUSIC", -50, m.AlterGamePadMusicVolume);
        m.GamePadSFXVolumeSlider = VolumeSlider(canvas, "GamePadSFXVolume", "GAMEPAD SOUND EFFECTS", -150, m.AlterGamePadSFXVolume);
        // LinkForManager keeps the Up/Down links between the sliders but switches their navigation
        // mode off, leaving movement between them to the manager.
        SceneKit.LinkForManager(m.MusicVolumeSlider, m.SFXVolumeSlider, m.GamePadMusicVolumeSlider, m.GamePadSFXVolumeSlider);
        // The TV music slider's drag events call the manager, which lets only a drag change it.
        EventTrigger drag = m.MusicVolumeSlider.gameObject.AddComponent<EventTrigger>();
        // Builds one trigger entry per event type. Each lambda captures that iteration's call,
        // because a foreach variable is fresh per iteration in C#, so BeginDrag runs OnDragBegin
        // and EndDrag runs OnDragEnd.
        foreach ((EventTriggerType id, UnityAction call) in new (EventTriggerType, UnityAction)[] { (EventTriggerType.BeginDrag, m.OnDragBegin), (EventTriggerType.EndDrag, m.OnDragEnd) })
        {
            EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
            // The listener ignores the event data and only invokes the captured action.
            entry.callback.AddListener(e => call());
            drag.triggers.Add(entry);
        }
        SceneKit.EventSystem(m.MusicVolumeSlider.gameObject);
    }

    private static Slider VolumeSlider(Transform canvas, string name, string label, float y, System.Action<Slider> alter)
    {
        // The slider runs from 0 to 1 in a 600 by 40 rect at x 200; its label is a child placed
        // 600 to the left.
        Slider s = SceneKit.Rect(name, canvas, 200, y, 600, 40).gameObject.AddComponent<Slider>();
        s.minValue = 0f;
        s.maxValue = 1f;
        SceneKit.Text("Label", s.transform, label, -600, 0);
        // The listener drops the new value and hands the slider itself to alter, so the manager
        // reads what it needs from the slider.
        s.onValueChanged.AddListener(delegate { alter(s); });
        return s;
    }

    private static void BuildLeaderboard()
    {
        Transform canvas = Screen();
        LeaderboardMenuManager m = SceneKit.Manager<LeaderboardMenuManager>("_LeaderboardMenuManager");
        m.toggle = SceneKit.Clip("toggle");
        m.accept = SceneKit.Clip("accept");
        m.back = SceneKit.Clip("back");
        m.error = SceneKit.Clip("error");
        m.MainMenuScene = MainMenu;
        SceneKit.Backgrounds(canvas, 4);
        m.userName = SceneKit.Text("UserName", canvas, "", -700, 480);
        m.worldText = SceneKit.Text("World", canvas, "", 0, 420);
        m.hintText = SceneKit.Text("Hint", canvas, "SELECT: CHANGE WORLD", 0, -480);
        // Turns ten level entries from plain texts into buttons. Entry 1 sits at y 330 and each
        // next one 70 lower, so entry 10 is at -300; all ten share the OnGearGauntletPressed
        // handler.
        m.levelSelectorList = new Text[10];
        // The navigation order holds the ten entries first and then the two mode buttons on the
        // right, so Down from entry 10 reaches GAUNTLET MODE and Up from it returns to entry 10.
        Selectable[] order = new Selectable[12];
        for (int i = 0; i < 10; i++)
        {
            Text t = SceneKit.Text("Level" + (i + 1), canvas, "", -400, 330 - i * 70);
            Button b = t.gameObject.AddComponent<Button>();
            b.onClick.AddListener(m.OnGearGauntletPressed);
            t.gameObject.AddComponent<ButtonSelectedHelper>();
            m.levelSelectorList[i] = t;
            order[i] = b;
        }
        order[10] = SceneKit.Button("GauntletMode", canvas, "GAUNTLET MODE", m.OnGauntletModePressed, 500, 100);
        order[11] = SceneKit.Button("MarathonHunt", canvas, "MARATHON HUNT", m.OnMarathonHuntPressed, 500, -100);
        SceneKit.LinkVertical(order);
        SceneKit.EventSystem(order[0].gameObject);
    }

    private static void BuildMarathonHunt()
    {
        Transform canvas = Screen();
        MarathonHuntMenuManager m = SceneKit.Manager<MarathonHuntMenuManager>("_MarathonHuntMenuManager");
        m.accept = SceneKit.Clip("accept");
        m.back = SceneKit.Clip("back");
        m.MainMenuScene = MainMenu;
        SceneKit.Text("Title", canvas, "MARATHON HUNT", 0, 400);
        // Marathon Hunt has a single PLAY button, selected first, with its doors built closed.
        Button play = SceneKit.Button("Play", canvas, "PLAY", m.OnPlayGamePressed, 0, 0);
        SceneKit.Doors(false);
        SceneKit.EventSystem(play.gameObject);
    }

    private static void BuildAchievements()
    {
        Transform canvas = Screen();
        // Achievements gets only a title and open doors; it builds no EventSystem and no buttons.
        AchievmentMenuManager m = SceneKit.Manager<AchievmentMenuManager>("_AchievmentMenuManager");
        m.accept = SceneKit.Clip("accept");
        m.MainMenuScene = MainMenu;
        SceneKit.Text("Title", canvas, "ACHIEVEMENTS", 0, 400);
        SceneKit.Doors(true);
    }

    // The parts every board scene reads: the result rows (from the row templates), titles and the page toggles.
    private static Transform Board(out RectTransform results, out Text prompt, out Text subTitle, out GameObject toggle1, out GameObject toggle2)
    {
        // Both toggle labels are placed at the same spot, (-500, -480), and each board receives
        // them as two separate objects. The results area is a 1200 by 600 rect centred at y -200.
        Transform canvas = Screen();
        SceneKit.Backgrounds(canvas, 4);
        prompt = SceneKit.Text("SubTitlePrompt", canvas, "", -300, 380);
        subTitle = SceneKit.Text("SubTitle", canvas, "", 300, 380);
        results = SceneKit.Rect("Results", canvas, 0, -200, 1200, 600);
        toggle1 = SceneKit.Text("ShowHiScores", canvas, "X: HI SCORES", -500, -480).gameObject;
        toggle2 = SceneKit.Text("ShowBestTimes", canvas, "X: BEST TIMES", -500, -480).gameObject;
        return canvas;
    }

    private static void BuildBoardGG()
    {
        // The manager is made before Board because Board writes its out parameters straight into
        // this manager's fields.
        LeaderboardsGGManager m = SceneKit.Manager<LeaderboardsGGManager>("_LeaderboardsGGManager");
        Transform canvas = Board(out m.resultsParent, out m.subTitlePrompt, out m.subTitle, out m.toggle1, out m.toggle2);
        m.returnMenu = Leaderboard;
        m.back = SceneKit.Clip("back");
        m.toggle = SceneKit.Clip("toggle");
        m.accept = SceneKit.Clip("accept");
        // rowPrefab and rowPlayerPrefab both point at the one row template from Register.
        m.rowPrefab = s_Row;
        m.rowPlayerPrefab = s_Row;
        m.dividerPrefab = s_Divider;
        m.worldText = SceneKit.Text("World", canvas, "", 0, 460);
        m.toggleButtonsPanel = SceneKit.Rect("Toggles", canvas, 0, -480, 1920, 60).gameObject;
        // SetParent with false keeps each toggle's local offset of (-500, -480), which is now
        // measured from the panel centre at y -480 instead of the canvas centre.
        m.toggle1.transform.SetParent(m.toggleButtonsPanel.transform, false);
        m.toggle2.transform.SetParent(m.toggleButtonsPanel.transform, false);
        // The GG board puts its filter label inside the toggles panel and is the one board with a
        // world text; GM places its filter on the canvas, and MH gets no filter.
        m.filter = SceneKit.Text("Filter", m.toggleButtonsPanel.transform, "Y: GLOBAL / NEAREST", 500, 0).gameObject;
    }

    private static void BuildBoardGM()
    {
        LeaderboardsGMManager m = SceneKit.Manager<LeaderboardsGMManager>("_LeaderboardsGMManager");
        Transform canvas = Board(out m.resultsParent, out m.subTitlePrompt, out m.subTitle, out m.toggle1, out m.toggle2);
        SceneKit.Text("Title", canvas, "GAUNTLET MODE", 0, 460);
        m.returnMenu = Leaderboard;
        m.back = SceneKit.Clip("back");
        m.toggle = SceneKit.Clip("toggle");
        m.accept = SceneKit.Clip("accept");
        m.rowPrefab = s_Row;
        m.rowPlayerPrefab = s_Row;
        m.dividerPrefab = s_Divider;
        m.filter = SceneKit.Text("Filter", canvas, "Y: GLOBAL / NEAREST", 500, -480).gameObject;
    }

    private static void BuildBoardMH()
    {
        LeaderboardsMHManager m = SceneKit.Manager<LeaderboardsMHManager>("_LeaderboardsMHManager");
        Transform canvas = Board(out m.resultsParent, out m.subTitlePrompt, out m.subTitle, out m.toggle1, out m.toggle2);
        SceneKit.Text("Title", canvas, "MARATHON HUNT", 0, 460);
        m.returnMenu = Leaderboard;
        m.back = SceneKit.Clip("back");
        m.toggle = SceneKit.Clip("toggle");
        m.accept = SceneKit.Clip("accept");
        m.rowPrefab = s_Row;
        m.rowPlayerPrefab = s_Row;
        m.dividerPrefab = s_Divider;
    }
}
