/*
 * Shows a logo splash for a set time, then fades and loads the next scene asynchronously. Awake
 * loads the level, grade and rare sprite sheets into Globals for later scenes. Update counts time
 * after the fade-out ends, and once fadeOffDelay has passed with no transition running, it fades
 * in once, which triggers ExitingScene and the scene load.
 */
using UnityEngine;
using System.Collections;

public class SplashLogoSceneManager : BaseSceneManager 
{
	private const string LEVEL_FILE_LOCATION_1 = "Images/Refresh/level_icons_1";
	private const string LEVEL_FILE_LOCATION_2 = "Images/Refresh/level_icons_2";
	private const string LEVEL_FILE_LOCATION_3 = "Images/Refresh/level_icons_3";
	private const string LEVEL_FILE_LOCATION_4 = "Images/Refresh/level_icons_4";
	private const string GRADE_FILE_LOCATION = "Images/Refresh/tokensRefresh";
	private const string RARE_FILE_LOCATION = "Images/Refresh/specialRefresh";

	public float fadeOffDelay = 2;

	private AsyncOperation async;

	private float delayTimeNow = 0;

	private bool hasExited = false;

	public string nextSceneName;


	void Awake()
	{
		Globals.levelImages1 = Resources.LoadAll<Sprite>(LEVEL_FILE_LOCATION_1);
		Globals.levelImages2 = Resources.LoadAll<Sprite>(LEVEL_FILE_LOCATION_2);
		Globals.levelImages3 = Resources.LoadAll<Sprite>(LEVEL_FILE_LOCATION_3);
		Globals.levelImages4 = Resources.LoadAll<Sprite>(LEVEL_FILE_LOCATION_4);
		// Keys 0 to 3 map, in order, to the four level sheets loaded above.
		Globals.LevelImages.Add(0, Globals.levelImages1);
		Globals.LevelImages.Add(1, Globals.levelImages2);
		Globals.LevelImages.Add(2, Globals.levelImages3);
		Globals.LevelImages.Add(3, Globals.levelImages4);
		
		Globals.gradelImages = Resources.LoadAll<Sprite>(GRADE_FILE_LOCATION);
		Globals.rareImages = Resources.LoadAll<Sprite>(RARE_FILE_LOCATION);

	}

	void OnDestroy()
	{
		// Unsubscribes from the fader events and from the resume notification registered by the
		// base class.
		if (Fader.thisFader != null)
		{
			Fader.thisFader.OnFadedIn -= ExitingScene;
			Fader.thisFader.OnFadedOut -= EnteringScene;
		}

		if(wiiUOnResumeEvent != null)
		{
			UnityEngine.WiiU.Notification.OnResume -= wiiUOnResumeEvent;
			Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");

		}
	}

	void Update()
	{

		CheckDelay();
	}
	
	IEnumerator LoadLevelAsync(string levelName)
	{
		
		async = Application.LoadLevelAsync (levelName);
		
		yield return async;

	}

	override protected void ExitingScene()
	{
		StartCoroutine (LoadLevelAsync (this.nextSceneName));
	}

	override protected void EnteringScene()
	{
				// Restarts the countdown each time a fade-out finishes.
				delayTimeNow = 0;
						
	}

	void CheckDelay()
	{
		if (hasExited)
			return;
		// With fadeOffDelay set to 2, the fade-in starts on the first frame where the accumulated
		// time exceeds 2 s and no transition is running; hasExited keeps it from repeating.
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
}
