/*
 * Runs one gameplay level as a frame-driven state machine held in currentAction: a title slide-in,
 * a zoom-in of the level tiles, a 3-2-1 countdown, timed play with live score and health readouts,
 * and a results sequence that awards bonuses, grades the run, saves progress and uploads and shows
 * leaderboard entries. Start and Update launch string-named coroutines that wait for other
 * singletons (input, background, scene level manager) before wiring themselves in, and
 * non-tutorial levels defer part of their setup until the level reports it has loaded. Button
 * events, the fader and the door animation drive the exits: replay, next level, menus or game
 * over. Leaderboard work is chained through coroutines that poll the manager's loading flags, and
 * each upload or download is first checked against the API call limit.
 */
using UnityEngine;
using UnityEngine.WiiU;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// One instance is kept through the static mInstance; a later copy destroys its own GameObject in
/// Awake.
/// </summary>
public class GameManagerRefresh : BaseSceneManager
{
    private const float YADJUSTMENT = -46.0f;
    /// <summary>
    /// Number of leaderboard rows shown. HideEntries and HideEntriesSpecial index rows up to this
    /// count, so rows needs at least this many entries, and DisplayPlayerResults also reads
    /// rows[4].
    /// </summary>
    private const int MAX_ROWS = 5;

    private Vector3 levelTitleStart;
    private Vector3 worldTitleStart;
    private AudioSource audios;
    private AudioSource gamepadaudios;
    /// <summary>
    /// Set by CollectedRare during play and read by AddBonus for the rare bonus; ResetGameObjects
    /// clears it for a replay.
    /// </summary>
    private bool rareCollected;

    public GameObject scaler;
    public AudioClip back;
    public AudioClip toggle;
    public AudioClip accept;
    public AudioClip coinUp;
    public AudioClip Countdown;
    public AudioClip achievement;
    public AudioClip swoosh;

    /// <summary>
    /// State of the Update switch. It starts at -1, which matches no case, so nothing animates
    /// until EnteringScene sets 0. States 0 to 8 are the intro and play, 999 and 1000 to 1009 the
    /// results, and 101 to 104 the tutorial graduation.
    /// </summary>
    private int currentAction = -1;
    /// <summary>
    /// Run clock kept by GameTimer: minutes, seconds, and in milliSecondHand the fraction of the
    /// current second, which goes back to 0 each time it reaches 1.
    /// </summary>
    private int minHand = 0;
    private int secondHand = 0;
    private float milliSecondHand = 0f;
    public bool isGamePaused;
    /// <summary>
    /// Running total shown while the results score counts up in state 1004; ResetResults sets it
    /// back to 0.
    /// </summary>
    private int scoreAnimTarget;
    private LevelManager mLevelManager;
    /// <summary>
    /// Set when the results or graduation menu is shown; the A, B, X and Y handlers act on that
    /// menu only while it is true, and ResetGameObjects clears it.
    /// </summary>
    private bool buttonsActive;

    public GameObject toggableHud;
    public Image playerHealth;
    public Player player;
    public GameObject playerExplosionPrefab;
    private ParticleSystem playerExplosion;

    public GameObject damageTextPrefab;
    /// <summary>
    /// damaTextIndex is the next slot of the damage text pool to reuse; it wraps to 0 at
    /// DAMAGE_TEXT_MAX, so with 10 slots the eleventh popup reuses slot 0.
    /// </summary>
    private int damaTextIndex = 0, DAMAGE_TEXT_MAX = 10;
    private DamageText[] damageTexts;

    public CameraManagerRefresh cameraManager;

    public Text worldTitle;
    public Text levelTitle;

    public Text worldTitleResults;
    public Text levelTitleResults;

    public Text countDownText;
    public Text gauntletLives;

    /// <summary>
    /// Countdown seconds left, decreased in state 5; Pause and ResetGameObjects put it back to 3.
    /// </summary>
    private float countDownTimeNow = 3.0f;
    /// <summary>
    /// Last digit whose sound was played, so each of 3, 2 and 1 plays the countdown clip once even
    /// though state 5 runs every frame.
    /// </summary>
    private int countDownHelper = 0;

    public GameObject HUD;
    public Text userName;
    public GameObject tints;

    public GameObject clamp;
    public Collider2D clampCollider;

    public GameObject levelSceneManager;

    public Text gameTimer;
    public Text scoreText;
    public Text attemptsText;

    public GameObject buttonMenu;

    /// <summary>
    /// Chooses which leaderboard is displayed: true for scores (or gauntlet attempts), false for
    /// times. ButtonYPressed flips it, and ResetResults and ResetGameObjects set it back to true.
    /// </summary>
    private bool isHiScore = true;

    private ILeaderboardManager leaderboardManager;

    public GameObject[] rows;
    public GameObject[] rowsPlayer;
    public GameObject rowPlayer;
    public GameObject divider;

    public GameObject toggle1;
    public GameObject toggle2;

    public RectTransform resultsParent;
    public Text subTitle;

    public GameObject resultsArea;
    public GameObject resultsLevelTitle;
    public GameObject resultsLevelTitleTarget;
    public GameObject resultsLevelTitleStart;

    public GameObject shareButton; // used to show the 'Post to share' button

    public Text resultsScore;

    public Text timeActualText;
    public GameObject timeobj;
    public GameObject timeobjTarget;
    public GameObject timeobjStart;
    public Text timeBonus;

    public GameObject attemptobj;
    public GameObject attemptobjTarget;
    public GameObject attemptobjStart;
    public Text attemptsActualText;
    public Text attemptBonus;

    public GameObject rareobj;
    public Text rareActualText;
    public GameObject rareobjTarget;
    public GameObject rareobjStart;
    public Text rareBonus;

    public GameObject gradePrompt;
    public GameObject gradeImage;

    private LevelData levelData;

    /// <summary>
    /// Set by AddBonus when the rare, attempts and time bonuses are awarded.
    /// </summary>
    private bool rareBonusCollected = false;
    private bool attemptsBonusCollected = false;
    private bool timeBonusCollected = false;
    public bool isTutorial = false;

    public Text graduationtext;
    public Text graduationSubText;
    public Image[] damageImage;

    /// <summary>
    /// Singleton reference set in Awake; a second manager in the scene is destroyed, so Instance
    /// keeps the first.
    /// </summary>
    private static GameManagerRefresh mInstance = null;
    /// <summary>
    /// Set once Update has run the setup deferred from Start for non-tutorial levels, so that setup
    /// runs a single time.
    /// </summary>
    private bool remainderLoaded = false;

    private bool resultsBusy = false;

    private SceneLevelManager slm;

    public GameObject[] Grades;

    /// <summary>
    /// Set by AddBonus when a new best score, best time or gauntlet result should be uploaded. Each
    /// upload coroutine clears its own flag, and LoadStandardLeaderBoards reads them to pick the
    /// first step of the upload chain.
    /// </summary>
    private bool uploadScore;
    private bool uploadTime;
    private bool uploadGauntlet;
    /// <summary>
    /// Once a gauntlet run is complete, the leaderboard views use the gauntlet boards (lives and
    /// times) instead of the level's scores and times.
    /// </summary>
    private bool isGauntletScores;
    /// <summary>
    /// Guards InitWiiUAdapter so the optimiser and the camera change are applied only once.
    /// </summary>
    private bool wiiuAdapterInitialised;

    /// <summary>
    /// Level count used for the unlock checks, for gauntlet completion, and for deciding whether A
    /// leads to the credits instead of the next level.
    /// </summary>
    private int MAX_LEVEL = 40;

    public int GetCurrentAction()
    {
        return currentAction;
    }

    public static GameManagerRefresh Instance {
        get {
            return mInstance;
        }
    }

    /// <summary>
    /// Puts the results panel back to its pre-animation layout: the sliding items return to their
    /// start markers, the grade image is scaled to zero so state 1006 can grow it, the bonus labels
    /// are hidden and the score reads zero.
    /// </summary>
    private void ResetResults()
    {
        resultsLevelTitle.transform.position = resultsLevelTitleStart.transform.position;
        attemptobj.transform.position = attemptobjStart.transform.position;
        rareobj.transform.position = rareobjStart.transform.position;
        timeobj.transform.position = timeobjStart.transform.position;
        gradeImage.transform.localScale = new Vector3(0, 0, 0);
        gradePrompt.SetActive(false);
        HideEntries();
        isHiScore = true;
        resultsScore.text = "00000000";
        resultsArea.SetActive(false);
        timeBonus.gameObject.SetActive(false);
        attemptBonus.gameObject.SetActive(false);
        rareBonus.gameObject.SetActive(false);
        // The panel is pushed far along z and stays there until state 999 puts z back to 0 once
        // the results title has arrived.
        resultsArea.transform.position = new Vector3(resultsArea.transform.position.x, resultsArea.transform.position.y, 100000.0f);
        if (isTutorial) {
            graduationSubText.gameObject.SetActive(false);
        }

        scoreAnimTarget = 0;
    }

    /// <summary>
    /// Resolved on every access, so SetUpInput can wait for InputWrapper to exist and OnDestroy can
    /// check it for null.
    /// </summary>
    private InputWrapper input {
        get { return InputWrapper.Instance; }
    }

    public bool IsGameRunning { get; set; }

    public bool IsTutorialTrigger { get; internal set; }

    /// <summary>
    /// Outside Xbox One, a non-tutorial level reuses the existing leaderboard manager or creates
    /// one from the WiiURankingBoard resource. The casts below need that component to be both a
    /// WiiULeaderboardManager and a WiiULeaderboardUI; in a tutorial the field stays unset, so the
    /// wiring is skipped.
    /// </summary>
    void Awake()
    {
        if (Application.platform != RuntimePlatform.XboxOne)
        {
            if (!isTutorial)
            {
                // create the WiiU leaderboard manager if it doesn't exist
                if (WiiULeaderboardManager.Instance == null)
                {
                    GameObject resource =  Resources.Load<GameObject>("wiiu/WiiURankingBoard");
                    GameObject instance = GameObject.Instantiate(resource);
                    leaderboardManager = instance.GetComponent<WiiULeaderboardUI>();
                }
                else
                {
                    leaderboardManager = WiiULeaderboardManager.Instance;
                }
            }
            if (leaderboardManager != null)
            {
                WiiULeaderboardManager wiiULeaderboardManager = (WiiULeaderboardManager)leaderboardManager;
                wiiULeaderboardManager.wiiuPostToMiiverse = WiiUPostToMiiverse.instance;
                WiiUPostToMiiverse.instance.wiiuLeaderboardUI = (WiiULeaderboardUI)leaderboardManager;
                
                // The manager is reset with FullReset(false) each time a gameplay scene wakes,
                // including when an existing instance is reused.
                wiiULeaderboardManager.FullReset(false);
            }
        } 
        
        // Only the first manager keeps mInstance; a later one destroys its whole GameObject and
        // stops here.
        if (mInstance != null && mInstance != this) {
            Destroy(this.gameObject);
            return;
        }

        mInstance = this;
    }

