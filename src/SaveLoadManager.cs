/*
 * Persistent singleton that holds the loaded GameData and drives loading and saving through
 * coroutines that report to WaitManager. StartLoadData adds a wait entry, polls until
 * SaveLoadManagerRefresh exposes a WiiUSaveLoadManager, loads through it and then removes the
 * entry. StartSaveData serializes GameData to filePath when CanSave is set. CreateStorage allows
 * saving and marks a sync in progress, unless fakeLoad is set, in which case FakeLoad fills in
 * default data. The level-summary members read the Levels array and skip index 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using UnityEngine;
using System.Xml.Serialization;
using Assets.AssetsGearGauntlet.Scripts.Gameplay;
using Assets.AssetsGearGauntlet.Scripts.Core;
using WiiuUtils;
using UnityEngine.Serialization;
/// <summary>
/// Save Manager class for saving and loading XML files and using Wii U FS
/// </summary>
public class SaveLoadManager : MonoBehaviour
{
    public delegate void DataLoaded();
    public delegate void DataSaved();

    private const string CONTAINER = "GearGauntlet";
    private const string LEVEL_DATA = "LevelData";

    public GameData GameData;

    private string filePath;
    public bool fakeLoad;
    public static bool deleted;

    public bool DataSynced { get; set; }

    public bool CanSave { get; set; }

    public bool ShuttingDown { get; set; }
    public bool IsSyncing { get; set; }

    // this is how we're going to reference this to check if it's already instantiated
    static SaveLoadManager mInstance = null;

    public static SaveLoadManager Instance
    {
        get { 
            return mInstance;
        }
    }
	
    private int userIDPrevious = -1;

    public string CurrentLevelName
    {
        get
        {
            // Returns empty when nothing is loaded; otherwise CurrentLevel must be a valid index
            // into Levels.
            if(GameData == null || GameData.Levels == null)
            {
                return string.Empty;
            }

            return GameData.Levels[GameData.CurrentLevel].LevelName;
        }
    }

    /// <summary>
    /// Return World Name of Current LEvel
    /// </summary>
    public string CurrentWorldName
    {
        get
        {
            
            if(GameData == null || GameData.Levels == null)
            {
                return string.Empty;
            }

            return GameData.Levels[GameData.CurrentLevel].WorldName;
        }
    }

    /// <summary>
    /// Get Count of 'S' Grades
    /// </summary>
    public int GradeSCount
    {
        get
        {
            if(GameData == null || GameData.Levels == null || GameData.Levels.Length < 1)
            {
                return 0;
            }

            int retVal = 0;
            // skip zero because it is fluff data
            for(int index = 1; index < GameData.Levels.Length; index++)
            {
                // A level counts when its Grade equals 0 and index 0 is skipped, so grades
                // [0,0,2,0] give 2.
                if(GameData.Levels[index].Grade == 0)
                {
                    retVal++;
                }
            }

            return retVal;
        }
    }

    /// <summary>
    /// Unlike GradeSCount, this has no null check: GameData and its Levels must be loaded before it
    /// is called.
    /// </summary>
    public int WorldGradeSCount(int worldIndex)
    {
        int retVal = 0;
        // skip zero because it is fluff data
        for (int index = 1; index < GameData.Levels.Length; index++)
        {
            if (GameData.Levels[index].Grade == 0 && GameData.Levels[index].WorldIndex == worldIndex)
            {
                retVal++;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Get Count of collected Rare Items
    /// </summary>
    public int RareCount
    {
        get
        {
            if(GameData == null || GameData.Levels == null || GameData.Levels.Length < 1)
            {
                return 0;
            }

            int retVal = 0;

            // skip zero because it is fluff data
            for(int index = 1; index < GameData.Levels.Length; index++)
            {
                if(GameData.Levels[index].RareCollected)
                {
                    retVal++;
                }
            }

            return retVal;
        }
    }

    public int WorldRareCount(int worldIndex)
    {
        int retVal = 0;

        // skip zero because it is fluff data
        for (int index = 1; index < GameData.Levels.Length; index++)
        {
            // Same filter as RareCount but limited to one world; it also requires GameData to be
            // loaded.
            if (GameData.Levels[index].RareCollected && GameData.Levels[index].WorldIndex == worldIndex)
            {
                retVal++;
            }
        }

        return retVal;
    }

    //called first
    void Awake()
    {
        // A later duplicate destroys its whole GameObject, so only the first instance survives
        // scene loads.
        if (mInstance != null && mInstance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        mInstance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        IsSyncing = false;
        CanSave = false;
        // Tells Mono's XmlSerializer to use reflection rather than generated code.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    void Update()
    {
    }

    private bool CheckDatExist()
    {
        Debug.Log("SaveLoadManager: CheckDataExist");

        ISaveLoadManager saveLoadManager = SaveLoadManagerRefresh.Instance.saveLoadManager;

        // Only the platform save manager counts as existing data; with any other manager, or none,
        // this returns false and the async check polls again next frame.
        if(saveLoadManager != null && saveLoadManager.GetType() == typeof(WiiUSaveLoadManager))
        {
            WiiUSaveLoadManager wiiuSaveManager = (WiiUSaveLoadManager) saveLoadManager;

            wiiuSaveManager.LoadData();
            Debug.Log("SaveLoadManager: Data exists!");
            return true;
        }

        return false;
    }
     

    internal IEnumerator CheckDatExistAsync()
    {
        while (!CheckDatExist())
        {
            yield return null;
        }

        // Removes the wait entry that StartLoadData added, passing 0.5 as the argument.
        WaitManager.Instance.DecrementToQueue(0.5f);
    }


    public void StartLoadData()
    {
        WaitManager.Instance.IncrementToQueue();
        if(Application.platform != RuntimePlatform.XboxOne)
        {
            StartCoroutine("CheckDatExistAsync");
        }
    }

    /// <summary>
    /// Save Game Data, return true if saved, false if failed
    /// </summary>
    /// <returns></returns>
    bool SaveData()
    {
        GameData.Serialize(this.GameData, filePath);

        return true;
    }

    internal IEnumerator SaveDataAsync()
    {
        // SaveData returns true after one serialize, so this loop makes a single pass before
        // removing the wait entry.
        while (!SaveData())
        {
            yield return null;
        }
        WaitManager.Instance.DecrementToQueue(0.5f);
    }

    /// <summary>
    /// Start the Save Coroutine
    /// </summary>
    public void StartSaveData(bool silent=false)
    {
        // Nothing is saved until CreateStorage has set CanSave; FakeLoad and CorruptData clear it
        // again.
        if(!CanSave)
        {
            return;
        }

        if (Application.platform != RuntimePlatform.XboxOne)
        {
            if(!silent)
            {
                WaitManager.Instance.IncrementToQueue();
            }
            StartCoroutine("SaveDataAsync");
        }
    }

    public void CreateStorage()
    {
        if(fakeLoad)
        {
            FakeLoad();
            return;
        }

        CanSave = true;
        // IsSyncing stops a repeat call from adding another wait entry while one is in progress,
        // though CanSave is still set.
        if(IsSyncing)
        {
            return;
        }
        IsSyncing = true;

        Debug.Log("Somone is signed in");
        WaitManager.Instance.IncrementToQueue();
        
        if (!deleted)
        {
            userIDPrevious = UserManager.Instance.currentUser.Id;
            deleted = false;
        }
        else
        {
            // DelayStorage, the branch taken after DeleteUserSave, only waits one second.
            StartCoroutine("DelayStorage");
        }
    }
    // Private Methods
    private IEnumerator DelayStorage()
    {
        yield return new WaitForSeconds(1.0f);
    }
	
    public void FakeLoad()
    {
        CanSave = false;
        // CanSave is false here, so StartSaveData returns early and this default data is not
        // written.
        this.GameData = new GameData();
        this.GameData.InitGameData();
        this.GameData.InitDefaultData();
        Debug.Log("SaveLoadManager: FakeLoad init");
        GameObject rot = GameObject.Find("_MenuSceneRoot");

        IsSyncing = false;
    }

    private void CorruptData()
    {
        Debug.Log("SaveLoadManager: corrupt data init");
        // Unlike FakeLoad, this reinitialises the existing GameData object, which must not be
        // null.
        this.GameData.InitGameData();
        this.GameData.InitDefaultData();


        CanSave = false;
        GameObject rot = GameObject.Find("_MenuSceneRoot");
    }

    public void DeleteUserSave()
    {
        // Only sets the static flag; the next CreateStorage call then takes the DelayStorage
        // branch.
        deleted = true;
    }

    public void Cleanup()
    {
    }
}
