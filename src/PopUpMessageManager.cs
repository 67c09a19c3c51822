/*
 * Shows one of several modal pop-ups (no controller, no sign-in, pause menu, tutorial) and stacks
 * them so that closing one reveals the one it covered. Public entry points reset the images and
 * start the Show coroutine. Show pushes the current state, saves the Fader state when the stack is
 * empty and activates the matching image through SetState. InputWrapper events move through the
 * pause options and dismiss pop-ups with A, and Close either re-shows the previous state or
 * restores the saved Fader state and hides the object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopUpMessageManager : MonoBehaviour
{

	public Image NoControllerImg;
	public Image NoSignInImg;
	public Image PauseImg;
	public Image Tutorial;
	public RawImage TutorialContent;

	/// <summary>
	/// Index into TutorialImages, set by ShowTutorial.
	/// </summary>
	private int TutorialKey;
	private UnityEngine.EventSystems.EventSystem es;
	
	private int msgs;
	/// <summary>
	/// The Fader state saved when the first pop-up opens; it is put back when the stack empties.
	/// </summary>
	private Fader.FadeState orgFaderState;
	
	public MenuOptionScript[] Options;
	public PopUpStates State;
	public MenuSlideIn menuSlider;
	public Texture2D[] TutorialImages;

	private int currentOption;
	/// <summary>
	/// Reset to 0 each Update, so Close acts at most once per frame.
	/// </summary>
	private int closeCount;

	private InputWrapper input
	{
		get
		{
			return InputWrapper.Instance;
		} 
	} 	
			

	/// <summary>
	/// Pop-ups covered by a newer one, with the last entry on top.
	/// </summary>
	private System.Collections.Generic.List<PopUpStates> states = new System.Collections.Generic.List<PopUpStates>();

	void Start()
	{
		es = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
		StartCoroutine("SetUpInput");
	}

	void Update()
	{


		if (input == null)
		{
			// Without InputWrapper, A is polled from Unity's input; holding it calls
			// ButtonAPressed every frame, and closeCount limits that to one Close per frame.
			if(Input.GetButton("ButtonA"))
			{
				ButtonAPressed(null, null);
			}
		}

		if (InputWrapper.Instance != null && State == PopUpStates.NoControler)
		{
			if (InputWrapper.Instance.WiiUControllerDisconnect ())
			{
			}
		}
		
		closeCount = 0;

	}

	IEnumerator  SetUpInput()
	{
		while(input == null)
			yield return new WaitForEndOfFrame();
			
		input.OnButtonAPressedUp += ButtonAPressed; 
		input.OnDownPressed += MenuDown;
		input.OnUpPressed += MenuUp;
	}

	void OnDestroy()
	{
		if (input != null)
		{
			input.OnButtonAPressedUp -= ButtonAPressed; 
			input.OnDownPressed -= MenuDown;
			input.OnUpPressed -= MenuUp;
		}
		
	}

	void MenuDown(object sender,EventArgs e)
	{		
		if(State != PopUpStates.Pause)
			return;

		// The index wraps: with 3 options, Down from index 2 goes to 0, and Up from 0 goes to 2.
		currentOption++;
		if (currentOption >= Options.Length)
			currentOption = 0;
		
		Options [currentOption].SetSelected ();
	
	}

	void MenuUp(object sender,EventArgs e)
	{
		
		if(State != PopUpStates.Pause)
			return;

		currentOption--;
		if (currentOption < 0)
			currentOption = Options.Length - 1;
		
		Options [currentOption].SetSelected ();
	}

	public void ForceAButtonPressed()
	{
		if (State == PopUpStates.Tutorial)
		{
			ButtonAPressed(null, null);
		}
	}
	
	void ButtonAPressed(object sender,EventArgs e)
	{
		// Input is ignored while the pop-up is inactive, because the handlers stay subscribed.
		if (!this.gameObject.activeInHierarchy)
			return;
		
		try
		{
			
			switch (State)
			{
			case PopUpStates.NoControler:
				NoControllerImg.gameObject.SetActive (false);
				break;
			case PopUpStates.NoOneSignedIn:
				NoSignInImg.gameObject.SetActive (false);
				break;
			case PopUpStates.Pause:
				Options [currentOption].Click ();
				break;
			case PopUpStates.Tutorial:
				Tutorial.gameObject.SetActive(false);
				// Restores normal game time and shows the HUD again after the tutorial.
				Time.timeScale = 1f;
				GameManagerRefresh.Instance.IsTutorialTrigger = false;
				GameManagerRefresh.Instance.ShowHUD(true);
				break;
			}

		}
		catch (Exception ex)
		{
			
			Debug.Log("PopUpMessageManager: exception " + ex.ToString());
		}

		// The pause menu stays open after A, and the chosen option handles what follows; every
		// other pop-up closes.
		if (!this.PauseImg.gameObject.activeInHierarchy)

			Close ();
	}

	public void Close()
	{
		if (closeCount > 0)
			return;
		
		closeCount++;
		
		// With nothing stacked, the last pop-up is closing, so the fader is restored and the
		// object hidden.
		if (states.Count == 0 )
		{
			Debug.Log("PopUpManager: setting fader state to original state: " + orgFaderState.ToString());
			Fader.thisFader.State = this.orgFaderState;
			
			this.gameObject.SetActive (false);
			this.State = PopUpStates.None;

		}
		else
		{
		
			this.State = PopUpStates.None;
			ReSetAll();
			// The top stacked state is read for Show before RemoveAt takes it off the stack.
			StartCoroutine("Show", states[states.Count - 1]);
			states.RemoveAt(states.Count - 1);

		}

		menuSlider.Reset();

		
	}
		
	public void NoControler()
	{
		ReSetAll ();
		StartCoroutine ("Show", PopUpStates.NoControler);
	}

	public void NoOneSignedIn()
	{
		ReSetAll ();
		StartCoroutine ("Show", PopUpStates.NoOneSignedIn);
	}

	public void PauseGame()
	{
		Debug.Log("PopUpMessageManager: PauseGame");
		ReSetAll ();
		StartCoroutine ("Show", PopUpStates.Pause);
	}

	public void ShowTutorial(int key)
	{
		ReSetAll();
		this.TutorialKey = key;
		StartCoroutine("Show", PopUpStates.Tutorial);
		
	}

	private void ReSetAll()
	{

		// Acts only when no pop-up is showing, so opening over a visible pop-up keeps that
		// pop-up's image.
		if (this.State != PopUpStates.None)
			return;
		
			NoControllerImg.gameObject.SetActive (false);
			NoSignInImg.gameObject.SetActive (false);
			PauseImg.gameObject.SetActive (false);
			if(Tutorial != null)

				Tutorial.gameObject.SetActive(false);

			this.gameObject.SetActive (true);

	}

	private void SetState(PopUpStates state, Image img)
	{
		// Pause sets Fader to Paused, which EventSystemTransitionManager still treats as
		// navigable; other pop-ups use PopupInPlay, which turns navigation off.
		if (state == PopUpStates.Pause)
		{
			Fader.thisFader.State = Fader.FadeState.Paused;
			
		}
		else
		{
			Fader.thisFader.State = Fader.FadeState.PopupInPlay;
		}
		this.State = state;
		img.gameObject.SetActive (true);
		// Options[0] is selected for every pop-up, not only the pause menu.
		Options [0].SetSelected ();

	}

	IEnumerator Show(PopUpStates state)
	{

			var wasPause = false;
		    if (this.State == PopUpStates.Pause && this.State != PopUpStates.Pause)
		    {
			wasPause = transform;
			Close();
		    }
		    msgs++;
		    // A pop-up already showing is pushed so Close can return to it, and the one-frame
		    // yield lets the rest of that frame pass first.
		    if (this.State != PopUpStates.None)
		    {
			states.Add(this.State);
			yield return null;
		    }
		    
		    // The fader state is saved only at the bottom of the stack, so nested pop-ups keep the
		    // original value.
		    if (states.Count == 0)
		    {
			Debug.Log("PopUpManager: setting orgFaderState: " + Fader.thisFader.State.ToString());
			orgFaderState = Fader.thisFader.State;
		    }
			switch (state)
			{
		        case PopUpStates.NoControler:
		            SetState(state, NoControllerImg);
			    break;
		        case  PopUpStates.NoOneSignedIn:
		            SetState(state, NoSignInImg);
			    break;
		        case PopUpStates.Pause:
		            SetState(state, PauseImg);
					if(es == null)
							es = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
							
					// Clearing the selection first makes the next call a real change, so
					// Options[0] receives a fresh select event.
					es.SetSelectedGameObject (null);
					es.SetSelectedGameObject (Options [0].gameObject);
					print(es.currentSelectedGameObject);
			   		currentOption = 0;
			   		break;
			    case PopUpStates.Tutorial:
				    // TutorialKey must be a valid index into TutorialImages; SetNativeSize sizes
				    // the RawImage to that texture.
				    this.TutorialContent.texture = this.TutorialImages[this.TutorialKey];
				    this.TutorialContent.SetNativeSize();
				    SetState(state, Tutorial);
				    break;

			}
			
		    if (wasPause)
		    {
			PauseGame();
		    }
	}
}
