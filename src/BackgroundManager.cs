/*
 * Keeps one background object active at a time and remembers its index in a static field, so the
 * choice outlives scene loads. Each new instance reapplies that index in Start.
 */
using UnityEngine;

/// <summary>
/// Manager for the background images, Persists theworld background being used
/// </summary>
public class BackgroundManager : MonoBehaviour
{

    public static BackgroundManager thisBackgroundManager = null;
    public static int CurrentBackgroundPlaying;
    public GameObject[] Backgrounds;

	// Use this for initialization
	void Start ()
    {
        thisBackgroundManager = this;
        SetActiveBackground(BackgroundManager.CurrentBackgroundPlaying);
	}

    public void SetActiveBackground(int idx)
    {
        // An out-of-range index, such as -1 or Backgrounds.Length, changes nothing, not even the
        // stored index.
        if (idx >= 0 && idx < Backgrounds.Length)
        {
            BackgroundManager.CurrentBackgroundPlaying = idx;
            for (int i = 0; i < Backgrounds.Length; i++)
            {
                if (i != idx)
                {
                    Backgrounds[i].SetActive(false);
                }
                else
                {
                    Backgrounds[i].SetActive(true);
                }
            }
        }
    }
}
