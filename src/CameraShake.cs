using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: DoShake starts a damped shake of magnitude world units for
/// duration seconds, added on top of wherever the camera is moved.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float duration = 0.3f;
    public float magnitude = 0.1f;
    public float frequency = 40f;

    private float timeLeft;
    private Vector3 offset;

    public void DoShake()
    {
        timeLeft = duration;
    }

    void Update()
    {
        transform.localPosition -= offset;
        offset = Vector3.zero;
    }

    void LateUpdate()
    {
        if (timeLeft <= 0f)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        float strength = magnitude * Mathf.Max(timeLeft, 0f) / duration;
        float phase = timeLeft * frequency;
        offset = new Vector3(Mathf.Sin(phase), Mathf.Cos(phase * 1.3f), 0f) * strength;
        transform.localPosition += offset;
    }
}
