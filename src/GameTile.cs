using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// A game tile
/// </summary>
[Serializable]
public class GameTile : ISerializable
{

    #region Constants

    public const float WIDTH = 48;
    public const float HEIGHT = 48;
    public const int WALL_TILE = 0;
    public const int GATE_TILE = 1;
    public const int FINISH_TILE = 2;
    public const int SAVE_TILE = 3;
    public const int BOOST_TILE = 4;
    public const int COLLECTIBLE_TILE = 5;
    public const int CHRONO_TILE = 7;
    public const int KEY_TILE = 8;
    public const int LOCK_TILE = 9;
    public const int WARP_TILE = 10;
    public const int ROTATE_TILE = 11;
    public const int HURT_TILE = 12; 
    public const int SCENERY_TILE = 13;
    public const int REVERSE_TILE = 14;
    public const int TARGET_TILE = 15;
    public const int RARE_COLLECTIBLE_TILE = 16;
    public const char SPLIT_DELIMITER = ',';

    #endregion Constants

    #region ISerializable

    // Constructor
    public GameTile()
    {
    }

    // Special constructor
    public GameTile(SerializationInfo info, StreamingContext ctxt)
        : this()
    {
        //Loop all fields and initialize them... note they need to be writable, a get-only field will crash the program
        PropertyInfo[] properties = this.GetType().GetProperties();
        // SerializationInfo.GetValue throws SerializationException for a name that is absent.
        // Files written before a property was added fail to load here.
        int len = properties.Length;
        for (int n = 0; n < len; n++)
        {
            properties[n].SetValue(this, info.GetValue(properties[n].Name, properties[n].PropertyType), null);
        }
    }

    #endregion ISerializable

    #region PropertyMethods

    /// <summary>
    /// Gets or sets the p.
    /// </summary>
    /// <value>
    /// The p.
    /// </value>
    public string P { get; set; }

    /// <summary>
    /// Gets or sets the idx.
    /// </summary>
    /// <value>
    /// The index.
    /// </value>
    public int Idx { get; set; }

    /// <summary>
    /// Gets or sets the x.
    /// </summary>
    /// <value>
    /// The x.
    /// </value>
    public float X { get; set; }

    /// <summary>
    /// Gets or sets the y.
    /// </summary>
    /// <value>
    /// The y.
    /// </value>
    public float Y { get; set; }

    /// <summary>
    /// Gets or sets the r.
    /// </summary>
    /// <value>
    /// The r.
    /// </value>
    public int R { get; set; }

    #endregion PropertyMethods

    #region Methods

    /// <summary>
    /// Initializes the game tile.
    /// </summary>
    /// <param name="pIndex">Index of the p.</param>
    /// <param name="pXpos">The p xpos.</param>
    /// <param name="pYPos">The p y position.</param>
    /// <param name="pR">The p r.</param>
    /// <param name="pP">The p.</param>
    public void InitGameTile(int pIndex, float pXpos, float pYPos, int pR, string pP)
    {
        this.Idx = pIndex;
        this.X = pXpos;
        this.Y = pYPos;
        this.R = pR;
        this.P = pP;
    }

    //Get the data to save
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        //P needs to be writable, otherwise it will crash the program when you try to save it
        PropertyInfo[] properties = this.GetType().GetProperties();
        int len = properties.Length;
        for (int n = 0; n < len; n++)
        {
            // Unlike GameData and LevelData, values are read by reflection, so every public
            // property is saved without needing a switch case. A property without a setter would
            // still be saved, but the constructor above would then fail when SetValue is called on
            // load.
            info.AddValue(properties[n].Name, properties[n].GetValue(this, null));
        }
    }

    #endregion Methods
}
