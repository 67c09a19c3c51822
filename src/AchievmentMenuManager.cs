/*
 * Runs the achievement screen: on start it fades in from an opaque fader, then waits for the input
 * singleton and listens for the B button. Pressing B while the scene is fully visible plays a
 * sound, points NextScene at MainMenuScene and covers the screen. Once the fader reports the
 * screen covered, ExitingScene loads that scene through the LoadScene coroutine. Escape takes the
 * base OnBackToSplash path instead, and OnDestroy drops the input and fader subscriptions.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Overidden class of the Base Scene Manager for the Achievement Menu
/// </summary>
public class AchievmentMenuManager : BaseSceneManager
{
    private AudioSource audios;
    public AudioClip accept;
    public string MainMenuScene;
    private AsyncOperation asyncMainMenu;

    private InputWrapper input
    {
        get {
            return InputWrapper.Instance;
        }
    }

    protected override void Start()
    {
        base.Start();

        audios = GetComponent<AudioSource>();

        StartCoroutine("SetUpInput");
    }

    protected override IEnumerator SetupFader()
    {
        while (Fader.thisFader == null)
        {
            yield return new WaitForFixedUpdate();
        }

        Fader.thisFader.OnFadedIn += ExitingScene;
        Fader.thisFader.OnFadedOut += EnteringScene;
        // Forcing the covered state and full alpha before FadeOut makes the scene start hidden and
        // then be revealed, whatever state the shared fader was left in by the previous scene.
        Fader.thisFader.State = Fader.FadeState.FaddedIn;
        Fader.thisFader.Alpha = 1.0f;
        Fader.thisFader.FadeOut();
    }

    protected override void ExitingScene()
    {
        StartCoroutine("LoadScene");
    }

    protected override void EnteringScene()
    {

    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            OnBackToSplash();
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

    private void ButtonBPressed(object sender, EventArgs e)
    {
        // Presses count only while the fader is in FaddedOut and this object is active in the
        // hierarchy.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        BackToMainMenu();
    }

    void BackToMainMenu()
    {
        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
        NextScene = MainMenuScene;
        Fader.thisFader.FadeIn();
    }

    private void OnDestroy()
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
    }
}
