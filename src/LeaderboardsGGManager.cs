/*
 * Runs the leaderboard screen. It lays out ten ranking rows plus a divider and a player row, asks
 * the leaderboard manager for one page of scores or times for the chosen level, waits for the load
 * to finish, then fills the rows. Awake obtains the manager, Start routes audio and launches
 * SetUpInput and SetupRows as coroutines, and SetupRows issues the first request. The pad handlers
 * change level, page, score/time mode or the global/nearest filter, and all but B go through
 * LoadStandardLeaderBoards, which starts a wait coroutine that ends in DisplayLeaderboardResults.
 * A shared isBusy flag, cleared 0.3 seconds after each SetBusy, spaces out input, and Update hides
 * the toggle panel while a load is running.
 */
using UnityEngine.WiiU;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsGGManager : BaseSceneManager 
{
    /// <summary>
    /// Read on each access rather than cached, so SetUpInput can poll it until the singleton exists
    /// and OnDestroy can check whether it is still there.
    /// </summary>
    private InputWrapper input { get { return InputWrapper.Instance; } }
    /// <summary>
    /// Vertical step between stacked result rows in SetupRows: row i sits at the parent's anchored
    /// y plus i times -45, so row 9 lands 405 units below row 0.
    /// </summary>
    private const float YADJUSTMENT = -45.0f;
    /// <summary>
    /// Page size: the number of pooled rows and the range passed to ForceRange, matching the
    /// literal step of 10 used by UpPressed and DownPressed.
    /// </summary>
    private const int MAX_ROWS      = 10;
    /// <summary>
    /// Level bounds inside one world. LeftPressed and RightPressed clamp to these bounds and never
    /// change the world.
    /// </summary>
    private const int MIN_LEVEL     = 1;
    private const int MAX_LEVEL     = 10;
    private AudioSource audios       = null;
    private AsyncOperation asyncMainMenu = null;
    /// <summary>
    /// True shows scores and false shows best times; X flips it.
    /// </summary>
    private bool isHiScore       = true;
    /// <summary>
    /// True requests the global list and false the nearest list. Y flips it, and
    /// LoadStandardLeaderBoards forces it back to true for levels the save data rules out.
    /// </summary>
    private bool isGlobal        = true;
    /// <summary>
    /// 1-based rank where the current page starts: 1, 11, 21 and so on. Down adds 10, Up subtracts
    /// 10 only while above 1, and any level, mode or filter change resets it to 1.
    /// previousLeaderboardIndex holds the start from before the last Up/Down, so an empty page can
    /// be undone.
    /// </summary>
    private uint currentLeaderboardIndex = 1;
    private uint previousLeaderboardIndex = 1;

    private int world            = 1;
    private int level            = 1;
    private ILeaderboardManager leaderboardManager = null;
    /// <summary>
    /// Scene name handed to NextScene in ExitingScene.
    /// </summary>
    public string returnMenu     = string.Empty;

    /// <summary>
    /// Set by other scenes before this one loads. Awake, Start and EnteringScene copy them into
    /// world and level, so changes made here with Left/Right are never written back.
    /// </summary>
    public static int World = 1;
    public static int Level = 1;

    public AudioClip back        = null;
    public AudioClip toggle      = null;
    public AudioClip accept      = null;
    /// <summary>
    /// Prefabs cloned once in SetupRows, which waits until rowPrefab is assigned. Rows are read as
    /// having at least three Text children: rank, name and value, in that order.
    /// </summary>
    public GameObject rowPrefab  = null;
    public GameObject rowPlayerPrefab = null;
    public GameObject dividerPrefab = null;
    public RectTransform resultsParent         = null;
    public Text subTitlePrompt        = null;
    public Text subTitle         = null;
    public Text worldText        = null;
    public GameObject toggle1    = null;
    public GameObject toggle2    = null;
    /// <summary>
    /// filter and the two toggles are switched by LoadStandardLeaderBoards and Update.
    /// ButtonYPressed ignores input while filter exists but is inactive.
    /// </summary>
    public GameObject filter     = null;
    public GameObject toggleButtonsPanel = null;

    /// <summary>
    /// Pooled UI created by SetupRows. Between pages these objects are hidden and re-shown rather
    /// than rebuilt.
    /// </summary>
    private GameObject[] rows    = null;
    private GameObject rowPlayer = null;
    private GameObject divider   = null;
    
    /// <summary>
    /// Forty names indexed by (world - 1) * 10 + level - 1, so each world of ten levels owns a
    /// block of ten. For example, world 3 level 2 reads index 21, "WILD FIRE".
    /// </summary>
    private string[] levelNames = {
        "FREE SPIRIT", // prolougue
        "GENTLE GUST", // world 1
        "SPRING ROOTS",
        "SANCTUARY",
        "THE GROVE",
        "BROKEN BRANCH",
        "THE WORM",
        "TWISTED TRUNK",
        "THE UNDERGROWTH",
        "EARTH SHAKER",
        "SNOWSLIDE", // world 2
        "ICICLE",
        "VALLEY GLACIER",
        "FROZEN WASTE",
        "FROST FANGS",
        "ICE DIAMOND",
        "SNOW STORM",
        "FROZEN REVERSE",
        "STAFFELDT HOOKE",
        "CHAOS EMERALD",
        "BACKDRAFT", // world 3
        "WILD FIRE",
        "LAVA SURGE",
        "CINDER CONE",
        "ASHFALL",
        "SINTER SPRINGS",
        "SCORCHED EARTH",
        "MAGMA CHAMBER",
        "MOLTEN PEAK",
        "VOLCANIC ERUPTION",
        "WHIPLASH", // world 4
        "GEAR GORGE",
        "CHAOS CHASM",
        "TECTONIC TWIST",
        "BLITZ BREACH",
        "RIFT RUSH",
        "SEISMIC SPLIT",
        "THE LABTRINTH",
        "SOUL MACHINE",
        "GEAR GAUNTLET"
    };

    /// <summary>
    /// Debounce flag set by SetBusy and cleared by ResetBusy 0.3 s later.
    /// </summary>
    private bool isBusy = false;
    /// <summary>
    /// Set by DownPressed and cleared at the end of DisplayLeaderboardResults. It tells the display
    /// step that an empty result came from paging past the end.
    /// </summary>
    private bool scrollDownPressed = false;

    /// <summary>
    /// Copies the requested level. On platforms other than Xbox One it reuses the existing ranking
    /// board singleton, or instantiates the WiiURankingBoard prefab from Resources, then links the
    /// Miiverse poster and calls FullReset(false). On Xbox One leaderboardManager stays null here.
    /// </summary>
    private void Awake() 
    {
        this.world = LeaderboardsGGManager.World;
        this.level = LeaderboardsGGManager.Level;

        if (UnityEngine.Application.platform != RuntimePlatform.XboxOne) 
        {
            // find (or create) the ranking board singleton
            if (WiiULeaderboardManager.Instance == null)
            {
                GameObject resource = Resources.Load<GameObject>("wiiu/WiiURankingBoard");
                GameObject go = GameObject.Instantiate(resource);
                this.leaderboardManager = go.GetComponent<WiiULeaderboardUI>();
            }
            else
                this.leaderboardManager = WiiULeaderboardManager.Instance;

            if (this.leaderboardManager != null)
            {
                ((WiiULeaderboardManager)this.leaderboardManager).wiiuPostToMiiverse = WiiUPostToMiiverse.instance;
                ((WiiULeaderboardManager)this.leaderboardManager).FullReset(false);
            }
        }
    }
    
    /// <summary>
    /// Copies World and Level again and routes this source's sound to both GamePad outputs. It also
    /// saves the playing background into WorldSelectManager.OrgSelected so ExitingScene can restore
    /// it. base.Start runs before the coroutines start; they are started by name, so the strings
    /// must match the method names exactly.
    /// </summary>
    protected override void Start() 
    {
        this.world = LeaderboardsGGManager.World;
        this.level = LeaderboardsGGManager.Level;
        this.audios      = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(this.audios, AudioOutput.GamePad0);
        AudioSourceOutput.Assign(this.audios, AudioOutput.GamePad1);

        WorldSelectManager.OrgSelected = BackgroundManager.CurrentBackgroundPlaying;
        
        base.Start();

        base.StartCoroutine("SetUpInput");
        base.StartCoroutine("SetupRows");
    }

    /// <summary>
    /// Detaches the eight pad handlers SetUpInput attached, plus the Fader and Wii U resume hooks,
    /// so events raised after the scene is gone do not reach this destroyed object.
    /// </summary>
    private void OnDestroy() 
    {
        if (input != null) 
        {
            input.OnButtonBPressed -= this.ButtonBPressed;
            input.OnButtonYPressed -= this.ButtonYPressed;
            input.OnButtonXPressed -= this.ButtonXPressed;
            input.OnUpPressed -= this.UpPressed;
            input.OnDownPressed -= this.DownPressed;
            input.OnLeftPressed -= this.LeftPressed;
            input.OnRightPressed -= this.RightPressed;
            input.OnButtonAPressed -= this.ButtonAPressed;
        }
        
        if (Fader.thisFader != null) 
        {
            Fader.thisFader.OnFadedIn  -= this.ExitingScene;
            Fader.thisFader.OnFadedOut -= this.EnteringScene;
        }
        
        if (this.wiiUOnResumeEvent != null)
        {
            Notification.OnResume -= this.wiiUOnResumeEvent;
            Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");
        }
    }
    
    /// <summary>
    /// Polls once per frame until InputWrapper.Instance exists, then attaches the eight pad
    /// handlers. Until then, presses have no effect on this screen.
    /// </summary>
    private IEnumerator SetUpInput() 
    {
        while (input == null) 
        {
            yield return new WaitForEndOfFrame();
        }

        input.OnButtonBPressed += this.ButtonBPressed;
        input.OnButtonYPressed += this.ButtonYPressed;
        input.OnButtonXPressed += this.ButtonXPressed;
        input.OnUpPressed += this.UpPressed;
        input.OnDownPressed += this.DownPressed;
        input.OnLeftPressed += this.LeftPressed;
        input.OnRightPressed += this.RightPressed;
        input.OnButtonAPressed += this.ButtonAPressed;
    }

    /// <summary>
    /// Builds the pool: ten rows stepping down by 45, the divider 33.75 below row 9 and the player
    /// row 67.5 below row 9, all parented to resultsParent at unit scale and then hidden. It then
    /// requests the first page (top scores, global, starting at rank 1) for leaderboard id level +
    /// (world - 1) * 10; world 2 level 3 gives 13. Finally it starts the wait coroutine.
    /// </summary>
    private IEnumerator SetupRows() 
    {
        while (this.rowPrefab == null)
        { 
            yield return new WaitForEndOfFrame();
        }

        GameObject row              = null;
        RectTransform temp          = null;
        this.rows                   = new GameObject[LeaderboardsGGManager.MAX_ROWS];
        for (int i = 0; i < LeaderboardsGGManager.MAX_ROWS; ++i) 
        {
            row                     = GameObject.Instantiate(this.rowPrefab) as GameObject;
            temp                    = row.gameObject.GetComponent<RectTransform>();
            row.transform.parent    = this.resultsParent;
            // Each row is placed relative to resultsParent's own anchored position, offset by i *
            // -45.
            temp.anchoredPosition   = new Vector3(this.resultsParent.anchoredPosition.x, this.resultsParent.anchoredPosition.y + (i * YADJUSTMENT));
            temp.localScale         = new Vector3(1.0f, 1.0f, 1.0f);
            this.rows[i]            = row;
        }
        row                         = GameObject.Instantiate(this.dividerPrefab) as GameObject;
        temp                        = row.gameObject.GetComponent<RectTransform>();
        row.transform.parent        = this.resultsParent;
        temp.anchoredPosition       = new Vector3(this.rows[LeaderboardsGGManager.MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.x, this.rows[LeaderboardsGGManager.MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.y - 33.75f); // -33.75 is the height of a row, which was -45 but now is -33.75
        temp.localScale             = new Vector3(1.0f, 1.0f, 1.0f);
        this.divider                = row;
        row                         = GameObject.Instantiate(this.rowPlayerPrefab) as GameObject;
        temp                        = row.gameObject.GetComponent<RectTransform>();
        row.transform.parent        = this.resultsParent;
        temp.anchoredPosition       = new Vector3(this.rows[LeaderboardsGGManager.MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.x, this.rows[LeaderboardsGGManager.MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.y - 67.5f); // all the way down, 2 height of a row
        temp.localScale             = new Vector3(1.0f, 1.0f, 1.0f);
        this.rowPlayer              = row;
        // Rows stay hidden until DisplayLeaderboardResults shows one per entry.
        this.HideEntries();

        // This first request does not go through LoadStandardLeaderBoards, so the save-data check
        // and the filter/toggle setup happen only on later loads.
        this.leaderboardManager.LoadTopScores(this.world, this.level + ((this.world - 1) * 10), this.currentLeaderboardIndex, this.isGlobal);
        ((WiiULeaderboardManager)this.leaderboardManager).ForceRange(LeaderboardsGGManager.MAX_ROWS);

        base.StartCoroutine("StartLoadLeaderbaordScores");
    }

    /// <summary>
    /// Waits one frame at a time while the list or the user entry is still loading, and leaves
    /// early once the manager reports an error. On error it pauses 0.1 s and fades out of the scene
    /// unless downloadErrorNoData is set. In both cases it then falls through to
    /// DisplayLeaderboardResults, so the screen is redrawn with whatever Entries holds.
    /// </summary>
    private IEnumerator StartLoadLeaderbaordScores()
    {
        bool isError = false;
        while ((this.leaderboardManager.IsLoadingList || this.leaderboardManager.IsLoadingUser) && isError == false)
        {
            isError = ((WiiULeaderboardUI)this.leaderboardManager).IsError;
            yield return null;
        }

        if (isError || ((WiiULeaderboardUI)this.leaderboardManager).IsError)
        {
            // back to main menu
            yield return new WaitForSeconds(0.1f);
            if (!((WiiULeaderboardUI)this.leaderboardManager).downloadErrorNoData)
                this.BackToMainMenu();
        }
        // display results
        this.DisplayLeaderboardResults();
    }

    /// <summary>
    /// Same wait-and-display steps as StartLoadLeaderbaordScores. LoadStandardLeaderBoards starts
    /// this one in best-time mode.
    /// </summary>
    private IEnumerator StartLoadLeaderbaordTimes()
    {
        bool isError = false;
        while ((this.leaderboardManager.IsLoadingList || this.leaderboardManager.IsLoadingUser) && isError == false)
        {
            isError = ((WiiULeaderboardUI)this.leaderboardManager).IsError;
            yield return null;
        }

        if (isError || ((WiiULeaderboardUI)this.leaderboardManager).IsError)
        {
            // back to main menu
            yield return new WaitForSeconds(0.1f);
            if (!((WiiULeaderboardUI)this.leaderboardManager).downloadErrorNoData)
                this.BackToMainMenu();
        }
        // display results
        this.DisplayLeaderboardResults();
    }

    /// <summary>
    /// Delay that ends the isBusy window opened by SetBusy.
    /// </summary>
    private IEnumerator ResetBusy() 
    {
        yield return new WaitForSeconds(0.3f);
        this.isBusy = false;
    }

    /// <summary>
    /// Runs every frame. While the manager's API call count is above API_CALL_LIMIT, an active
    /// filter and both toggles are hidden. Once the count is back under the limit, an active filter
    /// keeps the toggle matching isHiScore shown. The second branch only runs while filter is
    /// active, so a filter hidden here stays hidden until LoadStandardLeaderBoards turns it back
    /// on.
    /// </summary>
    void Update()
    {
        // disable tabs while updating and making calls
        if (((WiiULeaderboardUI)this.leaderboardManager).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT)
        {
            if (this.filter != null && this.filter.activeSelf)
            {
                this.toggle1.SetActive(false);
                this.toggle2.SetActive(false);
                this.filter.SetActive(false);
            }
        }
        else if (this.filter != null && this.filter.activeSelf)
        {
            this.toggle1.SetActive(!this.isHiScore);
            this.toggle2.SetActive(this.isHiScore);
            this.filter.SetActive(true);
        }

        // hide the toggle buttons while loading
        if (this.leaderboardManager.IsLoadingList || this.leaderboardManager.IsLoadingUser)
        {
            if (this.toggleButtonsPanel.activeSelf)
                this.toggleButtonsPanel.SetActive(false);
        }
        else if (!this.toggleButtonsPanel.activeSelf)
                this.toggleButtonsPanel.SetActive(true);
    }

    /// <summary>
    /// Called from Fader's OnFadedOut, which OnDestroy detaches. It returns to scores, the global
    /// list and not busy, and re-reads World and Level.
    /// </summary>
    protected override void EnteringScene() 
    {
        this.isHiScore        = true;
        this.isGlobal         = true;
        this.isBusy           = false;
        this.world            = LeaderboardsGGManager.World;
        this.level            = LeaderboardsGGManager.Level;
    }
    
    /// <summary>
    /// Reached through Fader's OnFadedIn after BackToMainMenu starts the fade. It restores the
    /// background saved in Start and loads returnMenu through the base LoadScene coroutine.
    /// </summary>
    protected override void ExitingScene() 
    {
        BackgroundManager.CurrentBackgroundPlaying = WorldSelectManager.OrgSelected;
        
        NextScene = returnMenu;
        base.StartCoroutine("LoadScene");
    }

    /// <summary>
    /// Reloads the current level from rank 1 without checking the fader, the busy flag or the load
    /// state, while still opening a busy window.
    /// </summary>
    private void ButtonAPressed(System.Object sender, EventArgs e) 
    {
        SetBusy();
        this.currentLeaderboardIndex = 1;
        this.LoadStandardLeaderBoards();
    }

    /// <summary>
    /// Ignored unless the fader is in the FaddedOut state and this object is active in the
    /// hierarchy, the same gate the other handlers use.
    /// </summary>
    public void ButtonBPressed(System.Object sender, EventArgs args) 
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy) 
        {
            return;
        }
        
        this.audios.PlayOneShot(this.back, AudioManagerRefresh.SFXVolume);
        this.BackToMainMenu();
    }

    /// <summary>
    /// Switches between scores and times and goes back to rank 1. Checks run in order: API limit or
    /// hidden panel first, then fader, active state and busy flag.
    /// </summary>
    private void ButtonXPressed(System.Object sender, EventArgs e) 
    {
        // disable tabs while updating and making calls
        if (((WiiULeaderboardUI)this.leaderboardManager).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT || this.toggleButtonsPanel.activeSelf == false)
        {
            return;
        }

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy || this.isBusy) 
        {
            return;
        }

        SetBusy();
        this.currentLeaderboardIndex = 1;
        this.isHiScore      = !this.isHiScore;

        this.audios.PlayOneShot(this.accept, AudioManagerRefresh.SFXVolume);
        this.LoadStandardLeaderBoards();
    }

    /// <summary>
    /// Switches between the global and nearest lists. Unlike X, it also refuses while filter exists
    /// but is inactive, which LoadStandardLeaderBoards sets for levels the save data rules out.
    /// </summary>
    private void ButtonYPressed(System.Object sender, EventArgs e) 
    {
        // disable tabs while updating and making calls
        if (((WiiULeaderboardUI)this.leaderboardManager).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT || this.toggleButtonsPanel.activeSelf == false)
        {
            return;
        }

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy || this.isBusy || (this.filter != null && this.filter.activeSelf == false)) 
        {
            return;
        }

        SetBusy();
        this.currentLeaderboardIndex = 1;
        this.isGlobal             = !this.isGlobal;

        this.audios.PlayOneShot(this.accept, AudioManagerRefresh.SFXVolume);
        this.LoadStandardLeaderBoards();
    }

    /// <summary>
    /// Steps back one page: 21 becomes 11 and 11 becomes 1. At 1 the index stays put, but the page
    /// is still reloaded and previousLeaderboardIndex still records it.
    /// </summary>
    private void UpPressed(System.Object sender, EventArgs e) 
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy || this.isBusy) 
        {
            return;
        }

        SetBusy();

        this.previousLeaderboardIndex = this.currentLeaderboardIndex;
        if (this.currentLeaderboardIndex > 1)
            this.currentLeaderboardIndex -= 10;

        this.audios.PlayOneShot(this.toggle, AudioManagerRefresh.SFXVolume);
        this.LoadStandardLeaderBoards();
    }

    /// <summary>
    /// Advances one page with no upper bound. If the new page comes back empty,
    /// DisplayLeaderboardResults uses scrollDownPressed and previousLeaderboardIndex to reload the
    /// last page.
    /// </summary>
    private void DownPressed(System.Object sender, EventArgs e) 
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy || this.isBusy) 
        {
            return;
        }

        SetBusy();

        this.scrollDownPressed = true;
        this.previousLeaderboardIndex = this.currentLeaderboardIndex;
        this.currentLeaderboardIndex += 10;

        this.audios.PlayOneShot(this.toggle, AudioManagerRefresh.SFXVolume);
        this.LoadStandardLeaderBoards();
    }

    /// <summary>
    /// Moves to the previous level within the same world, clamped at 1. Pressing at level 1 still
    /// reloads level 1 from rank 1.
    /// </summary>
    private void LeftPressed(System.Object sender, EventArgs e) 
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy || this.isBusy) 
        {
            return;
        }

        this.level--;
        if (this.level < MIN_LEVEL) 
        {
            this.level = MIN_LEVEL;
        }

        SetBusy();
        this.currentLeaderboardIndex = 1;

        this.audios.PlayOneShot(this.toggle, AudioManagerRefresh.SFXVolume);
        this.LoadStandardLeaderBoards();
    }

    /// <summary>
    /// Moves to the next level within the same world, clamped at 10. Pressing at level 10 still
    /// reloads level 10 from rank 1.
    /// </summary>
    private void RightPressed(System.Object sender, EventArgs e) 
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy || this.isBusy) 
        {
            return;
        }

        this.level++;
        if (this.level > MAX_LEVEL) 
        {
            this.level = MAX_LEVEL;
        }

        SetBusy();
        this.currentLeaderboardIndex = 1;
        
        this.audios.PlayOneShot(this.toggle, AudioManagerRefresh.SFXVolume);
        this.LoadStandardLeaderBoards();
    }

    /// <summary>
    /// Opens a 0.3 s window in which the handlers that check isBusy drop input. Repeated calls each
    /// start another ResetBusy, and the first one to finish clears the flag.
    /// </summary>
    private void SetBusy() 
    {
        this.isBusy = true;
        base.StartCoroutine("ResetBusy");
    }

    /// <summary>
    /// Plays the back clip and starts the fader's fade-in. The scene change itself happens in
    /// ExitingScene.
    /// </summary>
    private void BackToMainMenu() 
    {
        this.audios.PlayOneShot(this.back, AudioManagerRefresh.SFXVolume);
        
        Fader.thisFader.FadeIn();
    }
    
    /// <summary>
    /// Needs SetupRows to have filled rows, divider and rowPlayer first.
    /// </summary>
    private void HideEntries() 
    {
        for (int i = 0; i < LeaderboardsGGManager.MAX_ROWS; ++i) 
        {
            this.rows[i].SetActive(false);
        }
        
        this.divider.SetActive(false);
        this.rowPlayer.SetActive(false);
    }
    
    /// <summary>
    /// Writes the header as world name, two-digit level number and level name; world 2 level 3
    /// gives "SHARD CAVES : 13 : VALLEY GLACIER". It then writes the mode and list labels, one row
    /// per entry, and finally the player row. Worlds outside 1 to 4 keep whatever worldText already
    /// held.
    /// </summary>
    private void DisplayLeaderboardResults() 
    {
        switch (world)
        {
            case 1:
                this.worldText.text = "LOKI TREE";
                break;
            case 2:
                this.worldText.text = "SHARD CAVES";
                break;
            case 3:
                this.worldText.text = "DAMNED INFERNO";
                break;
            case 4:
                this.worldText.text = "INFINITE GEAR";
                break;
        }

        // World 4 level 10 reaches index 39, the last name.
        int levelNamesLocation = level - 1 + ((world - 1) * 10);
        worldText.text = worldText.text + " : " + (levelNamesLocation + 1).ToString("00") + " : " + levelNames[levelNamesLocation];

        subTitle.text       = (this.isHiScore) ? "HI SCORES " : "BEST TIMES";
        subTitlePrompt.text = (this.isGlobal)  ? "GLOBAL LIST: " : "NEAREST LIST: ";

        // handle scroll down to nothing here, we need to 
        // go back to last page of results and 
        // keep user on first player
        if (this.scrollDownPressed && this.leaderboardManager.Entries.Count <= 0)
        {
            // The reload only queues a new request. This call still goes on to draw the empty page
            // and then clears scrollDownPressed, so the later redraw of the restored page does not
            // reload again.
            this.currentLeaderboardIndex = this.previousLeaderboardIndex;
            this.LoadStandardLeaderBoards();
        }

        // WiiU error fix
        UnityEngine.UI.Text[] texts = this.rows[0].GetComponentsInChildren<Text>();
        if (texts != null && texts.Length > 0)
        {
            texts[0].text       = "#1";
            texts[1].text       = "-----";
            texts[2].text       = "-----";
            Debug.Log("LeaderboardsGGManager: setting default text");
        }
        else
        {
            Debug.Log("LeaderboardsGGManager: manually finding text components");
            List<UnityEngine.UI.Text> texts2 = new List<UnityEngine.UI.Text>();
            for (int i = 0; i < this.rowPlayer.transform.childCount; i++)
            {
                GameObject child = this.rowPlayer.transform.GetChild(i).gameObject;
                UnityEngine.UI.Text childText = child.GetComponent<UnityEngine.UI.Text>();
                if (childText != null)
                    texts2.Add(childText);
            }
            
            if (texts2.Count < 3)
            {
                Debug.Log("LeaderboardsGGManager: could not find text children");
                return;
            }
 
            texts = texts2.ToArray();
            texts[0].text       = "#1";
            texts[1].text       = "-----";
            texts[2].text       = "-----";
            Debug.Log("LeaderboardsGGManager: manually set text components");
        }

        // Shows and fills one pooled row per entry. rows has MAX_ROWS slots, the same range passed
        // to ForceRange before each request.
        for (int i = 0; i < this.leaderboardManager.Entries.Count; ++i) 
        {
            ShowEntry(i);
            Debug.Log("LeaderboardsGGManager: Show leaderboard entry");

            UnityEngine.UI.Text[] texts2 = this.rows[i].GetComponentsInChildren<Text>();
            if (texts2 != null) {
                texts2[0].text    = "#" + this.leaderboardManager.Entries[i].Position.ToUpper();
                texts2[1].text    = this.leaderboardManager.Entries[i].Name;
                if (this.isHiScore)
                    texts2[2].text = this.leaderboardManager.Entries[i].Value.ToUpper();
                else
                {
                    // Best times arrive as a millisecond string: 83456 becomes 1 min 23 s 456 ms
                    // and is shown as "01:23:456". A value that does not parse as a number makes
                    // Double.Parse throw.
                    TimeSpan time = TimeSpan.FromMilliseconds(Double.Parse(this.leaderboardManager.Entries[i].Value));
                    DateTime startTime = new DateTime(time.Ticks);
                    // Milliseconds keep their leading zeros, so 5 ms prints as "005". A zero part
                    // prints as "00". The {2:000} format has no effect because the argument is a
                    // string.
                    string timerString = string.Format("{0:00}:{1:00}:{2:000}", startTime.Minute, startTime.Second, (Double.Parse(startTime.ToString("fff")) <= 0 ? "00" : startTime.ToString("fff"))); // total time
                    texts2[2].text = timerString;
                }

                Debug.Log("LeaderboardsGGManager: Set leaderboard entry");
            }
            else
                Debug.Log("LeaderboardsGGManager: null texts on leaderboard entry");
        }
        Debug.Log("LeaderboardsGGManager: Finish entering leaderboard entries : " + this.leaderboardManager.Entries.Count.ToString());

        // Draws the divider and player row below the filled page.
        DisplayPlayerResults();

        // reset scrolldown check
        this.scrollDownPressed = false;
    }

    /// <summary>
    /// Shared reload used by every pad handler except B. It shows LOADING..., hides all rows,
    /// decides whether filters are allowed, and issues one of four requests (top scores, user
    /// score, best times or user time) according to isHiScore and isGlobal. It then starts the
    /// matching wait coroutine and sets the filter and mode toggles. The nearest-list requests pass
    /// no page index, so paging changes only the global lists.
    /// </summary>
    private void LoadStandardLeaderBoards()
    {
        // show user the results are loading
        subTitlePrompt.text = "LOADING...";
        subTitle.text       = string.Empty;
        worldText.text      = string.Empty;

        // hide all rows
        this.HideEntries();

        // check if user has score for level, make sure to set to global
        bool noFiltersAllowed = false;
        // Filters are refused, and the list forced to global, when the save's UnlockedWorlds is
        // below world, or when UnlockedLevels + (world - 1) * 10 - 1 is below level. For world 1
        // with UnlockedLevels 4 that value is 3, so levels 4 to 10 fall in this case.
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedWorlds < world || 
            ((SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels + ((world - 1) * 10)) - 1 < level))
        {
            this.isGlobal = true;
            noFiltersAllowed = true;
        }

        Debug.Log("LeaderboardsGGManager: Does level have score? " + SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedWorlds + "," + world + "," + ((SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels + ((world - 1) * 10)) - 1) + "," + level);

        if (this.isHiScore) 
        {
            if (this.isGlobal) 
            {
                this.leaderboardManager.LoadTopScores(this.world, this.level + ((this.world - 1) * 10), this.currentLeaderboardIndex, this.isGlobal);
                ((WiiULeaderboardManager)this.leaderboardManager).ForceRange(LeaderboardsGGManager.MAX_ROWS);
            }
            else
            {
                this.leaderboardManager.LoadUserScore(this.world, this.level + ((this.world - 1) * 10), this.isGlobal);
                ((WiiULeaderboardManager)this.leaderboardManager).ForceRange(LeaderboardsGGManager.MAX_ROWS);
            }
            base.StartCoroutine("StartLoadLeaderbaordScores");
            if (noFiltersAllowed)
                this.filter.SetActive(false);
            else
                this.filter.SetActive(true);
            // toggle2 shows in score mode and toggle1 in time mode; Update keeps the same pairing.
            this.toggle2.gameObject.SetActive(true);
            this.toggle1.gameObject.SetActive(false);
        } 
        else 
        {
            if (this.isGlobal) 
            {
                this.leaderboardManager.LoadBestTimes(this.world, this.level + ((this.world - 1) * 10), this.currentLeaderboardIndex, this.isGlobal);
                ((WiiULeaderboardManager)this.leaderboardManager).ForceRange(LeaderboardsGGManager.MAX_ROWS);
            }
            else
            {
                this.leaderboardManager.LoadUserTime(this.world, this.level + ((this.world - 1) * 10), this.isGlobal);
                ((WiiULeaderboardManager)this.leaderboardManager).ForceRange(LeaderboardsGGManager.MAX_ROWS);
            }
            base.StartCoroutine("StartLoadLeaderbaordTimes");
            if (noFiltersAllowed)
                this.filter.SetActive(false);
            else
                this.filter.SetActive(true);
            this.toggle1.gameObject.SetActive(true);
            this.toggle2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activates one pooled row, skipping a missing or destroyed slot.
    /// </summary>
    private void ShowEntry(int index) 
    {
        if (this.rows[index] != null) 
        {
            this.rows[index].SetActive(true);
        }
    }
    
    /// <summary>
    /// Does nothing when the page is empty. Otherwise the divider is shown and moved 33.75 below
    /// the last filled row. The player row, shown only when UserEntry has a name, goes 67.5 below
    /// that row. With 4 entries the anchor is row 3 at 135 under row 0, so the divider lands at
    /// 168.75 and the player row at 202.5 under row 0.
    /// </summary>
    private void DisplayPlayerResults() 
    {
        if (this.leaderboardManager.Entries == null || this.leaderboardManager.Entries.Count <= 0)
        {
            return;
        }

        if (this.rowPlayer != null) 
        {
            if (!string.IsNullOrEmpty(this.leaderboardManager.UserEntry.Name)) 
            {
                this.rowPlayer.SetActive(true);
            }
            this.divider.SetActive(true);
        }

        if (this.rowPlayer != null) 
        {
            RectTransform temp          = null;
            // position divider after last row of results
            temp                        = this.divider.gameObject.GetComponent<RectTransform>();
            temp.anchoredPosition       = new Vector3(this.rows[this.leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.x, this.rows[this.leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.y - 33.75f); // -33.75 is the height of a row, which was -45 but now is -33.75

            if (!string.IsNullOrEmpty(this.leaderboardManager.UserEntry.Name)) 
            {
                UnityEngine.UI.Text[] texts = this.rowPlayer.GetComponentsInChildren<Text>();

                if (texts != null) 
                {
                    texts[0].text = "#" + this.leaderboardManager.UserEntry.Position.ToUpper();
                    texts[1].text = this.leaderboardManager.UserEntry.Name;
                    texts[2].text = this.leaderboardManager.UserEntry.Value.ToUpper();
                }

                // position player row after divider
                temp                        = this.rowPlayer.gameObject.GetComponent<RectTransform>();
                temp.anchoredPosition       = new Vector3(this.rows[this.leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.x, this.rows[this.leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.y - 67.5f); // all the way down, 2 height of a row
            }
        }
    }
}
