// Plain stand-in for the console's engine API: the system error dialog, printed to the headless player's output; the last one is kept.
namespace UnityEngine.WiiU
{
    public class ErrorViewerArg
    {
        public enum ErrorType
        {
            Code,
            NNResult,
            Custom,
            USR_BUTTON_MODE
        }

        public ErrorType errorType;
        public int errorCode;
        public string mainText;
        public string buttonText;
    }

    public static class ErrorViewer
    {
        public static ErrorViewerArg last { get; private set; }

        public static void Invoke(ErrorViewerArg arg)
        {
            last = arg;
            string text = arg.errorType == ErrorViewerArg.ErrorType.Custom ? arg.mainText + " [" + arg.buttonText + "]" : arg.errorCode.ToString();
            HeadlessPlayer.WriteLine("error viewer: " + arg.errorType + " " + text);
            Notification.Resume(Notification.EventReason.ErrorViewer);
        }
    }
}
