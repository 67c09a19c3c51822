/*
 * Keeps a menu option's hint text in step with the difficulty held by PlayGameMenuManager, polling
 * it every frame and rewriting the hint only when the value differs from the one last seen. A
 * click on the option also re-runs its OnSelect when the value has changed, so the new hint shows
 * at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class DifficultyOptionScript : MonoBehaviour 
{
	MenuOptionScript option;
	private bool set = false;
	
	public string EasyText;
	public string HardText;
	public string InsaineText;
	public string NormalText;

	/// <summary>
	/// NONE makes the first UpdateText call treat the difficulty as changed.
	/// </summary>
	private Globals.Difficulty lastOption = Globals.Difficulty.NONE;

	void  Start () 
	{
		option = GetComponent<MenuOptionScript>();
		
		
		option.GetComponent<Button>().onClick.AddListener(() => 
		                                  {
			UpdateText(true);
		});

		// Calling Update directly sets the hint before the first frame renders.
		Update();

	}
	
	
	void  Update () 
	{

		UpdateText();

	}

	private void UpdateText(bool select=false)
	{
		if (lastOption != PlayGameMenuManager.Difficulty)
		{
			// Only HARD, INSANE and NORMAL change the hint; any other value leaves the existing
			// text in place.
			switch(PlayGameMenuManager.Difficulty)
			{
			case Globals.Difficulty.HARD:
				option.HintText = HardText;
				break;
			case Globals.Difficulty.INSANE:
				option.HintText = InsaineText;
				break;
			case Globals.Difficulty.NORMAL:
				option.HintText = NormalText;
				break;
			}

			// Only the click listener passes true; the per-frame poll updates the text without
			// re-selecting.
			if (select)
				option.OnSelect(null);
		}
		lastOption = PlayGameMenuManager.Difficulty;
	}
	
	public void GauntletModeDifficultyText()
	{
		// Any GauntletLives value but 100 (gauntlet off) selects the fixed-difficulty hint.
		if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives != PlayGameMenuManager.GAUNTLET_MODE_OFF &&
		    option != null)
		{
			option.HintText = "DIFFICULTY LEVEL IS FIXED WHEN IN GAUNTLET MODE AND CANNOT BE ADJUSTED!";
		}
	}
}
