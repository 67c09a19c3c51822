/*
 * Turns off UI navigation on the attached EventSystem whenever the global Fader is missing or
 * mid-fade. A mouse click restores the item selected on the previous frame. It waits for Fader to
 * exist, subscribes to its fade events and starts the first fade-out.
 */
using UnityEngine;
using System.Collections;

public class EventSystemTransitionManager : MonoBehaviour
{

	private UnityEngine.EventSystems.EventSystem es;
	private GameObject lastSelectedMenuItem;

	void Start()
	{
		es = GetComponent<UnityEngine.EventSystems.EventSystem>();
		StartCoroutine ("SetupFader");
		
	}

	protected virtual IEnumerator  SetupFader()
	{
		// Polls on each physics step until the Fader singleton exists.
		while (Fader.thisFader == null)
		{
			yield return new WaitForFixedUpdate ();
		}
		
		Fader.thisFader.OnFadedIn += ExitingScene;
		Fader.thisFader.OnFadedOut += EnteringScene;
		
		Fader.thisFader.FadeOut ();
	}
	
	private void ExitingScene()
	{
		es.sendNavigationEvents = false;
	}
	
	private void EnteringScene()
	{
		es.sendNavigationEvents = true;
	}

	void Update()
	{
		// Navigation is allowed only in the FaddedOut and Paused states; any other state, or no
		// Fader at all, turns it off.
		if (Fader.thisFader == null ||
			(Fader.thisFader.State != Fader.FadeState.FaddedOut &&
			Fader.thisFader.State != Fader.FadeState.Paused))
		{
			es.sendNavigationEvents = false;
		}
		else if (!es.sendNavigationEvents)
		{
			es.sendNavigationEvents = true;
		}
		if (Input.GetMouseButtonDown(0))
		{
			// lastSelectedMenuItem still holds the previous frame's selection here, so a click
			// that cleared the selection is undone.
			es.SetSelectedGameObject(lastSelectedMenuItem);
		}
		lastSelectedMenuItem = es.currentSelectedGameObject;

	}

	void OnDestroy()
	{
		Fader.thisFader.OnFadedIn -= ExitingScene;
		Fader.thisFader.OnFadedOut -= EnteringScene;
	}
}
