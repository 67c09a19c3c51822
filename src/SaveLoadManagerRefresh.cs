using System.Collections;
using UnityEngine;
using Assets.AssetsGearGauntlet.Scripts.Core;
using Assets.AssetsGearGauntlet.Scripts.Gameplay;

/// <summary>
/// The persistent save manager the game uses: it holds the platform's ISaveLoadManager, creates its
/// storage, saves progress and answers the progress queries from the game data.
/// </summary>
public class SaveLoadManagerRefresh : MonoBehaviour
{
    public delegate void UserProcessFinished();

    public event UserProcessFinished OnUserProcessFinished;

    public static SaveLoadManagerRefresh Instance { get; private set; }

    public ISaveLoadManager saveLoadManager;

    private GameData Data
    {
        get { return saveLoadManager.GameData; }
    }

    public string CurrentLevelName
    {
        get { return Data == null || Data.Levels == null ? string.Empty : Data.Levels[Data.CurrentLevel].LevelName; }
    }

    public string CurrentWorldName
    {
        get { return Data == null || Data.Levels == null ? string.Empty : Data.Levels[Data.CurrentLevel].WorldName; }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (Application.platform == RuntimePlatform.WiiU)
        {
            saveLoadManager = new WiiUSaveLoadManager();
        }
        else
        {
            saveLoadManager = new PCSaveLoadManager();
        }
    }

    /// <summary>
    /// Reads the saved data, or creates it, then tells the listeners that the data is ready.
    /// </summary>
    public void CreateStorage()
    {
        saveLoadManager.CreateStorage();
        if (OnUserProcessFinished != null)
        {
            OnUserProcessFinished();
        }
    }

    /// <summary>
    /// Saves the game data; with showIcon the doors' wait icon shows for half a second.
    /// </summary>
    public void SaveProgress(bool showIcon = true)
    {
        if (showIcon && DoorAnimRefresh.Instance != null)
        {
            DoorAnimRefresh.Instance.SetSpinner(true);
            StartCoroutine(HideIcon());
        }
        saveLoadManager.SaveData();
    }

    private IEnumerator HideIcon()
    {
        yield return new WaitForSeconds(0.5f);
        if (DoorAnimRefresh.Instance != null)
        {
            DoorAnimRefresh.Instance.SetSpinner(false);
        }
    }

    /// <summary>
    /// The number of levels of the world (1-based) that have been finished, 0 to 10.
    /// </summary>
    public int LevelPercent(int world)
    {
        return CountLevels(world, level => level.BestTime > 0);
    }

    public int WorldRareCount(int world)
    {
        return CountLevels(world, level => level.RareCollected);
    }

    public int WorldGradeSCount(int world)
    {
        return CountLevels(world, level => level.Grade == 0);
    }

    private int CountLevels(int world, System.Predicate<LevelData> test)
    {
        int count = 0;
        for (int index = 1; index < Data.Levels.Length; index++)
        {
            if (Data.Levels[index].WorldIndex == world && test(Data.Levels[index]))
            {
                count++;
            }
        }
        return count;
    }
}
