/*
 * Drives a Wii U leaderboard as a state machine that advances once per frame. The Load methods
 * reset state, choose a category and ranking mode, and set the download flag. Update then runs
 * initialisation, a one-time first upload, a per-category score upload and the download through
 * abstract hooks. Last, it copies the downloaded parallel arrays into the entries list. Subclasses
 * report progress through the protected in-progress, complete and error flags. Best scores are
 * kept in the save manager's level data for story categories and in PlayerPrefs for gauntlet ones,
 * and Awake keeps one persistent instance tied to a persistent login checker.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.AssetsGearGauntlet.Scripts.Gameplay;
using UnityEngine.WiiU;

/// <summary>
/// Wii u leaderboard manager.
/// Loads scores, and puts them into the entires list.
/// </summary>

public abstract class WiiULeaderboardManager : MonoBehaviour, ILeaderboardManager
{
	/// <summary>
	/// PlayerPrefs key: if it is missing or holds 0, Update treats the first upload as still
	/// pending and runs it before any other upload or download.
	/// </summary>
	public const string LEADERBOARD_FIRST_UPLOAD        = "set_name";
	/// <summary>
	/// Prefix joined with categoryString to form a per-category PlayerPrefs key; a missing key or 0
	/// means that category's score upload is pending.
	/// </summary>
	public const string LEADERBOARD_UPLOAD_             = "upload_score_";
    public const string LEADERBOARD_LOCAL_              = "local_score_";

    /// <summary>
    /// Gauntlet PlayerPrefs keys: a completion marker read by isLevelCompleted, plus the best lives
    /// and best time that GetBestScore reads and SaveBestScore writes.
    /// </summary>
    public const string LEADERBOARD_GAUNTLET_MODE_COMPLETED = "gauntlet_complete";
    public const string LEADERBOARD_GAUNTLET_MODE_LIVES     = "gauntlet_complete_lives";
    public const string LEADERBOARD_GAUNTLET_MODE_TIME      = "gauntlet_complete_time";


	
	/// <summary>
	/// Requests a download; Update starts it only once the earlier stages are done and while
	/// downloadComplete is false.
	/// </summary>
	public bool download;
	/// <summary>
	/// Forces the upload stage even when the category key says it was already uploaded; set by
	/// ForceUpload and cleared by Reset.
	/// </summary>
	public bool upload;

    /// <summary>
    /// Update returns at once while this is set.
    /// </summary>
    protected bool loggingOut;

    /// <summary>
    /// initialise asks for initLeaderboard and initialised stops it from running again.
    /// initialising or initialisationError blocks every later stage in Update.
    /// </summary>
    protected bool initialise = true;
    protected bool initialising;
    protected bool initialised;
    protected bool initialisationError;

    /// <summary>
    /// Each error flag halts Update at its own stage; FullReset clears them, and Reset clears
    /// downloadError only in the no-data case.
    /// </summary>
    protected bool firstUploadError;
    protected bool uploadError;
    protected bool downloadError;
    [HideInInspector]
    public bool downloadErrorNoData;

    /// <summary>
    /// Update sees a stage as running while its in-progress flag is set and as done once its
    /// complete flag is set; Reset clears both.
    /// </summary>
    protected bool firstUploading;
    protected bool uploading;
    protected bool downloading;
    protected bool downloadComplete;
    protected bool firstUploadComplete;
    protected bool uploadComplete;
    /// <summary>
    /// Set on application quit, which makes UserMovedOn true, so Update stops doing work.
    /// </summary>
    protected bool sceneDestroyed;

    //Score display stuff
	protected int[]		positionData;
	/// <summary>
	/// Parallel rows filled by the download: element i of positions, scores and names forms one
	/// entry. RefreshData walks positionData.Length rows, so the other two arrays must be at least
	/// that long.
	/// </summary>
	protected int[]		scoreData;
	protected string[]	namesData;
    /// <summary>
    /// Index of the local player's row in entries, or -1 when unknown; UserEntry ignores any value
    /// outside the list.
    /// </summary>
    protected int       playerIndex = -1;

    /// <summary>
    /// True when higher values rank first; SetCategory picks it per score type.
    /// </summary>
    protected bool      mOrderDesc = true;

    protected List<Entry> entries = new List<Entry>();

    public int[] PositionData
    {
        get { return positionData; }
    }
    public int[] ScoreData
    {
        get { return scoreData; }
    }
    public string[] NamesData
    {
        get { return namesData; }
    }
    public int PlayerIndex
    {
        get { return playerIndex; }
    }

    /// <summary>
    /// Counts only work that has started, unlike IsLoadingList, which also counts stages requested
    /// but not yet begun.
    /// </summary>
    public bool isBusy
    {
        get { return uploading || downloading || initialising; }
    }


    //arrcat between gauntlet, level time, score
    protected int                   mCategory;

    /// <summary>
    /// Set by SetCategory; decides which store GetBestScore, SaveBestScore and isLevelCompleted
    /// use.
    /// </summary>
    [HideInInspector]
    public ScoreType                scoreType;
    /// <summary>
    /// Set through SetMode or ForceRange; every Load method asks for 5 rows, either as a top-list
    /// page or as a list near the player.
    /// </summary>
    protected WiiUNexPlugin.RankingMode     mMode;
    protected int                           mRange;
    // The 1-based rank that a top list page starts at (the loads' next); a near list ignores it.
    protected uint                          mNext = 1;

	private int loadWaitCount = 0;

    /// <summary>
    /// Hooks that Update calls at most one per frame. Update calls a hook again each frame until it
    /// sets its stage's in-progress, complete or error flag.
    /// </summary>
    protected abstract void initLeaderboard();
    protected abstract void Upload();
    protected abstract void FirstUpload();
    protected abstract void Download();
    protected abstract bool IsPlayer(string playerName);
    protected abstract void LogOut();
    public abstract string ShareButtonLabel();

    public WiiUPostToMiiverse wiiuPostToMiiverse;


    /// <summary>
    /// -1 means nothing is forced; any value of 0 or more overrides GetBestScore until Reset sets
    /// it back to -1.
    /// </summary>
    private int bestScoreForced = -1;

    //leaderboard types
    public enum ScoreType 
    { 
        /// <summary>
        /// SetCategory offsets the category by 0, 100, 200 or 300 according to these values.
        /// </summary>
        Score = 0, 
        Time = 1,
        Gauntlet = 2,
        Marathon = 3,
    }
    
    /// <summary>
    /// Turns the 1-based level into a 0-based one and adds the type's offset. For example, level 3
    /// as Time gives category 102, sorted ascending, and Score level 3 gives category 2, sorted
    /// descending.
    /// </summary>
    public void SetCategory(int level, ScoreType _scoreType)
    {
        level -= 1;

        switch (_scoreType)
        {
            case ScoreType.Score:
                {
                    mCategory = level;

                    mOrderDesc = true;

                    break;
                }
            case ScoreType.Time:
                {
                    mCategory = level + 100;

                    mOrderDesc = false;

                    break;
                }
            case ScoreType.Gauntlet:
                {
                    mCategory = level + 200;

                    // Tested after the decrement, so cases 0 and 1 are gauntlet levels 1 and 2:
                    // lives sort descending, time ascending.
                    switch (level)
                    {
                        case 0:
                            {
                                mOrderDesc = true;
                                break;
                            }
                        case 1:
                            {
                                mOrderDesc = false;
                                break;
                            }
                        default:
                            {
                                mOrderDesc = false;
                                break;
                            }
                    }

                    break;
                }
            case ScoreType.Marathon:
                {
                    // Marathon leaves mOrderDesc as the previous call set it.
                    mCategory = level + 300;

                    //Won't be used for now!
                    break;
                }
        }



        scoreType = _scoreType;
        Debug.Log("WiiULeaderboardManager: set category: " + mCategory.ToString() + "," + level.ToString() + "," + _scoreType.ToString());
    }

    public string categoryString
    {
        get
        {
            // Four digits, zero-padded: category 201 gives "0201", which goes into the
            // per-category upload key.
            return mCategory.ToString("0000");
        }
    }

    public void SetMode(WiiUNexPlugin.RankingMode mode, int range)
    {
        Debug.Log("WiiULeaderboardManager: Set mode: " + mode.ToString() + " range: " + range.ToString());
        mMode = mode;
        mRange = range;
    }

    /// <summary>
    /// True after application quit or when this component or its GameObject is disabled; Update
    /// then does nothing.
    /// </summary>
    protected bool UserMovedOn()
    {
        return sceneDestroyed || !this.gameObject.activeSelf || !this.enabled;
    }

    /// <summary>
    /// Static, so it is shared by all managers and kept across scenes. Awake creates it from
    /// Resources only once and points it at this object's WiiULeaderboardUI.
    /// </summary>
    protected static WiiULeaderboardLoginChecker wiiuLeaderboardLoginChecker;

    public static WiiULeaderboardManager Instance;
    
    void Awake()
    {
        // A later manager destroys its own object, so the first instance stays the only one.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(this.gameObject);



        // The first time, the checker is instantiated from Resources; otherwise the existing
        // checker is rebound to this object's UI component.
        if (wiiuLeaderboardLoginChecker == null)
        {
            GameObject temp = Instantiate(Resources.Load("wiiu/WiiULeaderboardLoginChecker", typeof(GameObject))) as GameObject;

            if (temp != null)
            {
                wiiuLeaderboardLoginChecker = temp.GetComponent<WiiULeaderboardLoginChecker>();

                if (wiiuLeaderboardLoginChecker != null)
                {
                    wiiuLeaderboardLoginChecker.wiiULeaderboard = this.GetComponent<WiiULeaderboardUI>();

                    if (wiiuLeaderboardLoginChecker.wiiULeaderboard == null)
                    {
                        Debug.Log("Leaderboard: Problem setting up WiiULeaderboardLoginChecker: Could not find WiiULeaderboardUI component");
                    }
                }
                else
                {
                    Debug.Log("Leaderboard: Problem setting up WiiULeaderboardLoginChecker: Could not find WiiULeaderboardLoginChecker component");
                }
            }
            else
            {
                Debug.Log("Leaderboard: Problem setting up WiiULeaderboardLoginChecker: Could not load WiiULeaderboardLoginChecker from resources");
            }


        }
        else
        {
            wiiuLeaderboardLoginChecker.wiiULeaderboard = this.GetComponent<WiiULeaderboardUI>();

            if (wiiuLeaderboardLoginChecker.wiiULeaderboard == null)
            {
                Debug.Log("Leaderboard: Problem setting up WiiULeaderboardLoginChecker: Could not find WiiULeaderboardUI component. Unable to set to existing WiiULeaderboardLoginChecker");
            }
        }
    }

    void OnApplicationQuit()
    {
        // The flag is set before LogOut so that Update no longer advances any stage.
        sceneDestroyed = true;
        LogOut();
    }

    public void SetBestScoreForced(int score)
    {
        bestScoreForced = score;
    }

	/// <summary>
	/// A story level counts as completed when its stored best time is non-zero. The level index is
	/// rebuilt from the category: Score category 2 or Time category 102 both give Levels index 3.
	/// </summary>
	protected bool isLevelCompleted()
	{
		SaveLoadManagerRefresh instance = SaveLoadManagerRefresh.Instance;
		
		if (instance != null) 
        {
			ISaveLoadManager iManager = instance.saveLoadManager;
			
			if (iManager != null && iManager != null) 
            {
                if (scoreType == ScoreType.Score || scoreType == ScoreType.Time)
                {
                    //Get category which is the story level
                    int levelIndex = scoreType == ScoreType.Score ? mCategory + 1 : mCategory - 99;

                    int bestScore = iManager.GameData.Levels[levelIndex].BestScore;
                    int bestTime = (int)iManager.GameData.Levels[levelIndex].BestTime;


                    Debug.Log("Leaderboard: Checking if Level complete. Best Score: " + bestScore + ", best time: " + bestTime + ", returning " + (bestTime != 0));
                    return bestTime != 0;
                }
                else if (scoreType == ScoreType.Gauntlet)
                {
                    // True as soon as the key exists, whatever value it holds.
                    return PlayerPrefs.HasKey(LEADERBOARD_GAUNTLET_MODE_COMPLETED) || PlayerPrefs.GetInt(LEADERBOARD_GAUNTLET_MODE_COMPLETED) > 0;
                }
                else if (scoreType == ScoreType.Marathon)
                {
                    //Won't be used for now!
                    return false;
                }
            }
        }

		return false;
	}

    /// <summary>
    /// A forced value wins. Otherwise story categories read from the save data, and gauntlet
    /// categories 200 (lives) and 201 (time) read from PlayerPrefs. Any other case, including no
    /// save manager, returns 0.
    /// </summary>
    public int GetBestScore()
    {
        if (bestScoreForced > -1) return bestScoreForced;

        SaveLoadManagerRefresh instance = SaveLoadManagerRefresh.Instance;
        
        if (instance != null) 
        {
            ISaveLoadManager iManager = instance.saveLoadManager;
            
            if (iManager != null && iManager != null) 
            {
                if (scoreType == ScoreType.Score)
                {    
                    //Get category which is the story level
                    int levelIndex = mCategory + 1;
                    Debug.Log("Leaderboard: getting best score for level: " + levelIndex);
                    return iManager.GameData.Levels[levelIndex].BestScore;
                }
                else if (scoreType == ScoreType.Time)
                {
                    //Get category which is the story level
                    int levelIndex = mCategory - 99;
                    Debug.Log("Leaderboard: getting best times for level: " + levelIndex);
                    // The stored best time is truncated to a whole number.
                    return (int)iManager.GameData.Levels[levelIndex].BestTime;
                }
                else if (scoreType == ScoreType.Gauntlet)
                {
                    if (mCategory - 200 == 0)
                    {
                        int score = PlayerPrefs.GetInt(LEADERBOARD_GAUNTLET_MODE_LIVES);
                        Debug.Log("Leaderboard: getting gauntlet mode best recorded lives: " + score);
                        return score;
                    }
                    else if (mCategory - 200 == 1)
                    {
                        return PlayerPrefs.GetInt(LEADERBOARD_GAUNTLET_MODE_TIME);
                    }
                }
                else if (scoreType == ScoreType.Marathon)
                {
                    //Won't be used for now!
                    return 0;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Writes to the same store that GetBestScore reads. The save manager's SaveData runs for every
    /// score type once the manager is present.
    /// </summary>
    public void SaveBestScore(int nScore)
    {
        SaveLoadManagerRefresh instance = SaveLoadManagerRefresh.Instance;
        
        if (instance != null) 
        {
            ISaveLoadManager iManager = instance.saveLoadManager;
            
            if (iManager != null && iManager != null) 
            {
                if (scoreType == ScoreType.Score)
                {    
                    //Get category which is the story level
                    int levelIndex = mCategory + 1;
                    iManager.GameData.Levels[levelIndex].BestScore = nScore;
                }
                else if (scoreType == ScoreType.Time)
                {
                    //Get category which is the story level
                    int levelIndex = mCategory - 99;
                    iManager.GameData.Levels[levelIndex].BestTime = nScore;
                }
                else if (scoreType == ScoreType.Gauntlet)
                {
                    if (mCategory - 200 == 0)
                    {
                        PlayerPrefs.SetInt(LEADERBOARD_GAUNTLET_MODE_LIVES, nScore);
                    }
                    else if (mCategory - 200 == 1)
                    {
                        PlayerPrefs.SetInt(LEADERBOARD_GAUNTLET_MODE_TIME, nScore);
                    }

                    // Gauntlet values are flushed to storage straight away; the bool result is
                    // ignored and SaveData still runs below.
                    WiiUSaveWrapper.Save();
                }
                else if (scoreType == ScoreType.Marathon)
                {
                    //Won't be used for now!
                }

                iManager.SaveData();
            }
        }
    }



	/// <summary>
	/// Runs at most one stage per frame, in order: init, first upload, upload, download, refresh. A
	/// stage in progress or in error blocks all later ones; error flags stay set until FullReset,
	/// except a download that found no data, which Reset clears.
	/// </summary>
	void Update()
	{
        if (UserMovedOn()) return;

        if (loggingOut) return;

        if (!initialising && !initialisationError)
        {
            if (initialise && !initialised)
            {
                initLeaderboard();
            }
            else
            {
                // A missing key counts as pending, the same as a stored 0.
                bool firstUploadPending = !PlayerPrefs.HasKey(LEADERBOARD_FIRST_UPLOAD) || PlayerPrefs.GetInt(LEADERBOARD_FIRST_UPLOAD) == 0;

                if (!firstUploading && !firstUploadError)
                {
                    if (firstUploadPending && !firstUploadComplete)
                    {
                        FirstUpload();
                    }
                    else
                    {
                        if (!uploading && !uploadError)
                        {
                            // Pending when forced, or when this category's key is missing or 0;
                            // for example, level 3 times check "upload_score_0102".
                            bool uploadPending = upload || !PlayerPrefs.HasKey(LEADERBOARD_UPLOAD_ + categoryString) || PlayerPrefs.GetInt(LEADERBOARD_UPLOAD_ + categoryString) == 0;

                            // ForcePreventUpload sets uploadComplete, which skips this stage and
                            // lets the download go ahead.
                            if (uploadPending &&  !uploadComplete)
                            {
                                Upload();
                            }
                            else
                            {
                                if (!downloading && !downloadError)
                                {
                                    if (download && !downloadComplete)
                                    {
                                        // Set before Download so that IsLoadingList stays true
                                        // until RefreshData has copied the rows.
                                        refreshingData = true;
                                        Download();
                                    }
                                    else
                                    {
                                        // Runs once per download, because RefreshData clears
                                        // refreshingData. Rows are appended to entries, which only
                                        // Reset empties.
                                        if (downloadComplete && refreshingData)
                                        {
                                            RefreshData();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// Reset plus clearing of the upload, first-upload and download error flags and the share
    /// error; wiiuPostToMiiverse must be assigned.
    /// </summary>
    public void FullReset(bool enable)
    {
        Reset(enable);

        uploadError = false;

        firstUploadError = false;

        downloadError = false;
        downloadErrorNoData = false;

        wiiuPostToMiiverse.shareError = false;
    }

	/// <summary>
	/// Puts every stage back to not started and drops the loaded rows, player index and forced best
	/// score. It leaves category, mode, range, mNext and most error flags as they were.
	/// </summary>
	public void Reset(bool enable)
	{
        this.enabled = enable;

        initialise = true;
        initialised = false;

        firstUploading = false;
        firstUploadComplete = false;

        uploadComplete = false;
        uploading = false;
        upload = false;

        download = false;
        downloading = false;
        downloadComplete = false;


		loadWaitCount = 0;

        playerIndex = -1;

        bestScoreForced = -1;

        entries.Clear();

        // A download error that was the no-data case is cleared; any other download error stays
        // set.
        downloadError = downloadError && !downloadErrorNoData;
        downloadErrorNoData = false;
	}

	public void ForceUpload()
	{
		upload = true;
	}

    /// <summary>
    /// Marks the upload as done without uploading, so Update moves straight on to the download.
    /// </summary>
    public void ForcePreventUpload()
    {
        uploadComplete = true;
    }

	public void ForceRange(int range)
	{
		mRange = range;
	}

    /// <summary>
    /// Builds one Entry per row, turning position and score into strings, and appends each to
    /// entries.
    /// </summary>
    protected void RefreshData()
    {   
        for (int i = 0; i < positionData.Length; ++i)
        {
            Entry entry = new Entry(NamesData[i], PositionData[i].ToString(), ScoreData[i].ToString());
            
            entries.Add(entry);
        }

        refreshingData = false;
    }

    bool refreshingData;

    /// <summary>
    /// world and isGlobal are not read. mNext is set before Reset, which leaves it alone, so the
    /// page starts at rank next.
    /// </summary>
    public void LoadTopScores(int world, int level, uint next, bool isGlobal)
    {
        mNext = next;
        Reset(true);

        SetCategory(level, WiiULeaderboardManager.ScoreType.Score);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_RANGE, 5);


        download = true;
    }

    public void LoadUserScore(int world, int level, bool isGlobal)
    {
        Reset(true);

        SetCategory(level, WiiULeaderboardManager.ScoreType.Score);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_NEAR, 5);

        download = true;
    }

    /// <summary>
    /// Here Reset runs after SetCategory and SetMode; Reset does not touch either, so the result
    /// matches the other Load methods.
    /// </summary>
    public void LoadBestTimes(int world, int level, uint next, bool isGlobal)
    {
        mNext = next;
        SetCategory(level, WiiULeaderboardManager.ScoreType.Time);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_RANGE, 5);

        Reset(true);

        download = true;
    }

    public void LoadUserTime(int world, int level, bool isGlobal)
    {
        Reset(true);

        SetCategory(level, WiiULeaderboardManager.ScoreType.Time);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_NEAR, 5);

        download = true;
    }

    /// <summary>
    /// Gauntlet level 1 maps to category 200, sorted descending; the time loads use level 2, which
    /// is category 201, sorted ascending.
    /// </summary>
    public void LoadTopGauntletLives(uint next, bool isGlobal)
    {
        mNext = next;
        Reset(true);

        SetCategory(1, WiiULeaderboardManager.ScoreType.Gauntlet);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_RANGE, 5);

        download = true;
    }

    public void LoadUserGauntletLives(bool isGlobal)
    {
        Reset(true);

        SetCategory(1, WiiULeaderboardManager.ScoreType.Gauntlet);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_NEAR, 5);

        download = true;
    }

    public void LoadGauntletTimes(uint next, bool isGlobal)
    {
        mNext = next;
        Reset(true);

        SetCategory(2, WiiULeaderboardManager.ScoreType.Gauntlet);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_RANGE, 5);

        download = true;
    }

    public void LoadUserGauntletTime(bool isGlobal)
    {
        Reset(true);

        SetCategory(2, WiiULeaderboardManager.ScoreType.Gauntlet);

        SetMode(WiiUNexPlugin.RankingMode.RANKING_MODE_NEAR, 5);

        download = true;
    }

    public void LoadTopMarathonHuntScores(uint next, bool isGlobal)
    {
    }

    public void LoadUserMarathonHuntScore(bool isGlobal)
    {
    }

    public void LoadTopMarathonHuntCombos(uint next, bool isGlobal)
    {
    }

    public void LoadUserMarathonHuntCombos(bool isGlobal)
    {
    }
    
    /// <summary>
    /// The setter replaces the list that RefreshData appends to and Reset clears.
    /// </summary>
    public List<Entry> Entries
	{
		get 
		{
			return entries;
		}
		set 
		{
			entries = value;
		}
	}
    
	/// <summary>
	/// Only indices from 0 to Count-1 are read or written. Otherwise get returns a new Entry and
	/// set does nothing.
	/// </summary>
	public Entry UserEntry
	{
		get 
		{
			if (playerIndex >= 0 && playerIndex < entries.Count)
			{
				return entries[playerIndex];
			}

			return new Entry();
		}
        set
        {
            if (playerIndex >= 0 && playerIndex < entries.Count)
            {
                entries[playerIndex] = value;
            }
        }
	}

	/// <summary>
	/// True from the moment any stage is requested until its rows are copied. For example, right
	/// after LoadTopScores, initialise &amp;&amp; !initialised is already true. The setter does
	/// nothing.
	/// </summary>
	public bool IsLoadingList 
	{
		get
		{
            return initialise && !initialised
                || initialising
                || upload && !uploadComplete
                || uploading
                || download && !downloadComplete
                || downloading
                || refreshingData;
		}
		set
		{
			
		}
		
	}
	
	/// <summary>
	/// Same value as IsLoadingList; the setter ignores what it is given.
	/// </summary>
	public bool IsLoadingUser 
	{
		get
		{
            return IsLoadingList;
		}
		set
		{
			
		}
	}
	
	/// <summary>
	/// Name of the last row, or an empty string when there are no rows; the setter does nothing.
	/// </summary>
	public string LastEntry
	{
		get 
		{
			if (entries.Count > 0)
			{
				return entries[entries.Count - 1].Name;
			}
			
			return string.Empty;
		}
		set
		{
			
		}
	}
}
