/*
 * Shows one of three instruction images at a time; X cycles through them and B leaves the scene.
 * EnteringScene resets the view to the controls image. ButtonXPressed advances imageType through
 * the enum, wraps after the last value and activates only the matching image. Both button handlers
 * do nothing unless the fader reports FaddedOut and the object is active. Leaving starts a fade
 * from BackToMainMenu; ExitingScene then sets NextScene to returnMenu and loads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.WiiU;

public class HowToPlayManager : BaseSceneManager
{
    /// <summary>
    /// Cycling follows the declared order, and ButtonXPressed wraps after Controls. A value added
    /// after Controls would need that check and the switch changed.
    /// </summary>
    private enum ImageType
    {
        HowToPlay,
        Legend,
        Controls
    }

    private InputWrapper input { get { return InputWrapper.Instance; } }

    // Component cache
    AudioSource audios;


    // Scenes
    private AsyncOperation asyncMainMenu;

    // Loading
    private AsyncOperation asyncLoad;

    /// <summary>
    /// The image currently shown. It defaults to HowToPlay and is set to Controls in EnteringScene.
    /// </summary>
    private ImageType imageType;


    // Scenes
    public string returnMenu;

    // Sound FX player
    public AudioClip toggle;
    public AudioClip accept;
    public AudioClip back;

    public Image howToPlayImage;
    public Image legendImage;
    public Image controlsImage;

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
            // Both handlers added in SetUpInput are removed here, so the wrapper stops calling
            // into this destroyed object.
            input.OnButtonXPressed -= ButtonXPressed;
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

        input.OnButtonBPressed += this.ButtonBPressed;
        input.OnButtonXPressed += this.ButtonXPressed;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            
        }
    }

    protected override void EnteringScene()
    {
        // The scene opens on Controls, so the first X press wraps to HowToPlay.
        imageType = ImageType.Controls;

        howToPlayImage.gameObject.SetActive(false);
        legendImage.gameObject.SetActive(false);
        controlsImage.gameObject.SetActive(true);
    }

    protected override void ExitingScene()
    {
        // Return to the previous menu
        NextScene = returnMenu;      

        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, System.EventArgs args)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;
        BackToMainMenu();
    }

    private void ButtonXPressed(object sender, System.EventArgs e)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        // Enum arithmetic: from Controls (2) the increment gives 3, which is past Controls and
        // resets to HowToPlay (0).
        imageType++;

        if(imageType > ImageType.Controls)
        {
            imageType = ImageType.HowToPlay;
        }

        // Each case activates exactly one image and deactivates the other two, so an X press
        // always leaves a single image visible.
        switch (imageType)
        {
            case ImageType.HowToPlay:                
                howToPlayImage.gameObject.SetActive(true);
                legendImage.gameObject.SetActive(false);
                controlsImage.gameObject.SetActive(false);
                break;

            case ImageType.Legend:
                howToPlayImage.gameObject.SetActive(false);
                legendImage.gameObject.SetActive(true);
                controlsImage.gameObject.SetActive(false);
                break;

            case ImageType.Controls:
                howToPlayImage.gameObject.SetActive(false);
                legendImage.gameObject.SetActive(false);
                controlsImage.gameObject.SetActive(true);
                break;
        }

        // The toggle clip plays after the switch on every accepted press.
        audios.PlayOneShot(toggle, AudioManagerRefresh.SFXVolume);
    }

    private void ButtonYPressed(object sender, System.EventArgs e)
    {
        // Plays the accept clip and changes no state.
        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
    }

    private void BackToMainMenu()
    {
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        // Only starts the fade; ExitingScene, not this method, sets the destination from
        // returnMenu.
        Fader.thisFader.FadeIn();
    }
}
