using UnityEngine;

/// <summary>
/// The persistent screen fader. FadeIn covers the screen and FadeOut reveals it, each over fadeTime
/// seconds of real time; menus take input only while the state is FaddedOut. It starts covered.
/// </summary>
public class Fader : MonoBehaviour
{
    public enum FadeState
    {
        FaddedOut,
        FaddedIn,
        FaddingOut,
        FaddingIn,
        Paused,
        PopupInPlay
    }

    public delegate void FadeEvent();

    public static Fader thisFader;

    public event FadeEvent OnFadedIn;
    public event FadeEvent OnFadedOut;

    public float fadeTime = 0.5f;

    private float target = 1f;

    public FadeState State { get; set; }

    public float Alpha { get; set; }

    public bool InTransition { get; private set; }

    void Awake()
    {
        if (thisFader != null && thisFader != this)
        {
            Destroy(gameObject);
            return;
        }
        thisFader = this;
        DontDestroyOnLoad(gameObject);

        State = FadeState.FaddedIn;
        Alpha = 1f;
    }

    public void FadeIn()
    {
        StartFade(1f, FadeState.FaddingIn);
    }

    /// <summary>
    /// Also runs when the screen is already revealed, so OnFadedOut is raised on the next frame.
    /// </summary>
    public void FadeOut()
    {
        StartFade(0f, FadeState.FaddingOut);
    }

    private void StartFade(float to, FadeState fading)
    {
        if (InTransition && target == to)
        {
            return;
        }
        target = to;
        State = fading;
        InTransition = true;
    }

    void Update()
    {
        if (!InTransition)
        {
            return;
        }
        Alpha = Mathf.MoveTowards(Alpha, target, Time.unscaledDeltaTime / fadeTime);
        if (Alpha != target)
        {
            return;
        }
        InTransition = false;
        if (target == 1f)
        {
            State = FadeState.FaddedIn;
            if (OnFadedIn != null)
            {
                OnFadedIn();
            }
        }
        else
        {
            State = FadeState.FaddedOut;
            if (OnFadedOut != null)
            {
                OnFadedOut();
            }
        }
    }
}
