/*
 * Shows or hides the sceneHolder object by switching its active state.
 */
using UnityEngine;

public class SceneRootManager : MonoBehaviour
{
    public GameObject sceneHolder;

    public void ShowScene()
    {
        sceneHolder.SetActive(true);
    }

    public void HideScene()
    {
        sceneHolder.SetActive(false);
    }
}
