using System.Collections.Generic;
using UnityEngine;
using UnityEngine.WiiU;

namespace WiiUPlugins
{
    /// <summary>
    /// Error display for the plugins. Errors raised on the Miiverse search thread are queued and
    /// shown from the main thread by ViewErrorDeferred.
    /// </summary>
    public static class Utils
    {
        static int s_miiverseThreadID = -1;
        static readonly List<uint> s_deferredErrors = new List<uint>();

        public static void SetMiiverseThreadID(int id)
        {
            s_miiverseThreadID = id;
        }

        public static void ViewError(uint errorCode)
        {
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == s_miiverseThreadID)
            {
                lock (s_deferredErrors)
                {
                    s_deferredErrors.Add(errorCode);
                }
                return;
            }
            ErrorViewer.Invoke(new ErrorViewerArg { errorCode = (int)errorCode, errorType = ErrorViewerArg.ErrorType.Code });
        }

        public static void ViewErrorDeferred()
        {
            uint[] errors;
            lock (s_deferredErrors)
            {
                errors = s_deferredErrors.ToArray();
                s_deferredErrors.Clear();
            }
            foreach (uint errorCode in errors)
            {
                ViewError(errorCode);
            }
        }

        /// <summary>
        /// Errors of work the user did not ask for are logged, not shown.
        /// </summary>
        public static void ViewBackgroundError(uint errorCode)
        {
            Debug.LogWarning("Background error: " + errorCode);
        }

        public static System.Random GetRandom()
        {
            return System.Random.Shared;
        }
    }
}
