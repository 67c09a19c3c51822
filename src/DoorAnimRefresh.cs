/*
 * Drives two full-screen UI door images that close over and open from the screen as a
 * scene-transition cover, reached through a static Instance. StartAnimation fires the Open or
 * Close animator trigger, flips isOpen at once and sets isBusy until the animation calls
 * AnimationCompleted. AnimationCompleted raises OnAnimationEnd and shows or hides a two-part wait
 * spinner depending on whether the doors ended shut. The spinner rotates in Update or in a
 * coroutine loop when Threaded is set, and door sounds play through a delayed coroutine that adds
 * a new AudioSource each time.
 */
using UnityEngine;
using System.Collections;

public class DoorAnimRefresh : MonoBehaviour 
{
    public delegate void AnimationEnd();
    /// <summary>
    /// Invoked from AnimationCompleted after each finished open or close; subscribers read isOpen
    /// to learn which one ended.
    /// </summary>
    public AnimationEnd OnAnimationEnd;

	private Animator anim;
	/// <summary>
	/// Set by StartAnimation and cleared by AnimationCompleted; while it is true, further
	/// StartAnimation calls are ignored.
	/// </summary>
	public bool isBusy = false;

	public bool isOpen = true;
	public GameObject waitIconOuter;
	public GameObject waitIconInner;

	public float iconRotateSpeedRight = 1f;
	public float iconRotateSpeedLeft = -1f;
	private bool spin = false;

	public AudioClip doorCloseStart;
	public AudioClip delayedDoorCloseStart;


	/// <summary>
	/// Prevents a second rotation coroutine from starting; KillThread clears it, and the loop ends
	/// on its next pass.
	/// </summary>
	private bool ThreadRunning = false;

	private bool StartShut = false;

	public UnityEngine.UI.Image LeftDoor;
	public UnityEngine.UI.Image RightDoor;

	public bool Threaded = true;

	private static DoorAnimRefresh mInstance;

	public static DoorAnimRefresh Instance
	{
		get
		{
			return mInstance;
		}
	} 

	void Awake()
	{
		anim = GetComponent<Animator>();
		
		// The first instance is kept; a later copy destroys its own GameObject before it can
		// register.
		if (mInstance != null && mInstance != this) 
		{
			Destroy (this.gameObject);
			return;
		}
		
		mInstance = this;
        spin = false;
        // The spinner shows only when the doors start shut.
        if (!isOpen)
        {
            spin = true;
        }
        else
        {
            spin = false;
        }
		waitIconInner.SetActive(spin);
		waitIconOuter.SetActive(spin);
		

			
		StartShut = !isOpen;


	}


