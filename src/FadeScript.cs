/*
 * Fades a sprite's alpha over several frames using coroutines: FadeOut goes from opaque to
 * transparent, and FadeIn goes from transparent to opaque. FadeIn then raises the static
 * IsFinished flag, which StartFadeIn clears beforehand so other code can poll for completion.
 */
using UnityEngine;
using System.Collections;

public class FadeScript : MonoBehaviour 
{
    //--------------------
    private const int FADE_SPEED = 4;
    SpriteRenderer fadeTexture;

    /// <summary>
    /// Static, so shared by every FadeScript; only FadeIn and StartFadeIn write it.
    /// </summary>
    public static bool IsFinished;
    public static bool IsFadeOut = false;

    // Use this for initialization
    void Start()
    {
        fadeTexture = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public IEnumerator FadeOut(float fadeSpeed = FADE_SPEED)
    {
        if (fadeTexture != null)
        {
            fadeTexture.color = new Vector4(1, 1, 1, 1);
        }

        float fadeAmount = 1;

        while (fadeAmount > 0)
        {
            if (fadeTexture == null)
            {
                yield return null;
            }
            else
            {
                // Update our fade amount
                fadeTexture.color = new Vector4(1, 1, 1, fadeAmount);
            }
            yield return null;	// wait until next frame
            // Alpha drops by fadeSpeed per second; at the default of 4, a fade from 1 to 0 takes
            // about a quarter second.
            fadeAmount -= Time.deltaTime * fadeSpeed;
        }
    }

    public void StartFadeOut(float fadeSpeed = FADE_SPEED)
    {
        StartCoroutine("FadeOut", fadeSpeed);
    }

    public IEnumerator FadeIn(float fadeSpeed = FADE_SPEED)
    {
        float fadeAmount = 0;

        while (fadeAmount < 1)
        {
            if (fadeTexture == null)
            {
                yield return null;
            }
            else
            {
                // Update our fade amount
                fadeTexture.color = new Vector4(1, 1, 1, fadeAmount);
            }
            yield return null;	// wait until next frame
            fadeAmount += Time.deltaTime * fadeSpeed;
        }

        if (fadeTexture != null)
        {
            // Forces full opacity, since the loop exits with the last written alpha below 1.
            fadeTexture.color = new Vector4(1, 1, 1, 1);
        }

        yield return new WaitForSeconds(0.05f);		// a short delay to prevent a race condition

        IsFinished = true;
    }

    public void StartFadeIn(float fadeSpeed = FADE_SPEED)
    {
        IsFinished = false;
        StartCoroutine("FadeIn", fadeSpeed);
    }
}
