/*
 * Holds a player's save state as public properties and converts it to and from BinaryFormatter
 * bytes, either in a file, a byte array or a Unity Resources asset. InitGameData sets the defaults
 * and creates the Levels array, and InitDefaultData then fills that array, so the two must run in
 * that order. The Check methods move UnlockedLevels, UnlockedWorlds and the gauntlet flag forward
 * from CurrentLevel, and CheckGauntletMode saves at once when it unlocks. Saving goes through
 * GetObjectData, which writes each public property under its own name, and loading runs the
 * special constructor, which reads each one back by that same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class GameData : ISerializable
{
    #region Constants

    private const int MAX_WORLDS = 4;
    /// <summary>
    /// Sets the length of the Levels array, so valid slots are 0 to 40; CheckUnlockedWorlds also
    /// compares against it.
    /// </summary>
    public const int MAX_LEVELS = 41;

    #endregion Constants

    #region Private Properties

    private static Dictionary<string, int> m_dictionary;

    #endregion Private Properties

    #region ISerializable

    // Constructor
    public GameData()
    {
    }

    // Special constructor
    public GameData(SerializationInfo info, StreamingContext ctxt)
        : this()
    {
        //Loop all fields and initialize them... note they need to be writable, a get-only field will crash the program
        PropertyInfo[] properties = this.GetType().GetProperties();
        // SerializationInfo.GetValue throws a SerializationException when a name is missing, so
        // any public property added here also has to be present in every stream loaded later.
        int len = properties.Length;
        for (int n = 0; n < len; n++)
        {
            // Each value is converted to the property's declared type, so the stream must hold a
            // value of a matching type under the property's exact name.
            properties[n].SetValue(this, info.GetValue(properties[n].Name, properties[n].PropertyType), null);
        }
    }

    #endregion ISerializable

    #region PropertyMethods

    public bool DataChanged { get; set; }
    public int UnlockedWorlds { get; set; }
    public int UnlockedLevels { get; set; }
    public int CurrentWorld { get; set; }
    public int CurrentLevel { get; set; }
    public bool GauntletModeUnlocked { get; set; }
    public bool GauntletModeNew { get; set; }
    /// <summary>
    /// Filled by InitDefaultData, where each entry's slot is its LevelData.Index; slot 0 is left
    /// null because indices start at 1.
    /// </summary>
    public LevelData[] Levels { get; set; }
    public bool BonusUnlocked { get; set; }
    public int GauntletLives { get; set; }
    public double TotalFinishTime { get; set; }
    public float SFXVolume { get; set; }
    public float MusicVolume { get; set; }
    public int BarrierGreenCount { get; set; }
    public int BarrierBlueCount { get; set; }
    public int BarrierRedCount { get; set; }
    public int BarrierYellowCount { get; set; }
    public int Difficulty { get; set; }

    #endregion PropertyMethods

    #region Methods

    public void InitGameData()
    {
        // Resets the shared counter that InitLevelData copies into Index and then increments, so
        // the next InitDefaultData run fills slots 1 to 40 again instead of running past the
        // array.
        LevelData.CurrentIndex = 1;
        // Must run before InitDefaultData, which writes into this array and would throw a
        // NullReferenceException if it were still null.
        this.Levels = new LevelData[MAX_LEVELS];
        this.DataChanged = false;
        this.UnlockedWorlds = 1;
        this.UnlockedLevels = 1;
        this.CurrentWorld = 1;
        this.CurrentLevel = 1;
        this.BonusUnlocked = false;
        this.GauntletModeUnlocked = false;
        // The volume defaults below are 0.2 and 0.3; TotalFinishTime is not set here and keeps its
        // current value.
        this.GauntletLives = 100;
        this.SFXVolume = 0.2f;
        this.MusicVolume = 0.3f;
        this.BarrierGreenCount = 0;
        this.BarrierBlueCount = 0;
        this.BarrierRedCount = 0;
        this.BarrierYellowCount = 0;
        this.Difficulty = 0;
        this.GauntletModeNew = true;

        this.UnlockedWorlds = 1;
        this.UnlockedLevels = 1;
    }

    /// <summary>
    /// Creates 40 LevelData entries in order and stores each one at the slot equal to its Index,
    /// which is 1 to 40 after InitGameData has reset the counter.
    /// </summary>
    internal void InitDefaultData()
    {
        LevelData data = null;
        //Add World 1:
        data = new LevelData();
        // The arguments are name, target score, target time and target attempts. The world comes
        // from Index inside InitLevelData: index 10 gives "1.0", which is world 1, while index 11
        // gives "1.1", which rounds up to world 2. The order of these calls therefore sets which
        // world each level belongs to.
        data.InitLevelData("FREE SPIRIT", 47710, 37000, 1);
        // data.Index is read after InitLevelData has set it, so each entry lands in its own slot
        // and never overwrites another.
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("GENTLE GUST", 38500, 23000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("SPRING ROOTS", 41800, 27000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("SANCTUARY", 60000, 40000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("THE GROVE", 84000, 31000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("BROKEN BRANCH", 36500, 30000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("THE WORM", 43500, 24000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("TWISTED TRUNK", 38000, 35000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("THE UNDERGROWTH", 36000, 30000, 1);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("EARTH SHAKER", 30500, 27000, 1);
        this.Levels[data.Index] = data;

        //Add World 2:
        data = new LevelData();
        data.InitLevelData("SNOW SLIDE", 51400, 34000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("ICICLE", 42800, 38000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("VALLEY GLACIER", 46200, 20000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("FROZEN WASTE", 64350, 38000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("FROST FANGS", 48400, 35000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("ICE DIAMOND", 37070, 24000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("SNOW STORM", 56650, 35000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("FROZEN REVERSE", 24750, 34000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("FROST HOLLOW", 403200, 65000, 2);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("CHAOS EMERALD", 59510, 25000, 2);
        this.Levels[data.Index] = data;

        //Add World 3:
        data = new LevelData();
        data.InitLevelData("BACKDRAFT", 55000, 40000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("WILD FIRE", 134200, 55000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("LAVA SURGE", 115500, 45000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("CINDER CONE", 103500, 65000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("ASHFALL", 77000, 60000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("SINTER SPRINGS", 120000, 70000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("SCORCHED EARTH", 91000, 80000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("MAGMA CHAMBER", 70400, 60000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("MOLTEN PEAK", 105000, 65000, 3);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("VOLCANIC ERUPTION", 79000, 80000, 3);
        this.Levels[data.Index] = data;

        //Add World 4:
        data = new LevelData();
        data.InitLevelData("WHIPLASH", 75000, 75000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("GEAR GORGE", 66000, 76000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("CHAOS CHASM", 70500, 65000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("TECTONIC TWIST", 88000, 80000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("BLITZ BREACH", 69000, 68000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("RIFT RUSH", 65000, 62000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("SEISMIC SPLIT", 115000, 90000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("THE LABYRINTH", 250000, 100000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("SOUL MACHINE", 258500, 140000, 5);
        this.Levels[data.Index] = data;

        data = new LevelData();
        data.InitLevelData("GEAR GAUNTLET", 768000, 150000, 5);
        this.Levels[data.Index] = data;
    }

    internal bool LoadGameDataAsync()
    {
        return true;
    }

    internal void CheckUnlockLevels(int maxLevels)
    {
        // Nothing unlocks while the gauntlet is open, once UnlockedLevels has passed maxLevels, or
        // in god mode.
        if (this.GauntletModeUnlocked == true || this.UnlockedLevels > maxLevels || Globals.IsGodMode == true)
        {
            return;
        }

        // Unlocks only when the player is on or past the highest unlocked level. For example,
        // UnlockedLevels 3 with CurrentLevel 3 gives 4, while CurrentLevel 2 leaves it at 3. Each
        // call unlocks at most one level.
        if (this.UnlockedLevels <= this.CurrentLevel)
        {
            if (this.CurrentLevel != 164)
            {
                this.UnlockedLevels++;
            }
        }
    }

    internal void CheckUnlockedWorlds(int maxLevels)
    {
        // The && binds tighter than ||, so this returns either in god mode or when the gauntlet is
        // open and UnlockedLevels is above maxLevels.
        if (this.GauntletModeUnlocked == true && this.UnlockedLevels > maxLevels || Globals.IsGodMode == true)
        {
            return;
        }

        if (this.CurrentLevel >= GameData.MAX_LEVELS)
        {
            // Uses integer division, so UnlockedWorlds must be non-zero; InitGameData sets it to
            // 1. For example, 84 unlocked levels across 2 worlds gives 42, which is greater than
            // 41, so the count of worlds becomes 3.
            if (this.GauntletModeUnlocked == false && (this.UnlockedLevels / this.UnlockedWorlds) > GameData.MAX_LEVELS)
            {
                this.UnlockedWorlds++;
            }
        }
    }

    public void CheckGauntletMode()
    {
        if (this.GauntletModeUnlocked == true)
        {
            return;
        }

        // Unlocking happens only once, because the early return above skips all later calls after
        // the flag is set.
        if (this.UnlockedLevels > 164 || Globals.IsGodMode == true)
        {
            this.GauntletModeUnlocked = true;
            // Writes the new flag to storage right away through the shared save manager, rather
            // than waiting for a later save.
            SaveLoadManagerRefresh.Instance.saveLoadManager.SaveData();
        }
    }

    /// <summary>
    /// Serializes the whole object into memory first and only then opens the file, so if
    /// serialization throws, the existing file is left as it was. FileMode.Create replaces any
    /// earlier contents. The method returns true or throws.
    /// </summary>
    public static bool Serialize(GameData objectInsatnce, string pPath)
    {
        System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        formatter.Serialize(memoryStream, objectInsatnce);
        byte[] buff = memoryStream.ToArray();
        memoryStream.Close();

        using (FileStream fs = new FileStream(pPath, FileMode.Create))
        {
            //Ensure that the position is reset to the beginning before writing
            fs.Position = 0;
            fs.Write(buff, 0, buff.Length);
        }
        return true;
    }

    public static byte[] Serialize(GameData objectInsatnce)
    {
        // Logs once for every call; the bytes it returns use the same format that
        // DeserializeExternal(byte[]) reads back.
        UnityEngine.Debug.Log("Getting the buffer dude");
        System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Position = 0;
        formatter.Serialize(memoryStream, objectInsatnce);
        byte[] buff = memoryStream.ToArray();
        memoryStream.Close();

        return buff;
    }

    public static GameData Deserialize(string pPath)
    {
        // pPath is a Resources-relative asset path, not a file path. Resources.Load returns null
        // when nothing is found, and reading .bytes then throws.
        var loadFile = Resources.Load<TextAsset>(pPath);
        MemoryStream memoryStream = new MemoryStream(loadFile.bytes);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF =
        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        //Ensure that the position is reset to the beginning before deserialization
        memoryStream.Position = 0;
        GameData data = null;
        data = (GameData)BF.Deserialize(memoryStream);
        memoryStream.Close();
        return data;
    }

    public static GameData DeserializeExternal(string pPath)
    {
        // FileMode.Open throws when the file does not exist, and the using block closes the handle
        // even if deserialization fails.
        using (FileStream fs = new FileStream(pPath, FileMode.Open))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            //Ensure that the position is reset to the beginning before deserialization
            fs.Position = 0;
            return (GameData)BF.Deserialize(fs);
        }
    }

    /// <summary>
    /// Reads back the byte array that Serialize(GameData) produces.
    /// </summary>
    public static GameData DeserializeExternal(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF =
             new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            //Ensure that the position is reset to the beginning before deserialization
            ms.Position = 0;
            return (GameData)BF.Deserialize(ms);
        }
    }

    /// <summary>
    /// Gets the value by the string key pased in. (MUST pass same value in as the property string)
    /// </summary>
    /// <param name="name">Name of the variable to get the value from</param>
    /// <returns>The object type to be cast by the caller</returns>
    public object GetValue(string name)
    {
        object value = null;
        // Covers all 18 public properties. A name that is not listed returns null, so a new
        // property has to be added here as well, or GetObjectData will store null for it.
        switch (name)
        {
            case "CurrentLevel":
                value = this.CurrentLevel;
                break;
            case "CurrentWorld":
                value = this.CurrentWorld;
                break;
            case "DataChanged":
                value = this.DataChanged;
                break;
            case "GauntletModeUnlocked":
                value = this.GauntletModeUnlocked;
                break;
            case "Levels":
                value = this.Levels;
                break;
            case "UnlockedLevels":
                value = this.UnlockedLevels;
                break;
            case "UnlockedWorlds":
                value = this.UnlockedWorlds;
                break;
            case "BonusUnlocked":
                value = this.BonusUnlocked;
                break;
            case "GauntletLives":
                value = this.GauntletLives;
                break;
            case "MusicVolume":
                value = this.MusicVolume;
                break;
            case "SFXVolume":
                value = this.SFXVolume;
                break;
            case "TotalFinishTime":
                value = this.TotalFinishTime;
                break;
            case "BarrierGreenCount":
                value = this.BarrierGreenCount;
                break;
            case "BarrierBlueCount":
                value = this.BarrierBlueCount;
                break;
            case "BarrierRedCount":
                value = this.BarrierRedCount;
                break;
            case "BarrierYellowCount":
                value = this.BarrierYellowCount;
                break;
            case "Difficulty":
                value = this.Difficulty;
                break;
            case "GauntletModeNew":
                value = this.GauntletModeNew;
                break;
        }
        return value;
    }

    //Get the data to save
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        //Make it grab only writeable (set) fields. You don't want a crash because a field is read only and you tried to save it
        PropertyInfo[] properties = this.GetType().GetProperties();
        int len = properties.Length;
        for (int n = 0; n < len; n++)
        {
            // Values are written by property name rather than by order, which lets the special
            // constructor read them back with the same names regardless of the order the
            // properties come in.
            info.AddValue(properties[n].Name, this.GetValue(properties[n].Name));
        }
    }

    #endregion Methods
}
