using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pauses game when player enters and shows a tutorial
/// </summary>
public class TutorialTrigger : MonoBehaviour
{
    /// <summary>
    /// Static list, so it outlives scenes and keeps every trigger that has ever started.
    /// </summary>
    public static List<TutorialTrigger> tutorialTriggers = new List<TutorialTrigger>();
    public int triggerIndex; //give me an index so I can find the tutorial that is associated with me which is set in resources folder Data/GUI/
    private bool isAlive;   //am I triggered
	// Use this for initialization
	void Start ()
    {
        isAlive = true;
        tutorialTriggers.Add(this);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Fires once per life; Reset re-arms every registered trigger.
    /// </summary>
    void OnTriggerEnter2D(Collider2D pOther)
    {
        if (isAlive)
        {
            //reset inputs so we dont skip the tutorial pages
            Input.ResetInputAxes();

            // Cleared before the game pauses so a second collider entering in the same step cannot
            // open the tutorial again.
            isAlive = false; //we are now dead

            GameManagerRefresh.Instance.ShowTutorial(triggerIndex); //show the tutorial
            GameManagerRefresh.Instance.HideHUD(); //hide the hud
            GameManagerRefresh.Instance.IsTutorialTrigger = true; //put back to false when tutorial is finished

            // A time scale of zero freezes physics and Time.deltaTime until the tutorial restores
            // it.
            Time.timeScale = 0; //pause the game
        }
    }

    public static void Reset()
    {
        foreach (TutorialTrigger lTutorial in tutorialTriggers)
        {
            lTutorial.isAlive = true;
        }
    }
}
