/*
 * Scrolls a credits text panel upward inside a host canvas and wraps it back below the canvas once
 * it passes the top. Holding A scrolls four times faster, and B leaves the scene. Update moves the
 * text and calls SpeedUpCredits every frame, but both act only while the fader reports FaddedOut.
 * To leave, a B press goes through BackToMainMenu, which starts the fader's FadeIn; ExitingScene
 * then sets NextScene to returnMenu and loads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.WiiU;

public class GameplayCreditsManager : BaseSceneManager
{
    private InputWrapper input { get { return InputWrapper.Instance; } }

    // Component cache
    AudioSource audios;

    // Scenes
    private AsyncOperation asyncMainMenu;


    // Scenes
    public string returnMenu;

    // Sound FX player
    public AudioClip back;
    public AudioClip toggle;

    // Credits details
    public RectTransform creditsTextRectTransform;
    public RectTransform HostCanvas;
    /// <summary>
    /// Units added to the text's anchored y on each Update while scrolling.
    /// </summary>
    public float speed = 0.1f;
    /// <summary>
    /// Replaced in Start with four times speed, so an inspector speed of 0.1 gives 0.4.
    /// </summary>
    private float fastSpeed = 0.2f;

    /// <summary>
    /// Captured in Start, before SpeedUpCredits can change speed.
    /// </summary>
    private float origSpeed; //when speeding up the credits ends, it will be set back to this speed value

    private bool sfxPlayed; //so even if I hold on ButtonA SFX will only play once

    

    private float meHalf; //stores half of the height the credits RectTransform
    private float hostHalf; //stores half of the height of the HostCanvas

    protected override void Start()
    {
        audios = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(audios, AudioOutput.TV);
        AudioSourceOutput.Assign(audios, AudioOutput.GamePad);

        // Half heights come from sizeDelta, which equals the rect's height only when its vertical
        // anchors meet.
        meHalf = creditsTextRectTransform.sizeDelta.y / 2;
        hostHalf = HostCanvas.sizeDelta.y / 2;       

        fastSpeed = speed * 4;

        origSpeed = speed;
        base.Start();

        // Started by name, so renaming SetUpInput breaks the lookup without any compile error.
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
            Notification.OnResume -= wiiUOnResumeEvent;
            Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");
        }
    }

    private IEnumerator SetUpInput()
    {
        // Polls once per frame until the InputWrapper singleton exists, so B may be wired some
        // frames after Start.
        while (input == null)
        {
            yield return new WaitForEndOfFrame();
        }

        input.OnButtonBPressed += this.ButtonBPressed;
    }


    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            
        }

        if (Fader.thisFader != null && Fader.thisFader.State == Fader.FadeState.FaddedOut)
        {
            creditsTextRectTransform.anchoredPosition += new Vector2(0, speed);
            // The text wraps once its anchored y reaches half its own height. With a 2000-high
            // text in a 720-high canvas, that happens at y 1000, and SetToStart moves it to -1720.
            if (creditsTextRectTransform.anchoredPosition.y >= meHalf)
            {
                SetToStart();
            }
        }

        SpeedUpCredits();
    }

    private void SetToStart()
    {
        // Places the text one canvas height plus half its own height below the anchor, so it
        // scrolls back in from beneath.
        creditsTextRectTransform.anchoredPosition = new Vector3(0, -(meHalf + HostCanvas.sizeDelta.y), 0);        
    }

    protected override void EnteringScene()
    {

    }

    protected override void ExitingScene()
    {
        // Return to the previous menu
        NextScene = returnMenu;      

        // LoadScene is an inherited coroutine started by name; it uses the NextScene set just
        // above.
        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, System.EventArgs args)
    {
        // Ignores B until the fader reports FaddedOut and the object is active, so repeated
        // presses cannot restart a fade that is running.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;
        BackToMainMenu();
    }

   
    public void SpeedUpCredits()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        // Holding A sets the fast speed every frame. The toggle clip plays once per hold because
        // sfxPlayed stays true until A is released.
        if (input.ButtonAPressed == true)
        {
            speed = fastSpeed;

            if(sfxPlayed == false)
            {
                audios.PlayOneShot(toggle, AudioManagerRefresh.SFXVolume);

                sfxPlayed = true;
            }
        }
        else
        {
            // Releasing A restores the speed captured in Start and re-arms the sound for the next
            // hold.
            speed = origSpeed;

            sfxPlayed = false;
        }
    }

    private void BackToMainMenu()
    {
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        Fader.thisFader.FadeIn();
    }
}
