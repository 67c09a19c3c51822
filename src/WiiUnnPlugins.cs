using UnityEngine;
using UnityEngine.WiiU;

/// <summary>
/// Main script used for NNplugin support Main script.  Attach to a game object and add
/// this script.  Ideally attach to your "Global Load" that is only loaded once, as this
/// initializes the plugin on Awake and releases the plugin when the application quits.
/// </summary>
public class WiiUnnPlugins : MonoBehaviour
{

    /// <summary>
    /// Libraries are initialized in Awake, so other scripts should use them no earlier than Start.
    /// </summary>
    public void Awake()
    {
        WiiUAutoConnectPlugin.InitializeLibrary();
        WiiUAccountSystemPlugin.InitializeLibrary();
    }

    /// <summary>
    /// Drives the per-frame polling. Without this component in the scene, async connect, close and
    /// loss detection never complete.
    /// </summary>
    public void Update()
    {
        WiiUAutoConnectPlugin.UpdatePlugin();
        WiiUAccountSystemPlugin.UpdatePlugin();
    }

    public void OnApplicationQuit()
    {
        // Shutdown runs in the reverse of the initialization order.
        WiiUAccountSystemPlugin.FinalizeLibrary();
        WiiUAutoConnectPlugin.FinalizeLibrary();
    }

    /// <summary>
    /// Writes an error to the unity debug console on a failed call to the plugin.
    /// </summary>
    /// <param name="result">The result returned from the call.</param>
    /// <param name="module">The module that made the call that returned the result.</param>
    /// <param name="methodName">The method that called the plugin funciton.</param>
    /// <param name="message">A text string that reminds the developer of the native function that was called.</param>
    /// <param name="showErrorToUser">
    /// Whether to show the error information to the user.  Usually only want when something
    /// doesn't work as we expect, but would be useful in developing applications.
    /// </param>
    public static void DebugPrintResult(nnPluginResult result,
        string module, string methodName, string message, bool showErrorToUser = true)
    {
        // If result is fail, let us know about it, if any code is set, display it.
        if (result.isFail)
        {
            Debug.Log("WiiUnnPlugin(C#) : " + module + " : " + methodName + " has failed.");
            Debug.Log(" Description: " + message);
            Debug.Log(" Return Code: " + result.returnCode);
            Debug.Log(" Error: " + result.netErrorCode);

            // An error code of 0 means the failure came from the plugin call itself, so there is
            // nothing to show in the system error viewer.
            if (showErrorToUser && result.netErrorCode != 0)
            {
                DisplayErrorCodeToUser(result.netErrorCode);
            }
        }
    }

    /// <summary>
    /// A simple debug function that prints function calls and method status to
    /// the Unity console.  This is very helpful when debugging.
    /// </summary>
    /// <param name="module">The Module that called the function.</param>
    /// <param name="message">The message / status being printed out.</param>
    public static void DebugPrint(string module, string message)
    {
        Debug.Log("WiiUnnPlugin(C#) : " + module + " : " + message);
    }

    //-------------------------------------------------------------------------
    // Showing errors to the user through the system error viewer.

    /// <summary>
    /// Shows the given error code in the Wii U error viewer.
    /// </summary>
    /// <param name="errorCode">The error code to show.</param>
    public static void DisplayErrorCodeToUser(int errorCode)
    {
        // The network error code is shown as an error code in the system viewer, which supplies
        // the text for it.
        ErrorViewer.Invoke(new ErrorViewerArg()
        {
            errorCode = errorCode,
            errorType = ErrorViewerArg.ErrorType.Code
        });
    }

    /// <summary>
    /// Shows the given error message in the Wii U error viewer.
    /// </summary>
    /// <param name="errorMessage">The message to show.</param>
    public static void DisplayErrorMessageToUser(string errorMessage)
    {
        // Custom mode shows caller text with a single OK button.
        ErrorViewer.Invoke(new ErrorViewerArg()
        {
            mainText = errorMessage,
            errorType = ErrorViewerArg.ErrorType.Custom,
            buttonText = "OK"
        });
    }
}
