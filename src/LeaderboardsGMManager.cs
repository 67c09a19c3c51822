/*
 * Shows a paged leaderboard of ten rows, a divider and a player row, switching between an
 * attempts-left list and a speed-run list, and between a global and a nearest list. Awake picks
 * the leaderboard backend. Start routes audio and launches two coroutines: one hooks controller
 * events, the other builds the rows and issues the first load. Each button handler checks the fade
 * state and a 0.3-second busy flag, changes the mode or page, then calls LoadStandardLeaderBoards.
 * That method hides the rows, requests data and starts a coroutine that polls the backend before
 * filling the rows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LeaderboardsGMManager : BaseSceneManager {
	/// <summary>
	/// Vertical step between rows: row i sits i * -45 below resultsParent, so the tenth row (i = 9)
	/// is at -405.
	/// </summary>
	const float YADJUSTMENT = -45;
	/// <summary>
	/// Number of pooled rows; Entries.Count must not exceed this, because DisplayLeaderboardResults
	/// indexes rows by entry.
	/// </summary>
	const int MAX_ROWS = 10;

	AudioSource audios;

	AsyncOperation asyncMainMenu;

	/// <summary>
	/// Set in Awake and left null on Xbox One; the casts elsewhere require it to be both a
	/// WiiULeaderboardManager and a WiiULeaderboardUI.
	/// </summary>
	ILeaderboardManager leaderboardManager;

	GameObject[] rows;
	GameObject rowPlayer;
	GameObject divider;

	bool isGlobal = true;
	bool isSpeedRun = false;
	/// <summary>
	/// Set by SetBusy and cleared 0.3 seconds later by ResetBusy; while it is set, X, Y, Up and
	/// Down presses are ignored.
	/// </summary>
	bool isBusy;

	/// <summary>
	/// Marks that the pending load came from DownPressed, so DisplayLeaderboardResults can undo a
	/// page that comes back empty.
	/// </summary>
	bool scrollDownPressed;

	/// <summary>
	/// One-based rank of the first row on the page; it starts at 1 and moves only in steps of 10,
	/// so it takes values 1, 11, 21 and so on.
	/// </summary>
	uint currentLeaderboardIndex = 1;
	uint previousLeaderboardIndex = 1;

	public string returnMenu;
	public AudioClip back;
	public AudioClip toggle;
	public AudioClip accept;

	public GameObject rowPrefab;
	public GameObject rowPlayerPrefab;
	public GameObject dividerPrefab;

	public RectTransform resultsParent;

	public Text subTitlePrompt;
	public Text subTitle;

	public GameObject toggle1;
	public GameObject toggle2;
	public GameObject filter;

	InputWrapper input
	{
		get
		{
			return InputWrapper.Instance;
		}
	}

	/// <summary>
	/// When no WiiULeaderboardManager instance exists, a copy of the Resources prefab is created
	/// and its WiiULeaderboardUI component is used. Either way, the backend is linked to the
	/// Miiverse poster and reset before SetupRows issues its first load.
	/// </summary>
	void Awake()
	{
		if (Application.platform != RuntimePlatform.XboxOne)
		{
			if (WiiULeaderboardManager.Instance == null)
			{
				GameObject WiiULeaderboardResource = Resources.Load<GameObject>("wiiu/WiiURankingBoard");
				GameObject WiiUDownloadManagerNew = GameObject.Instantiate(WiiULeaderboardResource) as GameObject;
				leaderboardManager = WiiUDownloadManagerNew.GetComponent<WiiULeaderboardUI> ();
			}
			else
			{
				leaderboardManager = WiiULeaderboardManager.Instance;
			}
			
			if (leaderboardManager != null)
			{
				((WiiULeaderboardManager)leaderboardManager).wiiuPostToMiiverse = WiiUPostToMiiverse.instance;
				((WiiULeaderboardManager)leaderboardManager).FullReset(false);
			}
		}
	}

	protected override void Start()
	{
		audios = GetComponent<AudioSource>();

		// The same source is assigned to both the TV and the GamePad output, so sound effects play
		// on each.
		UnityEngine.WiiU.AudioSourceOutput.Assign(audios,UnityEngine.WiiU.AudioOutput.TV);
		UnityEngine.WiiU.AudioSourceOutput.Assign(audios,UnityEngine.WiiU.AudioOutput.GAME_PAD);

		base.Start();

		// Both coroutines are started by name, so renaming SetUpInput or SetupRows breaks these
		// calls without a compile error.
		StartCoroutine("SetUpInput");
		StartCoroutine("SetupRows");
	}

	void OnDestroy()
	{
		// Removes the same five handlers that SetUpInput adds; the null check covers the case
		// where the wrapper never appeared.
		if (input != null)
		{
			input.OnButtonBPressed -= ButtonBPressed;
			input.OnButtonYPressed -= ButtonYPressed;
			input.OnButtonXPressed -= ButtonXPressed;
			input.OnUpPressed -= UpPressed;
			input.OnDownPressed -= DownPressed;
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

	/// <summary>
	/// Polls once per frame until InputWrapper.Instance exists, then subscribes the handlers once.
	/// </summary>
	IEnumerator SetUpInput()
	{
		while (input == null)
		{
			yield return new WaitForEndOfFrame();
		}

		input.OnButtonBPressed += ButtonBPressed;
		input.OnButtonYPressed += ButtonYPressed;
		input.OnButtonXPressed += ButtonXPressed;
		input.OnUpPressed += UpPressed;
		input.OnDownPressed += DownPressed;
	}

	/// <summary>
	/// Everything that reads rows, divider or rowPlayer depends on this having run. It waits for
	/// rowPrefab, builds the ten rows, the divider and the player row, hides them all, requests the
	/// first page (rank 1, global, attempts left) and starts the wait coroutine.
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
		// By default the divider sits 33.75 below the last row and the player row 67.5 below it;
		// DisplayPlayerResults later moves both to follow the last filled row.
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

		leaderboardManager.LoadTopGauntletLives(currentLeaderboardIndex,isGlobal);
		// These assignments repeat the field defaults, so the first load matches the state that
		// EnteringScene also sets.
		isGlobal=true;
		isSpeedRun=false;

		((WiiULeaderboardManager)leaderboardManager).ForceRange(MAX_ROWS);
		StartCoroutine ("StartLoadLeaderbaordScores");
	}

	/// <summary>
	/// Polls every frame while the list or user load is running, stopping early if the backend
	/// reports an error. On an error other than downloadErrorNoData it starts the return to the
	/// main menu; DisplayLeaderboardResults still runs afterwards in every case.
	/// </summary>
	IEnumerator StartLoadLeaderbaordScores()
	{
		bool isError = false;

		while ((leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser) && !isError) {
			isError = ((WiiULeaderboardUI)leaderboardManager).IsError;
			yield return null;
		}

		if (isError || ((WiiULeaderboardUI)leaderboardManager).IsError) {
			yield return new WaitForEndOfFrame();
			if(!((WiiULeaderboardUI)leaderboardManager).downloadErrorNoData)
			{
				BackToMainMenu();
			}
		}

		DisplayLeaderboardResults();
	}

	/// <summary>
	/// Same body as StartLoadLeaderbaordScores; LoadStandardLeaderBoards starts this one for the
	/// attempts-left list.
	/// </summary>
	IEnumerator StartLoadLeaderbaordTimes()
	{
		bool isError = false;
		
		while ((leaderboardManager.IsLoadingList || leaderboardManager.IsLoadingUser) && !isError) {
			isError = ((WiiULeaderboardUI)leaderboardManager).IsError;
			yield return null;
		}

		if (isError || ((WiiULeaderboardUI)leaderboardManager).IsError) {
			yield return new WaitForEndOfFrame();
			if(!((WiiULeaderboardUI)leaderboardManager).downloadErrorNoData)
			{
				BackToMainMenu();
			}
		}

		DisplayLeaderboardResults();
	}

	/// <summary>
	/// Debounce: the busy flag lasts 0.3 seconds, so repeated presses within that window trigger
	/// one reload.
	/// </summary>
	IEnumerator ResetBusy()
	{
		yield return new WaitForSeconds(0.3f);
		isBusy = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Both branches act only while filter is active. Once the API call count passes
		// API_CALL_LIMIT, the toggles and filter are hidden, and Update does not show them again.
		// Below the limit, it shows toggle1 for attempts left and toggle2 for speed runs.
		if (((WiiULeaderboardUI)leaderboardManager).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT) {
			if (filter.activeSelf) {
				toggle1.SetActive (false);
				toggle2.SetActive (false);
				filter.SetActive (false);
			}
		} else {
			if (filter.activeSelf) {
				toggle1.SetActive (!isSpeedRun);
				toggle2.SetActive (isSpeedRun);
				filter.SetActive (true);
			}
		}
	}

	protected override void EnteringScene()
	{
		isSpeedRun = false;
		isGlobal = true;
		isBusy = false;
	}
	
	/// <summary>
	/// Runs as the fader's fade-in handler (see OnDestroy): once the screen is covered, it loads
	/// returnMenu through the base LoadScene coroutine.
	/// </summary>
	protected override void ExitingScene()
	{
		NextScene = returnMenu;
		StartCoroutine("LoadScene");
	}

	public void ButtonBPressed(object sender, EventArgs args)
	{
		// Input is ignored unless the fader is fully faded out and this object is active, so
		// presses during a transition do nothing.
		if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
		{
			return;
		}

		audios.PlayOneShot(back,AudioManagerRefresh.SFXVolume);
		BackToMainMenu();
	}

	void ButtonXPressed(object sender, EventArgs e)
	{
		// Over the API call limit, X and Y do nothing, which matches the hidden filter in Update.
		if (((WiiULeaderboardUI)leaderboardManager).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT) {
			return;
		}

		if (Fader.thisFader.State != Fader.FadeState.FaddedOut || !this.gameObject.activeInHierarchy)
		{
			return;
		}
		
		if (isBusy)
		{
			return;
		}
		
		SetBusy();
		
		// Switching mode always returns to the first page.
		currentLeaderboardIndex = 1;
		
		isSpeedRun = !isSpeedRun;
		
		audios.PlayOneShot(accept,AudioManagerRefresh.SFXVolume);
		LoadStandardLeaderBoards();
	}

	void ButtonYPressed(object sender, EventArgs e)
	{
		if (((WiiULeaderboardUI)leaderboardManager).GetAPICalls() > WiiULeaderboardUI.API_CALL_LIMIT) {
			return;
		}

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
		
		// Page 1 stays on page 1; otherwise the index moves back one page, e.g. 21 becomes 11.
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
		
		// There is no upper bound here: 11 becomes 21, and if that page comes back empty,
		// DisplayLeaderboardResults returns to 11.
		currentLeaderboardIndex += 10;
		
		audios.PlayOneShot(toggle,AudioManagerRefresh.SFXVolume);
		LoadStandardLeaderBoards();
	}

	void SetBusy()
	{
		isBusy = true;
		StartCoroutine("ResetBusy");
	}

	/// <summary>
	/// Starts the fade; ExitingScene, as the fade-in handler, then loads returnMenu.
	/// </summary>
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
	/// Fills one pooled row per entry, then the player row. If the load came from Down and returned
	/// no entries, the index reverts and a reload starts. Clearing scrollDownPressed at the end
	/// stops that reload from reverting again.
	/// </summary>
	void DisplayLeaderboardResults()
	{
		subTitle.text = isSpeedRun ? "SPEED RUN TIMES " : "ATTEMPTS LEFT";
		subTitlePrompt.text = isGlobal ? "GLOBAL LIST: " : "NEAREST LIST: ";

		if (this.scrollDownPressed && leaderboardManager.Entries.Count <= 0)
		{
			this.currentLeaderboardIndex = this.previousLeaderboardIndex;
			this.LoadStandardLeaderBoards();
		}

		for (int i = 0; i < leaderboardManager.Entries.Count; ++i)
		{
			ShowEntry(i);

			// Each row's Text children are read in order as rank, name and value.
			Text[] texts = rows[i].GetComponentsInChildren<Text>();
			
			if (texts != null)
			{
				texts[0].text = "#" + leaderboardManager.Entries[i].Position.ToUpper();
				texts[1].text = leaderboardManager.Entries[i].Name;

				if(!isSpeedRun) {
					texts[2].text = leaderboardManager.Entries[i].Value.ToUpper();
				} else {
					// Speed-run values are milliseconds. For "83456", 83.456 seconds gives minute
					// 1, second 23 and fff 456, shown as 01:23:456. When the milliseconds are
					// zero, the string "00" is passed instead; the 000 format does not pad a
					// string, so the result is 01:23:00.
					TimeSpan timer = TimeSpan.FromMilliseconds(double.Parse(leaderboardManager.Entries[i].Value));
					DateTime tempDate = new DateTime(timer.Ticks);
					string parsedTime = string.Format("{0:00}:{1:00}:{2:000}",  tempDate.Minute, tempDate.Second, double.Parse(tempDate.ToString("fff")) <= 0d ? "00" : tempDate.ToString("fff"));
					texts[2].text = parsedTime;
				}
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
		
		// The nearest list takes no page index and requests only the user-centred load; in both
		// modes ForceRange(MAX_ROWS) follows the load request.
		if (isSpeedRun)
		{
			if (isGlobal)
			{
				leaderboardManager.LoadGauntletTimes(currentLeaderboardIndex,isGlobal);
			}
			else
			{
				leaderboardManager.LoadUserGauntletTime(isGlobal);
			}

			((WiiULeaderboardManager)leaderboardManager).ForceRange(MAX_ROWS);
			StartCoroutine("StartLoadLeaderbaordScores");
			// toggle2 marks speed-run mode and toggle1 attempts-left mode, the same pairing that
			// Update uses.
			toggle2.gameObject.SetActive(true);
			toggle1.gameObject.SetActive(false);
		}
		else
		{
			if (isGlobal)
			{
				leaderboardManager.LoadTopGauntletLives(currentLeaderboardIndex,isGlobal);
			}
			else
			{
				leaderboardManager.LoadUserGauntletLives(isGlobal);
			}

			((WiiULeaderboardManager)leaderboardManager).ForceRange(MAX_ROWS);
			StartCoroutine("StartLoadLeaderbaordTimes");
			toggle1.gameObject.SetActive(true);
			toggle2.gameObject.SetActive(false);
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
	/// With no entries it returns early, leaving the divider and player row hidden by HideEntries.
	/// Otherwise the divider is shown, plus the player row when UserEntry has a name, and both move
	/// under the last filled row. With 4 entries, row 3 is at -135, the divider at -168.75 and the
	/// player row at -202.5.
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

					if(!isSpeedRun) {
						texts[2].text = leaderboardManager.UserEntry.Value.ToUpper();
					} else {
						// Same millisecond formatting as the table rows, e.g. "83456" shows as
						// 01:23:456.
						TimeSpan timer = TimeSpan.FromMilliseconds(double.Parse(leaderboardManager.UserEntry.Value));
						DateTime tempDate = new DateTime(timer.Ticks);
						string parsedTime = string.Format("{0:00}:{1:00}:{2:000}",  tempDate.Minute, tempDate.Second, double.Parse(tempDate.ToString("fff")) <= 0d ? "00" : tempDate.ToString("fff"));
						texts[2].text = parsedTime;
					}
				}

				temp = rowPlayer.gameObject.GetComponent<RectTransform>();
				temp.anchoredPosition = new Vector3(rows[leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.x, rows[leaderboardManager.Entries.Count - 1].GetComponent<RectTransform>().anchoredPosition.y + (-67.5f));
			}
		}
	}
}
