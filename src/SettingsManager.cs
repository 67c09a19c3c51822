/*
 * Edits TV and GamePad music and sound volumes through four sliders and stores them when the
 * player leaves with B. Start copies the current volumes into the sliders. The Alter methods push
 * slider values back into AudioManagerRefresh and, for the TV values, into the save data. The TV
 * music slider has a guard: CheckSlider reverts any change that arrives while neither dragging nor
 * canSlide is set, using the value Update records each frame. Up and down presses move selection
 * along each Selectable's explicit navigation links. B saves progress and GamePad volumes, then
 * fades to returnMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

using UnityEngine.WiiU;

public class SettingsManager : BaseSceneManager
{
    private InputWrapper input { get { return InputWrapper.Instance; } }

    // Scenes
    public string returnMenu;

    // Sound FX player
    public AudioClip back;
    public AudioClip toggle;

    public Slider MusicVolumeSlider;
    public Slider SFXVolumeSlider;
    public Slider GamePadMusicVolumeSlider;
    public Slider GamePadSFXVolumeSlider;

    // Component cache
    AudioSource audios;

    private float lastDebugLogged;

    /// <summary>
    /// Cleared at the end of every Update. A change to the TV music slider is kept only if this is
    /// set true, or a drag is active, before CheckSlider runs.
    /// </summary>
    public bool canSlide;

    /// <summary>
    /// TV music value as of the last Update; CheckSlider uses it to undo unwanted changes.
    /// </summary>
    private float previousSliderVal;

    private bool dragging;
    /// <summary>
    /// Set while CheckSlider restores the value, so the onValueChanged call that the restore causes
    /// is ignored rather than checked again.
    /// </summary>
    private bool checkedSliderVal;

    protected override void Start()
    {
        base.Start();

        StartCoroutine("SetUpInput");

        // Taken from this object or any of its children.
        audios = GetComponentInChildren<AudioSource>(); 
        AudioSourceOutput.Assign(audios, AudioOutput.TV);
        AudioSourceOutput.Assign(audios, AudioOutput.GamePad);

        // These assignments run before the CheckSlider listener is added below, so setting the
        // starting values is not reverted.
        MusicVolumeSlider.value = AudioManagerRefresh.MusicVolume;
        SFXVolumeSlider.value = AudioManagerRefresh.SFXVolume;
        GamePadMusicVolumeSlider.value = AudioManagerRefresh.GamePadMusicVolume;
        GamePadSFXVolumeSlider.value = AudioManagerRefresh.GamePadSFXVolume;

        // Only the TV music slider gets this guard; the other three sliders have no CheckSlider
        // listener.
        MusicVolumeSlider.onValueChanged.AddListener(delegate { CheckSlider(); });
    }

    void OnDestroy()
    {
        if (input != null)
        {
            input.OnButtonBPressed -= ButtonBPressed;
            input.OnUpPressed -= SetNewSelectionUp;
            input.OnDownPressed -= SetNewSelectionDown;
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
        input.OnUpPressed += this.SetNewSelectionUp;
        input.OnDownPressed += this.SetNewSelectionDown;
    }

    void Update()
    {
        

        if (Input.GetKeyUp(KeyCode.Escape))
        {
           
        }

        canSlide = false;
        // Recorded every frame so that CheckSlider can restore the value as it was at the last
        // Update.
        previousSliderVal = MusicVolumeSlider.value;
    }

    protected override void EnteringScene()
    {
        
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

        if (SaveLoadManagerRefresh.Instance != null)
        {
            // Progress is saved only when a save manager with loaded data exists and saving is
            // enabled.
            if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData != null && SaveLoadManagerRefresh.Instance.saveLoadManager.IsSaveEnabled)
            {
                SaveLoadManagerRefresh.Instance.SaveProgress(false);
            }
        }

        // GamePad volumes go to PlayerPrefs under these keys, while the TV volumes are written to
        // GameData by the Alter methods.
        PlayerPrefs.SetFloat("SOUND_VOLUME_GAMEPAD_MUSIC", AudioManagerRefresh.GamePadMusicVolume);
        PlayerPrefs.SetFloat("SOUND_VOLUME_GAMEPAD_SFX", AudioManagerRefresh.GamePadSFXVolume);

        // Both writes finish before the fade starts.
        WiiUSaveWrapper.Save();

        BackToMainMenu();
    }

    private void BackToMainMenu()
    {
        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);
        Fader.thisFader.FadeIn();
    }

    public void AlterMusicVolume(Slider sldr)
    {
        AudioManagerRefresh.MusicVolume = sldr.value;
        // Applies the new level to the music source at once and copies it into the save data that
        // ButtonBPressed saves.
        AudioManagerRefresh.audios.volume = AudioManagerRefresh.MusicVolume;
        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.MusicVolume = AudioManagerRefresh.MusicVolume;
    }

    public void AlterSFXVolume(Slider sldr)
    {
        AudioManagerRefresh.SFXVolume = sldr.value;
        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.SFXVolume = AudioManagerRefresh.SFXVolume;        
    }

    public void AlterGamePadMusicVolume(Slider sldr)
    {
        AudioManagerRefresh.GamePadMusicVolume = sldr.value;
        // Applies the GamePad music level to its source at once; it is only stored when B is
        // pressed.
        AudioManagerRefresh.gamepadaudios.volume = AudioManagerRefresh.GamePadMusicVolume;
    }

    public void AlterGamePadSFXVolume(Slider sldr)
    {
        // Only the static value changes here; it is stored through PlayerPrefs when B is pressed.
        AudioManagerRefresh.GamePadSFXVolume = sldr.value;
    }

    /// <summary>
    /// Follows the selected Selectable's explicit up link, and with no link the selection stays.
    /// With nothing selected, as after touch input, the TV music slider is selected instead.
    /// </summary>
    public void SetNewSelectionUp(object sender, System.EventArgs args)
    {
        EventSystem eventSystem = EventSystem.current;

        if (eventSystem != null)
        {
            GameObject currentSelected = eventSystem.currentSelectedGameObject;

            if (currentSelected != null)
            {
                Selectable selectable = currentSelected.GetComponent<Selectable>();

                if (selectable != null)
                {
                    if (selectable.navigation.selectOnUp != null)
                    {
                        eventSystem.SetSelectedGameObject(selectable.navigation.selectOnUp.gameObject);
                    }
                }
            }
            else
            {
                Debug.Log("SettingsManager: No object selected: Probably just tried to use touchscreen controls. Selecting first option as default (TV Music slider)");
                eventSystem.SetSelectedGameObject(MusicVolumeSlider.gameObject);
            }
        }
    }

    /// <summary>
    /// Same as SetNewSelectionUp, using the down link.
    /// </summary>
    public void SetNewSelectionDown(object sender, System.EventArgs args)
    {
        EventSystem eventSystem = EventSystem.current;

        if (eventSystem != null)
        {
            GameObject currentSelected = eventSystem.currentSelectedGameObject;

            if (currentSelected != null)
            {
                Selectable selectable = currentSelected.GetComponent<Selectable>();

                if (selectable != null)
                {
                    if (selectable.navigation.selectOnDown != null)
                    {
                        eventSystem.SetSelectedGameObject(selectable.navigation.selectOnDown.gameObject);
                    }
                }
            }
            else
            {
                Debug.Log("SettingsManager: No object selected: Probably just tried to use touchscreen controls. Selecting first option as default (TV Music slider)");
                eventSystem.SetSelectedGameObject(MusicVolumeSlider.gameObject);
            }
        }
    }

    public void CheckSlider()
    {
        // Second call, caused by the restore below: clear the flag and stop, which ends the
        // recursion.
        if (checkedSliderVal == true)
        {
            checkedSliderVal = false;

            return;
        }

        if (dragging == true || canSlide == true)        
            return;

        checkedSliderVal = true;
        // Example: the value was 0.5 at the last Update and changes to 0.6 with no drag and
        // canSlide false. This line sets it back to 0.5, and the nested callback returns at the
        // flag check above.
        MusicVolumeSlider.value = previousSliderVal;
    }


    public void OnDragBegin()
    {
        // While true, CheckSlider lets every change to the TV music slider through.
        dragging = true;
    }

    public void OnDragEnd()
    {
        dragging = false;
    }
}
