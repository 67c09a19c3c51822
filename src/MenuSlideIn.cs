using UnityEngine;

/// <summary>
/// Slides a pop-up panel from offset to its place over slideTime seconds of real time once it is
/// shown; Reset puts it back at the start of the slide.
/// </summary>
public class MenuSlideIn : MonoBehaviour
{
    public Vector2 offset = new Vector2(0f, -1080f);
    public float slideTime = 0.25f;

    private RectTransform rect;
    private Vector2 home;
    private float progress;

    void Update()
    {
        if (progress < 1f)
        {
            Place(Mathf.MoveTowards(progress, 1f, Time.unscaledDeltaTime / slideTime));
        }
    }

    public void Reset()
    {
        Place(0f);
    }

    private void Place(float t)
    {
        if (rect == null)
        {
            rect = GetComponent<RectTransform>();
            home = rect.anchoredPosition;
        }
        progress = t;
        rect.anchoredPosition = Vector2.Lerp(home + offset, home, t);
    }
}
