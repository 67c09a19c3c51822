/*
 * Drives the world-select carousel. It works out which of the four worlds are unlocked from saved
 * progress, scrolls a horizontal strip of selectors to the chosen world, and shows its name and
 * progress stats. Left and right (controller, arrow keys or touch) change CurrentSelected and
 * start ScrollToSelected. That coroutine's NextProg value also serves as a busy flag that blocks
 * further moves until the scroll ends. A on an enabled world stores it in the static SelectedWorld
 * and fades to level select, while B fades back to returnMenu, both through the fader's FadeIn and
 * then ExitingScene.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.WiiU;
using UnityEngine.EventSystems;

public class WorldSelectManager : BaseSceneManager
{
    /// <summary>
    /// The number of worlds; EnabledWorlds and LevelSelectorMasks are indexed 0 to 3 against it.
    /// </summary>
    private const int MAX_WORLDS = 4;

    public string returnMenu;

    public AudioClip back;
    public AudioClip dudChoice;
    public AudioClip select;
    public AudioClip scroll;

    public RectTransform LevelList;

    public float ScrollSpeed = 1f;
    public float CanvasZ = 90f;

    /// <summary>
    /// Indexed by CurrentSelected for the title, so it needs one entry per world.
    /// </summary>
    public string[] LevelNames;

    public Text Title;
    public Text LevelProgress;
    public Text RareCogs;
    public Text SGrade;

    private AudioSource audios;
    private AsyncOperation asyncMainMenu;

    private Vector2 StartPos;
    private float ScrollStep;
    /// <summary>
    /// The 0-based index of the centred world; on start it is taken from
    /// BackgroundManager.CurrentBackgroundPlaying.
    /// </summary>
    public int CurrentSelected;
    /// <summary>
    /// Scroll progress from 0 to 1; it is non-zero while ScrollToSelected runs, and the move
    /// handlers test it to refuse input mid-scroll.
    /// </summary>
    private float NextProg;

    /// <summary>
    /// Arrays indexed by world; SetSelectorAvailability shows the mask over each locked world.
    /// </summary>
    public Image[] LevelSelectors;
    public Image[] LevelSelectorMasks;

    private InputWrapper input { get { return InputWrapper.Instance; } }

    /// <summary>
    /// Static, with -1 meaning unset, so it is taken from the playing background only on the first
    /// Start and kept afterwards.
    /// </summary>
    public static int OrgSelected = -1;
    /// <summary>
    /// Static handoff of the chosen 0-based world to the scene loaded next.
    /// </summary>
    public static int SelectedWorld = 0;

    /// <summary>
    /// Replaced in every Start, so these defaults hold only until then.
    /// </summary>
    public static bool[] EnabledWorlds = new bool[] {true, true, false, false};

    protected override void Start()
    {
		audios = GetComponent<AudioSource> ();
		AudioSourceOutput.Assign(audios, AudioOutput.Both);
		AudioSourceOutput.Assign(audios, AudioOutput.TV);

		if (Globals.IsGodMode) {
			EnabledWorlds = new bool[] {true, true, true, true};
		} else {
			int furthestLevel = 1;
			// Clamping keeps the index into GameData.Levels between 1 and 40, even with zero or
			// more than 40 unlocked levels.
			furthestLevel = Mathf.Clamp(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels
				, 1
				, 40);
			// Worlds before the world of the furthest unlocked level are enabled, all but
			// furthestWorld entries stay false.
			int furthestWorld = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels [furthestLevel].WorldIndex;
			// For example, a WorldIndex of 3 yields {true, true, true, false}.
			EnabledWorlds = new bool[MAX_WORLDS];
			// Assumes furthestWorld never exceeds MAX_WORLDS; a larger WorldIndex would overrun
			// EnabledWorlds.
			for (int i = 0; i < furthestWorld; ++i) {
				EnabledWorlds [i] = true;
			}
		}

        base.Start();

        if( OrgSelected == -1 )
        {
            OrgSelected = BackgroundManager.CurrentBackgroundPlaying;
        }

        // Must run before SetBackground, whose scroll computes targets from StartPos and
        // ScrollStep.
        SetStartPosition();
        StartCoroutine("SetUpInput");
        StartCoroutine("SetBackground");

        // Disable unavailable worlds
        {
            for( int i = 0; i < MAX_WORLDS; i++ )
            {
                SetSelectorAvailability( i, EnabledWorlds[i] );
            }
        }

        InitWiiUTouch();

    }

    private void SetSelectorAvailability( int idx, bool isAvailable )
    {
        LevelSelectorMasks[idx].gameObject.SetActive( !isAvailable );
    }

    /// <summary>
    /// Waits for the background manager, then starts on the world whose background is playing.
    /// </summary>
    private IEnumerator SetBackground()
    {
        while (BackgroundManager.thisBackgroundManager == null)
        {
            yield return new WaitForEndOfFrame();
        }
        CurrentSelected = BackgroundManager.CurrentBackgroundPlaying;
        StartCoroutine("ScrollToSelected");
    }

    /// <summary>
    /// Sets the strip's x to half its width minus half its height; for example, a width of 1000 and
    /// a height of 100 give 450, with a ScrollStep of 200 per world.
    /// </summary>
    private void SetStartPosition()
    {
        float listWidth = LevelList.sizeDelta.x;
        float screenHalf = listWidth / 2;
        ScrollStep = LevelList.sizeDelta.y * 2;

        StartPos = new Vector2((screenHalf - (LevelList.sizeDelta.y/2)), LevelList.anchoredPosition.y); 
        LevelList.anchoredPosition = StartPos;

    }

    private IEnumerator ScrollToSelected()
    {
        // The target x is StartPos.x minus one ScrollStep per world, for example 450 - 2*200 = 50
        // for world 2. The y term uses integer division, so it is 1 for world 0 and 0 for the
        // rest.
        Vector2 nextPosition = StartPos - new Vector2(CurrentSelected * ScrollStep, (1 / (CurrentSelected + 1)));
        Title.text = LevelNames[CurrentSelected];
        BackgroundManager.thisBackgroundManager.SetActiveBackground(CurrentSelected);
        // Ten levels per world, so world index 2 starts after level 20.
        int levelsBeforeWorld = CurrentSelected * 10;
        int valueMax = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels - levelsBeforeWorld;

        // Save-manager calls take 1-based world numbers, hence CurrentSelected + 1; the percent is
        // scaled by ten and clamped to 0 through 100.
        float valueIn = SaveLoadManagerRefresh.Instance.LevelPercent( CurrentSelected + 1 )*10;
        valueIn = Mathf.Clamp(valueIn, 0, 100);
        string percent = string.Format("{0}", valueIn);
        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels < valueMax * 0.1f)
        {
            percent = "0";
        }
        // The labels are filled while hidden and shown again only once the scroll finishes.
        LevelProgress.gameObject.SetActive(false);
        RareCogs.gameObject.SetActive(false);
        SGrade.gameObject.SetActive(false);
        LevelProgress.text = string.Format("LEVELS COMPLETE:   {0}%", percent);
        RareCogs.text = string.Format("RARE COGS:   {0}/10", SaveLoadManagerRefresh.Instance.WorldRareCount(CurrentSelected+1));
        SGrade.text = string.Format("S GRADES:   {0}/10", SaveLoadManagerRefresh.Instance.WorldGradeSCount(CurrentSelected+1));
        Title.gameObject.SetActive(false);

        Vector3 centrePos = new Vector3(0, 0, CanvasZ);
        // Each frame NextProg grows by ScrollSpeed, and the strip lerps that fraction of the
        // remaining distance. With ScrollSpeed 0.25 it goes 0.25, 0.5, 0.75, 1, and with the
        // default 1 it snaps on the first frame. The exact comparison with 1 ends because
        // overshoot, or coming within one unit, sets it to exactly 1.
        while (NextProg != 1)
        {
            NextProg += ScrollSpeed;
            if (NextProg > 1 ||
                Vector2.Distance(LevelList.anchoredPosition, nextPosition) < 1)
            {
                NextProg = 1;
            }
            LevelList.anchoredPosition = Vector2.Lerp(LevelList.anchoredPosition, nextPosition, NextProg);

            float lerpValue = 0;
            foreach (Image selector in LevelSelectors)
            {
                // Each selector is scaled by its distance from (0, 0, CanvasZ): full size at that
                // point, shrinking linearly to zero at the fixed distance. Its shadow offset
                // follows the same factor up to (-10, -10).
                lerpValue = 1 - (Vector3.Distance(selector.transform.position, centrePos) / 26.24891f);
                selector.rectTransform.localScale = Vector3.one * lerpValue;
                Shadow thisShadow = selector.GetComponent<Shadow>();
                if (thisShadow != null)
                {
                    thisShadow.effectDistance = Vector2.Lerp(Vector2.zero, new Vector2(-10, -10), lerpValue);
                }
            }
            yield return new WaitForEndOfFrame();
        }
        Title.gameObject.SetActive(true);
        LevelProgress.gameObject.SetActive(true);
        RareCogs.gameObject.SetActive(true);
        SGrade.gameObject.SetActive(true);
        // Resetting to 0 ends the busy state, so left, right and touch moves are accepted again.
        NextProg = 0;

    }

    /// <summary>
    /// Removes every input and fader handler added by this scene or its base, guarding against
    /// singletons already destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (input != null)
        {
            input.OnButtonBPressed -= ButtonBPressed;
            input.OnButtonAPressed -= ButtonAPressed;

            input.OnLeftPressed -= LeftPressed;
            input.OnRightPressed -= RightPressed;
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
        input.OnButtonAPressed += ButtonAPressed;
        input.OnButtonBPressed += ButtonBPressed;

        input.OnLeftPressed += LeftPressed;
        input.OnRightPressed += RightPressed;
    }

    /// <summary>
    /// Keyboard arrows reuse the controller handlers, which ignore their arguments.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            LeftPressed(null, null);
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            RightPressed(null, null);
        }
    }

    protected override void EnteringScene()
    {
    }

    /// <summary>
    /// Runs when the fader finishes fading in; it is the handler removed from OnFadedIn in
    /// OnDestroy. LoadScene then loads NextScene.
    /// </summary>
    protected override void ExitingScene()
    {
        StartCoroutine("LoadScene");
    }

    /// <summary>
    /// Ignored during a fade or while this object is inactive.
    /// </summary>
    public void ButtonBPressed(object sender, EventArgs args)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
        {
            return;
        }
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        BackToMainMenu();
    }

    /// <summary>
    /// Checks only EnabledWorlds, not the fader state; a locked world gives the dud sound.
    /// TouchLevel also calls this when the centred world is touched.
    /// </summary>
    public void ButtonAPressed(object sender, EventArgs args)
    {
        if (EnabledWorlds[CurrentSelected])
        {
            SelectedWorld = CurrentSelected;
            ToLevelSelection();
        }
        else
        {
            audios.PlayOneShot(dudChoice, AudioManagerRefresh.SFXVolume);
        }
    }

    private void LeftPressed(object sender, EventArgs args)
    {
        if (NextProg != 0)
            return;

        // At world 0 the back sound plays and nothing moves.
        if (CurrentSelected - 1 >= 0)
        {
            CurrentSelected--;
            audios.PlayOneShot(scroll, AudioManagerRefresh.SFXVolume);
            StartCoroutine("ScrollToSelected");
        }
        else
        {
            audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        }
    }

    private void RightPressed(object sender, EventArgs args)
    {
        if (NextProg != 0)
            return;
        // At the last world the press is dropped silently; a locked next world plays the dud sound
        // and the selection stays put.
        if( (CurrentSelected + 1) == MAX_WORLDS )
            return;

        if( !EnabledWorlds[ CurrentSelected + 1 ] )
        {
            audios.PlayOneShot(dudChoice, AudioManagerRefresh.SFXVolume);
            return;
        }

        if (CurrentSelected + 1 < MAX_WORLDS) {
            CurrentSelected++;
            audios.PlayOneShot(scroll, AudioManagerRefresh.SFXVolume);
        }

        StartCoroutine("ScrollToSelected");

    }

    private void BackToMainMenu()
    {
        // Resets background tracking to the saved current world (1-based, hence minus one) rather
        // than the world being browsed.
        BackgroundManager.CurrentBackgroundPlaying = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentWorld - 1;
        NextScene = returnMenu;

        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);

        Fader.thisFader.FadeIn();
    }

    private void ToLevelSelection()
    {
        // SelectedWorld has already been set by ButtonAPressed before this runs.
        NextScene = "LevelSelectSceneRefresh";
        audios.PlayOneShot(select, AudioManagerRefresh.SFXVolume);
        Fader.thisFader.FadeIn();
    }

    public void InitWiiUTouch()
    {
        // try to find event system
        if (EventSystem.current == null)
        {
            // UI clicks need an EventSystem, so one with the Wii U input module is created when
            // none exists.
            GameObject g = new GameObject("EventSystem", new Type[] { typeof(EventSystem) });
            g.AddComponent<WiiUInputModule>();

            // note just adding a button to anything does not auto add an event system to the scene
            // One must be present before the UI buttons are created.
            // Here we just one if necessary.
        }
        // add a button to every level
        for (int i = 0; i < LevelSelectors.Length; i++)
        {
            Button b = LevelSelectors[i].gameObject.AddComponent<Button>();
            // b is declared inside the loop body, so each lambda captures its own button.
            b.onClick.AddListener(() => { TouchLevel(b); });
        }
    }
    
    public void TouchLevel(Button button)
    {
        Debug.Log("LevelSelectManager: TouchLevelButton");
        Image img = button.GetComponent<Image>();
        if (img != null)
        {
            // Finds the touched selector by comparing the Image reference; the loop condition
            // stops at the first match.
            int index = -1;
            // loop through all levels, but stop before the end of the array when match is found
            for (int i = 0; index < 0 && i < LevelSelectors.Length; ++i)
            {
                if (img == LevelSelectors[i])
                {
                    index = i;
                }
            }
            if (index > -1)
            {
                // This level has been touched. Is it the currently selected level?
                if (index == CurrentSelected)
                {
                    // Select this level to proceed to game
                    ButtonAPressed(null, null);
                }
                else
                {
                    // Select the new level and scroll to it.
                    Debug.Log("LevelSelectManager: attempting to scroll");
                    // Moving to another world uses the same fade, active and mid-scroll guards as
                    // the buttons. It does not check EnabledWorlds, so a locked world can be
                    // scrolled to and is refused only when A is pressed.
                    if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
                    {
                        return;
                    }
                    if (!this.gameObject.activeInHierarchy)
                    {
                        return;
                    }
                    if (NextProg != 0f)
                    {
                        return;
                    }
                    CurrentSelected = index;
                    audios.PlayOneShot(this.scroll, AudioManagerRefresh.SFXVolume);
                    StartCoroutine("ScrollToSelected");
                }
            }
        }
    }
}
