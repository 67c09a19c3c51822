using UnityEngine;
using System.Collections.Generic;

// Easier to create something we can query globally... 
public static class Globals
{
	// Mod: for QA testing - god mode demo, free save, end game splash screen
	public static bool IsGodMode = false;
    public static bool IsDemo = false;

    public static float OverscanBorder = 0.05f;
    /// <summary>
    /// LEFT is +1 and RIGHT is -1, the reverse of the usual x-axis sign.
    /// </summary>
    public static HorizontalDirection WorldHorizontalDirection = HorizontalDirection.RIGHT;
    public static bool beta = false;
    public static float TimeStepOriginal = 1f;
	
    // this should definately not be here...not sure where it should go?
    public enum Colour
    {
        WHITE = 0,
        BLACK,
        BLUE,
        YELLOW,
        RED,
        GREEN
    }

    public enum Difficulty
    {
        /// <summary>
        /// NONE is -1, outside the 0-based range, so exclude it before using a value as an index.
        /// </summary>
        NONE = -1,
        NORMAL = 0,
        HARD,
        INSANE,
        EASY
    }

    public enum HorizontalDirection
    {
        LEFT = 1,
        RIGHT = -1
    }
    
    public enum WorldDirection
    {
        /// <summary>
        /// Ordered clockwise on screen, so (value + 1) % 4 is a quarter turn clockwise.
        /// </summary>
        RIGHT = 0,
        DOWN,
        LEFT,
        UP
    }

    // ----------------------------------------------
    // Images
    public static Sprite[] levelImages1;
    public static Sprite[] levelImages2;
    public static Sprite[] levelImages3;
    public static Sprite[] levelImages4;
    public static Sprite[] gradelImages;
    public static Sprite[] rareImages;

    /// <summary>
    /// Starts empty, so the indexer throws KeyNotFoundException for any key not yet added.
    /// </summary>
    public static Dictionary<int, Sprite[]> LevelImages = new Dictionary<int, Sprite[]>();
}
