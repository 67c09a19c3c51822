/*
 * Runs the main menu scene: Start loads volumes, routes menu audio to both TV and GamePad, shows
 * the gamer tag, and starts coroutines that wait for the input and background singletons.
 * SetupFader starts the screen fully covered and fades it out. A menu choice sets NextScene and
 * fades in, and the fader's OnFadedIn then calls ExitingScene to start LoadScene. Marathon hunt
 * goes through the door animation instead, and OnDestroy removes every handler this class added to
 * longer-lived objects.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.WiiU;
using UnityEngine.UI; 

public class MainMenuManager : BaseSceneManager
{
    private AudioSource audios;
    public AudioClip accept;
	/// <summary>
	/// Static, so it carries over to the next scene's SetDoors: true shows the doors already open
	/// and hidden, false plays the opening animation.
	/// </summary>
	public static bool InMenu = false; //true when in a sub menu
		
	private AsyncOperation asyncMainMenu;

    public string SplashScene;
	public string PlayGameScene;
	public string LeaderBoardScene;
	public string AchievmentsScene;
	public string HelpScene;

    public Text userName;


	private InputWrapper input {
		get {
			return InputWrapper.Instance;
		}
	}

    protected override void Start()
    {       
		AudioManagerRefresh.LoadVolumes();
        audios = GetComponent<AudioSource>();

        // Assigned to both outputs so menu sounds play on the TV and on the GamePad.
        UnityEngine.WiiU.AudioSourceOutput.Assign(audios, UnityEngine.WiiU.AudioOutput.TV);
        UnityEngine.WiiU.AudioSourceOutput.Assign(audios, UnityEngine.WiiU.AudioOutput.GamePad);

        userName.text = UserManagerRefresh.GamerTag;
		
		base.Start();

		StartCoroutine ("SetUpInput");
        StartCoroutine("SetBackground");
    }

	/// <summary>
	/// Unsubscribes from objects that outlive this scene, so their events do not call into a
	/// destroyed menu.
	/// </summary>
	private void OnDestroy (){

		//need to remove all events to a non static class
		if (doors != null) {
			doors.OnAnimationEnd -= DoorAnimDone;
		}

		if (Fader.thisFader != null) {
			Fader.thisFader.OnFadedIn -= ExitingScene;
			Fader.thisFader.OnFadedOut -= EnteringScene;
		}

		if (input != null) {
			input.OnButtonYPressed -= ButtonYPressed;
			input.OnButtonBPressed -= ButtonBPressed;
		}
		
		if (wiiUOnResumeEvent != null) {
			UnityEngine.WiiU.Notification.OnResume -= wiiUOnResumeEvent;
			
			Debug.Log ("BaseSceneManager: removing Wii U OnResume when destroying scene");
		}
	}
	
    void Update()
    {
    }

    private void AnimationEnded()
    {
	
	}

    private IEnumerator SetBackground()
    {
        while (BackgroundManager.thisBackgroundManager == null)
        {
            yield return new WaitForEndOfFrame();
        }

    }

    /// <summary>
    /// Polls once per physics step until the fader exists, then starts from the covered state at
    /// alpha 1 so FadeOut reveals the menu.
    /// </summary>
    protected override IEnumerator SetupFader()
    {
        while (Fader.thisFader == null)
        {
            yield return new WaitForFixedUpdate();
        }

        //set events
        Fader.thisFader.OnFadedIn += ExitingScene;
        Fader.thisFader.OnFadedOut += EnteringScene;

        //set state
        Fader.thisFader.State = Fader.FadeState.FaddedIn;       
        Fader.thisFader.Alpha = 1f;

        //Fade out
        Fader.thisFader.FadeOut();
    }

    protected override void ExitingScene()
    {      
        StartCoroutine("LoadScene");       
    }

    protected override void EnteringScene()
    {

    }

    private IEnumerator SetUpInput()
    {
		// The input singleton may not exist yet, so this polls each frame before hooking the
		// button events.
		while (input == null) {
			yield return new WaitForEndOfFrame ();
		}

		input.OnButtonYPressed += ButtonYPressed;
		input.OnButtonBPressed += ButtonBPressed;
    }

    private void ButtonYPressed(object sender, EventArgs e)
    {
        // Reacts only when the fader has fully revealed the menu and this object is active, so
        // presses during a transition do nothing.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
        {
            return;
        }

        if (UserManagerRefresh.Instance != null)
        {
            UserManagerRefresh.Instance.OpenPicker();
        }
    }

    private void ButtonBPressed(object sender, EventArgs e)
    {
		// The current user is cleared after the return to the splash scene is requested.
		OnBackToSplash ();
		
		UserManagerRefresh.Instance.currentUser = null;
    }

    protected override  IEnumerator SetDoors()
    {
        while (doors == null)
        {
            yield return new WaitForEndOfFrame();
        }

        doors.OnAnimationEnd += DoorAnimDone;

        //Animate open
        if (!InMenu)
        {
            doors.StartAnimation(true);
        }
        else
        {
            doors.SetStartOpen();
            doors.gameObject.SetActive(false);
        }

    }

    public void PlayGameSelected()
    {
		Debug.Log ("MainMenuManager: Navigating to Play Game menu..");

		// Tells the Play Game menu to open with its doors already open; GotToScene plays the
		// accept sound.
		PlayGameMenuManager.InMenu = true;

		GotToScene (PlayGameScene);
    }

	public void LeaderboardsSelected(){

		// Plays the accept sound here as well as in GotToScene when the change goes ahead.
		audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);

		GotToScene (LeaderBoardScene);
	}

    public void OnMarathonHuntPressed()
    {
        // The sound plays before the checks below, so it is heard even when the press is ignored.
        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
    
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
        {
            return;
        }

        // Ignored until the saved game data marks the bonus as unlocked.
        if (!SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.BonusUnlocked)
        {
            return;
        }

        doors.gameObject.SetActive(true);

        NextScene = "MarathonHuntMenuSceneRefresh";

        InMenu = false;

        doors.StartAnimation(false);
    }

	public void AcheivementsSelected(){
        // On Xbox One nothing happens; other platforms change scene.
        if (Application.platform == RuntimePlatform.XboxOne)
        {

        }
        else
        {
            GotToScene(AchievmentsScene);
        }
	
	}

	public void HelpSelected(){
	
		GotToScene (HelpScene);
	}

    /// <summary>
    /// Loads the chosen scene
    /// </summary>
    void GotToScene(string scene)
    {
        // Same readiness guard as the button handlers; setting InMenu before the fade makes the
        // next scene skip its door animation.
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !gameObject.activeInHierarchy)
        {
            return;
        }

        audios.PlayOneShot(accept, AudioManagerRefresh.SFXVolume);
		InMenu = true; //we want to display doors open instantly
        NextScene = scene;
     	Fader.thisFader.FadeIn();
    }
}
