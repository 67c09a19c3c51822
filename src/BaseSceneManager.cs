/*
 * Shared base for scene managers. Start launches coroutines that wait for the DoorAnimRefresh
 * singleton, and for the Fader when HasFader is set, and subscribes to their events. It also syncs
 * GamePad music with the TV music and instantiates the platform adapter. Scene changes go through
 * NextScene: a subclass or OnBackToSplash sets it, and then either the doors closing or a
 * subclass's ExitingScene starts LoadScene to load it asynchronously. Popup requests are forwarded
 * to the assigned PopUpMessageManager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// All scene managers should inherit from this.
/// </summary>
[AddComponentMenu("Scripts/Managers/SceneManager")]
public abstract class BaseSceneManager : MonoBehaviour
{
    protected UnityEngine.AsyncOperation loadOperation;
    /// <summary>
    /// The next scene to load.
    /// </summary>
    protected string NextScene;
    protected bool ignoreFade = false;
    protected UnityEngine.WiiU.Notification.ResumeEvent wiiUOnResumeEvent;
    public PopUpMessageManager popupManager;

    public bool HasFader = true;

    protected DoorAnimRefresh doors
    {
        get
        {
            return DoorAnimRefresh.Instance;
        }
    }

    /// <summary>
    /// Inits the Door Anim and the Fader - override to is your specific needs.  The start function should call
    /// the base first.
    /// </summary>
    protected virtual void Start()

    {
        // Subclasses that override Start should call this; a scene with HasFader off never
        // subscribes to the fader.
        if (HasFader)
            StartCoroutine("SetupFader");

        StartCoroutine("SetDoors");

        //gamepad audios
        StartCoroutine("SetGamepadAudio");

        this.InitWiiUAdapter();
    }

    protected virtual IEnumerator SetDoors()
    {
        while (doors == null)
        {
            yield return new WaitForEndOfFrame();
        }

        doors.OnAnimationEnd += DoorAnimDone;
        doors.StartAnimation(true);
    }

    protected void DoorAnimDone()
    {

        // A scene is loaded only when an animation ends with the doors reported closed; an
        // animation that leaves them open does nothing here.
        if (!doors.isOpen)
        {
            StartCoroutine("LoadScene");
        }
    }

    protected virtual IEnumerator LoadScene()
    {
        // NextScene must be set before this runs; subclasses may override this coroutine to load a
        // different target.
        this.loadOperation = Application.LoadLevelAsync(NextScene);
        yield return loadOperation;
    }

    protected virtual void OnBackToSplash()
    {
        if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Resetting these static menu flags and the background index gives the splash scene a
        // known starting state. The background falls back to 0 when OrgSelected is negative, so -1
        // becomes 0.
        MainMenuManager.InMenu = false;
        MarathonHuntMenuManager.InMenu = false;


        PlayGameMenuManager.InMenu = true;
        SplashManager.FirstRun = false;
        LevelSelectManager.InMenu = false;
        BackgroundManager.CurrentBackgroundPlaying = Mathf.Max(WorldSelectManager.OrgSelected, 0);

        // The doors object is reactivated so its closing animation can play; DoorAnimDone then
        // loads the splash scene named just below.
        doors.gameObject.SetActive(true);
        NextScene = "SplashSceneRefresh";
        doors.StartAnimation(false);
    }

    /// <summary>
    /// Inits the Fader and subscribes to its events.  Override to change fade functionality
    /// </summary>
    protected virtual IEnumerator SetupFader()
    {
        while (Fader.thisFader == null)
        {
            yield return new WaitForFixedUpdate();
        }

        Fader.thisFader.OnFadedIn += ExitingScene;
        Fader.thisFader.OnFadedOut += EnteringScene;
        Fader.thisFader.FadeOut();
    }

    private void OnDestroy()
    {
        Fader.thisFader.OnFadedIn -= ExitingScene;
        Fader.thisFader.OnFadedOut -= EnteringScene;
    }

    void OnApplicationFocus(bool paused)
    {
        // Clears held input axes on focus change, so a key held while switching away does not stay
        // pressed.
        Input.ResetInputAxes();
    }

    public void NoController()
    {

        popupManager.NoControler();
    }

    public void NoOneSignedIn()
    {
        popupManager.NoOneSignedIn();
    }

    public void ShowTutorial(int tutorialKey)
    {
        popupManager.ShowTutorial(tutorialKey);
    }
    
    public void PauseGame()
    {
        popupManager.PauseGame();
    }

    protected virtual void EnteringScene()
    {

    }

    protected virtual void ExitingScene()
    {
    }

    protected virtual void InitWiiUAdapter()
    {
        GameObject wiiuAdapterObject = Resources.Load<GameObject>("wiiu/WiiUAdapter");
        GameObject retObject = GameObject.Instantiate(wiiuAdapterObject) as GameObject;

        WiiUAdapter adapter = retObject.GetComponent<WiiUAdapter>();

        if (adapter != null)
        {
            // Only cameras that exist at this moment are handed to the adapter for GamePad
            // rendering.
            Camera[] allCameras = GameObject.FindObjectsOfType<Camera>();

            adapter.camerasToRenderOnGamePad = allCameras;
            wiiUOnResumeEvent = adapter.wiiUOnResumeEvent;
            // The handler is kept in wiiUOnResumeEvent so subclasses can unsubscribe it in their
            // OnDestroy.
            UnityEngine.WiiU.Notification.OnResume += wiiUOnResumeEvent;
           
        }
        else
        {
            Debug.Log("BaseSceneManager: Failed to load WiiUAdapter");
        }

    }


    private IEnumerator SetGamepadAudio()
    {
        // Waiting until the end of the frame gives AudioManagerRefresh a chance to set up its
        // static sources first.
        yield return new WaitForEndOfFrame();
        //if we are playing music then make sure we change both audio sources.
        if (AudioManagerRefresh.gamepadaudios != null)
        {
            
            // If the GamePad source already plays the TV clip, only its volume is refreshed.
            // Otherwise it switches to the TV clip and jumps to the TV source's playback time, so
            // both outputs play in step.
            if (AudioManagerRefresh.gamepadaudios.isPlaying && AudioManagerRefresh.gamepadaudios.clip == AudioManagerRefresh.audios.clip)
            {
                //already playing same clip just adjust the volume
                AudioManagerRefresh.gamepadaudios.volume = AudioManagerRefresh.GamePadMusicVolume;
            }
            else
            {
                AudioManagerRefresh.gamepadaudios.clip = AudioManagerRefresh.audios.clip;
                AudioManagerRefresh.gamepadaudios.Play();
                AudioManagerRefresh.gamepadaudios.time = AudioManagerRefresh.audios.time;
                AudioManagerRefresh.gamepadaudios.volume = AudioManagerRefresh.GamePadMusicVolume;
            }
        }
    }
}
