/// <summary>
/// The application's constrained state (a system overlay is up) and the first frame after a resume.
/// </summary>
public static class ContrainNotifier
{
    public static bool IAmConstrained { get; set; }

    public static bool firstFrameFromResume { get; set; }
}
