/*
 * Shows a leaderboard hub that browses four worlds of ten named levels and opens one of three
 * leaderboard scenes. The world is held in LeaderboardsGGManager.World, from 1 to 4. Select
 * advances it, swaps the background and rewrites the level labels through SetLevelNames. Choosing
 * Gear Gauntlet also stores the selected label's 1-based position as LeaderboardsGGManager.Level
 * before its scene loads. Two of the buttons refuse to proceed, with an error sound and a hint,
 * once the leaderboard manager reports more calls than its limit. B restores the background for
 * the saved current world before fading back to MainMenuScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

using UnityEngine.WiiU;

public class LeaderboardMenuManager : BaseSceneManager
{
    /// <summary>
    /// Indexed by World - 1, so World must stay between 1 and 4.
    /// </summary>
    private string[] worldNames = { "LOKI TREE", "SHARD CAVES", "DAMNED INFERNO", "INFINITE GEAR" };
    /// <summary>
    /// Forty names in blocks of ten, one block per world in worldNames order; SetLevelNames slices
    /// a block by World.
    /// </summary>
    private string[] levelNames = { "FREE SPIRIT", "GENTLE GUST", "SPRING ROOTS", "SANCTUARY", "THE GROVE", "BROKEN BRANCH", "THE WORM", "TWISTED TRUNK", "THE UNDERGROWTH", "EARTH SHAKER",
                            "SNOWSLIDE", "ICICLE", "VALLEY GLACIER", "FROZEN WASTE", "FROST FANGS", "ICE DIAMOND", "SNOW STORM", "FROZEN REVERSE", "STAFFELDT HOOKE", "CHAOS EMERALD",
                            "BACKDRAFT", "WILD FIRE", "LAVA SURGE", "CINDER CONE", "ASHFALL", "SINTER SPRINGS", "SCORCHED EARTH", "MAGMA CHAMBER", "MOLTEN PEAK", "VOLCANIC ERUPTION",
                            "WHIPLASH", "GEAR GORGE", "CHAOS CHASM", "TECTONIC TWIST", "BLITZ BREACH", "RIFT RUSH", "SEISMIC SPLIT", "THE LABTRINTH", "SOUL MACHINE", "GEAR GAUNTLET"};

    private InputWrapper input { get { return InputWrapper.Instance; } }


    // Component cache
    AudioSource audios;


    // Scenes
    private AsyncOperation asyncMainMenu;


    // Sound FX player
    public AudioClip toggle;
    public AudioClip accept;
    public AudioClip back;
    public AudioClip error;


    // Scenes
    public string MainMenuScene;

    public Text userName;
    public Text worldText;
    public Text hintText;

    public Font levelSelectFont;
    public Text[] levelSelectorList;


    protected override void Start()
    {
        audios = GetComponent<AudioSource>();
        AudioSourceOutput.Assign(audios, AudioOutput.TV);
        AudioSourceOutput.Assign(audios, AudioOutput.GamePad);

        userName.text = UserManagerRefresh.GamerTag.ToUpper();

        base.Start();

        StartCoroutine("SetUpInput");

        // Labels are filled from the stored World on entry, so coming back to this scene shows the
        // last browsed world.
        SetLevelNames();
    }

    void OnDestroy()
    {
        if (input != null)
        {
            input.OnButtonBPressed -= ButtonBPressed;
            input.OnButtonSelectPressed -= ButtonSelectPressed;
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
        input.OnButtonSelectPressed += this.ButtonSelectPressed;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
        }
    }

    protected override void EnteringScene()
    {
        // Cleared on entry, so only a button press sets where to go next.
        NextScene = string.Empty;
    }

    protected override void ExitingScene()
    {
        StartCoroutine("LoadScene");
    }

    public void ButtonBPressed(object sender, System.EventArgs args)
    {
        // The fader and activity check for B lives in BackToMainMenu.
        BackToMainMenu();
    }

    public void OnGearGauntletPressed()
    {
        if (WiiULeaderboardManager.Instance != null)
        {
            // The call count must exceed API_CALL_LIMIT to block, so a count equal to the limit
            // still proceeds. The instance is cast to WiiULeaderboardUI, so any other manager type
            // would throw here.
            if (((WiiULeaderboardUI)WiiULeaderboardManager.Instance).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT)
            {
                hintText.text = "LEADERBOARD DOWNLOAD LIMIT REACHED. PLEASE WAIT A FEW MINUTES BEFORE TRYING AGAIN";

                audios.PlayOneShot(error, AudioManagerRefresh.SFXVolume);
                return;
            }
        }

        // Finds the selected UI object among the level labels by GameObject name and stops at the
        // first match. With nothing selected or no match, Level keeps its previous value.
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
        {
            int index = -1;

            for (int i = 0; i < levelSelectorList.Length && index == -1; i++)
            {
                if (EventSystem.current.currentSelectedGameObject.gameObject.name == levelSelectorList[i].gameObject.name)
                {
                    index = i;
                }
            }

            if (index > -1)
            {
                // Level is 1-based: the third label (index 2) gives Level 3.
                LeaderboardsGGManager.Level = index + 1;
            }
        }

        // This guard comes after the level lookup, so a press during a fade can still change Level
        // even though the scene does not change.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "LeaderboardGGSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    public void OnGauntletModePressed()
    {
        if (WiiULeaderboardManager.Instance != null)
        {
            if (((WiiULeaderboardUI)WiiULeaderboardManager.Instance).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT)
            {
                hintText.text = "LEADERBOARD DOWNLOAD LIMIT REACHED. PLEASE WAIT A FEW MINUTES BEFORE TRYING AGAIN";

                audios.PlayOneShot(error, AudioManagerRefresh.SFXVolume);
                return;
            }
        }

        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "LeaderboardGMSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    /// <summary>
    /// Unlike the other two leaderboard buttons, this one has no download-limit check.
    /// </summary>
    public void OnMarathonHuntPressed()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

        NextScene = "LeaderboardMHSceneRefresh";
        Fader.thisFader.FadeIn();
    }

    private void BackToMainMenu()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        audios.PlayOneShot(back, AudioManagerRefresh.SFXVolume);

        NextScene = MainMenuScene;
        // Select switches the background to the browsed world. Leaving therefore restores the
        // background for the saved CurrentWorld, converted to a 0-based index.
        BackgroundManager.thisBackgroundManager.SetActiveBackground(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentWorld - 1);
        Fader.thisFader.FadeIn();
    }

    private void SetLevelNames()
    {
        worldText.text = worldNames[LeaderboardsGGManager.World - 1];

        for (int i = 0; i < levelSelectorList.Length; i++)
        {
            // Each label's index is its position plus ten per earlier world: World 3, label 4
            // gives 4 + 20 = 24. With more than ten labels this would read into the next world's
            // names, or past the array end for World 4.
            int index = i + ((LeaderboardsGGManager.World - 1) * 10);

            levelSelectorList[i].text = levelNames[index];
        }
    }

    private void ButtonSelectPressed(object sender, System.EventArgs e)
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
            return;

        // Wraps 4 back to 1, so worlds cycle 1, 2, 3, 4, 1.
        LeaderboardsGGManager.World++;

        if (LeaderboardsGGManager.World > 4)
        {
            LeaderboardsGGManager.World = 1;
        }

        audios.PlayOneShot(toggle, AudioManagerRefresh.SFXVolume);

        BackgroundManager.thisBackgroundManager.SetActiveBackground(LeaderboardsGGManager.World - 1);

        // Level is reset because the old selection belonged to the previous world's labels.
        LeaderboardsGGManager.Level = 1;

        SetLevelNames();
    }
}
