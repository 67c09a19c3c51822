/*
 * Runs a menu with two exits. B reshows the doors, targets "MenuSceneRefresh", clears InMenu and
 * starts the doors animation. OnPlayGamePressed plays the accept sound and starts a fader FadeIn
 * without changing NextScene. Start waits for the input wrapper before hooking B, EnteringScene
 * clears NextScene to empty, and ExitingScene loads whatever NextScene then holds.
 */
using UnityEngine;
using UnityEngine.WiiU;
using UnityEngine.EventSystems;
using System.Collections;
using Tween = ObjectTools.Tween;

public class MarathonHuntMenuManager : BaseSceneManager
{
    public static bool InMenu = false;

    private AudioSource audios;

    private AsyncOperation asyncMainMenu;

    public AudioClip accept;
    public AudioClip back;

    public string MainMenuScene;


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

        base.Start();

        StartCoroutine("SetUpInput");
    }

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

    IEnumerator SetUpInput()
    {

        while (input == null)
        {
            yield return new WaitForEndOfFrame();
        }

        input.OnButtonBPressed += ButtonBPressed;

    }
    protected override IEnumerator SetDoors()
    {
        while (doors == null)
        {
            yield return new WaitForEndOfFrame();
        }

        doors.OnAnimationEnd += DoorAnimDone;

        // If InMenu is not set, the doors animate. Otherwise they are set open and hidden, so the
        // scene appears without a door animation.
        if (!MarathonHuntMenuManager.InMenu)
        {
            doors.StartAnimation(true);
        }
        else
        {
            doors.SetStartOpen();
            doors.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // GetKey is true on every frame the key is held, so OnBackToSplash is called repeatedly
        // while Escape stays down.
        if (Input.GetKey(KeyCode.Escape))
        {
            OnBackToSplash();
        }
    }

    protected override void EnteringScene()
    {
        NextScene = string.Empty;
    }

    protected override void ExitingScene()
    {
        StartCoroutine("LoadScene");
    }

    /// <summary>
    /// No guard here; BackToPlayGamenMenu checks the fader state and whether the object is active.
    /// </summary>
    public void ButtonBPressed(object sender, System.EventArgs args)
    {
        BackToPlayGamenMenu();
    }

    /// <summary>
    /// NextScene is not set here, so the later load uses the value left by EnteringScene or any
    /// later change.
    /// </summary>
    public void OnPlayGamePressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
        Fader.thisFader.FadeIn();
    }

    private void BackToPlayGamenMenu()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy) return;

        doors.gameObject.SetActive(true);
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        NextScene = "MenuSceneRefresh";
        InMenu = false;
        doors.StartAnimation(false);
    }
}
