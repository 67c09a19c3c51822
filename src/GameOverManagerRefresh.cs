/*
 * Runs the game-over screen. Start routes the AudioSource to two sound buses, runs the base start
 * and waits for the input wrapper before hooking B. When EnteringScene runs, it clears the next
 * scene, plays the game-over clip and shows the back button three seconds later, while Update
 * fades the text in. Pressing B after the fader has finished sets the play-game menu as the next
 * scene and starts the doors animation. ExitingScene then loads NextScene and saves progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.WiiU;
using UnityEngine.EventSystems;
using System.Collections;
using Tween = ObjectTools.Tween;

public class GameOverManagerRefresh : BaseSceneManager
{
    public AudioClip back;
    public AudioClip gameover;
    public Text gameOverText;
    public GameObject backButton;
    private AudioSource audios;

    private InputWrapper input
    {
        get
        {
            return InputWrapper.Instance;
        }
    }

    /// <summary>
    /// Stays true until a WiiUGraphicsRaycaster is found on the event system and disabled, so
    /// Update stops looking after the first success.
    /// </summary>
    bool disableWiiURaycast = true;
    /// <summary>
    /// Realtime at which the text fade begins; it stays -1 until Update first activates the text.
    /// </summary>
    private float fadeTextStart = -1f;

    protected override void Start()
    {
        audios = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(audios, AudioOutput.BUS_SE1);
        AudioSourceOutput.Assign(audios, AudioOutput.BUS_SE2);
        base.Start();
        StartCoroutine("SetUpInput");
    }

    /// <summary>
    /// Unhooks every handler from the input, doors, fader and resume notification, so none of them
    /// calls into this destroyed object.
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
    protected override void EnteringScene()
    {

        NextScene = string.Empty;
        audios.PlayOneShot(gameover);
        StartCoroutine("EnableExit");
    }

    protected override void ExitingScene()
    {
        StartCoroutine("LoadScene");
        SaveLoadManagerRefresh.Instance.SaveProgress(false);
    }

    void ButtonBPressed(object sender, System.EventArgs e)
    {

        // B is ignored while a fade is in progress or the object is inactive, so presses during a
        // transition do nothing.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        PlayGameMenuManager.InMenu = false;
        doors.gameObject.SetActive(true);
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        NextScene = "PlayGameMenuSceneRefresh";
        doors.StartAnimation(false);
    }

    IEnumerator SetUpInput()
    {
        // Polls once per frame, because handlers cannot be attached until the InputWrapper
        // singleton exists.
        while (input == null)
        {
            yield return new WaitForEndOfFrame();
        }

        input.OnButtonBPressed += ButtonBPressed;
    }

    private void Update()
    {
        if (disableWiiURaycast && EventSystem.current != null)
        {
            WiiUGraphicsRaycaster wc = EventSystem.current.gameObject.GetComponent<WiiUGraphicsRaycaster>();
            if (wc != null) {
                wc.enabled = false;
                disableWiiURaycast = false;
            }
        }
    
        // On the first frame the text is turned on fully transparent and the fade is scheduled one
        // second ahead. For example, activation at realtime 10.0 gives a start of 11.0, alpha 0.5
        // at 12.0 and 1 from 13.0; before 11.0 the difference is negative and clamps to 0.
        if (!gameOverText.gameObject.activeSelf)
        {
            gameOverText.gameObject.SetActive(true);
            Color c = gameOverText.color;
            c.a = 0;
            gameOverText.color = c;
            fadeTextStart = Time.realtimeSinceStartup + 1.0f;
        }
        else
        {
            float progress = Mathf.Max(0, Mathf.Min(1, (Time.realtimeSinceStartup- fadeTextStart) / 2.0f));
            Color c = gameOverText.color;
            c.a = progress;
            gameOverText.color = c;
        }
    }

    IEnumerator SetBackground()
    {

        while (BackgroundManager.thisBackgroundManager == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // WorldIndex minus one gives the background index, so world 1 maps to background 0.
        BackgroundManager.CurrentBackgroundPlaying = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel)].WorldIndex - 1;
        BackgroundManager.thisBackgroundManager.SetActiveBackground(BackgroundManager.CurrentBackgroundPlaying);
    }

    IEnumerator EnableExit()
    {

        // Keeps the back button hidden for the first three seconds after entering.
        yield return new WaitForSeconds(3f);
        backButton.gameObject.SetActive(true);
    }
}
