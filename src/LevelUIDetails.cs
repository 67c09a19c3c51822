using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel for the level to be played: world and level names, the level icon, the grade token and
/// the rare cog, from the sprite tables the logo scene loads into Globals.
/// </summary>
public class LevelUIDetails : MonoBehaviour
{
    public Text worldName;
    public Text levelName;
    public Image levelImage;
    public Image gradeImage;
    public Image rareImage;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        GameData data = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData;
        LevelData level = data.Levels[data.CurrentLevel];
        worldName.text = level.WorldName;
        levelName.text = level.LevelName;

        Sprite[] icons;
        int slot = (level.Index - 1) % 10;
        if (Globals.LevelImages.TryGetValue(level.WorldIndex - 1, out icons) && slot < icons.Length)
        {
            levelImage.sprite = icons[slot];
        }
        if (Globals.gradelImages != null && level.Grade < Globals.gradelImages.Length)
        {
            gradeImage.sprite = Globals.gradelImages[level.Grade];
        }
        int rare = level.RareCollected ? 1 : 0;
        if (Globals.rareImages != null && rare < Globals.rareImages.Length)
        {
            rareImage.sprite = Globals.rareImages[rare];
        }
    }
}
