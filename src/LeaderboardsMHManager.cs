/*
 * Shows a paged leaderboard of ten rows, a divider and a player row, for either high scores or
 * best combos, on a global or a friends list. Awake creates a PCLeaderboardManager, and Start
 * launches coroutines that hook controller events and build the rows. The row builder then
 * requests the first page together with the player's own entry. Each input handler checks the fade
 * state and a 0.3-second busy flag, changes the mode or page, and calls LoadStandardLeaderBoards.
 * That method hides the rows, requests top and user data, and starts a coroutine that waits for
 * both loads before filling the rows.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LeaderboardsMHManager : BaseSceneManager
{
	/// <summary>
	/// Row spacing: row i sits i * -45 below resultsParent, so the last of the ten is at -405.
	/// </summary>
	const float YADJUSTMENT = -45;
	const int MAX_ROWS = 10;
	
	AudioSource audios;
	
	AsyncOperation asyncMainMenu;
    AsyncOperation loasSync;

    /// <summary>
    /// Created in Awake on every platform except Xbox One, where it stays null.
    /// </summary>
    ILeaderboardManager leaderboardManager;
	
	GameObject[] rows;
	GameObject rowPlayer;
	GameObject divider;
	
	/// <summary>
	/// True for high scores, false for best combos; X flips it and returns to page 1.
	/// </summary>
	bool isHighScore = true;
	bool isGlobal = true;
	bool isBusy;
	
	bool scrollDownPressed;
	
	/// <summary>
	/// One-based rank of the first row; starts at 1 and moves only in steps of 10.
	/// </summary>
	uint currentLeaderboardIndex = 1;
	uint previousLeaderboardIndex = 1;
	
	public string returnMenu;
	public AudioClip back;
	public AudioClip accept;
	public AudioClip toggle;
	
	public GameObject rowPrefab;
	public GameObject rowPlayerPrefab;
	public GameObject dividerPrefab;
	
	public RectTransform resultsParent;
	
	public Text subTitlePrompt;
	public Text subTitle;
	
	public GameObject toggle1;
	public GameObject toggle2;
	
	InputWrapper input
	{
		get
		{
			return InputWrapper.Instance;
		}
	}
	
	void Awake()
	{
		if (Application.platform != RuntimePlatform.XboxOne)
		{
			leaderboardManager = new PCLeaderboardManager();
		}
	}
	
	protected override void Start()
	{
		audios = GetComponent<AudioSource>();
		
		base.Start();
		
		// Coroutines are started by name, so renaming SetUpInput or SetupRows breaks these calls
		// without a compile error.
		StartCoroutine("SetUpInput");
		StartCoroutine("SetupRows");
	}
	
	/// <summary>
	/// Undoes the five input subscriptions from SetUpInput and also removes the fader and resume
	/// handlers.
	/// </summary>
	void OnDestroy()
	{
		if (input != null)
		{
			input.OnButtonBPressed -= ButtonBPressed;
			input.OnDownPressed-= DownPressed;
			input.OnUpPressed -= UpPressed;
			input.OnButtonYPressed -= ButtonYPressed;
			input.OnButtonXPressed -= ButtonXPressed;
		}
		if (Fader.thisFader != null)
		{
			Fader.thisFader.OnFadedIn -= ExitingScene;
			Fader.thisFader.OnFadedOut -= EnteringScene;
		}
		if (wiiUOnResumeEvent != null)
		{
			UnityEngine.WiiU.Notification.OnResume -= wiiUOnResumeEvent;
			Debug.Log("BaseSceneManager: removing Wii U OnResume when destroying scene");
		}
	}
	
	IEnumerator SetUpInput()
	{
		while (input == null)
		{
			yield return new WaitForEndOfFrame();
		}
		
		input.OnButtonBPressed += ButtonBPressed;
		input.OnDownPressed += DownPressed;
		input.OnUpPressed += UpPressed;
		input.OnButtonYPressed += ButtonYPressed;
		input.OnButtonXPressed += ButtonXPressed;
	}
	
	/// <summary>
	/// Waits for rowPrefab and builds ten rows, the divider and the player row under resultsParent.
	/// It then hides them, requests the first global high-score page and the player's own score,
	/// and starts the wait.
	/// </summary>
	IEnumerator SetupRows()
	{
		while (rowPrefab == null)
		{
			yield return new WaitForEndOfFrame();
		}
		
		GameObject row = null;
		RectTransform temp = null;
		
		rows = new GameObject[MAX_ROWS];
		
		for (int i = 0; i < MAX_ROWS; ++i)
		{
			row = Instantiate(rowPrefab) as GameObject;
			temp = row.gameObject.GetComponent<RectTransform>();
			
			row.transform.parent = resultsParent;
			temp.anchoredPosition = new Vector3(resultsParent.anchoredPosition.x, resultsParent.anchoredPosition.y + (i * YADJUSTMENT));
			temp.localScale = new Vector3(1f, 1f, 1f);
			rows[i] = row;
			
		}
		
		row = Instantiate(dividerPrefab) as GameObject;
		temp = row.gameObject.GetComponent<RectTransform>();
		row.transform.parent = resultsParent;
		// Default offsets below the last row are 33.75 for the divider and 67.5 for the player
		// row; DisplayPlayerResults moves both under the last filled row.
		temp.anchoredPosition = new Vector3(rows[MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.x, rows[MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.y + (-33.75f));
		temp.localScale = new Vector3(1f, 1f, 1f);
		divider = row;
		
		row = Instantiate(rowPlayerPrefab) as GameObject;
		temp = row.gameObject.GetComponent<RectTransform>();
		row.transform.parent = resultsParent;
		temp.anchoredPosition = new Vector3(rows[MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.x, rows[MAX_ROWS - 1].GetComponent<RectTransform>().anchoredPosition.y + (-67.5f));
		temp.localScale = new Vector3(1f, 1f, 1f);
		rowPlayer = row;
		
		HideEntries();
		
		leaderboardManager.LoadTopMarathonHuntScores(currentLeaderboardIndex,isGlobal);
		leaderboardManager.LoadUserMarathonHuntScore(isGlobal);
		
		StartCoroutine ("StartLoadLeaderbaordScores");
	}

	/// <summary>
	/// Displays results only after both the list load and the user load have finished, checking
	/// once per frame.
	/// </summary>
	IEnumerator StartLoadLeaderbaordScores()
	{
		while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
		{
			yield return null;
		}

		DisplayLeaderboardResults();
	}

	/// <summary>
	/// Same body as StartLoadLeaderbaordScores; used for the combo list.
	/// </summary>
	IEnumerator StartLoadLeaderbaordTimes()
	{
		while (leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser)
		{
			yield return null;
		}
		
		DisplayLeaderboardResults();
	}

	/// <summary>
	/// Clears the busy flag after 0.3 seconds, so presses within that window trigger one reload.
	/// </summary>
	IEnumerator ResetBusy()
	{
		yield return new WaitForSeconds(0.3f);
		isBusy = false;
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	protected override void EnteringScene()
	{
		isHighScore = true;
		isGlobal = true;
		isBusy = false;
	}
	
	/// <summary>
	/// Runs as the fader's fade-in handler and loads returnMenu through the base LoadScene
	/// coroutine.
	/// </summary>
	protected override void ExitingScene()
	{
		NextScene = returnMenu;
		StartCoroutine("LoadScene");
	}
	
	public void ButtonBPressed(object sender, EventArgs args)
	{
		// Presses are ignored unless the fader is fully faded out and this object is active.
		if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
		{
			return;
		}
		
		audios.PlayOneShot(back,AudioManagerRefresh.SFXVolume);
		BackToMainMenu();
	}
	
	void ButtonXPressed(object sender, EventArgs e)
	{
		if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
		{
			return;
		}
		
		if (isBusy)
		{
			return;
		}
		
		SetBusy();
		
		currentLeaderboardIndex = 1;
		
		isHighScore = !isHighScore;
		
		audios.PlayOneShot(accept,AudioManagerRefresh.SFXVolume);
		LoadStandardLeaderBoards();
	}
	
	void ButtonYPressed(object sender, EventArgs e)
	{
		if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
		{
			return;
		}
		
		if (isBusy)
		{
			return;
		}
		
		SetBusy();
		
		currentLeaderboardIndex = 1;
		
		// Changing list always returns to page 1.
		isGlobal = !isGlobal;
		
		audios.PlayOneShot(accept,AudioManagerRefresh.SFXVolume);
		LoadStandardLeaderBoards();
	}
	
	void UpPressed(object sender, EventArgs e)
	{
		if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
		{
			return;
		}
		
		if (isBusy)
		{
			return;
		}
		
		SetBusy();
		
		previousLeaderboardIndex = currentLeaderboardIndex;
		
		// At page 1 the index stays 1; otherwise it moves back one page, e.g. 21 to 11.
		if (currentLeaderboardIndex > 1)
		{
			currentLeaderboardIndex -= 10;
		}
		
		audios.PlayOneShot(toggle,AudioManagerRefresh.SFXVolume);
		LoadStandardLeaderBoards();
	}
	
	void DownPressed(object sender, EventArgs e)
	{
		if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
		{
			return;
		}
		
		if (isBusy)
		{
			return;
		}
		
		SetBusy();
		
		scrollDownPressed = true;
		
		previousLeaderboardIndex = currentLeaderboardIndex;
		
		// Steps forward one page without a bound; an empty result is undone in
		// DisplayLeaderboardResults, e.g. 21 reverts to 11.
		currentLeaderboardIndex += 10;
		
		audios.PlayOneShot(toggle,AudioManagerRefresh.SFXVolume);
		LoadStandardLeaderBoards();
	}
	
	void SetBusy()
	{
		isBusy = true;
		StartCoroutine("ResetBusy");
	}
	
	void BackToMainMenu()
	{
		audios.PlayOneShot(back,AudioManagerRefresh.SFXVolume);
		Fader.thisFader.FadeIn();
	}
	
	/// <summary>
	/// Called before each load so the previous page's rows are hidden while new data arrives.
	/// </summary>
	void HideEntries()
	{
		for (int i = 0; i < MAX_ROWS; ++i)
		{
			rows[i].SetActive(false);
		}
		
		divider.SetActive(false);
		rowPlayer.SetActive(false);
	}
	
	/// <summary>
	/// Fills one row per entry, then the player row; Entries.Count must be at most MAX_ROWS, since
	/// rows is indexed by entry. After a Down press that returns no entries, the previous index is
	/// restored and reloaded. Clearing scrollDownPressed at the end stops that reload from
	/// reverting again.
	/// </summary>
	void DisplayLeaderboardResults()
	{
		subTitle.text = isHighScore ? "HI SCORES " : "BEST COMBO";
		subTitlePrompt.text = isGlobal ? "GLOBAL LIST: " : "FRIENDS LIST: ";
		
		if (this.scrollDownPressed && leaderboardManager.Entries.Count <= 0)
		{
			this.currentLeaderboardIndex = this.previousLeaderboardIndex;
			this.LoadStandardLeaderBoards();
		}
		
		for (int i = 0; i < leaderboardManager.Entries.Count; ++i)
		{
			ShowEntry(i);
			
			// Text children are read in order as rank, name and value.
			Text[] texts = rows[i].GetComponentsInChildren<Text>();
			
			if (texts != null)
			{
				texts[0].text = "#" + leaderboardManager.Entries[i].Position.ToUpper();
				texts[1].text = leaderboardManager.Entries[i].Name;
				texts[2].text = leaderboardManager.Entries[i].Value.ToUpper();
			}
		}
		
		DisplayPlayerResults();
		
		scrollDownPressed = false;
	}
	
	void LoadStandardLeaderBoards()
	{
		subTitlePrompt.text = "LOADING...";
		subTitle.text = string.Empty;

		HideEntries();
		
		// Both modes request the top page and the player's own entry; the toggles show which mode
		// is active.
		if (isHighScore)
		{
			leaderboardManager.LoadTopMarathonHuntScores(currentLeaderboardIndex,isGlobal);
			leaderboardManager.LoadUserMarathonHuntScore(isGlobal);
			
			StartCoroutine("StartLoadLeaderbaordScores");
			
			toggle2.gameObject.SetActive(false);
			toggle1.gameObject.SetActive(true);
		}
		else
		{
			leaderboardManager.LoadTopMarathonHuntCombos(currentLeaderboardIndex,isGlobal);
			leaderboardManager.LoadUserMarathonHuntCombos(isGlobal);
			
			StartCoroutine("StartLoadLeaderbaordTimes");
			
			toggle1.gameObject.SetActive(false);
			toggle2.gameObject.SetActive(true);
		}
	}
	
	void ShowEntry(int index)
	{
		if (rows[index] != null)
		{
			rows[index].SetActive(true);
		}
	}
	
	/// <summary>
	/// With no entries nothing is shown. Otherwise the divider appears, plus the player row if
	/// UserEntry has a name, and both move under the last filled row. With 3 entries, the last row
	/// is at -90, the divider at -123.75 and the player row at -157.5.
	/// </summary>
	void DisplayPlayerResults()
	{
		if (leaderboardManager.Entries == null || leaderboardManager.Entries.Count <= 0)
		{
			return;
		}

		if (rowPlayer != null)
		{
			if (!string.IsNullOrEmpty(leaderboardManager.UserEntry.Name))
			{
				rowPlayer.SetActive(true);
			}
			
			divider.SetActive(true);
		}
		
		if (rowPlayer != null)
		{
			RectTransform temp = null;
			
			temp = divider.gameObject.GetComponent<RectTransform>();
			temp.anchoredPosition = new Vector3(rows[leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.x, rows[leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.y + (-33.75f));
			
			if (!string.IsNullOrEmpty(leaderboardManager.UserEntry.Name))
			{
				Text[] texts = rowPlayer.GetComponentsInChildren<Text>();
				
				if (texts != null)
				{
					texts[0].text = "#" + leaderboardManager.UserEntry.Position.ToUpper();
					texts[1].text = leaderboardManager.UserEntry.Name;
					texts[2].text = leaderboardManager.UserEntry.Value.ToUpper();
				}
				
				temp = rowPlayer.gameObject.GetComponent<RectTransform>();
				temp.anchoredPosition = new Vector3(rows[leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.x, rows[leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.y + (-67.5f));
			}
		}
	}
}
