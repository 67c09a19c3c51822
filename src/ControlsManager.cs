/*
 * Runs the controls screen. Start routes its AudioSource to the TV and GamePad outputs, runs the
 * base setup, then waits for the input singleton so it can listen for B. Pressing B while the
 * scene is visible plays the back sound and covers the screen with the fader. Once the screen is
 * covered, ExitingScene starts the LoadScene coroutine; the LoadScene declared here loads
 * returnMenu rather than NextScene. OnDestroy removes the input, fader and resume subscriptions.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.WiiU;

/// <summary>
/// Overidden class of the Base Scene Manager for the Current Controls/Controller Settings Screen
/// </summary>
public class ControlsManager : BaseSceneManager
{

    private AudioSource audios;
    AsyncOperation asyncMainMenu;
    AsyncOperation loasSync;
    public string returnMenu;
    public AudioClip back;

    private InputWrapper input
    {
        get {
            return InputWrapper.Instance;
        }
    }

    protected override void Start()
    {
        audios = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(audios, AudioOutput.TV);
        AudioSourceOutput.Assign(audios, AudioOutput.GamePad);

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

    IEnumerator LoadScene()
    {

        loasSync = Application.LoadLevelAsync(returnMenu);
        yield return loasSync;
    }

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
    }

    protected override void EnteringScene()
    {

    }

    protected override void ExitingScene()
    {
        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, EventArgs args)
    {
        // Presses are ignored mid-fade or while this object is inactive in the hierarchy.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        BackToMainMenu();
    }

    void BackToMainMenu()
    {
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        Fader.thisFader.FadeIn();
    }
}
