/*
 * Drives one persistent door animation and its two wait icons. StartAnimation fires the Animator's
 * Open or Close trigger, plays a sound and marks the door busy. AnimationCompleted clears busy,
 * runs a one-time callback and shows the icons only while the door is closed. Icon rotation comes
 * from Update when spin is set and Threaded is off; otherwise Update starts a coroutine whenever
 * ThreadRunning is false, and KillThread ends it by clearing that flag. Awake keeps a single
 * instance across scene loads.
 */
using UnityEngine;
using System.Collections;

public class DoorAnim : MonoBehaviour
{
    // Bools
    public bool isOpen = true, isBusy;
    bool spin;
    // Constructor vars
    public float iconRotateSpeedRight = 1f, iconRotateSpeedLeft = -1f;
    public bool Threaded = true;

    public delegate void AnimationEnd();
    /// <summary>
    /// One-shot callback: AnimationCompleted invokes it and then sets it to null, so a handler must
    /// be assigned again for each animation.
    /// </summary>
    public AnimationEnd OnAnimationEnd;

	// components
	Animator anim;

    // Public Objects
    public GameObject waitIconOuter, waitIconInner;

    // Audio Clips
    public AudioClip doorCloseStart, delayedDoorCloseStart;

    /// <summary>
    /// Loop condition for ThreadedUpdateCoroutine; setting it false ends the coroutine on its next
    /// pass.
    /// </summary>
    bool ThreadRunning;

    // Mod: singleton class
    private static DoorAnim mInstance;
    public static DoorAnim Instance
    {
        get
        {
            return mInstance;
        }
    }
	
	void Awake()
	{
		anim = GetComponent<Animator>();

        // A later copy destroys its own object and returns before registering, so the first
        // instance stays the singleton and the splash scene is loaded only once.
        if (mInstance != null && mInstance != this)
        {
            Destroy(gameObject);
            return;
        }

        mInstance = this;
        DontDestroyOnLoad(gameObject);
        Application.LoadLevelAdditive("SplashScene");
        spin = false;       
	}

    void  Update()
	{
        if (spin && !Threaded)
        {
            waitIconOuter.transform.Rotate(0, 0, iconRotateSpeedRight * Time.deltaTime);
            waitIconInner.transform.Rotate(0, 0, iconRotateSpeedLeft * Time.deltaTime);
        }
        else
        {
            if (!ThreadRunning)
                StartThread();
        }
    }

    void OnDestroy()
    {
        KillThread();
    }

    void OnDisable()
    {
        KillThread();
    }

    void StartThread()
    {
        ThreadRunning = true;
        StartCoroutine("ThreadedUpdateCoroutine");
    }

    void KillThread()
    {
        // Clears the flag only when Threaded is set; with Threaded off, ThreadRunning stays true.
        if (Threaded)
        {
            ThreadRunning = false;
        }
    }

    IEnumerator ThreadedUpdateCoroutine()
    {
        while (ThreadRunning)
        {
            // Yields before each step so the loop advances at most once per frame; scaling by
            // Time.deltaTime makes the speeds degrees per second.
            yield return new WaitForSeconds(0);

            waitIconOuter.transform.Rotate(0, 0, iconRotateSpeedRight * Time.deltaTime);
            waitIconInner.transform.Rotate(0, 0, iconRotateSpeedLeft * Time.deltaTime);
        }
    }

    void ThreadedUpdate(object rotations)
    {
        Quaternion rotationOuter = ((Transform)((object[])rotations)[0]).rotation;
        Quaternion rotationInner = ((Transform)((object[])rotations)[1]).rotation;

        while (ThreadRunning)
        {
            rotationOuter = Quaternion.Euler(new Vector3(0f, iconRotateSpeedRight, 0f));
        }
    }

    public void SetIsBusy(bool val)
    {
        isBusy = val;
    }

    public void AnimationCompleted()
    {
        isBusy = false;

        if (OnAnimationEnd != null)
        {
            OnAnimationEnd();
            OnAnimationEnd = null;
        }

        if(!isOpen)
        {
            spin = true;
            waitIconInner.SetActive(true);
            waitIconOuter.SetActive(true);
        }
        else
        {
            spin = false;
            waitIconInner.SetActive(false);
            waitIconOuter.SetActive(false);
        }
    }

    // start the door animation
    public void StartAnimation(bool openDoor)
    {
        // Calls made while an animation is still running are ignored until AnimationCompleted
        // clears isBusy.
        if (isBusy)
            return;

        // MOD: added for editor debugging...
        if (anim == null)
            anim = GetComponent<Animator>();

        if (!openDoor)
        {
            anim.SetTrigger("Close");

            // PLAY SOUND
            if (doorCloseStart != null)
            {
                // A new AudioSource is added to this object on each call.
                AudioSource source = gameObject.AddComponent<AudioSource>();

                // MOD: HACK
                if (SaveLoadManager.Instance != null && SaveLoadManager.Instance.GameData.Levels != null)
                {
                    // Turns the stored SFX setting into a 0 to 1 source volume, e.g. SFXVolume 7
                    // gives 0.7; PlayOneShot then multiplies this by its own volume scale.
                    source.volume = SaveLoadManager.Instance.GameData.SFXVolume * 0.1f;
                }

                source.PlayOneShot(delayedDoorCloseStart, AudioManagerRefresh.SFXVolume);
            }
        }
        else if (openDoor)
        {
            anim.SetTrigger("Open");

            // PLAY SOUND
            if (doorCloseStart != null)
            {
                AudioSource source = gameObject.AddComponent<AudioSource>();

                 // MOD: HACK
                if (SaveLoadManager.Instance != null && SaveLoadManager.Instance.GameData.Levels != null)
                {
                    source.volume = SaveLoadManager.Instance.GameData.SFXVolume * 0.1f;
                }

                source.PlayOneShot(doorCloseStart, AudioManagerRefresh.SFXVolume);
            }

            spin = false;
            waitIconInner.SetActive(false);
            waitIconOuter.SetActive(false);
        }
        else
        {
            return;
        }

        // isOpen is toggled rather than set from openDoor, so it matches the door only while open
        // and close calls alternate.
        isOpen = !isOpen;
        isBusy = true;
    }
}
