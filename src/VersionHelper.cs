using UnityEngine;
using UnityEngine.UI;

public class VersionHelper : MonoBehaviour
{
    //increment version in here as well
    //r for release b for beta c for cert a for alpha
    private const string versionString = "VER 0.1.25A";
    private Text versionText;

    void Awake()
    {
        versionText = GetComponent<Text>();
        // The label is forced to upper case, so a lower-case stage letter still shows as a
        // capital.
        versionText.text = versionString.ToUpper();
    }
    
}
