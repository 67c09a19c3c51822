/*
 * Scrolls the credits text upward each frame while the scene is visible and speeds it up while A
 * is held. Once the text passes its own half height, it wraps back below the screen. Start caches
 * the half heights of the text and the host canvas and derives the fast speed before running the
 * base setup. Pressing B covers the screen, after which ExitingScene sets NextScene to returnMenu
 * and starts LoadScene. OnDestroy removes the input, fader and resume subscriptions.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.WiiU;

/// <summary>
/// Overidden Base manager to manage the credits scene and input
/// </summary>
public class CreditsManager : BaseSceneManager
{

    private AudioSource audios;
    AsyncOperation asyncMainMenu;
    public string returnMenu;
    public RectTransform creditsTextRectTransform;
    public RectTransform HostCanvas;

    public float speed = 0.1f;
    public AudioClip back;
    public AudioClip toggle;

    private float fastSpeed = 0.2f;
    private float origSpeed;

    //small sfx vars
    private bool sfxPlayed;

    private InputWrapper input
    {
        get {
            return InputWrapper.Instance;
        }
    }

    private float meHalf;

    private float hostHalf;

    protected override void Start()
    {
        audios = GetComponent<AudioSource>();

        AudioSourceOutput.Assign(audios, AudioOutput.TV);
        AudioSourceOutput.Assign(audios, AudioOutput.GamePad);

        // meHalf is the wrap-around threshold; for example, a text rect 2000 units tall gives
        // 1000.
        meHalf = creditsTextRectTransform.sizeDelta.y / 2.0f;

        hostHalf = HostCanvas.sizeDelta.y / 2.0f;

        // The fast speed is four times the inspector speed, so 0.1 becomes 0.4; origSpeed keeps
        // the original so releasing A restores it.
        fastSpeed = speed * 4.0f;
        origSpeed = speed;
        
        base.Start();

        StartCoroutine("SetUpInput");
    }

    void OnDestroy()
    {
        if (input != null)
        {
            input.OnButtonBPressed -= ButtonBPressed;
        }

        if (Fader.thisFader != null)
        {
            Fader.thisFader.OnFadedIn -= ExitingScene;
            Fader.thisFader.OnFadedOut -= EnteringScene;
        }

        if (wiiUOnResumeEvent != null)
        {
            UnityEngine.WiiU.Notification.OnResume -= wiiUOnResumeEvent;

            Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");
        }
    }

    //buttons pressed
    IEnumerator SetUpInput()
    {
        while (input == null)
        {
            yield return new WaitForEndOfFrame();
        }


        input.OnButtonBPressed += ButtonBPressed;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            
        }

        if (Fader.thisFader != null && Fader.thisFader.State == Fader.FadeState.FaddedOut)
        {
            // Movement is a fixed amount per frame, not scaled by time, so scroll speed follows
            // the frame rate.
            this.creditsTextRectTransform.anchoredPosition += new Vector2(0, speed);

            if (this.creditsTextRectTransform.anchoredPosition.y >= meHalf)
            {
                SetToStart();
            }
        }

        // SpeedUpCredits runs after this frame's move, so a speed change takes effect on the next
        // frame.
        SpeedUpCredits();
    }

    void SetToStart()
    {
        // Moves the text to y = -(meHalf + canvas height); for example, a 2000-unit text on a
        // 720-unit canvas restarts at -1720.
        this.creditsTextRectTransform.anchoredPosition = new Vector3(0, -(meHalf + HostCanvas.sizeDelta.y), 0);
    }

    protected override void EnteringScene()
    {

    }

    protected override void ExitingScene()
    {
        this.NextScene = returnMenu;
        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, EventArgs args)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        BackToMainMenu();
    }

    public void SpeedUpCredits()
    {
        if (Fader.thisFader == null || input == null || Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        // The toggle sound plays once per hold, because sfxPlayed stays true until A is released.
        if (input.ButtonAPressed)
        {
            this.speed = fastSpeed;
            if (!sfxPlayed)
            {
                audios.PlayOneShot(toggle, AudioManagerRefresh.SFXVolume);
                sfxPlayed = true;
            }
        }
        else
        {
            this.speed = origSpeed;
            sfxPlayed = false;
        }
    }

    void BackToMainMenu()
    {
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        Fader.thisFader.FadeIn();
    }
}
