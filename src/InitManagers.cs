using UnityEngine;

/// <summary>
/// The persistent boot object. SetPresenceString reports what the player is doing (rich presence);
/// the console has no presence service, so it is logged.
/// </summary>
public class InitManagers : MonoBehaviour
{
    public static InitManagers Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetPresenceString(string presence)
    {
        Debug.Log("InitManagers: presence " + presence);
    }
}
