/*
 * Lives across scene loads and each frame calls CheckNEX on the assigned leaderboard UI, if one is
 * set.
 */
using UnityEngine;

public class WiiULeaderboardLoginChecker : MonoBehaviour 
{
    public WiiULeaderboardUI wiiULeaderboard;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        if (wiiULeaderboard != null)
            wiiULeaderboard.CheckNEX();
    }
}
