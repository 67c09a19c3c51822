/*
 * Enlarges a UI button and recolours an optional companion Text while the button is the
 * EventSystem's selected object, and makes pointer hover select it. Selection callbacks set scale
 * and text colour at once. Update polls the current selection each frame and swaps between the
 * button's original ColorBlock and a flattened copy whose every state uses the normal colour, with
 * colourBlockSelected recording which block is applied so each swap happens once per change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSelectedHelper : MonoBehaviour, ISelectHandler, IPointerEnterHandler,IDeselectHandler {

	private const float NORMAL_SCALE = 1f;
	private const float SELECTEDL_SCALE = 1.1f;

	private Button mButton;

	private ColorBlock normalBlock;
	private ColorBlock deselectedBlock;

    /// <summary>
    /// -1 means the colour blocks are not captured yet, 0 means the original block is applied and 1
    /// means the flattened block is applied.
    /// </summary>
    private int colourBlockSelected = -1;

	public Text extraText;

	public void OnPointerEnter(PointerEventData eventData)
	{

		if (EventSystem.current != null)
		{
			// Selecting on hover sends mouse input through the same OnSelect and OnDeselect path
			// that controller navigation uses.
			EventSystem.current.SetSelectedGameObject (this.gameObject);
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		// The button comes from the event's selected object rather than mButton, so this works
		// before Update has cached anything.
		Button button = eventData.selectedObject.GetComponent<Button>();
		button.transform.localScale = new Vector3(SELECTEDL_SCALE, SELECTEDL_SCALE, SELECTEDL_SCALE);
		if (extraText != null)
		{
			extraText.color = button.colors.highlightedColor;
		}
	}

	public void OnDeselect(BaseEventData eventData)
	{
		Button button = eventData.selectedObject.GetComponent<Button>();
		button.transform.localScale = new Vector3(NORMAL_SCALE, NORMAL_SCALE, NORMAL_SCALE);
		if (extraText != null)
		{
			extraText.color = button.colors.normalColor;
		}
	}

    private void Update()
    {
        if (mButton == null)
            mButton = GetComponent<Button>();

        if (mButton == null)
            return;

        // The button's colours are captured once, on the first frame a Button is found; later
        // frames reuse normalBlock.
        if (colourBlockSelected < 0)
        {
            normalBlock = mButton.colors;
            // Every state in the copy takes normalColor, so a deselected button shows no
            // highlight, press or disabled tint.
            deselectedBlock = new ColorBlock();
            deselectedBlock.colorMultiplier = normalBlock.colorMultiplier;
            deselectedBlock.fadeDuration = normalBlock.fadeDuration;
            deselectedBlock.pressedColor = normalBlock.normalColor;
            deselectedBlock.highlightedColor = normalBlock.normalColor;
            deselectedBlock.disabledColor = normalBlock.normalColor;
            deselectedBlock.normalColor = normalBlock.normalColor;
            colourBlockSelected = 0;
        }

        EventSystem eventSystem = EventSystem.current;
        if(eventSystem != null)
        {
            if (eventSystem.currentSelectedGameObject != gameObject)
            {
                // This runs only on the first frame after losing selection: state 0 leads to
                // resetting the scale and applying deselectedBlock, and the state becomes 1.
                if(colourBlockSelected == 0)
                {
                    mButton.transform.localScale = new Vector3(NORMAL_SCALE, NORMAL_SCALE, NORMAL_SCALE);
                    if (extraText != null)
                    {
                        extraText.color = mButton.colors.normalColor;
                    }
                    mButton.colors = deselectedBlock;
                    colourBlockSelected = 1;
                }
            }
            else
            {
                // Regaining selection restores the original block so highlight and press colours
                // show again.
                if (colourBlockSelected == 1)
                {
                    mButton.colors = normalBlock;
                    colourBlockSelected = 0;
                }
            }
        }
    }
}
