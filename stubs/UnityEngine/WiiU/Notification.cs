// Plain stand-in for the console's engine API: the notice the application gets when it resumes after a system applet.
namespace UnityEngine.WiiU
{
    public static class Notification
    {
        public enum EventReason
        {
            ErrorViewer
        }

        public delegate void ResumeEvent(EventReason reason);

        public static event ResumeEvent OnResume;

        internal static void Resume(EventReason reason)
        {
            ResumeEvent handler = OnResume;
            if (handler != null)
            {
                handler(reason);
            }
        }
    }
}
