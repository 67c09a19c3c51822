/*
 * Drives the play-game menu. Once the save manager exists, it reads saved progress, unlocks
 * gauntlet mode past 40 levels, and shows the gauntlet and difficulty labels. Every button handler
 * first checks that the fader is FaddedOut and the menu is active. A handler then either changes
 * GameData and saves, or sets NextScene and starts a door animation or a fader FadeIn, after which
 * ExitingScene starts LoadScene. Gauntlet state lives in GameData.GauntletLives, and the statics
 * isGauntletMode and Difficulty mirror it. Start launches coroutines that wait for singletons
 * before subscribing, and OnDestroy removes those subscriptions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.WiiU;

public class PlayGameMenuManager : BaseSceneManager
{
	/// <summary>
	/// When GauntletLives holds this value, gauntlet mode is off; any other value is read as on,
	/// and turning it on stores 99.
	/// </summary>
	public const int GAUNTLET_MODE_OFF = 100;

    public AudioClip accept;
    public AudioClip back;
    public AudioClip toggle;

    /// <summary>
    /// Static, so it outlives the scene; SetUpGauntletMode reloads it from GameData.GauntletLives
    /// each time this menu starts.
    /// </summary>
    public static bool isGauntletMode = false;
    /// <summary>
    /// Cleared by OnTutorialPressed before leaving; SetDoors reads it on the next visit to this
    /// menu and sets it back to true.
    /// </summary>
    public static bool InMenu = true;

    public string MainMenuScene;

    public Button buttonGauntletMode;

    public Text textGauntletMode;
    public Text textDifficultyMode;
    public Text userName;

    public Text newLabel;

    public LevelUIDetails levelUIDetails;

    public DifficultyOptionScript difficultyOption;

    private AudioSource audios;
    private AsyncOperation asyncMainMenu;

    /// <summary>
    /// Shorthand for the singleton, which may still be null during Start; hence the polling
    /// coroutine and the null check in OnDestroy.
    /// </summary>
    private InputWrapper input { get { return InputWrapper.Instance; } }

    /// <summary>
    /// Static so the chosen difficulty stays readable after this scene unloads;
    /// SetDifficultyModeText copies it into GameData.Difficulty as an int.
    /// </summary>
    public static Globals.Difficulty Difficulty
    {
        get;
        set;
    }

    protected override void Start()
    {
        audios = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(audios, AudioOutput.Both);
        AudioSourceOutput.Assign(audios, AudioOutput.TV);

        userName.text = UserManagerRefresh.GamerTag;

        base.Start();
        // Input and save data may not exist yet, so both setups run as coroutines that poll every
        // frame until their singleton appears.
        StartCoroutine("SetUpInput");
        StartCoroutine("SetUpGauntletMode");
    }

    /// <summary>
    /// Detaches each handler attached by this scene or its base; each is behind a null check
    /// because the singletons or the Wii U resume handler may already be gone.
    /// </summary>
    void OnDestroy()
    {
        if (input != null)
        {
            input.OnButtonBPressed -= ButtonBPressed;
        }
        if (doors != null)
        {
            doors.OnAnimationEnd -= DoorAnimDone;
        }

        if (Fader.thisFader != null)
        {
            Fader.thisFader.OnFadedIn -= ExitingScene;
            Fader.thisFader.OnFadedOut -= EnteringScene;
        }

        if (wiiUOnResumeEvent != null)
        {
            Notification.OnResume -= wiiUOnResumeEvent;
            Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");
        }
    }

    private IEnumerator SetUpInput()
    {
        while (input == null)
        {
            yield return new WaitForEndOfFrame();
        }
        input.OnButtonBPressed += ButtonBPressed;
    }

    /// <summary>
    /// Waits for the doors and hooks DoorAnimDone. When returning from the tutorial (InMenu false),
    /// it first sets the doors to their shut start state and then calls StartAnimation(true).
    /// </summary>
    protected override IEnumerator SetDoors()
    {
        while (doors == null)
        {
            yield return new WaitForEndOfFrame();
        }
        doors.OnAnimationEnd += DoorAnimDone;

        if (!InMenu)
        {
            doors.SetStartShut();
            InMenu = true;
        }
        doors.StartAnimation(true);
    }

	private IEnumerator SetUpGauntletMode()
	{
        while (SaveLoadManagerRefresh.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // God mode forces 41 unlocked levels, just above the threshold of 40 checked next, so
        // gauntlet mode unlocks as well.
        if (Globals.IsGodMode)
        {
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels = 41;
        }

        // The unlock is written and saved once; later visits skip this because
        // GauntletModeUnlocked is already true.
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels > 40 && !SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeUnlocked)
        {
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeUnlocked = true;
            SaveLoadManagerRefresh.Instance.SaveProgress(false);
        }

        // The NEW label stays until the first gauntlet button press after unlocking, which clears
        // GauntletModeNew.
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeUnlocked && SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeNew)
        {
            newLabel.gameObject.SetActive(true);
        }else
        {
            newLabel.gameObject.SetActive(false);
        }

		// Any value other than 100 counts as on, for example the 99 stored by
		// OnGauntletModePressed.
		isGauntletMode = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives == GAUNTLET_MODE_OFF ? false : true;

		// Difficulty must be loaded before SetGauntletModeText, which overrides it to HARD when
		// gauntlet is on and writes it back to GameData.
		Difficulty = (Globals.Difficulty)SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Difficulty;
        SetGauntletModeText();
        SetDifficultyModeText();
    }

    private void Update()
    {
    }

    protected override void EnteringScene()
    {
        // Runs as the fader's OnFadedOut handler and clears the pending target scene.
        NextScene = string.Empty;
    }

    protected override void ExitingScene()
    {
        // Runs when the fader finishes fading in; it is the handler removed from OnFadedIn in
        // OnDestroy. The base LoadScene coroutine then loads NextScene.
        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, EventArgs args)
    {
        BackToMainMenu();
    }

    public void OnQuickPlayPressed()
    {
        // Presses are ignored while a fade is running or the menu object is inactive; later
        // handlers repeat the same two guards.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Unlike the fader-driven buttons, this path starts the leave transition with
        // doors.StartAnimation(false) rather than FadeIn.
        doors.gameObject.SetActive(true);

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "GameplaySceneRefresh";
        doors.StartAnimation(false);
    }

    public void OnDifficultyPressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Difficulty cycles only with gauntlet off. With gauntlet on it stays HARD, and the option
        // shows its gauntlet message with the back sound.
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives == GAUNTLET_MODE_OFF)
        {
            // Steps to the next enum value and wraps once it passes INSANE; for example, INSANE
            // plus one exceeds INSANE and becomes NORMAL.
            Difficulty++;
            if (Difficulty > Globals.Difficulty.INSANE)
            {
                Difficulty = Globals.Difficulty.NORMAL;
            }
            // SetDifficultyModeText also stores the new value in GameData, which the following
            // save persists.
            SetDifficultyModeText();
            SaveLoadManagerRefresh.Instance.SaveProgress(false);
        }
        else
        {
            if (difficultyOption != null)
            {
                difficultyOption.GauntletModeDifficultyText();
            }
            audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        }
    }

    public void OnLevelSelectPressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // The accept sound plays even when gauntlet mode then refuses level select.
        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        if (isGauntletMode)
        {
            return;
        }

        NextScene = "WorldSelectSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    public void OnGauntletModePressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        // When gauntlet is still locked, the press gives the accept sound but changes nothing.
        if (!SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeUnlocked)
        {
            return;
        }

        // The first press after unlocking clears the NEW flag, which is saved along with the rest
        // below.
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeUnlocked && SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeNew)
        {
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletModeNew = false;
            newLabel.gameObject.SetActive(false);
        }
        isGauntletMode = !isGauntletMode;
        if (isGauntletMode)
        {
            // Turning gauntlet on resets the run to 99 lives, zero total time, and level 1 of
            // world 1 (level 40 of world 4 in god mode).
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives = 99;
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.TotalFinishTime = 0;
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel = 1;
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentWorld = 1;
            if (Globals.IsGodMode)
            {
                SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel = 40;
                SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentWorld = 4;
            }
            levelUIDetails.Refresh();
            // CurrentWorld is 1-based while backgrounds are 0-based, hence the minus one.
            BackgroundManager.thisBackgroundManager.SetActiveBackground(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentWorld - 1);
        }
        else
        {
            // Storing 100 marks gauntlet off, and SetUpGauntletMode reads it back the same way.
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives = GAUNTLET_MODE_OFF;
        }

        // This also forces HARD when gauntlet turns on and writes difficulty into GameData before
        // the save.
        SetGauntletModeText();

        SaveLoadManagerRefresh.Instance.SaveProgress(false);
    }

    public void OnTutorialPressed()
    {
        // This toggle sound plays before the guards, so it is heard even when the press is then
        // ignored.
        audios.PlayOneShot(toggle, AudioManagerRefresh.SFXVolume);

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        doors.gameObject.SetActive(true);

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
        // The tutorial always runs on NORMAL; the choice is written into GameData but not saved
        // here.
        Difficulty = Globals.Difficulty.NORMAL;
        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Difficulty = (int)Difficulty;

        NextScene = "TutorialSceneRefresh";
        // Tells SetDoors on the next visit to this menu to start with the doors shut.
        InMenu = false;
        doors.StartAnimation(false);
    }

    /// <summary>
    /// An enum value outside these cases leaves the label unchanged but is still stored to
    /// GameData.
    /// </summary>
    private void SetDifficultyModeText()
    {
        switch (Difficulty)
        {
            case Globals.Difficulty.NORMAL:
                textDifficultyMode.text = ": NORMAL";
                break;
            case Globals.Difficulty.HARD:
                textDifficultyMode.text = ": HARD";
                break;
            case Globals.Difficulty.INSANE:
                textDifficultyMode.text = ": INSANE";
                break;
        }
        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Difficulty = (int)Difficulty;
    }

    /// <summary>
    /// Shows the live count from GameData, for example ": 99 LIVES". Because gauntlet mode fixes
    /// difficulty at HARD, it overwrites Difficulty before refreshing that label.
    /// </summary>
    private void SetGauntletModeText()
    {
        if (isGauntletMode == false)
        {
            textGauntletMode.text = ": OFF";
        }
        else
        {
            textGauntletMode.text = string.Format(": {0} LIVES", SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives);
            Difficulty = Globals.Difficulty.HARD;
        }
        SetDifficultyModeText();
    }

    public void OnControlsPressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }

        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "ControlsSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    private void BackToMainMenu()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);

        // The target comes from the MainMenuScene field, and ExitingScene loads it once FadeIn
        // completes.
        NextScene = MainMenuScene;

        Fader.thisFader.FadeIn();
    }
}