    /// <summary>
    /// Tutorial levels do all setup at once. Other levels start only input, background, adapter and
    /// level loading here, and leave base.Start, player setup, the tile zoom setup, damage texts
    /// and gamepad audio to Update once SceneLevelManager reports HasLoaded. StartCoroutine(string)
    /// finds coroutines by name, so these strings must match the method names exactly.
    /// </summary>
    protected override void Start()
    {
        audios = AudioManagerRefresh.audiosfx;
        if (!isTutorial) {
            StartCoroutine("SetUpInput");
            StartCoroutine("SetBackground");
            this.InitWiiUAdapter();
            StartCoroutine("LoadLevel");
            HideEntries();
        } else {
            base.Start();
            StartCoroutine("SetUpInput");
            StartCoroutine("SetBackground");
            StartCoroutine("CreatePlayer");
            StartCoroutine("LoadLevel");
            StartCoroutine("HideLevel");
            StartCoroutine("SetupRows");
            StartCoroutine("StartCreateDamageText");
            StartCoroutine("SetGamepadAudio");
        }
    }
    
    /// <summary>
    /// Detaches every handler this manager added, so input, door, fader and resume events raised
    /// after the scene is gone do not call into a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if(input != null) {
            this.input.OnButtonBPressed -= ButtonBPressed;
            this.input.OnButtonAPressed -= ButtonAPressed;
            this.input.OnButtonYPressed -= ButtonYPressed;
            this.input.OnButtonXPressed -= ButtonXPressed;
            this.input.OnButtonStartPressed -= ButtonStartPressed;
            this.input.OnButtonSelectPressed -= ButtonSelectPressed;
        }
        
        if(doors != null) {
            doors.OnAnimationEnd -= DoorAnimDone;
        }

        if(Fader.thisFader != null) {
            Fader.thisFader.OnFadedIn -= ExitingScene;
            Fader.thisFader.OnFadedOut -= EnteringScene;
        }
        
        if (this.wiiUOnResumeEvent != null)
        {
            Notification.OnResume -= wiiUOnResumeEvent;
            Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");
        }
    }

    /// <summary>
    /// Waits frame by frame until InputWrapper.Instance exists, then subscribes the six button
    /// handlers; OnDestroy removes the same set.
    /// </summary>
    IEnumerator SetUpInput()
    {
        while(input == null) {
            yield return new WaitForEndOfFrame();
        }
        input.OnButtonBPressed += ButtonBPressed;
        input.OnButtonAPressed += ButtonAPressed;
        input.OnButtonYPressed += ButtonYPressed;
        input.OnButtonXPressed += ButtonXPressed;
        input.OnButtonStartPressed += ButtonStartPressed;
        input.OnButtonSelectPressed += ButtonSelectPressed;
    }


    /// <summary>
    /// Stops play and hides the HUD. Resetting countDownTimeNow to 3 means that ResumeGame, which
    /// sets currentAction back to 4, runs the full 3-2-1 countdown again before play continues.
    /// </summary>
    public void Pause()
    {
        IsGameRunning = false;
        player.PausePlayer();
        countDownTimeNow = 3.0f;
        HUD.SetActive(false);
    }

    /// <summary>
    /// Damage texts are re-enabled even for the tutorial, which returns before the main HUD is
    /// shown. damageTexts is built by CreateDamageText, so that must have run first.
    /// </summary>
    public void ShowHUD(bool isTutorial = false)
    {
        for (int i = 0; i < damageTexts.Length; i++)
        {
            damageTexts[i].gameObject.SetActive(true);
        }

        if (isTutorial) return;

        HUD.SetActive(true);

    }

    public void HideHUD()
    {
        for (int i = 0; i < damageTexts.Length; i++)
        {
            damageTexts[i].gameObject.SetActive(false);
        }

        HUD.SetActive(false);
    }

    /// <summary>
    /// For non-tutorial levels nothing runs until the level has loaded; the first loaded frame runs
    /// the deferred setup and returns, so the state machine starts on the next frame. Any open
    /// popup counts as paused and freezes the whole state machine, the results animation included.
    /// </summary>
    void Update() {
        if (!isTutorial) {
            if (SceneLevelManager.Instance.HasLoaded == false) {
                return;
            }

            if (!remainderLoaded) {
                Debug.Log("GameManagerRefresh: Completing loading of remaining initialisation tasks");
                base.Start();
                StartCoroutine("CreatePlayer");
                StartCoroutine("HideLevel");
                StartCoroutine("StartCreateDamageText");
                StartCoroutine("SetGamepadAudio");
                remainderLoaded = true;
                return;
            }
        }

        isGamePaused = popupManager.State != PopUpStates.None;
        if (isGamePaused) {
            return;
        }

        switch (currentAction)
        {
            // Records where the titles start so state 3 can send them back, then starts a
            // one-second delay coroutine that sets currentAction to 1 when it ends.
            case 0:
                worldTitleStart = worldTitle.transform.position;
                levelTitleStart = levelTitle.transform.position;
                StartCoroutine("StartShortDelay", 1);
            break;
            case 1:
                // The titles ease toward x = 0 by 5 × deltaTime of the remaining gap per frame; at
                // 60 fps that is about 8% of the gap each frame, so the 0.1 distance check is what
                // ends the slide.
                float xzero = 0f;
                worldTitle.gameObject.transform.position = Vector3.Lerp(worldTitle.gameObject.transform.position, new Vector3(xzero, worldTitle.gameObject.transform.position.y, worldTitle.gameObject.transform.position.z), Time.deltaTime * 5.0f);
                levelTitle.gameObject.transform.position = Vector3.Lerp(levelTitle.gameObject.transform.position, new Vector3(xzero, levelTitle.gameObject.transform.position.y, levelTitle.gameObject.transform.position.z), Time.deltaTime * 5.0f);

                float distance1 = Vector3.Distance(worldTitle.transform.position, new Vector3(xzero, worldTitle.gameObject.transform.position.y, worldTitle.gameObject.transform.position.z));
                float distance2 = Vector3.Distance(levelTitle.transform.position, new Vector3(xzero, levelTitle.gameObject.transform.position.y, levelTitle.gameObject.transform.position.z));
                if (distance1 <= 0.1f && distance2 <= 0.1) currentAction = 2;
                break;
            case 2:
                // Holds the centred titles for two seconds (StartMediumDelay waits 2 s) and then
                // moves to state 3.
                StartCoroutine("StartMediumDelay", 3);
                break;
            case 3:
                // Each title eases toward the other title's start x, so they leave on opposite
                // sides from where they began. A looser 5-unit threshold ends this exit sooner
                // than the 0.1 used for the entry.
                worldTitle.gameObject.transform.position = Vector3.Lerp(worldTitle.gameObject.transform.position, new Vector3(levelTitleStart.x, worldTitle.gameObject.transform.position.y, worldTitle.gameObject.transform.position.z), Time.deltaTime * 3.0f);
                levelTitle.gameObject.transform.position = Vector3.Lerp(levelTitle.gameObject.transform.position, new Vector3(worldTitleStart.x, levelTitle.gameObject.transform.position.y, levelTitle.gameObject.transform.position.z), Time.deltaTime * 3.0f);

                float distance3 = Vector3.Distance(worldTitle.transform.position, new Vector3(levelTitleStart.x, worldTitle.gameObject.transform.position.y, worldTitle.gameObject.transform.position.z));
                float distance4 = Vector3.Distance(levelTitle.transform.position, new Vector3(worldTitleStart.x, levelTitle.gameObject.transform.position.y, levelTitle.gameObject.transform.position.z));
                if (distance3 <= 5 && distance4 <= 5)
                {
                    currentAction = 4;
                    // Tints are hidden and the camera layer reset before the zoom starts.
                    tints.SetActive(false);
                    cameraManager.ResetCameraLayer();
                }
            break;
            case 4:
                // The scaler shrinks from the 100× set by HideLevel through the Lerp after the
                // switch. Once x is at most 1.01 it is snapped to exactly 1, the player and
                // countdown appear, and the initial tiles go back under GameTilesParent so they
                // stop following the scaler.
                if (scaler.transform.localScale.x <= 1.01f)
                {
                    countDownText.gameObject.SetActive(true);
                    player.gameObject.SetActive(true);
                    currentAction = 5;
                    scaler.transform.localScale = new Vector3(1, 1, 1);
                    foreach (GameObject objects in slm.mLevelManager.InitialScaleTiles)
                    {
                        if (objects != null && slm != null) {
                            objects.transform.parent = slm.GameTilesParent.transform;
                        }
                    }
                }
                break;
            case 5:
                // The countdown uses smoothDeltaTime. Example: 3.0 minus about 1.2 s leaves 1.8,
                // which falls in the band from 1 to 2 and shows "2".
                countDownTimeNow -= Time.smoothDeltaTime;
                if (countDownTimeNow >= 2)
                {
                    countDownText.text = "3";
                    if (countDownHelper != 3)
                    {
                        countDownHelper = 3;
                        audios.PlayOneShot(Countdown, AudioManagerRefresh.SFXVolume);
                        if (gamepadaudios != null) {
                            gamepadaudios.PlayOneShot(Countdown, AudioManagerRefresh.GamePadSFXVolume);
                        }
                    }
                }
                else if (countDownTimeNow >= 1)
                {
                    countDownText.text = "2";
                    if (countDownHelper != 2)
                    {
                        countDownHelper = 2;
                        audios.PlayOneShot(Countdown, AudioManagerRefresh.SFXVolume);
                        if (gamepadaudios != null) {
                            gamepadaudios.PlayOneShot(Countdown, AudioManagerRefresh.GamePadSFXVolume);
                        }
                    }
                }
                else if (countDownTimeNow >= 0)
                {
                    countDownText.text = "1";
                    if (countDownHelper != 1)
                    {
                        countDownHelper = 1;
                        audios.PlayOneShot(Countdown, AudioManagerRefresh.SFXVolume);
                        if (gamepadaudios != null) {
                            gamepadaudios.PlayOneShot(Countdown, AudioManagerRefresh.GamePadSFXVolume);
                        }
                    }
                }
                else
                {
                    // Below zero play begins: the clamp is moved and its collider enabled, and a
                    // player that died before the countdown ended is revived with health 1 through
                    // PlayerReset.
                    player.MoveClamp();
                    TurnOnClamp();
                    currentAction = 6;

                    if (!player.IsAlive)
                    {
                        player.PlayerHealth = 1;
                        player.pauseDeath = true;
                        player.PlayerReset();
                    }
                }
                break;
            case 6:
                // Runs for a single frame: hides the countdown, shows the HUD outside the
                // tutorial, marks the game running and sets the camera speed.
                countDownText.gameObject.SetActive(false);
                if (!isTutorial) {
                    HUD.SetActive(true);
                }
                IsGameRunning = true;
                cameraManager.SetSpeed();
                currentAction = 7;
                break;
            case 7:
                // Passes one frame before the play state 8.
                currentAction = 8;
                break;
            case 8:
                // While running, a constrained state reported by ContrainNotifier.IAmConstrained
                // pauses the game the same way the Start button does.
                if (ContrainNotifier.IAmConstrained && !isGamePaused && IsGameRunning)
                {
                    PauseGame();
                    Pause();
                    return;
                }
                if (!IsGameRunning)
                {
                    return;
                }

                // Only a running game advances the clock and refreshes the score, attempts, health
                // and lives readouts.
                GameTimer();
                UpdateText();
                break;
            case 999:
                // Entered from ShowResults. The results title eases in; on arrival the panel
                // returns to z 0, the swoosh plays, and the tutorial branches to the graduation
                // states 101 to 104 while other levels go to 1000.
                resultsArea.SetActive(true);

                resultsLevelTitle.transform.localPosition = Vector3.Lerp(resultsLevelTitle.transform.localPosition,resultsLevelTitleTarget.transform.localPosition, Time.deltaTime * 5.0f);

                float distance5 = Vector3.Distance(resultsLevelTitle.transform.localPosition, resultsLevelTitleTarget.transform.localPosition);
                if (distance5 < 0.1f)
                {
                    if (isTutorial) {
                        currentAction = 101;
                    } else {
                        currentAction = 1000;
                    }
                    resultsArea.transform.position = new Vector3(resultsArea.transform.position.x, resultsArea.transform.position.y, 0.0f);
                    audios.PlayOneShot(swoosh, AudioManagerRefresh.SFXVolume);
                    if (gamepadaudios != null) {
                        gamepadaudios.PlayOneShot(swoosh, AudioManagerRefresh.GamePadSFXVolume);
                    }
                }
            break;
            case 1000:
                // Bonuses, grade and save happen in one frame before the items slide in, so the
                // texts set by AddBonus are ready when they appear.
                CalculateBonuses();
                currentAction = 1001;
            break;
            case 1001:
                // MoveTowards at 3000 units per second moves at a fixed speed, unlike the Lerp
                // eases above; at 60 fps that is 50 units per frame.
                timeobj.transform.localPosition = Vector3.MoveTowards(timeobj.transform.localPosition, timeobjTarget.transform.localPosition, Time.deltaTime * 3000f);

                float distance6 = Vector3.Distance(timeobj.transform.localPosition, timeobjTarget.transform.localPosition);

                if (distance6 < 0.1f)
                {
                    // The leaderboard upload and download chain starts as soon as the time row
                    // lands and runs alongside the rest of the results animation.
                    LoadStandardLeaderBoards();
                    timeBonus.gameObject.SetActive(true);
                    currentAction = 1002;
                    audios.PlayOneShot(swoosh, AudioManagerRefresh.SFXVolume);
                    if (gamepadaudios != null) {
                        gamepadaudios.PlayOneShot(swoosh, AudioManagerRefresh.GamePadSFXVolume);
                    }
                }
            break;
            case 1002:
                attemptobj.transform.localPosition = Vector3.MoveTowards(attemptobj.transform.localPosition, attemptobjTarget.transform.localPosition, Time.deltaTime * 3000f);

                float distance7 = Vector3.Distance(attemptobj.transform.localPosition, attemptobjTarget.transform.localPosition);

                if (distance7 < 0.1f)
                {
                    attemptBonus.gameObject.SetActive(true);
                    currentAction = 1003;
                    audios.PlayOneShot(swoosh, AudioManagerRefresh.SFXVolume);
                    if (gamepadaudios != null) {
                        gamepadaudios.PlayOneShot(swoosh, AudioManagerRefresh.GamePadSFXVolume);
                    }
                }
            break;
            case 1003:
                rareobj.transform.localPosition = Vector3.MoveTowards(rareobj.transform.localPosition, rareobjTarget.transform.localPosition, Time.deltaTime * 3000f);

                float distance8 = Vector3.Distance(rareobj.transform.localPosition, rareobjTarget.transform.localPosition);

                if (distance8 < 0.1f)
                {
                    rareBonus.gameObject.SetActive(true);
                    currentAction = 1004;
                }
            break;
            case 1004:
                // Counts the displayed score up by 5% of the final score per frame, with a coin
                // sound each step. Example: 12,000 gives steps of 600 and reaches the total in 20
                // frames. Mathf.Clamp with the value as its own maximum still yields 1 when 5%
                // rounds to 0, as for 10 points; an overshooting last step shows the true total.
                if (scoreAnimTarget < player.CurrentCollectibles) {
                    int pointsValue = (int)(player.CurrentCollectibles * 0.05f);
                    scoreAnimTarget += Mathf.Clamp(pointsValue, 1, pointsValue);

                    audios.PlayOneShot(coinUp, AudioManagerRefresh.SFXVolume);
                    if (gamepadaudios != null) {
                        gamepadaudios.PlayOneShot(coinUp, AudioManagerRefresh.GamePadSFXVolume);
                    }
                    if (scoreAnimTarget > player.CurrentCollectibles) {
                        resultsScore.text = player.CurrentCollectibles.ToString("00000000");
                    } else {
                        resultsScore.text = scoreAnimTarget.ToString("00000000");
                    }
                } else {
                    resultsScore.text = player.CurrentCollectibles.ToString("00000000");
                    currentAction = 1005;
                    audios.PlayOneShot(swoosh, AudioManagerRefresh.SFXVolume);
                    if (gamepadaudios != null) {
                        gamepadaudios.PlayOneShot(swoosh, AudioManagerRefresh.GamePadSFXVolume);
                    }
                }
                break;
            case 1005:
                gradePrompt.SetActive(true);
                currentAction = 1006;
            break;
            case 1006:
                // The grade badge grows past full size, dips and settles at 0.5. Each Lerp target
                // sits 0.01 beyond its threshold (0.71 for 0.7, 0.39 for 0.4, 0.51 for 0.5),
                // because Lerp only approaches its target and would otherwise not reach the
                // threshold.
                gradeImage.transform.localScale = Vector3.Lerp(gradeImage.transform.localScale, new Vector3(0.71f, 0.71f, 0.71f), Time.deltaTime * 20f);
                if (gradeImage.transform.localScale.x >= 0.7f)
                {
                    currentAction = 1007;
                }
            break;
            case 1007:
                gradeImage.transform.localScale = Vector3.Lerp(gradeImage.transform.localScale, new Vector3(0.39f, 0.39f, 0.39f), Time.deltaTime * 20f);
                if (gradeImage.transform.localScale.x <= 0.4f)
                {
                    currentAction = 1008;
                }
            break;
            case 1008:
                gradeImage.transform.localScale = Vector3.Lerp(gradeImage.transform.localScale, new Vector3(0.51f, 0.51f, 0.51f), Time.deltaTime * 20f);
                if (gradeImage.transform.localScale.x >= 0.5f)
                {
                    // Snapped to exactly 0.5, then the results buttons are enabled; state 1009
                    // does nothing and waits for a button.
                    gradeImage.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    currentAction = 1009;
                    buttonsActive = true;
                    buttonMenu.SetActive(true);
                }
            break;
            case 1009:
            break;
            case 101:
                // The tutorial graduation text does the same overshoot, dip and settle (1.2, 0.6,
                // 1.0), each target again 0.01 past its threshold.
                graduationtext.transform.localScale = Vector3.Lerp(graduationtext.transform.localScale, new Vector3(1.21f, 1.21f, 1.21f), Time.deltaTime * 20f);
                if (graduationtext.transform.localScale.x >= 1.2f)
                {
                    currentAction = 102;
                }
            break;
            case 102:
                graduationtext.transform.localScale = Vector3.Lerp(graduationtext.transform.localScale, new Vector3(0.59f, 0.59f, 0.59f), Time.deltaTime * 20f);
                if (graduationtext.transform.localScale.x <= 0.6f)
                {
                    currentAction = 103;
                }
            break;
            case 103:
                graduationtext.transform.localScale = Vector3.Lerp(graduationtext.transform.localScale, new Vector3(1.01f, 1.01f, 1.01f), Time.deltaTime * 20f);
                if (graduationtext.transform.localScale.x >= 1.0f)
                {
                    currentAction = 104;
                }
            break;
            case 104:
                // State 104 stays current, so these lines repeat every frame while the menu waits
                // for a button.
                graduationSubText.gameObject.SetActive(true);
                buttonsActive = true;
                buttonMenu.SetActive(true);
            break;
        }

        // The zoom Lerp for state 4 runs after the switch, so it also covers the frame in which
        // state 3 changes to 4; each frame closes 6 × deltaTime of the gap toward scale 1.
        if (currentAction == 4)
        {
            scaler.transform.localScale = Vector3.Lerp(scaler.transform.localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 6f);
        }
    }

    /// <summary>
    /// Ends play, hides the HUD and player, and names the game over scene as the target before the
    /// door close animation starts.
    /// </summary>
    internal void ShowGameOver()
    {
        IsGameRunning = false;
        HideHUD();
        player.HidePlayer();
        NextScene = "GameOverSceneRefresh";
        doors.StartAnimation(false);
    }

    /// <summary>
    /// AddBonus and CalculateGrade change levelData and the player's points before the unlock
    /// checks and the save, so the saved progress includes this run's best values and grade.
    /// </summary>
    void CalculateBonuses()
    {
        AddBonus();
        CalculateGrade();

        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CheckUnlockLevels(MAX_LEVEL);
        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CheckUnlockedWorlds(MAX_LEVEL);

        SaveLoadManagerRefresh.Instance.SaveProgress();
    }

    /// <summary>
    /// Fills the results texts and awards up to three 5000-point bonuses: the rare item, attempts
    /// at or under the target, and a time at or under the target. Labels start red showing the
    /// target and turn white with "BONUS 5000" when earned. It also records a new best time and
    /// score, sets the upload flags, and on a finished gauntlet keeps the best lives and time in
    /// PlayerPrefs.
    /// </summary>
    private void AddBonus()
    {
        timeActualText.text = gameTimer.text;

        // The target time in milliseconds is turned into a DateTime so its Minute, Second and
        // millisecond fields can be formatted.
        TimeSpan t = TimeSpan.FromMilliseconds(levelData.TargetTime);
        DateTime d = new DateTime(t.Ticks);

        // "fff" gives three digits, so 050 ms stays "050", while 000 ms becomes "00". The string
        // is inserted as-is, because the "000" format in the next line does not pad string
        // arguments. For example, 65,050 ms prints as "01:05:050".
        string msec = d.ToString("fff");
        if (Double.Parse(msec) <= 0)
            msec = "00";

        string time = string.Format("{0:00}:{1:00}:{2:000}", d.Minute, d.Second, msec);

        timeBonus.text = time;
        timeBonus.color = Color.red;

        // Attempts are shown as three digits, so 7 becomes "007".
        attemptsActualText.text = player.TotalAttempts.ToString("000");
        attemptBonus.text = levelData.TargetAttempts.ToString("000");
        attemptBonus.color = Color.red;

        rareBonus.text = "001";
        rareBonus.color = Color.red;

        if (rareCollected)
        {
            player.AddBonus(5000);
            rareBonus.text = "BONUS 5000";
            rareBonus.color = Color.white;
            rareActualText.text = "001";
            levelData.RareCollected = true;
            rareBonusCollected = true;
        }

        // The attempts bonus compares the raw TotalAttempts, while the HUD in UpdateText shows
        // TotalAttempts - 1.
        if (player.TotalAttempts <= levelData.TargetAttempts)
        {
            player.AddBonus(5000);
            attemptBonus.text = "BONUS 5000";
            attemptBonus.color = Color.white;
            attemptsBonusCollected = true;
        }

        // The clock text from GameTimer is parsed back into a TimeSpan, so "01:05:250" becomes 1
        // minute, 5 seconds and 250 ms. With fewer than three parts the method returns here,
        // skipping the time bonus, best values and gauntlet handling.
        string[] timeSplit = gameTimer.text.Split(':');
        if (timeSplit == null || timeSplit.Length < 3)
        {
            return;
        }
        TimeSpan actualtime = new TimeSpan(0, 0, Convert.ToInt32(timeSplit[0]), Convert.ToInt32(timeSplit[1]), Convert.ToInt32(timeSplit[2]));

        // Gauntlet lives at or below 99 count as a gauntlet run here; each finished level's time
        // is added to the running total and saved at once.
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives <= 99)
        {
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.TotalFinishTime += actualtime.TotalMilliseconds;

            SaveLoadManagerRefresh.Instance.saveLoadManager.SaveData();
        }

       
        TimeSpan targetTime = TimeSpan.FromMilliseconds(levelData.TargetTime);
       

        // Compare returns 0 or less when the actual time is not longer than the target, so an
        // exact tie still earns the bonus.
        int timecheck = TimeSpan.Compare(actualtime, targetTime);

        if (timecheck <= 0)
        {
          
            player.AddBonus(5000);
            timeBonus.text = "BONUS 5000";
            timeBonus.color = Color.white;
            timeBonusCollected = true;
        }

        // A stored BestTime of 0 counts as no time yet, so the first finish always records a time
        // and flags it for upload.
        if ((levelData.BestTime > actualtime.TotalMilliseconds) || (int)levelData.BestTime == 0)
        {
            levelData.BestTime = actualtime.TotalMilliseconds;
            uploadTime = true;
        }

        Debug.Log("GameManagerRefresh: saving score....");
        // Only a strictly higher score replaces the best and is uploaded; equalling it does not.
        if (levelData.BestScore < player.CurrentCollectibles)
        {
            Debug.Log("GameManagerRefresh: setting to upload score... previous best: " + levelData.BestScore + " , currentBest: " + player.CurrentCollectibles);
            levelData.BestScore = player.CurrentCollectibles;
            uploadScore = true;
        }
        else
        {
            Debug.Log("GameManagerRefresh: don't upload score score... previous best: " + levelData.BestScore + " , currentBest: " + player.CurrentCollectibles);
        }

        // Finishing level MAX_LEVEL or later during a gauntlet run marks the run complete,
        // switches the leaderboards to the gauntlet boards and queues the gauntlet uploads.
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives <= 99 && 
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel >= MAX_LEVEL)
        {
            uploadGauntlet = true;
            isGauntletScores = true;

            // Record that game has been completed in gauntlet mode
            PlayerPrefs.SetInt("gauntlet_complete",1);
            // Save highest gauntlet lives
            int bestLives = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives;
            if(PlayerPrefs.HasKey("gauntlet_complete_lives")) {
                // Keeps the larger of the stored and current lives, so stored 12 and current 9
                // keeps 12.
                bestLives = Mathf.Max(bestLives, PlayerPrefs.GetInt("gauntlet_complete_lives"));
            }
            Debug.Log("Gauntlet mode complete: Setting gauntlet lives: " + bestLives);
            PlayerPrefs.SetInt("gauntlet_complete_lives",bestLives);
            // Save lowest gauntlet time
            int lowestTime = (int)SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.TotalFinishTime;
            if(PlayerPrefs.HasKey("gauntlet_complete_time")) {
                lowestTime = Mathf.Min(lowestTime, PlayerPrefs.GetInt("gauntlet_complete_time"));
            }
            PlayerPrefs.SetInt("gauntlet_complete_time",lowestTime);

            // Commits the PlayerPrefs writes above through WiiUSaveWrapper.Save.
            WiiUSaveWrapper.Save();
        }

    }

    /// <summary>
    /// Grades run from 0 (best) to 4 against TargetScore, with thresholds at 100%, 80%, 60% and
    /// 40%. The stored grade is replaced only by a smaller number. Example: target 10,000 and 8,500
    /// collected gives grade 1; a stored 3 becomes 1, a stored 0 stays. The badge shown is this
    /// run's grade whatever is stored.
    /// </summary>
    private void CalculateGrade()
    {
        int oldGrade = levelData.Grade;
        int newGrade = 4;

        // All badges are hidden first so that only Grades[newGrade] ends up visible; Grades needs
        // at least five entries.
        for (int i = 0; i < Grades.Length; i++) {
            Grades[i].SetActive(false);    
        }

        if (player.CurrentCollectibles >= levelData.TargetScore) {
            newGrade = 0;
            if (oldGrade > newGrade) {
                levelData.Grade = 0;
            }
        }
        else if (player.CurrentCollectibles >= (levelData.TargetScore * 80 * 0.01f)) {
            newGrade = 1;
            if (oldGrade > newGrade) {
                levelData.Grade = 1;
            }
        }
        else if (player.CurrentCollectibles >= (levelData.TargetScore * 60 * 0.01f)) {
            newGrade = 2;
            if (oldGrade > newGrade) {
                levelData.Grade = 2;
            }
        }
        else if (player.CurrentCollectibles >= (levelData.TargetScore * 40 * 0.01f)) {
            newGrade = 3;
            if (oldGrade > newGrade) {
                levelData.Grade = 3;
            }
        }
        else {
            newGrade = 4;
            if (oldGrade > newGrade) {
                levelData.Grade = 4;
            }
        }

        Grades[newGrade].SetActive(true);
    }

    /// <summary>
    /// Waits for resultsParent to be set. At or over the API call limit it shows the limit message
    /// instead of rows; otherwise a non-tutorial level requests the top scores for the selected
    /// world and level and starts waiting for them, while the rows stay hidden until the results
    /// arrive.
    /// </summary>
    IEnumerator SetupRows()
    {
        while (resultsParent == null) {
            yield return new WaitForEndOfFrame();
        }

        if(this.leaderboardManager != null && ((WiiULeaderboardUI)this.leaderboardManager).GetAPICalls() >= WiiULeaderboardUI.API_CALL_LIMIT) {
            //handle edge case: if more than x scores posted in y seconds we reach the limit
            //which results in failure to retrieve leaderboard results
            this.HideEntriesSpecial();
        } else {
            if (!isTutorial) {
                leaderboardManager.LoadTopScores(WorldSelectManager.SelectedWorld, LevelSelectManager.SelectedLevel, 1u, true);
                StartCoroutine("StartLoadLeaderbaordScores");
            }
            HideEntries();
        }
    }

    /// <summary>
    /// Polls the manager's two loading flags each frame and fills the rows once neither the list
    /// nor the user data is loading.
    /// </summary>
    IEnumerator StartLoadLeaderbaordScores()
    {
        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }

        DisplayLeaderboardResults();
    }

    /// <summary>
    /// Same wait as the scores version; DisplayLeaderboardResults itself chooses the time or score
    /// layout from isHiScore.
    /// </summary>
    IEnumerator StartLoadLeaderbaordTimes()
    {
        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }

        DisplayLeaderboardResults();
    }

    /// <summary>
    /// Waits for the background manager. Worlds count from 1 and backgrounds from 0, so WorldIndex
    /// 3 selects background 2; the tutorial always shows background 0 but still records its world's
    /// index as the one playing.
    /// </summary>
    IEnumerator SetBackground() {
        while (BackgroundManager.thisBackgroundManager == null) {
            yield return new WaitForEndOfFrame();
        }

        if (isTutorial) {
            BackgroundManager.thisBackgroundManager.SetActiveBackground(0);
            BackgroundManager.CurrentBackgroundPlaying = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex - 1;
        } else {
            BackgroundManager.CurrentBackgroundPlaying = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex - 1;
            BackgroundManager.thisBackgroundManager.SetActiveBackground(BackgroundManager.CurrentBackgroundPlaying);
        }
    }

    /// <summary>
    /// Waits for the scene level manager, then builds the level named by the saved current level. A
    /// tutorial loads the fixed TUTORIAL layout; other levels set the static asyncWorldName and
    /// asyncLevelIndex, wait for LoadLevelAsync to finish, then set the titles and save progress.
    /// With no save manager at all a fixed level is loaded instead.
    /// </summary>
    IEnumerator LoadLevel()
    {
        while (SceneLevelManager.Instance == null) {
            yield return new WaitForEndOfFrame();
        }
        if (SaveLoadManagerRefresh.Instance != null)
        {
            if (isTutorial) {
                            levelData = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel];
                SceneLevelManager.Instance.LoadLevel("TUTORIAL", 0);
                worldTitle.text = "LOKI TREE";
                levelTitle.text = "TUTORIAL 101";

                worldTitleResults.text = "LOKI TREE";
                levelTitleResults.text = "TUTORIAL 101";
            } else {
                levelData = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel];
                SceneLevelManager.asyncWorldName = (levelData.WorldName).ToUpper();
                SceneLevelManager.asyncLevelIndex = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel;
                yield return StartCoroutine(SceneLevelManager.Instance.LoadLevelAsync());
                worldTitle.text = (levelData.WorldName).ToUpper();
                levelTitle.text = (levelData.LevelName).ToUpper();

                worldTitleResults.text = (levelData.WorldName).ToUpper();
                levelTitleResults.text = (levelData.LevelName).ToUpper();

                SaveLoadManagerRefresh.Instance.SaveProgress(false);
            }
        }else{
            SceneLevelManager.Instance.LoadLevel("LOKI TREE", 1);
            worldTitle.text = "LOKI TREE";
            levelTitle.text = "FREE SPIRIT";

            worldTitleResults.text = "LOKI TREE";
            levelTitleResults.text = "FREE SPIRIT";
        }
    }

    /// <summary>
    /// On EASY, horizontal and vertical speeds are cut by 10%, so 10 becomes 9. The player stays
    /// hidden until state 4 of Update shows it after the zoom.
    /// </summary>
    IEnumerator CreatePlayer()
    {
        while (player == null) {
            yield return new WaitForEndOfFrame();
        }
        if (PlayGameMenuManager.Difficulty == Globals.Difficulty.EASY)
        {
            player.horizontalSpeed = player.horizontalSpeed * 0.9f;
            player.verticalSpeed = player.verticalSpeed * 0.9f;
        }

        player.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits for the level to load (the tutorial does not wait), then parents each initial tile to
    /// the scaler and scales it to 100 × 100, so the state 4 zoom shrinks the level into view;
    /// state 4 hands the tiles back to GameTilesParent afterwards.
    /// </summary>
    IEnumerator HideLevel ()
    {
        while (SceneLevelManager.Instance != null && SceneLevelManager.Instance.HasLoaded == false && isTutorial == false) {
            yield return new WaitForEndOfFrame();
        }

        slm = levelSceneManager.GetComponent<SceneLevelManager>();
        foreach (GameObject objects in slm.mLevelManager.InitialScaleTiles)
        {
            objects.transform.parent = scaler.transform;
        }

        scaler.transform.localScale = new Vector3(100, 100, 1);
    }

    /// <summary>
    /// Moves the state machine to nextIndex after one second.
    /// </summary>
    IEnumerator StartShortDelay(int nextIndex)
    {
        yield return new WaitForSeconds(1.0f);
        currentAction = nextIndex;
    }

    /// <summary>
    /// Moves the state machine to nextIndex after two seconds.
    /// </summary>
    IEnumerator StartMediumDelay(int nextIndex)
    {
        yield return new WaitForSeconds(2.0f);
        currentAction = nextIndex;
    }

    #region visual aids


    /// <summary>
    /// Handler for the fader's OnFadedOut event. A normal entry starts the intro at state 0; a
    /// replay (ignoreFade set) keeps the state 4 left by ResetGameObjects, so the titles are
    /// skipped and play restarts at the zoom and countdown. Damage overlays start transparent, and
    /// the toggable HUD is hidden on INSANE or in gauntlet mode.
    /// </summary>
    protected override void EnteringScene()
    {
        NextScene = string.Empty;
        if (!ignoreFade) {
            currentAction = 0;
        }

        damaTextIndex = 0;
        for (int i = 0; i < damageImage.Length; i++)
        {
            damageImage[i].color = new Color(1.0f, 1.0f, 1.0f, 0f);
        }

        if (PlayGameMenuManager.Difficulty == Globals.Difficulty.INSANE || SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives != PlayGameMenuManager.GAUNTLET_MODE_OFF)
        {
            toggableHud.SetActive(false);
        }
    }

    /// <summary>
    /// Handler for the fader's OnFadedIn event. A replay waits half a second and rebuilds the level
    /// in place; otherwise the LoadScene coroutine moves on. Progress is saved in both cases.
    /// </summary>
    protected override void ExitingScene()
    {
        if (!ignoreFade) {
            StartCoroutine("LoadScene");
        } else {
            StartCoroutine("StartReplay");
        }

        SaveLoadManagerRefresh.Instance.SaveProgress();
    }

    IEnumerator StartReplay()
    {
        yield return new WaitForSeconds(0.5f);
        ReplayLevel();
    }

    #endregion visual aids

    #region logic

    /// <summary>
    /// Resets player, camera, clock and results, then fades the screen back; the EnteringScene call
    /// that follows keeps state 4, so the replay starts at the zoom.
    /// </summary>
    void ReplayLevel()
    {
        levelTitle.text = "Faded B";

        ResetGameObjects();

        Fader.thisFader.FadeOut();
    }

    /// <summary>
    /// Lets other code trigger the B or X handler directly; the handlers ignore sender and
    /// arguments, so nulls are passed. Other buttons do nothing.
    /// </summary>
    public void ForceButtonPress(GamePadButton button)
    {
        if (button == GamePadButton.B)
        {
            ButtonBPressed(null, null);
        }
        else if (button == GamePadButton.X)
        {
            ButtonXPressed(null, null);
        }
    }

    /// <summary>
    /// Works only when the fader is in its FaddedOut state and this object is active. While paused
    /// it resumes; on the results menu it resets the leaderboard manager and exits, where ExitGame
    /// picks the main menu or, for the tutorial, the play game menu.
    /// </summary>
    void ButtonBPressed(object sender, System.EventArgs e)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy) {
            return;
        }
        if (isGamePaused)
        {
            ResumeGame();
        }
        else if (buttonsActive && !isTutorial)
        {
            if (leaderboardManager != null)
            {
                ((WiiULeaderboardManager)leaderboardManager).Reset(false);
            }
            ExitGame(isTutorial);
        }
        else if (buttonsActive && isTutorial)
        {
            if (leaderboardManager != null)
            {
                ((WiiULeaderboardManager)leaderboardManager).Reset(false);
            }
            ExitGame(isTutorial);
        }

    }

    /// <summary>
    /// The accept sound plays whenever the game is not running, before the fader check, so it can
    /// sound even for a press that is then ignored. On the results menu, at or beyond MAX_LEVEL it
    /// goes to the credits with CurrentLevel held at MAX_LEVEL; otherwise it goes to the next
    /// level. A tutorial only shows the doors and returns.
    /// </summary>
    void ButtonAPressed(object sender, System.EventArgs e)
    {
        if (!IsGameRunning)
        {
            audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
            if (gamepadaudios != null) {
                gamepadaudios.PlayOneShot(accept, AudioManagerRefresh.GamePadSFXVolume);
            }
        }

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy) {
            return;
        }

        if (!isGamePaused && buttonsActive)
        {
            doors.gameObject.SetActive(true);
            if (isTutorial) return;
            if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel >= MAX_LEVEL)
            {
                NextScene = "GameplayCreditsSceneRefresh";
                SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel = MAX_LEVEL;
                SaveLoadManagerRefresh.Instance.SaveProgress();
            }
            else
            {
                NextScene = "GameplaySceneRefresh";
                // Unlike the credits branch, no SaveProgress call is made here.
                SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel++;
            }

            if (leaderboardManager != null)
            {
                ((WiiULeaderboardManager)leaderboardManager).Reset(false);
            }
            doors.StartAnimation(false);
        }
        
    }

    /// <summary>
    /// Restarts from the results menu after resetting the leaderboard manager; RestartGame itself
    /// refuses while a pause popup is open.
    /// </summary>
    void ButtonXPressed(object sender, System.EventArgs e)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy) {
            return;
        }

        if (buttonsActive)
        {
            if (leaderboardManager != null)
            {
                ((WiiULeaderboardManager)leaderboardManager).Reset(false);
            }
            RestartGame();
        }
    }

    /// <summary>
    /// The toggles are visible only after a board has been displayed below the limit, so Y switches
    /// between score and time boards only then. Both toggles are hidden at once, so a second press
    /// before the new board loads does nothing.
    /// </summary>
    void ButtonYPressed(object sender, System.EventArgs e)
    {
        if (buttonsActive)
        {
            if (toggle1.activeSelf || toggle2.activeSelf)
            {
                isHiScore = !isHiScore;
                toggle1.SetActive(false);
                toggle2.SetActive(false);
                StartCoroutine("LeaderboardSwitchAfterLoad");
            }
        }
    }

    /// <summary>
    /// Pauses only a running game in the shown, active scene, calling PauseGame and then Pause,
    /// which stops the player and resets the countdown.
    /// </summary>
    void ButtonStartPressed(object sender, System.EventArgs e)
    {
        if(Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy || !IsGameRunning) {
            return;
        }

        if (!isGamePaused)
        {
            PauseGame();
            Pause();
        }
    }

    /// <summary>
    /// Starts the share post only while the share button is visible and the manager reports a
    /// non-empty label.
    /// </summary>
    void ButtonSelectPressed(object sender, System.EventArgs e)
    {
        if (shareButton != null && shareButton.activeInHierarchy == true && ((WiiULeaderboardManager)leaderboardManager).ShareButtonLabel() != "")
        {
            Debug.Log("GameManagerRefresh: start post-to-miiverse");
            ((WiiULeaderboardUI)leaderboardManager).PostToMiiverse();
        }
    }

    /// <summary>
    /// Adds frame time to the fraction; each time it reaches 1 s the seconds advance and the player
    /// gets 5% of the current score, at least 1 point, so 2,000 gives 100. The seconds go back to 0
    /// and the minutes advance when the count reaches 59; minutes are clamped at 59.
    /// </summary>
    void GameTimer()
    {
        milliSecondHand += Time.deltaTime;
        if (milliSecondHand >= 1f)
        {
            milliSecondHand = 0;
            secondHand++;
            secondHand = Mathf.Clamp(secondHand, 0, 59);
            if (secondHand >= 59)
            {
                secondHand = 0;
                minHand++;
                minHand = Mathf.Clamp(minHand, 0, 59);
            }

            int points = (int)(player.CurrentCollectibles * 1 * 0.05f);
            points = Mathf.Clamp(points, 1, int.MaxValue);
            player.AddPoints(points);
        }
        // The fraction is written with the ".000" format, so 0.25 becomes ".250", and the dot is
        // then removed; 1 minute 5 seconds and 0.25 s reads "01:05:250". AddBonus splits this text
        // on ":" to get the finish time.
        gameTimer.text = string.Format("{0:00}:{1:00}:{2:.000}", minHand, secondHand, milliSecondHand % 1f);
        gameTimer.text = gameTimer.text.Replace(".", "");
        gameTimer.text = gameTimer.text.Trim();
    }

    /// <summary>
    /// Only during play, spawns a new explosion from the prefab at the player's x and y, keeping
    /// the prefab's own z.
    /// </summary>
    internal void PlayExplosion()
    {
        if (!IsGameRunning)
        {
            return;
        }
        GameObject temp = Instantiate(playerExplosionPrefab) as GameObject;
        ParticleSystem tempPs = temp.GetComponent<ParticleSystem>();
        tempPs.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, tempPs.transform.position.z);
        tempPs.Play();
    }

    /// <summary>
    /// Ends play and enters state 999, which starts the results animation in Update.
    /// </summary>
    internal void ShowResults()
    {
        IsGameRunning = false;
        HUD.SetActive(false);
        tints.SetActive(true);
        currentAction = 999;

    }

    /// <summary>
    /// Attempts are shown one lower than TotalAttempts, so 4 reads "ATTEMPTS: 003". The health
    /// bar's x scale is PlayerHealth, and the overlays' alpha is (1 - health) × 0.5, so health 0.4
    /// gives alpha 0.3.
    /// </summary>
    void UpdateText()
    {
        scoreText.text = string.Format("SCORE: {0:00000000}", player.CurrentCollectibles);
        attemptsText.text = string.Format("ATTEMPTS: {0:000}", player.TotalAttempts - 1);

        playerHealth.transform.localScale = new Vector3(player.PlayerHealth, 1f, 1f);
        // The lives line is written only while its text is active and gauntlet mode is on.
        if (gauntletLives != null && gauntletLives.isActiveAndEnabled && SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives != PlayGameMenuManager.GAUNTLET_MODE_OFF)
        {
        gauntletLives.text = string.Format("LIVES LEFT: {0}", SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives);
        }
        
        for (int i = 0; i < damageImage.Length; i++)
        {
            damageImage[i].color = new Color(1.0f, 1.0f, 1.0f, (1 - player.PlayerHealth) * 0.5f);
        }
    }

    #endregion logic

    #region button support
    /// <summary>
    /// The clamp collider is enabled when the countdown ends; TurnOffClamp switches it off again.
    /// </summary>
    public void TurnOnClamp()
    {
        clampCollider.enabled = true; 
    }

    public void TurnOffClamp()
    {
        clampCollider.enabled = false;
    }


    /// <summary>
    /// Closes any popup, hides the player, plays the back sound and closes the doors toward the
    /// main menu, or toward the play game menu when called for a tutorial.
    /// </summary>
    public void ExitGame(bool isTutorial)
    {
        popupManager.Close();

        MainMenuManager.InMenu = false;
        player.HidePlayer();
        doors.gameObject.SetActive(true);
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        if (gamepadaudios != null) {
            gamepadaudios.PlayOneShot(back, AudioManagerRefresh.GamePadSFXVolume);
        }

        if (!isTutorial) {
            NextScene = "MenuSceneRefresh";
        } else {
            NextScene = "PlayGameMenuSceneRefresh";
        }


        doors.StartAnimation(false);
    }

    /// <summary>
    /// Goes back to state 4 rather than 8: the scaler is already at 1, so the next frame starts the
    /// 3-2-1 countdown that Pause reset, and play restarts when it ends.
    /// </summary>
    public void ResumeGame()
    {
        popupManager.Close();
        currentAction = 4;
        player.UnPausePlayer();
    }

    /// <summary>
    /// Restart from the pause popup, which passes the paused check in RestartGame.
    /// </summary>
    public void PausedRestartGame() {
        RestartGame(true);
    }

    /// <summary>
    /// The popup is closed before the check, so a call that is not from the pause popup while
    /// paused still closes it and then returns. A restart sets ignoreFade and fades in;
    /// ExitingScene then replays the level instead of loading a scene.
    /// </summary>
    private void RestartGame(bool isPaused = false)
    {
        popupManager.Close();
        if (!isPaused && isGamePaused)
        {
            return;
        }

        ignoreFade = true;
        if (isTutorial) {
            TutorialTrigger.Reset();
        }
        Fader.thisFader.FadeIn();
    }

    /// <summary>
    /// Not available in gauntlet mode.
    /// </summary>
    public void PausedGoLevelSelect()
    {
        if(PlayGameMenuManager.isGauntletMode) return;
        GoLevelSelect(true);
    }

    /// <summary>
    /// From the pause popup it closes the popup without a sound; from elsewhere it refuses while
    /// paused and plays the accept sound. Either way the world select scene becomes the target.
    /// </summary>
    private void GoLevelSelect(bool isPaused = false)
    {
        if (!isPaused && isGamePaused)
        {
            return;
        }

        if(isPaused) {
            popupManager.Close();
        }

        LevelSelectManager.InMenu = true;
        player.HidePlayer();
        doors.gameObject.SetActive(true);
        if(!isPaused) {
            audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
            if (gamepadaudios != null) {
                gamepadaudios.PlayOneShot(accept, AudioManagerRefresh.GamePadSFXVolume);
            }
        }

        NextScene = "WorldSelectSceneRefresh";
        doors.StartAnimation(false);
    }

    /// <summary>
    /// Fills up to MAX_ROWS rows from the top list, whose child texts are position, name and value.
    /// It then requests the player's own entry of the same kind, and StartLoadPlayerLeaderbaord
    /// waits for it and calls DisplayPlayerResults, which reads the same Entries list.
    /// </summary>
    private void DisplayLeaderboardResults()
    {
        if (isGauntletScores)
        {
            subTitle.text = isHiScore ? "GLOBAL TOP FIVE ATTEMPTS " : "GLOBAL TOP FIVE TIMES";
        }
        else
        {
            subTitle.text = isHiScore ? "GLOBAL TOP FIVE SCORES " : "GLOBAL TOP FIVE TIMES";
        }

        // Entries beyond the fifth are skipped rather than ending the loop.
        for (int i = 0; i < leaderboardManager.Entries.Count; i++)
        {
            // No more than 5 scores
            if(i >= MAX_ROWS) {
                continue;
            }
            
            ShowEntry(i);

            Text[] texts = rows[i].GetComponentsInChildren<Text>();
            // A row without texts ends the whole method, so the toggles and the player's entry are
            // not handled.
            if (texts == null || texts.Length <= 0 || leaderboardManager.Entries == null)
            {
                return;
            }

            //There should be 3 items in this collection, respectively: player position, player name and player score.
            //This is the only way to achieve the desired text and layout configuration.
            if (texts != null)
            {
                texts[0].text = "#" + leaderboardManager.Entries[i].Position.ToUpper();
                texts[1].text = leaderboardManager.Entries[i].Name;

                if (isHiScore)
                {
                    texts[2].text = leaderboardManager.Entries[i].Value.ToUpper();
                }
                else
                {
                    // Leaderboard values in time mode are parsed as milliseconds. They are shown
                    // with the same minute/second/millisecond formatting that AddBonus
                    // uses for the target time.
                    TimeSpan t = System.TimeSpan.FromMilliseconds(double.Parse(leaderboardManager.Entries[i].Value));
                    DateTime d = new DateTime(t.Ticks);

                    string msec = d.ToString("fff");
                    if (Double.Parse(msec) <= 0)
                        msec = "00";

                    string time = string.Format("{0:00}:{1:00}:{2:000}", d.Minute, d.Second, msec);

                    texts[2].text = time;
                }
            }
        }

        // At the API limit the message replaces the subtitle, the toggles are hidden, and no
        // request for the player's own entry is made.
        if (((WiiULeaderboardUI)leaderboardManager).GetAPICalls() >= WiiULeaderboardUI.API_CALL_LIMIT) {
            //handle edge case: if more than x scores posted in y seconds we reach the limit
            //which results in failure to retrieve leaderboard results
            subTitle.text = "LEADERBOARD DOWNLOAD LIMIT REACHED. PLEASE " +
                "WAIT A FEW MINUTES BEFORE TRYING AGAIN";
            toggle1.SetActive(false);
            toggle2.SetActive(false);
            if (shareButton != null && ((WiiULeaderboardManager)leaderboardManager).ShareButtonLabel() != "") {
                shareButton.SetActive(true);
            }
        } else {
            // Only the toggle for the board being shown is visible.
            toggle2.gameObject.SetActive(!isHiScore);
            toggle1.gameObject.SetActive(isHiScore);
            if (isGauntletScores) {
                subTitle.text = isHiScore ? "GLOBAL TOP FIVE ATTEMPTS " : "GLOBAL TOP FIVE TIMES";
            } else {
                subTitle.text = isHiScore ? "GLOBAL TOP FIVE SCORES " : "GLOBAL TOP FIVE TIMES";
            }

            // WorldIndex and CurrentLevel name the board for this level's score or time; the
            // gauntlet requests take no level.
            int index = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
            int level = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel;
            if (isHiScore) {
                if (isGauntletScores) {
                    leaderboardManager.LoadUserGauntletLives(true);
                } else {
                    leaderboardManager.LoadUserScore(index, level, true);
                }
            } else {
                if (isGauntletScores) {
                    leaderboardManager.LoadUserGauntletTime(true);
                } else {
                    leaderboardManager.LoadUserTime(index, level, true);
                }
            }

            StartCoroutine("StartLoadPlayerLeaderbaord");
        }
    }

    /// <summary>
    /// First step of the upload chain: resets the manager, sets the level's score category and
    /// forces the upload, then waits for loading to clear and passes on to the time upload, the
    /// gauntlet upload, or the download, in that order of priority.
    /// </summary>
    IEnumerator StartUploadHighScore()
    {
        Debug.Log("GameManagerRefresh: Need to upload new high score");

        int index = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
        int level = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel;

        WiiULeaderboardManager wiiulbm = ((WiiULeaderboardManager)leaderboardManager);
        wiiulbm.Reset(true);
        wiiulbm.SetCategory(level, WiiULeaderboardManager.ScoreType.Score);
        wiiulbm.ForceUpload();

        uploadScore = false;

        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }

        if (uploadTime)
        {
            Debug.Log("GameManagerRefresh: Need to upload new best time (after having uploaded new high score)");
            StartCoroutine("StartUploadHighTime");
        }
        else if (uploadGauntlet)
        {
            Debug.Log("GameManagerRefresh: Need to upload new best gauntlet score (after having uploaded new high score)");
            StartCoroutine("StartUploadGauntletScore");
        }
        else
        {
            Debug.Log("GameManagerRefresh: Uploaded new high score. No new best time, now downloading leaderboard..");
            LoadStandardLeaderBoardsPost();
        }
    }

    /// <summary>
    /// Same steps for the level's time category; it is reached first or after the score upload, and
    /// hands on to the gauntlet upload or the download.
    /// </summary>
    IEnumerator StartUploadHighTime()
    {
         Debug.Log("GameManagerRefresh: Need to upload new best time");

        int index = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
        int level = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel;

        WiiULeaderboardManager wiiulbm = ((WiiULeaderboardManager)leaderboardManager);
        wiiulbm.Reset(true);
        wiiulbm.SetCategory(level, WiiULeaderboardManager.ScoreType.Time);
        wiiulbm.ForceUpload();

        uploadTime = false;

        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }
        Debug.Log("GameManagerRefresh: Uploaded new best time");
        if (uploadGauntlet)
        {
            Debug.Log("GameManagerRefresh: Need to upload new best gauntlet score (after having uploaded new best time)");
            StartCoroutine("StartUploadGauntletScore");
        }
        else
        {
            Debug.Log("GameManagerRefresh: Uploaded new best time. No new best gauntlet score, now downloading leaderboard..");
            LoadStandardLeaderBoardsPost();
        }
    }

    /// <summary>
    /// Gauntlet uploads use category 1 with the Gauntlet type here and always continue with the
    /// gauntlet time in category 2.
    /// </summary>
    IEnumerator StartUploadGauntletScore()
    {
        Debug.Log("GameManagerRefresh: Need to upload new best gauntlet lives");

        int index = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
        int level = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel;

        WiiULeaderboardManager wiiulbm = ((WiiULeaderboardManager)leaderboardManager);
        wiiulbm.Reset(true);
        wiiulbm.SetCategory(1, WiiULeaderboardManager.ScoreType.Gauntlet);
        wiiulbm.ForceUpload();

        uploadGauntlet = false;

        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }
        Debug.Log("GameManagerRefresh: Uploaded new best gauntlet lives, now uploading gauntlet time");
        StartCoroutine("StartUploadGauntletTime");
    }

    /// <summary>
    /// Last upload step; the download of the current boards follows it.
    /// </summary>
    IEnumerator StartUploadGauntletTime()
    {
        Debug.Log("GameManagerRefresh: Need to upload new best gauntlet time");

        int index = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
        int level = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel;

        WiiULeaderboardManager wiiulbm = ((WiiULeaderboardManager)leaderboardManager);
        wiiulbm.Reset(true);
        wiiulbm.SetCategory(2, WiiULeaderboardManager.ScoreType.Gauntlet);
        wiiulbm.ForceUpload();

        // uploadGauntlet is cleared again, as in StartUploadGauntletScore, so no later step starts
        // another gauntlet upload.
        uploadGauntlet = false;

        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }
        Debug.Log("GameManagerRefresh: Uploaded new best gauntlet time, now downloading...");
        LoadStandardLeaderBoardsPost();
    }
    
    /// <summary>
    /// Waits for the player's own entry to load, then shows it under the top rows.
    /// </summary>
    IEnumerator StartLoadPlayerLeaderbaord()
    {
        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }

        DisplayPlayerResults();
    }

    /// <summary>
    /// Waits for any load in progress and one more frame, then downloads the board chosen by the
    /// flipped isHiScore.
    /// </summary>
    IEnumerator LeaderboardSwitchAfterLoad()
    {
        while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        LoadStandardLeaderBoardsPost();
    }

    /// <summary>
    /// Shows the divider 34.5 units below the fifth top row, then fills each of up to MAX_ROWS
    /// player rows with the entry at PlayerIndex, hiding a row when that index is outside Entries.
    /// Time values use the same minute, second and millisecond layout as the top rows. The subtitle
    /// is then set again for the current board, or to the limit message.
    /// </summary>
    private void DisplayPlayerResults()
    {
        if (leaderboardManager.Entries == null || leaderboardManager.Entries.Count <= 0)
        {
            return;
        }

        if (rowsPlayer != null)
        {
            divider.SetActive(true);
            RectTransform r = null;
            r = divider.gameObject.GetComponent<RectTransform>();
            r.anchoredPosition = new Vector3(divider.GetComponent<RectTransform>().anchoredPosition.x, rows[4].GetComponent<RectTransform>().anchoredPosition.y + -34.5f);
        }
        for (int i = 0; i < rowsPlayer.Length; i++)
        {
            GameObject o = rowsPlayer[i];
            if (o != null)
            {
                // No more than 5 scores
                if(i >= MAX_ROWS) {
                    continue;
                }

                // The near list holds the rows around the player; the player's own row is at PlayerIndex.
                int p = ((WiiULeaderboardManager)leaderboardManager).PlayerIndex;
                if (p < 0 || p >= leaderboardManager.Entries.Count || leaderboardManager.Entries == null) {
                    o.SetActive(false);
                    continue;
                }
                else
                {
                    o.SetActive(true);
                }

                // Texts come from rowPlayer; only if it has none are the row's direct Text
                // children collected, and fewer than three of those ends the method.
                Text[] texts =  rowPlayer.GetComponentsInChildren<Text>();

                //never significantly generalise a piece of code before you absolutely have to.
                //it takes time and effort to create opportunities to do this, during which time 
                //there may significant refactoring of the system being generalised.
                if (texts == null || texts.Length <= 0)
                {
                    List<Text> list = new List<Text>();

                    for (int j = 0; j < o.transform.childCount; j++)
                    {
                        GameObject child = o.transform.GetChild(j).gameObject;

                        Text text = child.GetComponent<Text>();
                        if (text != null)
                        {
                            list.Add(text);
                        }
                    }

                    if (list.Count < 3)
                    {
                        return;
                    }

                    texts = list.ToArray();
                }

                //There should be 3 items in this collection, respectively: player position, player name and player score.
                //This is the only way to achieve the desired text and layout configuration.
                if (texts != null)
                {
                    texts[0].text = "#" + leaderboardManager.Entries[p].Position.ToUpper();
                    texts[1].text = leaderboardManager.Entries[p].Name;

                    if (isHiScore)
                    {
                        texts[2].text = leaderboardManager.Entries[p].Value.ToUpper();
                    }
                    else
                    {
                        TimeSpan t = System.TimeSpan.FromMilliseconds(double.Parse(leaderboardManager.Entries[p].Value));
                        DateTime d = new DateTime(t.Ticks);

                        string msec = d.ToString("fff");
                        if (Double.Parse(msec) <= 0)
                            msec = "00";

                        string time = string.Format("{0:00}:{1:00}:{2:000}", d.Minute, d.Second, msec);

                        texts[2].text = time;
                    }
                }
            }
        }

        // The share button appears whenever the manager reports a non-empty label, limit or not.
        if (shareButton != null && ((WiiULeaderboardManager)leaderboardManager).ShareButtonLabel() != "")
        {
            shareButton.SetActive(true);
        }

        if (((WiiULeaderboardUI)leaderboardManager).GetAPICalls() >= WiiULeaderboardUI.API_CALL_LIMIT)
        {
            //handle edge case: if more than x scores posted in y seconds we reach the limit
            //which results in failure to retrieve leaderboard results
            subTitle.text = "LEADERBOARD DOWNLOAD LIMIT REACHED. PLEASE WAIT A FEW MINUTES BEFORE TRYING AGAIN";
            toggle1.SetActive(false);
            toggle2.SetActive(false);
            if (shareButton != null && ((WiiULeaderboardManager)leaderboardManager).ShareButtonLabel() != "") {
                shareButton.SetActive(true);
            }
        }
        else if (isGauntletScores)
        {
            subTitle.text = isHiScore ? "GLOBAL TOP FIVE ATTEMPTS " : "GLOBAL TOP FIVE TIMES";
        }
        else
        {
            subTitle.text = isHiScore ? "GLOBAL TOP FIVE SCORES " : "GLOBAL TOP FIVE TIMES";
        }
    }

    /// <summary>
    /// Prepares an in-place replay: hides the results and menu, resets player, tiles, camera, clock
    /// and rare flag, and leaves currentAction at 4 so the zoom and countdown run again. It enables
    /// the first five damage texts by index, so the pool must hold at least five.
    /// </summary>
    private void ResetGameObjects()
    {
        buttonMenu.SetActive(false);

        player.Reset();
        player.ResetAllTiles();

        cameraManager.ResetCamera();
        cameraManager.ResetCameraPosition();

        countDownTimeNow = 3.0f;

        secondHand = 0;
        minHand = 0;
        milliSecondHand = 0f;
        rareCollected = false;
        HideEntries();
        tints.SetActive(false);
        player.ShowPlayer();
        isHiScore = true;
        damageTexts[0].gameObject.SetActive(true); 
        damageTexts[1].gameObject.SetActive(true);
        damageTexts[2].gameObject.SetActive(true); 
        damageTexts[3].gameObject.SetActive(true); 
        damageTexts[4].gameObject.SetActive(true);

        buttonsActive = false;
        resultsArea.SetActive(false);
        ResetResults();
        
        cameraManager.ResetCameraLayer();

        currentAction = 4;
    }

    /// <summary>
    /// Entry point from the results animation. At the API limit only the limit message is shown;
    /// otherwise the rows are hidden behind "LOADING..." and the first pending upload starts, or
    /// the download runs directly. Example: when only uploadTime is set, StartUploadHighTime runs
    /// and then the download.
    /// </summary>
    private void LoadStandardLeaderBoards()
    {
        
        // if API count has exceeded, just grey out all the buttons and display
        // a request to the user to wait a few minutes before trying again
        if (((WiiULeaderboardUI)leaderboardManager).GetAPICalls() >= WiiULeaderboardUI.API_CALL_LIMIT)
        {
            //handle edge case: if more than x scores posted in y seconds we reach the limit
            //which results in failure to retrieve leaderboard results
            this.HideEntriesSpecial();
        }
        else
        {
            subTitle.text = "LOADING...";
            HideEntries();
            if (uploadScore)
            {
                StartCoroutine("StartUploadHighScore");
            }
            else if (uploadTime)
            {
                StartCoroutine("StartUploadHighTime");
            }
            else if (uploadGauntlet)
            {
                StartCoroutine("StartUploadGauntletScore");
            }
            else
            {
                LoadStandardLeaderBoardsPost();
            }
        }
    }
    
    /// <summary>
    /// Downloads the board for the current view: scores or gauntlet lives when isHiScore is true,
    /// level times or gauntlet times otherwise, and starts the matching wait coroutine, which then
    /// calls DisplayLeaderboardResults.
    /// </summary>
    private void LoadStandardLeaderBoardsPost()
    {
        Debug.Log("GameManagerRefresh: Load standard leaderboards post upload");
        // NOTE: this is a required safety check as it seems the FPD software
        // gets stuck into a loop if too many score records are uploaded to the leaderboard
        if (((WiiULeaderboardUI)leaderboardManager).GetAPICalls() >= WiiULeaderboardUI.API_CALL_LIMIT)
        {
            //handle edge case: if more than x scores posted in y seconds we reach the limit
            //which results in failure to retrieve leaderboard results
            this.HideEntriesSpecial();
        }
        else
        {
            int index = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
            int level = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel;
            if (isHiScore) {
                if (isGauntletScores) {
                    leaderboardManager.LoadTopGauntletLives(1u, true);
                } else {
                    leaderboardManager.LoadTopScores(index, level, 1u, true);
                }
                StartCoroutine("StartLoadLeaderbaordScores");
            } else {
                if (isGauntletScores) {
                    leaderboardManager.LoadGauntletTimes(1u, true);
                } else {
                    leaderboardManager.LoadBestTimes(index, level, 1u, true);
                }
                StartCoroutine("StartLoadLeaderbaordTimes");
            }
        }
    }
    #endregion button support

    #region Mechanics

    /// <summary>
    /// Waits for the end of the frame, builds the damage text pool, then starts the world's music
    /// on the MusicManagerScript under "_SceneManager", using WorldIndex - 1 as the background
    /// does.
    /// </summary>
    IEnumerator StartCreateDamageText()
    {
        yield return new WaitForEndOfFrame();
        CreateDamageText();

        //should be in a seperate MonoBehaviour at some point later.
        GameObject gobject = GameObject.Find("_SceneManager");
        MusicManagerScript music = gobject.GetComponentInChildren<MusicManagerScript>();
        music.StartMusic(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex - 1);
    }

    /// <summary>
    /// Creates DAMAGE_TEXT_MAX popups under the level scene manager, each shrunk to 1% of its
    /// prefab scale; the array is replaced, not added to.
    /// </summary>
    private void CreateDamageText()
    {
        cameraManager.ResetCameraPosition();

        GameObject o = null;

        damageTexts = new DamageText[DAMAGE_TEXT_MAX];
        for (int i = 0; i < DAMAGE_TEXT_MAX; i++)
        {
            o = Instantiate(damageTextPrefab) as GameObject;
            damageTexts[i] = o.GetComponent<DamageText>();
            o.transform.parent = levelSceneManager.transform;
            o.transform.localScale = o.transform.localScale * 0.01f;
        }
    }

    /// <summary>
    /// Takes percent of the current score from the player and shows the loss in red at the player's
    /// position. Example: 2,000 points at 0.1 removes and shows 200; a loss that rounds to 0 shows
    /// nothing and removes nothing.
    /// </summary>
    public void SpawnDamageText(float percent)
    {
        int points = (int)(player.CurrentCollectibles * percent);
        points = Mathf.Clamp(points, 0, int.MaxValue);

        if (points <= 0)
        {
            return;
        }

        damageTexts[damaTextIndex].StartAnimation(player.transform.localRotation, player.transform.position, points, new Color(1f, 0f, 0f));
        player.AddPoints(-points);

        // The pool is used as a ring: after slot 9 the next popup reuses slot 0 and restarts its
        // animation.
        damaTextIndex++;
        if (damaTextIndex >= DAMAGE_TEXT_MAX)
        {
            damaTextIndex = 0;
        }
    }

    /// <summary>
    /// Only shows a white popup; it does not add the points. The shown value is scaled by
    /// difficulty: EASY 75% (100 reads 75), INSANE 125%, HARD and any other difficulty unchanged.
    /// </summary>
    public void AddPointsText(int points)
    {
        if (PlayGameMenuManager.Difficulty == Globals.Difficulty.EASY)
        {
            points = (int)(points * 0.75f);
        }
        else if (PlayGameMenuManager.Difficulty == Globals.Difficulty.HARD)
        {
            points = (int)(points * 1f);
        }
        else if (PlayGameMenuManager.Difficulty == Globals.Difficulty.INSANE)
        {
            points = (int)(points * 1.25f);
        }

        damageTexts[damaTextIndex].StartAnimation(player.transform.localRotation, player.transform.position, points, new Color(1f, 1f, 1f));

        damaTextIndex++;
        if (damaTextIndex >= DAMAGE_TEXT_MAX)
        {
            damaTextIndex = 0;
        }
    }

    /// <summary>
    /// Read by AddBonus to award the rare bonus.
    /// </summary>
    public void CollectedRare()
    {
        rareCollected = true;
    }

    #endregion Mechanics

    /// <summary>
    /// Activates one top-list row; a null row is left alone.
    /// </summary>
    private void ShowEntry(int index)
    {
        if (rows[index] != null)
        {
            rows[index].SetActive(true);
        }
    }

    /// <summary>
    /// Hides the five top rows, the divider and the player row and shows "LOADING..."; rows must
    /// hold MAX_ROWS non-null entries.
    /// </summary>
    private void HideEntries()
    {
        subTitle.text = "LOADING...";
        for (int i = 0; i < MAX_ROWS; i++)
        {
            rows[i].SetActive(false);
        }

        divider.SetActive(false);
        rowPlayer.SetActive(false);
    }

    private void HideEntriesSpecial()
    {
        // special function to deal with limit being
        // exceeded in the number of content posts that can be accepted in a given
        // time frame; this limits downloading of the topscores too
        //set the subtitle text to a message that describes the error;
        subTitle.text = "LEADERBOARD DOWNLOAD LIMIT REACHED. PLEASE " +
            "WAIT A FEW MINUTES BEFORE TRYING AGAIN";

        for (int i = 0; i < MAX_ROWS; i++)
        {
            rows[i].SetActive(false);
        }

        divider.SetActive(false);
        rowPlayer.SetActive(false);
        //set the high and best times toggle buttons to false: no point in toggling if the data is inaccurate and incomplete.
        toggle1.SetActive(false);
        toggle2.SetActive(false);

        //Set the Share button active as it might be the most important button
        //for the current situation;
        if (shareButton != null && ((WiiULeaderboardManager)leaderboardManager).ShareButtonLabel() != "") {
            shareButton.SetActive(true);
        }
    }

    /// <summary>
    /// Runs once even if called again. After the base setup it disables any CameraShake and, if a
    /// child of the scene level manager is named "LevelTiles" (the last such child wins), adds a
    /// WiiULevelQuadOptimiser given the player and the level manager.
    /// </summary>
    protected override void InitWiiUAdapter() {
        if(wiiuAdapterInitialised) {
            return;
        }
        wiiuAdapterInitialised = true;

        base.InitWiiUAdapter();

        CameraShake cameraShake = GameObject.FindObjectOfType<CameraShake>();
        if(cameraShake != null) {
            cameraShake.enabled = false;
        }

        SceneLevelManager sceneLevelManager = GameObject.FindObjectOfType<SceneLevelManager>();
        if(sceneLevelManager != null) {
            //find the level itself, for this optimiser to work
            GameObject levelTilesGameObject = null;
            for(int i = 0; i < sceneLevelManager.transform.childCount; ++i) {
                if(sceneLevelManager.transform.GetChild(i).name == "LevelTiles") {
                    levelTilesGameObject = sceneLevelManager.transform.GetChild(i).gameObject;
                }
            }

            if(levelTilesGameObject != null) {
                WiiULevelQuadOptimiser optimiser = levelTilesGameObject.AddComponent<WiiULevelQuadOptimiser>();
                optimiser.player = this.player;
                optimiser.levelManager = sceneLevelManager.mLevelManager;
            }
        }
    }

    /// <summary>
    /// After one frame, mirrors the main music onto the gamepad source: if it already plays the
    /// same clip only the volume is set; otherwise the clip is copied, started and moved to the
    /// main source's playback time so both stay aligned.
    /// </summary>
    private IEnumerator SetGamepadAudio() {
        yield return new WaitForEndOfFrame();
        if (AudioManagerRefresh.gamepadaudios != null) {
            if (AudioManagerRefresh.gamepadaudios.isPlaying && AudioManagerRefresh.gamepadaudios.clip == AudioManagerRefresh.audios.clip) {
                AudioManagerRefresh.gamepadaudios.volume = AudioManagerRefresh.GamePadMusicVolume;
            }
            else {
                AudioManagerRefresh.gamepadaudios.clip = AudioManagerRefresh.audios.clip;
                AudioManagerRefresh.gamepadaudios.Play();
                AudioManagerRefresh.gamepadaudios.time = AudioManagerRefresh.audios.time;
                AudioManagerRefresh.gamepadaudios.volume = AudioManagerRefresh.GamePadMusicVolume;
            }
        }
    }
}
