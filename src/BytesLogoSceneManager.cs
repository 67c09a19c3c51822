using UnityEngine;
using System.Collections;
using UnityEngine.Serialization;
using UnityEngine.WiiU;

/// <summary>
/// Logo Scene Manager that extends base manager, and fades the scene in then out via a delay timer.
/// </summary>
public class BytesLogoSceneManager : BaseSceneManager
{
    public string nextSceneName;
    public float fadeOffDelay = 2.0f;
    private AsyncOperation async;
    private float delayTimeNow = 0.0f;
    /// <summary>
    /// Makes sure FadeIn is requested only once.
    /// </summary>
    private bool hasExited = false;

    // Use this for initialization
    void Awake()
    {
    }

    void OnDestroy()
    {
        if (Fader.thisFader != null)
        {
            Fader.thisFader.OnFadedIn -= ExitingScene;
            Fader.thisFader.OnFadedOut -= EnteringScene;

        }

        // Removes the static resume handler that InitWiiUAdapter added.
        if(wiiUOnResumeEvent != null)
	    {
		    UnityEngine.WiiU.Notification.OnResume -= wiiUOnResumeEvent;

		    Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");
	    }
    }

    // Update is called once per frame
    void Update()
    {
        CheckDelay();
    }

    IEnumerator LoadLevelAsync(string levelName)
    {
        async = Application.LoadLevelAsync(levelName);
        yield return async;
    }

    protected override void ExitingScene()
    {
        // Loads nextSceneName; NextScene is not used here.
        StartCoroutine(LoadLevelAsync(nextSceneName));
    }

    protected override void EnteringScene()
    {
        // Restarts the delay when the fade-out finishes, so the delay counts from when the logo is
        // fully visible.
        delayTimeNow = 0.0f;
    }

    /// <summary>
    /// If the delay timer is up and not currently in a transition
    /// </summary>
    void CheckDelay()
    {
        if (hasExited)
        {
            return;
        }

        // With fadeOffDelay 2, the fade to black begins about 2 seconds after the logo is fully
        // shown, once no transition is running.
        if (!Fader.thisFader.InTransition && delayTimeNow > fadeOffDelay)
        {
            Fader.thisFader.FadeIn();
            hasExited = true;
        }
        else
        {
            delayTimeNow += Time.deltaTime;
        }
    }

    protected override void InitWiiUAdapter()
    {
        base.InitWiiUAdapter();
        // Camera.main may be absent in this scene.
        if(Camera.main != null)
            Camera.main.backgroundColor = Color.black;
    }

}
