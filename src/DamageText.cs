using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating score text: StartAnimation shows the points in the given colour at the player, then
/// the text rises along the player's up and fades out over duration seconds, and hides.
/// </summary>
public class DamageText : MonoBehaviour
{
    public float duration = 1f;
    public float rise = 0.5f;

    private Text label;
    private Vector3 start;
    private float timeNow;
    private bool playing;

    void Awake()
    {
        label = GetComponentInChildren<Text>();
        label.enabled = false;
    }

    public void StartAnimation(Quaternion rotation, Vector3 position, int points, Color colour)
    {
        transform.rotation = rotation;
        transform.position = position;
        start = position;
        label.text = points.ToString();
        label.color = colour;
        label.enabled = true;
        timeNow = 0f;
        playing = true;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        timeNow += Time.deltaTime;
        float t = Mathf.Clamp01(timeNow / duration);
        transform.position = start + transform.rotation * Vector3.up * (rise * t);
        Color colour = label.color;
        colour.a = 1f - t;
        label.color = colour;
        if (t >= 1f)
        {
            playing = false;
            label.enabled = false;
        }
    }
}
