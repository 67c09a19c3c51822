/*
 * Posts a screenshot with a "Completed" message to Miiverse through a single persistent component.
 * PostToMiiverse only raises flags. LateUpdate then starts a coroutine once a camera targets
 * display 1. The coroutine waits for the frame to finish, captures an 800x450 region, builds the
 * text from the current world and level, and opens the post application, routing failure codes
 * through ShowError. ShareButtonLabel returns an empty label whenever the button should be hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.WiiU;

public class WiiUPostToMiiverse : MonoBehaviour
{
	public WiiULeaderboardUI wiiuLeaderboardUI;

	public static WiiUPostToMiiverse instance;
	
	[HideInInspector]
	public bool sharing = false;
	[HideInInspector]
	public bool shareError = false;
	[HideInInspector]
	public bool sharePost = false;
	[HideInInspector]
	public bool shareComplete = false;
	
	bool postedToMiiverse=false;
	bool postToMiiverse = false;
	Texture2D screenshot;
	
	int lastSuppressedError = -1;
	
	void Start()
	{
		// The first instance is kept across scene loads; any later copy destroys its own
		// GameObject.
		if (instance != null)
			Destroy(gameObject);
		else
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
	
	public string ShareButtonLabel()
	{
		if (wiiuLeaderboardUI==null)
		{
			Debug.Log ("WiiUPostToMiiverse: not showing post-to-miivers button: WiiULeaderboardUI : null");
			return string.Empty;
		}
		
		bool wiiULeaderboardIsBusy = wiiuLeaderboardUI.isBusy;
		bool wiiULeaderboardIsError = wiiuLeaderboardUI.IsError;
		bool isConnectedToInternet = AutoConnection.connectStatus != AutoConnection.Status.WiFiDisconnected;
		
		// Hidden while sharing, while the leaderboard is busy, or on a leaderboard error while
		// Wi-Fi is connected; an error while disconnected still shows the button.
		if (sharing || wiiULeaderboardIsBusy || (wiiULeaderboardIsError && isConnectedToInternet))
		{
			Debug.Log ("WiiUPostToMiiverse: not showing post-to-miivers button : " + WiiUPlugins.LifecycleComponent.MiiversInit + "," + sharing + shareError + "," + wiiULeaderboardIsBusy + "," + wiiULeaderboardIsError + "," + isConnectedToInternet);
			return string.Empty;
		}
		else
		{
			return "SHARE TO MIIVERSE";
		}
	}
	
	public void PostToMiiverse()
	{
		// The post itself happens later, from LateUpdate.
		postToMiiverse=true;
		sharing=true;
	}

	/// <summary>
	/// Error code 0 or a non-empty reason only logs and records the code; anything else opens the
	/// error viewer.
	/// </summary>
	private void ShowError(int neterrcode, string backgroundErrorReason)
	{
		if (neterrcode == 0)
		{
			Debug.Log("Miiverse: Error code 0: Not showing error to user");
			lastSuppressedError = neterrcode;
		}
		else if (backgroundErrorReason!=string.Empty)
		{
			Debug.Log("Miiverse: Error code: "+neterrcode+" Not showing error to user because: "+backgroundErrorReason);
			lastSuppressedError = neterrcode;
		}
		else
		{
			Debug.Log("Miiverse: showing error to user: neterrcode: "+neterrcode);
			ErrorViewer.Invoke(new ErrorViewerArg() {errorCode = neterrcode, errorType = ErrorViewerArg.ErrorType.Code});
		}
	}
	
	public IEnumerator postScreenshotToMiiverseOnClick()
	{
		Debug.Log ("Leaderboard: Miiverse : begining coroutine");
		// Waiting for end of frame lets ReadPixels read the fully rendered frame.
		yield return new WaitForEndOfFrame();
		
		if (screenshot == null)
		{
			//Create a texture the size of the captured image
			screenshot = new Texture2D(800, 450);

			// Copies an 800x450 block starting 30 pixels up from the bottom of the current render
			// target into the texture's origin.
			screenshot.ReadPixels(new Rect(0, 30, 800, 450), 0, 0); //Slice into the screenshot after it is taken.
			//Apply the change
			screenshot.Apply();
			Debug.Log ("Leaderboard: Miiverse : got screenshot");
		}

		WiiUPlugins.PostParameters param = WiiUPlugins.PostParameters.Instance();
			param.text = "Completed ";
			if (SaveLoadManagerRefresh.Instance != null)
			{
				param.text += SaveLoadManagerRefresh.Instance.CurrentWorldName + ": " + SaveLoadManagerRefresh.Instance.CurrentLevelName;
			}
			else
			{
				param.text += "another level";
			}
			param.AttachScreenshot( screenshot );
			// Clearing the request here stops LateUpdate from starting a second coroutine for the
			// same post.
			postToMiiverse = false;
			sharing = false;

			Debug.Log ("Miiverse : posting");
			uint miiVerseErr = WiiUPlugins.MiiverseBridge.OpenPostApplication( param );
			// Result 0 is success, 1 uses the initialization error code, and any other value is
			// itself used as the error code; code 199998 passes a reason so it is only logged.
			if ( miiVerseErr == 0u ) // no error
			{
				Debug.Log("Miiverse : posted");
			}
			else if ( miiVerseErr == 1u ) // not initialized
			{
				//Miiverse : failed to post - not initialized
				int neterrorcode = (int)WiiUPlugins.MiiverseBridge.GetInitializationErrorCode();
				string noErrorCode = "Miiverse: Not initialized error code could not be retrieved from earlier";
				ShowError(neterrorcode,neterrorcode==199998 ? noErrorCode : string.Empty);
				shareError=true;
				Debug.Log("Miiverse : failed to post - not initialized : error code " + neterrorcode);
			}
			else
			{
				Debug.Log("Miiverse : failed to post");
				int neterrorcode = (int)miiVerseErr;
				string noErrorCode = "Miiverse: failed to post to miiverse. Miiverse error code not recognised - not showing error to user";
				ShowError(neterrorcode,neterrorcode==199998 ? noErrorCode : string.Empty);
				shareError=true;
			}
			// Dropping the texture makes the next post capture a new screenshot.
			screenshot=null;
	}
	
	void LateUpdate()
	{
		if (postToMiiverse)
		{
			Debug.Log ("Leaderboard: Miiverse : Post to miiverse == true");
			if ( screenshot==null)
			{
				Debug.Log ("Leaderboard: Miiverse : screenshot == null");
				// The capture only starts when an enabled camera renders to display 1;
				// otherwise the request stays pending each frame.
				if (System.Array.Exists(Camera.allCameras, c => c.targetDisplay == 1))
				{
					Debug.Log ("Leaderboard: Miiverse : gamepad screen");
					StartCoroutine( postScreenshotToMiiverseOnClick() );
				}
			}
		}
	}
}
