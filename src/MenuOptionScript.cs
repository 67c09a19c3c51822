using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A menu option on a Button: it can be selected and clicked from code, and shows its hint text in
/// hintLabel while it is selected.
/// </summary>
public class MenuOptionScript : MonoBehaviour, ISelectHandler
{
    private string hintText;
    public Text hintLabel;

    // A hint set while the option is selected shows at once.
    public string HintText
    {
        set
        {
            hintText = value;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
            {
                OnSelect(null);
            }
        }
    }

    public void SetSelected()
    {
        EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void Click()
    {
        GetComponent<Button>().onClick.Invoke();
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (hintLabel != null)
        {
            hintLabel.text = hintText;
        }
    }
}
