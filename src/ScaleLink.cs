/*
 * Copies the linked image's local scale onto this RectTransform every frame, and does nothing
 * while no image is linked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleLink : MonoBehaviour {

    public Image LinkImage;

    private RectTransform myrectTransform;

    void Start()
    {
        myrectTransform = this.GetComponent<RectTransform>();
    }

    void Update()
    {
        if (LinkImage != null)
        {
            myrectTransform.localScale = LinkImage.rectTransform.localScale;
        }
    }
}
