/*
 * Flushes PlayerPrefs and then commits the save quota for the current account. If either the
 * free-space query or the quota flush fails, it logs the status, shows the system error viewer and
 * returns false.
 */
using UnityEngine;
using UnityEngine.WiiU;


public class WiiUSaveWrapper
{
    public static bool Save()
    {
        PlayerPrefs.Save();

        SaveCommand save = UnityEngine.WiiU.Save.SaveCommand(UnityEngine.WiiU.Save.accountNo);

        long freeSpace = 0;

        UnityEngine.WiiU.Save.FSStatus status = save.GetFreeSpaceSize(ref freeSpace);

        // A failed free-space query skips the flush and gets the same error screen as a failed
        // flush, so true comes back only when both steps succeed.
        if (status == UnityEngine.WiiU.Save.FSStatus.FS_RESULT_SUCCESS)
        {
            UnityEngine.WiiU.Save.FSStatus flushStatus = save.FlushQuota();

            if (flushStatus != UnityEngine.WiiU.Save.FSStatus.FS_RESULT_SUCCESS)
            {
                Debug.Log("Save: error: " + flushStatus);

                UnityEngine.WiiU.ErrorViewerArg arg = new UnityEngine.WiiU.ErrorViewerArg();

                arg.errorType = ErrorViewerArg.ErrorType.USR_BUTTON_MODE;

                arg.errorCode = 1550100;

                ErrorViewer.Invoke(arg);

                return false;
            }
        }
        else
        {
            Debug.Log("Save: error: " + status + " free space: " + freeSpace);
            UnityEngine.WiiU.ErrorViewerArg arg = new UnityEngine.WiiU.ErrorViewerArg();

            arg.errorType = ErrorViewerArg.ErrorType.USR_BUTTON_MODE;

            arg.errorCode = 1550100;

            ErrorViewer.Invoke(arg);

            return false;
        }

        return true;
    }
}
