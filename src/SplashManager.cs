/*
 * Runs the press-to-start splash. When A is pressed, the fader is settled and no user exists yet,
 * it plays a sound and either requests the main user or creates save storage with the spinner
 * showing. Setup coroutines wait for InputWrapper, the user manager and the doors before hooking
 * events. When storage finishes, the doors close, and when the close animation ends the menu scene
 * loads. FirstRun makes later visits start with the doors shut and then open them.
 */
using UnityEngine;
using System.Collections;

public class SplashManager : BaseSceneManager 
{
    /// <summary>
    /// Static, so the value persists across scene loads.
    /// </summary>
    public static bool FirstRun = true;
	private InputWrapper input
	{
		get
		{
			return InputWrapper.Instance;
		}
	}
    public AudioClip acceptClip;
	private AsyncOperation asyncMainMenu;
	private AudioSource audios;
	
	private bool isFirstFrame = true;

	private bool hazeOff = true;

	protected override void Start () 
	{
		audios = GetComponent<AudioSource>();
	
		UnityEngine.WiiU.AudioSourceOutput.Assign (audios, UnityEngine.WiiU.AudioOutput.TV);
		UnityEngine.WiiU.AudioSourceOutput.Assign (audios, UnityEngine.WiiU.AudioOutput.DRC);

	

		base.Start ();

		StartCoroutine("SetUpInput");
		StartCoroutine ("SetUserProcess");

	}

	void Update()
	{
		if (isFirstFrame)
		{
			isFirstFrame = false;
			InitManagers.Instance.SetPresenceString ("SplashScreen");
		}
	}

	void ButtonAIsUp(object sender,System.EventArgs e)
	{
		// A press is ignored during fades, while inactive, during a save sync, or once a user
		// exists.
		if (Fader.thisFader.State != Fader.FadeState.FaddedOut)
		{
			return;
		}
		if(!this.gameObject.activeInHierarchy)
			
			return;
		
		if (SaveLoadManagerRefresh.Instance.saveLoadManager.IsSyncing)
			return;

		if (UserManagerRefresh.Instance.currentUser != null)
			return;
		{
            audios.PlayOneShot(acceptClip, AudioManagerRefresh.SFXVolume);

			
			// On Xbox One the main user is requested, and the user manager's finished event then
			// calls CreateStorage; elsewhere storage is created directly and volumes loaded.
			if(Application.platform == RuntimePlatform.XboxOne)
			{
                                if (UserManagerRefresh.Instance != null)
                                {
                                    UserManagerRefresh.Instance.GetMainUser();
                                }
			}
			else
			{
				CreateStorage();
			
				AudioManagerRefresh.LoadVolumes();
    
			}

		}

	}
    
   private void InitStart()
   {
            // Runs when save processing finishes and closes the doors; AnimationEnded then loads
            // the menu.
            doors.StartAnimation(false);
	}

	private void CreateStorage()
	{
		DoorAnimRefresh.Instance.SetSpinner(true);
		SaveLoadManagerRefresh.Instance.CreateStorage();
	}
	
	IEnumerator SetUserProcess()
	{
		// Waits for UserManager, then subscribes to the events of the Refresh managers.
		while(UserManager.Instance == null)
			yield return new WaitForEndOfFrame ();


		SaveLoadManagerRefresh.Instance.OnUserProcessFinished += InitStart; 
		UserManagerRefresh.Instance.OnUserProcessFinished += CreateStorage;
	}

	void OnDestroy()
	{
		if (input != null)
		{
			input.OnButtonAPressed -= ButtonAIsUp;
		}

		if (doors != null)
		{
			doors.OnAnimationEnd -= AnimationEnded;
		}

		if (SaveLoadManagerRefresh.Instance != null)
			SaveLoadManagerRefresh.Instance.OnUserProcessFinished -= InitStart;
		if (UserManagerRefresh.Instance != null)
			UserManagerRefresh.Instance.OnUserProcessFinished -= CreateStorage;

	}

	void AnimationEnded()
	{
		this.NextScene = "MenuSceneRefresh";
		AudioManagerRefresh.LoadVolumes();
		// Only a close leads to loading; the opening animation at startup raises the same event
		// but finds isOpen true.
		if(!doors.isOpen)
			
			StartCoroutine("LoadScene");
	}

	IEnumerator SetUpInput()
	{
		while(input == null)
			yield return new WaitForEndOfFrame();

		input.ResetControllerInUse();
		input.OnButtonAPressed += ButtonAIsUp;
	}

	override protected IEnumerator SetDoors()
	{
		
		
		while(doors == null)
			yield return new WaitForEndOfFrame();

		
		doors.OnAnimationEnd += AnimationEnded;

        // On later visits the doors are placed shut first, so StartAnimation(true) opens them; on
        // the first run they keep their scene pose.
        if (!FirstRun)
        {
            doors.SetStartShut();
        }
		doors.StartAnimation(true);

        FirstRun = false;
	}

	override protected void InitWiiUAdapter()
	{
		// With hazeOff set, the base adapter setup runs and any HeatHaze object is switched off;
		// otherwise each canvas is duplicated and each original is sent to display 1.
		if (hazeOff)
		{
			base.InitWiiUAdapter ();


			HeatHaze haze = FindObjectOfType<HeatHaze>();
			if (haze != null)
         	{
				haze.gameObject.SetActive(false);
			}
		}
		else
		{
			Canvas[] splashCanvases = FindObjectsOfType<Canvas>();
			for (int i=0; i<splashCanvases.Length; i++)
            {
				Canvas gamepadcanvas =  GameObject.Instantiate(splashCanvases[i]) as Canvas;
				splashCanvases[i].targetDisplay = 1;
 			}

		}
	}
}
