/*
 * Drives a help hub whose buttons each choose a destination scene and start a fade, after which
 * ExitingScene loads that scene. Start shows the uppercased gamer tag, then waits for the input
 * wrapper before wiring B to return to MainMenuScene. Each navigation method first checks that the
 * fader reports FaddedOut and the object is active. A press during a fade is therefore ignored and
 * cannot change the destination. EnteringScene clears NextScene each time the scene is entered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using UnityEngine.WiiU;

public class HelpMenuManager : BaseSceneManager
{
    private InputWrapper input { get { return InputWrapper.Instance; } }

    
    // Component cache
    AudioSource audios;


    // Scenes
    private AsyncOperation asyncMainMenu;

    
    // Sound FX player
    public AudioClip accept;
    public AudioClip back;


    // Scenes
    public string MainMenuScene;

    public Text userName;

    
    protected override void Start()
    {
        audios = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(audios, AudioOutput.TV);
        AudioSourceOutput.Assign(audios, AudioOutput.GamePad);

        // Uppercases the gamer tag for display; a null tag would throw here, before base.Start
        // runs.
        userName.text = UserManagerRefresh.GamerTag.ToUpper();

        base.Start();

        // Started by name, so this string must match the method name.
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
        // Waits frame by frame for the InputWrapper singleton, then subscribes B; OnDestroy
        // removes the same handler.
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
    }

    protected override void EnteringScene()
    {
        // Cleared on entry, so nothing is loaded until a button stores a new destination.
        NextScene = string.Empty;
    }

    protected override void ExitingScene()
    {
        // Starts the inherited LoadScene coroutine, which the buttons prime by setting NextScene
        // before calling FadeIn.
        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, System.EventArgs args)
    {
        // The fader and activity check for B lives in BackToMainMenu, not here.
        BackToMainMenu();
    }

    public void OnHowToPlayPressed()
    {
        // Every button handler follows the same order: guard, accept sound, destination, then
        // fade. The scene names are literal strings and must match scenes the loader can open.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "HowToPlaySceneRefresh";
        Fader.thisFader.FadeIn();
    }

    public void OnControlsPressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "ControlsSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    public void OnCreditsPressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "CreditsSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    public void OnSettingsPressed()
	{
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "SettingsSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    private void BackToMainMenu()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);

        // MainMenuScene is an inspector string, unlike the literal names used by the other
        // buttons.
        NextScene = MainMenuScene;
        Fader.thisFader.FadeIn();
    }
}
