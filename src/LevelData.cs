using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Level Data
/// </summary>
[Serializable]
public class LevelData : ISerializable
{
    #region Constants

    /// <summary>
    /// A counter shared by all instances. Each InitLevelData call takes it as Index and then
    /// increments it; GameData.InitGameData resets it to 1.
    /// </summary>
    public static int CurrentIndex = 1;

    #endregion Constants

    #region Private Properties

    private static Dictionary<string, int> m_dictionary;

    private const string LOKI_TREE = "LOKI TREE";
    private const string SHARD_CAVES = "SHARD CAVES";
    private const string DAMNED_INFERNO = "DAMNED INFERNO";
    private const string INFINITE_GEAR = "INFINITE GEAR";

    #endregion Private Properties

    #region ISerializable

    // Constructor
    public LevelData()
    {
    }

    // Special constructor
    public LevelData(SerializationInfo info, StreamingContext ctxt)
        : this()
    {
        //Loop all fields and initialize them... note they need to be writable, a get-only field will crash the program
        PropertyInfo[] properties = this.GetType().GetProperties();
        int len = properties.Length;
        for (int n = 0; n < len; n++)
        {
            properties[n].SetValue(this, info.GetValue(properties[n].Name, properties[n].PropertyType), null);
        }
    }

    #endregion ISerializable

    #region PropertyMethods

    /// <summary>
    /// Gets or sets the name of the level.
    /// </summary>
    /// <value>
    /// The name of the level.
    /// </value>
    public string LevelName { get; set; }

    /// <summary>
    /// Gets or sets the name of the world.
    /// </summary>
    /// <value>
    /// The name of the world.
    /// </value>
    public string WorldName { get; set; }

    /// <summary>
    /// Gets or sets the grade.
    /// </summary>
    public int Grade { get; set; }

    /// <summary>
    /// Gets or sets the index of the world.
    /// </summary>
    /// <value>
    /// The index of the world.
    /// </value>
    public int WorldIndex { get; set; }

    /// <summary>
    /// Gets or sets the target score.
    /// </summary>
    /// <value>
    /// The target score.
    /// </value>
    public int TargetScore { get; set; }

    /// <summary>
    /// Gets or sets the target time.
    /// </summary>
    /// <value>
    /// The target time.
    /// </value>
    public double TargetTime { get; set; }

    /// <summary>
    /// Gets or sets the target attempts.
    /// </summary>
    /// <value>
    /// The target attempts.
    /// </value>
    public int TargetAttempts { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [rare collected].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [rare collected]; otherwise, <c>false</c>.
    /// </value>
    public bool RareCollected { get; set; }

    /// <summary>
    /// Gets or sets the index. The ID
    /// </summary>
    /// <value>
    /// The index.
    /// </value>
    public int Index { get; set; }

    /// <summary>
    /// Gets or sets the best score.
    /// </summary>
    /// <value>
    /// The best score.
    /// </value>
    public int BestScore { get; set; }

    /// <summary>
    /// Gets or sets the best time.
    /// </summary>
    /// <value>
    /// The best time.
    /// </value>
    public double BestTime { get; set; }

    public int Attempts { get; set; }

    #endregion PropertyMethods

    #region Methods

    /// <summary>
    /// Initializes the level data.
    /// </summary>
    /// <param name="levelName">Name of the level.</param>
    /// <param name="targetScore">The target score.</param>
    /// <param name="targetTime">The target time.</param>
    /// <param name="targetAttempts">The target attempts.</param>
    public void InitLevelData(string levelName, int targetScore, double targetTime, int targetAttempts)
    {
        this.LevelName = levelName;
        // Every level starts at Grade 4. Attempts is not assigned here, so it keeps whatever the
        // instance already held, which is 0 for a new instance.
        this.Grade = 4;
        this.TargetScore = targetScore;
        this.TargetTime = targetTime;
        this.TargetAttempts = targetAttempts;
        this.RareCollected = false;
        this.Index = CurrentIndex;
        this.BestScore = 0;
        this.BestTime = 0;

        //Grab rounded version for trim
        string[] roundUp = (Index * 0.1f).ToString("0.0", CultureInfo.InvariantCulture).Split('.');
        if (roundUp.Length == 2)
        {
            WorldIndex = Convert.ToInt32(roundUp[0]); //(*0.1) ensures each tens is batched, example: 42 will convert to int 4

            // A non-zero tenth rounds up, so each world takes ten indices ending on a multiple of
            // ten. Index 10 gives "1.0" and world 1, Index 11 gives "1.1" and world 2, and Index
            // 40 gives world 4.
            if (Convert.ToInt32(roundUp[1]) != 0)
            {
                WorldIndex++;
            }
        }
        // Only worlds 1 to 4 have names. Index 0 gives WorldIndex 0, and Index 41 or more gives 5
        // or more; in those cases WorldName keeps its previous value.
        switch (WorldIndex)
        {
            case 1:
                WorldName = LOKI_TREE;
                break;
            case 2:
                WorldName = SHARD_CAVES;
                break;
            case 3:
                WorldName = DAMNED_INFERNO;
                break;
            case 4:
                WorldName = INFINITE_GEAR;
                break;
        }
        // Incremented after Index has been taken, so the next call gets the following slot.
        LevelData.CurrentIndex++;
    }

    /// <summary>
    /// Gets the value by the string key pased in. (MUST pass same value in as the property string)
    /// </summary>
    /// <param name="name">Name of the variable to get the value from</param>
    /// <returns>The object type to be cast by the caller</returns>
    public object GetValue(string name)
    {
        // Case labels must match property names exactly. An unknown name returns null.
        object value = null;
        switch (name)
        {
            case "LevelName":
                value = this.LevelName;
                break;
            case "WorldName":
                value = this.WorldName;
                break;
            case "Grade":
                value = this.Grade;
                break;
            case "WorldIndex":
                value = this.WorldIndex;
                break;
            case "TargetScore":
                value = this.TargetScore;
                break;
            case "TargetAttempts":
                value = this.TargetAttempts;
                break;
            case "RareCollected":
                value = this.RareCollected;
                break;
            case "Index":
                value = this.Index;
                break;
            case "BestScore":
                value = this.BestScore;
                break;
            case "BestTime":
                value = this.BestTime;
                break;
            case "TargetTime":
                value = this.TargetTime;
                break;
            case "Attempts":
                value = this.Attempts;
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
            // Values come from the switch in GetValue, not from reflection. A new property needs a
            // case there, or it is saved as null.
            info.AddValue(properties[n].Name, this.GetValue(properties[n].Name));
        }
    }

    #endregion Methods
}
