/*
 * Drives the level picker for the world chosen in WorldSelectManager. Start works out which of the
 * ten slots are unlocked from the saved unlock count (or unlocks all of them in god mode), picks
 * the starting slot from the saved current level, and sets up layout, input, background and touch.
 * Left, right and touch change CurrentSelected and start ScrollToSelected, which slides the strip,
 * scales the selectors and then shows the level's best time, score, attempts, grade and rare
 * badge. NextProg is nonzero while a scroll runs, and that blocks further moves. A confirms an
 * unlocked slot and starts the doors, and B fades back to returnMenu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.WiiU;
using UnityEngine.EventSystems;
using Tween = ObjectTools.Tween;

public class LevelSelectManager : BaseSceneManager
{
    /// <summary>
    /// Read by SetDoors to decide whether the doors start shut; cleared when leaving for
    /// returnMenu.
    /// </summary>
    public static bool InMenu = false;

    /// <summary>
    /// Global 1-based level number written on confirm: slot + 1 + world × 10.
    /// </summary>
    public static int SelectedLevel = 0;

    private const int MAX_LEVELS = 10;
    /// <summary>
    /// These initial values are replaced in Start.
    /// </summary>
    public static bool[] EnabledLevels = new bool[MAX_LEVELS] { true, true, true, false, false, false, false, false, false, false };
    public static bool[] LevelGrades = new bool[5];
    public static bool LevelRare = false;
    private AudioSource audios;

    public string returnMenu;
    public AudioClip back;
    public AudioClip dudChoice;
    public AudioClip select;
    public AudioClip scroll;
    public RectTransform LevelList;
    public string[] LevelNames;
    public Text Title;
    public Text Time;
    public Text Score;
    public Text Deaths;

    /// <summary>
    /// StartPos is the strip position that centres slot 0, and ScrollStep is the distance moved per
    /// slot.
    /// </summary>
    private Vector2 StartPos;
    private float ScrollStep;
    private int CurrentSelected;
    public float ScrollSpeed = 1.0f;
    public float CanvasZ = 90.0f;
    /// <summary>
    /// Lerp factor of the running scroll; 0 means no scroll is in progress.
    /// </summary>
    private float NextProg = 0;
    public Image[] LevelSelectors;
    public Image[] LevelSelectorMasks;
    public RectTransform[] WorldLevels;
    public RectTransform GradeHolder;
    public RectTransform RareHolder;
    public Image[] Grades;
    public Image[] Rare;
    /// <summary>
    /// The save-data entry for the highlighted slot, indexed by the 1-based global level number.
    /// For example, world index 1 and slot 2 give 2 + 10 + 1 = 13.
    /// </summary>
    private int levelIndex;
    private LevelData levelData;


    private InputWrapper input
    {
        get
        {
            return InputWrapper.Instance;
        }
    }

    protected override void Start()
    {
        audios = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(audios, AudioOutput.BUS_SE1);
        AudioSourceOutput.Assign(audios, AudioOutput.BUS_SE2);
        // CurrentSelected is still 0 here, so this reads the world's first level; ScrollToSelected
        // recomputes both values for the real slot.
        levelIndex = CurrentSelected + WorldSelectManager.SelectedWorld * MAX_LEVELS + 1;
        levelData = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[levelIndex];
        if (Globals.IsGodMode)
        {
            EnabledLevels = new bool[] { true, true, true, true, true, true, true, true, true, true };
        }
        else {
            EnabledLevels = new bool[MAX_LEVELS];

            
            int unlockedLevels = 1;
           
            // Clamped to 1..40, so the first level is always open and the count covers at most
            // four worlds of ten.
            unlockedLevels = Mathf.Clamp(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.UnlockedLevels, 1, 40);
            // Only the part unlocked within the world shown is used: an earlier world is full, a
            // later one empty. For example 23 unlocks all 10 slots of world 2 and 3 of world 3.
            decimal maxLevelsToUnlock = Mathf.Clamp(unlockedLevels - WorldSelectManager.SelectedWorld * MAX_LEVELS, 0, MAX_LEVELS);

            for (int i = 0; i < maxLevelsToUnlock; i++)
            {
                EnabledLevels[i] = true;
            }
        }

        // If the saved current level is in another world, the picker starts at slot 0. Otherwise
        // the level is converted to a slot in this world: level 14 with WorldIndex 2 gives 14 − 1
        // − 10 = 3, the fourth slot.
        if (WorldSelectManager.SelectedWorld != (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel)].WorldIndex - 1))
        {
            CurrentSelected = 0;
        }
        else {
            CurrentSelected = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel - 1 - ((SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel)].WorldIndex - 1) * MAX_LEVELS);
        }
        base.Start();

        SetStartPosition();

        StartCoroutine("SetUpInput");
        StartCoroutine("SetBackground");

        // Only the world container whose index equals the playing background is shown.
        for (int i = 0; i < 4; i++)
        {
            SetSWorldLevelsAvailability(i);
        }

        for (int i = 0; i < MAX_LEVELS; i++)
        {
            SetSelectorAvailability(i, EnabledLevels[i]);
        }

        // Hidden until the first scroll finishes.
        GradeHolder.gameObject.SetActive(false);
        RareHolder.gameObject.SetActive(false);

        InitWiiUTouch();
    }
 

    void OnDestroy()
    {
        if (doors != null)
        {
            doors.OnAnimationEnd -= DoorAnimDone;
        }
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

    private void SetSWorldLevelsAvailability(int idx)
    {
        if (BackgroundManager.CurrentBackgroundPlaying == idx)
        {
            WorldLevels[idx].gameObject.SetActive(true);
        }
        else {
            WorldLevels[idx].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A mask covers each locked selector; unlocked ones have their mask hidden.
    /// </summary>
    private void SetSelectorAvailability(int idx,bool isAvailable)
    {
        
        LevelSelectorMasks[idx].gameObject.SetActive(!isAvailable);
    }

    /// <summary>
    /// Waits for the doors and subscribes DoorAnimDone. When InMenu is set, the doors are first put
    /// in their shut state, and both branches then start the same animation.
    /// </summary>
    protected override IEnumerator SetDoors()
    {
        while (doors == null)
        {
            yield return new WaitForEndOfFrame();
        }

        doors.OnAnimationEnd += DoorAnimDone;
        
        if (!LevelSelectManager.InMenu)
        {
            doors.StartAnimation(true);
        }
        else {
            doors.SetStartShut();
            doors.StartAnimation(true);
        }
    }

    /// <summary>
    /// Waits for the background manager before the first scroll shows the starting slot.
    /// </summary>
    IEnumerator SetBackground()
    {

        while (BackgroundManager.thisBackgroundManager == null)
        {
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine("ScrollToSelected");
    }

    /// <summary>
    /// Centres slot 0. For a 2000×200 strip, StartPos.x = 1000 − 100 = 900 and ScrollStep = 400.
    /// </summary>
    void SetStartPosition()
    {

        float width = LevelList.sizeDelta.x;
        float halfWidth = width / 2.0f;

        ScrollStep = LevelList.sizeDelta.y * 2.0f;

        StartPos = new Vector2(halfWidth - (LevelList.sizeDelta.y / 2.0f), LevelList.anchoredPosition.y);
        LevelList.anchoredPosition = StartPos;
    }

    IEnumerator ScrollToSelected()
    {
        levelIndex = CurrentSelected + WorldSelectManager.SelectedWorld * MAX_LEVELS + 1;
        levelData = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[levelIndex];
        
        // The target x is StartPos.x minus slot × ScrollStep; with the numbers above, slot 3 gives
        // 900 − 1200 = −300.
        Vector2 nextPosition = StartPos - new Vector2(CurrentSelected * ScrollStep, (1 / (CurrentSelected + 1)));

        Title.text = levelData.LevelName;
 
        // Grade is used directly as an index into Grades, and only that one image stays visible.
        int g = levelData.Grade;
  
        for (int grd = 0; grd < Grades.Length; grd++)
        {
            Grades[grd].gameObject.SetActive(false);
        }

        Grades[g].gameObject.SetActive(true);

        // Rare[0] is shown when the rare item has not been collected, Rare[1] when it has.
        if (!levelData.RareCollected)
        {
            Rare[0].gameObject.SetActive(true);
            Rare[1].gameObject.SetActive(false);
        }
        else {
            Rare[0].gameObject.SetActive(false);
            Rare[1].gameObject.SetActive(true);
        }

        // The info texts are hidden during the scroll and shown again once it ends.
        Time.gameObject.SetActive(false);
        Score.gameObject.SetActive(false);
        Deaths.gameObject.SetActive(false);
        GradeHolder.gameObject.SetActive(false);
        RareHolder.gameObject.SetActive(false);
        Title.gameObject.SetActive(false);

        Vector3 centrePos = new Vector3(0, 0, CanvasZ);

        // Each frame NextProg grows by ScrollSpeed and is snapped to 1 when it passes 1 or the
        // strip is within one unit of the target, so the loop ends exactly at 1. Each lerp starts
        // from the current position; with the default speed of 1 the strip jumps in a single
        // frame.
        while (NextProg != 1)
        {
            NextProg += ScrollSpeed;

            if (NextProg > 1.0f || Vector2.Distance(LevelList.anchoredPosition, nextPosition) < 1.0f)
            {
                NextProg = 1.0f;
            }

            LevelList.anchoredPosition = Vector2.Lerp(LevelList.anchoredPosition, nextPosition, NextProg);

            float dist = 0;
            foreach (Image selector in LevelSelectors)
            {
                // Scale is 1 minus the selector's distance from (0, 0, CanvasZ) divided by a fixed
                // constant, so selectors nearer that point look larger. The shadow offset grows
                // toward (−10, −10) by the same factor.
                dist = 1 - (Vector3.Distance(selector.transform.position, centrePos) / 26.248911f);
                selector.rectTransform.localScale = Vector3.one * dist;
                Shadow thisShadow = selector.GetComponent<Shadow>();
                if (thisShadow != null)
                    thisShadow.effectDistance = Vector2.Lerp(Vector2.zero, new Vector2(-10, -10), dist);
     
            }
            yield return new WaitForEndOfFrame();
        }
        GradeHolder.gameObject.SetActive(true);
        RareHolder.gameObject.SetActive(true);

        // BestTime in milliseconds is read through a DateTime as minutes, seconds and
        // milliseconds; 83456 gives "01:23:456". The custom format in the next line has no effect
        // on a string argument, so the text appears exactly as built.
        TimeSpan time = TimeSpan.FromMilliseconds(levelData.BestTime);
        DateTime dt = new DateTime(time.Ticks);

        string targetTimeText = string.Format("{0:00}:{1:00}:{2:00}", dt.Minute, dt.Second, (double.Parse(dt.ToString("fff")) <= 0.0d ? "000" : dt.ToString("fff")));
        Time.text = string.Format("BEST TIME:   {0:00:00:000}", targetTimeText);
        Score.text = string.Format("BEST SCORE:   {0:00000000}", levelData.BestScore);
        int attempts = levelData.Attempts;
        // When a best time is recorded, the displayed attempt count is one higher than the stored
        // one.
        if (levelData.BestTime > 0)
        {
            attempts++;
        }
        Deaths.text = string.Format("ATTEMPTS:   {0:000}", attempts);
        Time.gameObject.SetActive(true);
        Score.gameObject.SetActive(true);
        Deaths.gameObject.SetActive(true);
        Title.gameObject.SetActive(true);
        // Resetting to 0 marks the scroll as done and re-enables moves and touch.
        NextProg = 0;
    }

    IEnumerator SetUpInput()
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

    private void Update()
    {
    }

    protected override void EnteringScene()
    {

    }

    protected override void ExitingScene()
    {
        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, System.EventArgs args)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        BackToMainMenu();
    }

    public void ButtonAPressed(object sender, System.EventArgs args)
    {

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;


        // A locked slot only plays the dud sound.
        if (EnabledLevels[CurrentSelected])
        {
            // For example, world index 1 and slot 4 give level 15, and CurrentWorld is stored
            // 1-based as 2.
            SelectedLevel = (CurrentSelected + 1) + (WorldSelectManager.SelectedWorld * MAX_LEVELS);
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentWorld = WorldSelectManager.SelectedWorld + 1;
            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel = SelectedLevel;
            
           
            ToLevelSelected();
        }
        else {
            audios.PlayOneShot(dudChoice, AudioManagerRefresh.SFXVolume);
        }

    }

    void LeftPressed(object sender, System.EventArgs args)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        // Moves are ignored while a scroll is still running.
        if (NextProg != 0)
            return;

        // At slot 0, left plays the back sound and the selection stays put.
        if ((CurrentSelected - 1) >= 0)
        {
            CurrentSelected--;
            audios.PlayOneShot(scroll, AudioManagerRefresh.SFXVolume);
            StartCoroutine("ScrollToSelected");
        }
        else {
            audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        }
    }

    void RightPressed(object sender, System.EventArgs args)
    {

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        if (NextProg != 0)
            return;

        // At the last slot, right does nothing; when the next slot is locked, it plays the dud
        // sound.
        if (CurrentSelected + 1 == MAX_LEVELS)
            return;

        if (!EnabledLevels[CurrentSelected + 1])
        {
            audios.PlayOneShot(dudChoice, AudioManagerRefresh.SFXVolume);
            return;
        }

        if ((CurrentSelected + 1) < MAX_LEVELS)
        {
            CurrentSelected++;
            audios.PlayOneShot(scroll, AudioManagerRefresh.SFXVolume);
            StartCoroutine("ScrollToSelected");
        }
    }

    /// <summary>
    /// Leaves through a fader FadeIn with returnMenu as the target, rather than through the doors.
    /// </summary>
    private void BackToMainMenu()
    {

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        NextScene = returnMenu;
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        Fader.thisFader.FadeIn();
        LevelSelectManager.InMenu = false;
    }

    /// <summary>
    /// Targets the gameplay scene and starts the doors animation; the fader is not triggered here.
    /// </summary>
    private void ToLevelSelected()
    {

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        NextScene = "GameplaySceneRefresh";
        audios.PlayOneShot(select, AudioManagerRefresh.SFXVolume);

        doors.StartAnimation(false);
    }

    /// <summary>
    /// Creates an EventSystem with the Wii U input module if none exists. It then adds a Button to
    /// each selector, whose click passes that button to TouchLevel; every call adds another Button,
    /// and Start calls it once.
    /// </summary>
    public void InitWiiUTouch()
    {
        if (EventSystem.current == null)
        {
            GameObject goEventSystem = new GameObject("EventSystem", typeof(EventSystem));
            goEventSystem.AddComponent<WiiUInputModule>();
        }

        for (int i = 0; i < LevelSelectors.Length; i ++)
        {
            Button button = LevelSelectors[i].gameObject.AddComponent<Button>();
            button.onClick.AddListener(() => {
                TouchLevel(button);
            });
        }
    }

    /// <summary>
    /// Touching the highlighted slot acts like A. Touching another slot jumps straight to it under
    /// the same fade and NextProg guards as left and right. The lock is checked only when that slot
    /// is later confirmed through ButtonAPressed.
    /// </summary>
    public void TouchLevel(Button button)
    {
        Debug.Log("LevelSelectManager: TouchLevelButton");

        Image image = button.GetComponent<Image>();
        if (image != null)
        {
            int idx = -1;
            // The idx < 0 condition ends the search at the first matching selector.
            for (int i = 0; idx < 0 && i < LevelSelectors.Length; i++)
            {
                if (image == LevelSelectors[i])
                {
                    idx = i;
                }
            }

            if (idx > -1)
            {

                if (idx == CurrentSelected)
                {
                    ButtonAPressed(null, null);
                }
                else
                {
                    Debug.Log("LevelSelectManager: attempting to scroll");
                    if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
                        return;

                    if (NextProg != 0)
                        return;

                    CurrentSelected = idx;
                    audios.PlayOneShot(scroll, AudioManagerRefresh.SFXVolume);
                    StartCoroutine("ScrollToSelected");

                }


            }
        }
    }
}