	void Update()
	{
		// With Threaded off, the icons turn here by speed times deltaTime degrees, so a speed of 1
		// over a 0.016 s frame turns them 0.016°. In every other case, including spin being false,
		// the coroutine is started if it is not running.
		if (spin && !Threaded)
		{
			waitIconOuter.transform.Rotate(0,0,iconRotateSpeedRight * Time.deltaTime);
			waitIconInner.transform.Rotate(0,0,iconRotateSpeedLeft * Time.deltaTime);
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
        // When Threaded is false, ThreadRunning is left unchanged.
        if (Threaded)
        {
			ThreadRunning = false;

        }
	}


	public void SetStartOpen()
	{
        
        this.gameObject.SetActive(false);
		anim.enabled = false;
		this.isOpen = true;
		// ±1920 on x is the open pose. isOpen becomes true, so a later StartAnimation(true) is
		// ignored and StartAnimation(false) closes the doors.
		LeftDoor.rectTransform.localPosition = new Vector3 (-1920, 0, 0);
		RightDoor.rectTransform.localPosition = new Vector3 (1920, 0, 0);
		anim.enabled = true;
        spin = false;
        waitIconInner.SetActive(spin);
		waitIconOuter.SetActive(spin);
		this.gameObject.SetActive(true);



	}

	
	public void SetStartShut()
	{
		
        this.gameObject.SetActive(false);
        anim.enabled = false;
		this.isOpen = false;
		// Both doors at the centre form the shut pose, and the spinner turns on as it does for
		// closed doors.
		LeftDoor.rectTransform.localPosition = new Vector3 (0, 0, 0);
		RightDoor.rectTransform.localPosition = new Vector3 (0, 0, 0);
		anim.enabled = true;
		this.spin = true;
		waitIconInner.SetActive(spin);
		waitIconOuter.SetActive(spin);
		this.gameObject.SetActive(true);

	}

	IEnumerator ThreadedUpdateCoroutine()
	{
		while (ThreadRunning)
		{
			// A zero-second wait yields once per frame, so the icons rotate every frame, as they
			// would in Update.
			yield return new WaitForSeconds(0f);
			waitIconOuter.transform.Rotate(0,0, iconRotateSpeedRight * Time.deltaTime);
			waitIconInner.transform.Rotate(0,0,iconRotateSpeedLeft * Time.deltaTime);
		}
	}

	public void SetIsBusy(bool val)
	{
		isBusy=val;
	}

	public void AnimationCompleted()
	{
		isBusy = false;
	    if(OnAnimationEnd != null)
			OnAnimationEnd();

        // isOpen already holds the state after the animation, because StartAnimation flips it when
        // the animation starts.
        if (!isOpen)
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
		StartShut = false;

	}
	
	
	public void StartAnimation(bool openDoor)
	{
		if (isBusy)
			return;

		if (anim == null)
		{
			anim = GetComponent<Animator>();
		}
		if (!openDoor)
		{
			// Closing doors that are already shut returns before isOpen or isBusy change.
			if (!isOpen)
				
				return;

				anim.SetTrigger ("Close");
	
			if (doorCloseStart != null)
			{
                      StartCoroutine("PlayDoorSFX", 0f);
               }
		}
		else if (openDoor)
		{
			if (isOpen)
				
				return;

				anim.SetTrigger ("Open");
			if (doorCloseStart != null)
			{
					// play with the delayed timing
					StartCoroutine("PlayDoorSFX", 0.15f);
			}

			// Opening hides the spinner right away instead of waiting for AnimationCompleted.
			spin = false;
				
			waitIconInner.SetActive(false);
			waitIconOuter.SetActive(false);


		}
		else
		{
			return;
		}

		// isOpen is flipped now, so it reports the target state while the animation is still
		// running.
		isOpen = !isOpen;
		isBusy = true;
	}

	private void PlayDoorSFX(float delay = 0)
	{
            StartCoroutine("IPlayDoorSFX", delay);
    }

    public void SetSpinner(bool isSpinning)
    {
        spin = isSpinning;
        // The null checks let this run before the icon references are assigned.
        if (waitIconInner != null && waitIconOuter != null)
        {
            waitIconInner.SetActive(isSpinning);
            waitIconOuter.SetActive(isSpinning);
        }
    }

    private IEnumerator IPlayDoorSFX(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Each call adds a new AudioSource and routes it to both the TV and DRC outputs.
        AudioSource audio = this.gameObject.AddComponent<AudioSource>();
        UnityEngine.WiiU.AudioSourceOutput.Assign(audio, UnityEngine.WiiU.AudioOutput.TV);
        UnityEngine.WiiU.AudioSourceOutput.Assign(audio, UnityEngine.WiiU.AudioOutput.DRC);
        if (SaveLoadManager.Instance != null && SaveLoadManager.Instance.GameData.Levels != null)
        {
            // The stored SFXVolume is scaled by 0.1, so a saved 7 gives a volume of 0.7; without
            // level data the source keeps its default volume.
            audio.volume = SaveLoadManager.Instance.GameData.SFXVolume * 0.1f;
        }
        audio.PlayOneShot(delayedDoorCloseStart, AudioManagerRefresh.SFXVolume);

    }

}
