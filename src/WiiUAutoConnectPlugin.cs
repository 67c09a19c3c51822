using System.Runtime.InteropServices;

using UnityEngine;

/// <summary>
/// Wii U auto connect plugin. This plugin connects the Wii U to your network.
///
/// You can use a synchronous version where your Unity code is blocked while
/// it waits for the connection to complete, or an asynchronous version where
/// your blocked code continues to be executed but you must poll the plugin
/// each frame checking for connection completion.
/// 
/// The plugin also provides means of checking that the Wii U is still
/// connected to the network. These are less formal checks that the Nintendo
/// certification process, which is triggered in the system very rarely, but is
/// much more expensive. Please use these to the availability of the user's
/// connection.
///
/// Example Connection Code Synchronous:
/// nnPluginResult initializeResult = ConnectPlugin.InitializeLibrary();
/// 
/// if (initializeResult.isFail)
/// {
///		DisplayError();
///	}
/// else
///	{
///		nnPluginResult connectResult = ConnectPlugin.Connect(NULL_CONNECTION_LOST_CALLBACK);
///	
///		if (connectResult.isFail)
///		{
///			DisplayError();
///		}
///		else
///		{
///			// Net connection was a success!!  Continue on in your game.
///		}
///	}
/// </summary>
public class WiiUAutoConnectPlugin : MonoBehaviour
{
    /// Reference to our plugin name.
    private const string MODULE_NAME = "WiiUAutoConnectPlugin";

    /// Number of frames before we check for disconnect.
    private const int FRAMES_TO_WAIT_FOR_CONNECTION_CHECK = 60;

    /// <summary>
    /// Status codes returned by the native status queries; UpdatePlugin treats both FAIL and OK as
    /// "finished" and keeps polling while IN_PROGRESS.
    /// </summary>
    private const int STATUS_FAIL = -1;
    private const int STATUS_OK = 0;
    private const int STATUS_IN_PROGRESS = 1;

    /// Flag to let us know if we are in the process of closing down connection.
    private static bool mIsClosingConnection = false;

    /// Flag to let us know if we are currently connected to the network.
    private static bool mIsConnected;

    /// Flag to let us know if we are in the process of connecting.
    private static bool mIsConnecting = false;

    /// Counter to keep track of when we've checked whether connected to network or not.
    private static int mUpdateFramesCount = 0;

    //-------------------------------------------------------------------------
    /// External Library Function Prototypes

    // Initializes any components needed to use the plugin.
	[DllImport("WiiU-nnPlugins")]
    private static extern void AutoConnect_Initialize(ref nnPluginResult result);

	// Finalize the plugin and cleanup anything needing to be cleaned up.
	[DllImport("WiiU-nnPlugins")]
    private static extern void AutoConnect_Finalize();

    // Connects the Wii U to the Network.  WiiU must be powered on and WiU Game pad linked in.
    [DllImport("WiiU-nnPlugins")]
   private static extern void AutoConnect_Connect(ref nnPluginResult result);

   // Connects the Wii U to the Network.  WiiU must be powered on and WiU Game pad linked in.
    [DllImport("WiiU-nnPlugins")]
    private static extern void AutoConnect_ConnectAsync(ref nnPluginResult result);

    // Closes connection to network if Application was connected.
    [DllImport("WiiU-nnPlugins")]
    private static extern void AutoConnect_Close(ref nnPluginResult result);

    // Retrieved the status of the connection attempt.
	[DllImport("WiiU-nnPlugins")]
    private static extern int AutoConnect_GetConnectStatus(ref nnPluginResult result);

    // Retrieved the status of the close attempt.
	[DllImport("WiiU-nnPlugins")]
    private static extern int AutoConnect_GetCloseStatus(ref nnPluginResult result);

  // Gets result of Asynchronous connection attempt.
	[DllImport("WiiU-nnPlugins")]
    private static extern void AutoConnect_GetConnectResult(ref nnPluginResult result, 
                                                            ref nnPluginResult connectResult);

    // Call to see if the Application is still connected to the network.
	[DllImport("WiiU-nnPlugins")]
    private static extern bool AutoConnect_IsApplicationConnected(ref nnPluginResult result);

    // Gets the last error set by calls to the Wii's socket library.
    [DllImport("WiiU-nnPlugins")]
    private static extern int AutoConnect_GetLastErrorCode();

    //-------------------------------------------------------------------------
    /// Public Callback delegate setup

    // If calling asynchronous connect, this is the callback method that will be called when
    // completed that you pass in.
    public delegate void ConnectedCallback(nnPluginResult result);

    // If calling close, this is the callback method that will be called when
    // completed that you pass in.
    public delegate void ConnectionClosedCallback(nnPluginResult result);

    // Called when we find out our connection is broken.
    public delegate void ConnectionLostCallback();

    // The callback method for the Connect asynchronous method.
    private static ConnectedCallback mConnectedCallback = null;

    // The callback method for the Close method.
    private static ConnectionClosedCallback mConnectionClosedCallback = null;
  
    // Called when we find out our connection is broken.
    private static ConnectionLostCallback mConnectionLostCallback = null;
    
    //-----------------------------------------------------------------------
    /// Public script interface.

    /// <summary>
    /// Gets the is connected flag.
    /// </summary>
    /// <returns>
    /// True if connected.
    /// </returns>
    public static bool GetIsConnected()
    {
        return mIsConnected;
    }

    /// <summary>
    /// Returns whether we are in the process of connecting or not.
    /// </summary>
    /// <returns>true if connecting, false if not.</returns>
    public static bool GetIsConnecting()
    {
        return mIsConnecting;
    }

    /// <summary>
    /// Returns whether we are in the process of terminating the connection.
    /// </summary>
    /// <returns>true if closing, false if not.</returns>
    public static bool GetIsClosing()
    {
        return mIsClosingConnection;
    }

    /// <summary>
    /// Updates our plugin on a per frame basis.
    /// </summary>
    public static void UpdatePlugin()
    {
        // The counter keeps climbing while disconnected, so the first check after a reconnect can
        // happen on the very next frame.
        mUpdateFramesCount++;

        // The native connectivity check runs at most once every 61 frames, and only while
        // connected, which keeps the per-frame cost low.
        if (mIsConnected && mUpdateFramesCount > FRAMES_TO_WAIT_FOR_CONNECTION_CHECK)
        {
            // Reset our counter.
            mUpdateFramesCount = 0;

            // Actually check to see if still conencted or not.
            nnPluginResult result = new nnPluginResult();

            bool isStillConnected = AutoConnect_IsApplicationConnected(ref result);
            WiiUnnPlugins.DebugPrintResult(result, MODULE_NAME, "Update",
                "AutoConnect_IsApplicationConnected", true);

            // A lost connection is reported once: clearing mIsConnected stops further checks until
            // a new connect succeeds.
            if (!isStillConnected)
            {
                WiiUnnPlugins.DebugPrint(MODULE_NAME, "Connection Lost.");
                mIsConnected = false;

                // The lost callback is optional; a null callback passed to Connect or ConnectAsync
                // is skipped here.
                if (mConnectionLostCallback != null)
                {
                    mConnectionLostCallback();
                }
            }
        }

		// Async connect polling runs every frame until the native side reports a final status.
		if (mIsConnecting)
		{
            nnPluginResult result = new nnPluginResult();
			int connectStatus = AutoConnect_GetConnectStatus(ref result);
            WiiUnnPlugins.DebugPrintResult(result, MODULE_NAME, "Update",
                "AutoConnect_GetConnectStatus", true);
			
			// If connection process is complete.
			if(connectStatus == STATUS_FAIL || connectStatus == STATUS_OK)
			{
                nnPluginResult connectResult = new nnPluginResult();
				// The outer result reports whether fetching the result worked; connectResult
				// carries the outcome of the connection itself.
				AutoConnect_GetConnectResult(ref result, ref connectResult);
                WiiUnnPlugins.DebugPrintResult(result, MODULE_NAME, "Update",
                    "AutoConnect_GetConnectResult", true);
                WiiUnnPlugins.DebugPrintResult(connectResult, MODULE_NAME, "Update",
                    "AutoConnect_ConnectAsync", true);

				// End the asynchronous process on our end.
				mIsConnecting = false;

				// Check to see if connection was a success.  Update our state.
				if(!connectResult.isFail)
				{
					// mIsConnected is only set on success; on failure the callback still runs so
					// the caller can react.
					mIsConnected = true;

					WiiUnnPlugins.DebugPrint(MODULE_NAME, "Connected to network asynchronously.");
				}

				// Tell the callback that conneciton completed.
				mConnectedCallback(connectResult);
			}
		}

        // Close runs asynchronously; mIsConnected was already cleared in Close, so the periodic
        // check above does not run while closing.
        if (mIsClosingConnection)
        {
            nnPluginResult result = new nnPluginResult();
            int closeStatus = AutoConnect_GetCloseStatus(ref result);
            WiiUnnPlugins.DebugPrintResult(result, MODULE_NAME, "Update",
                "AutoConnect_GetCloseStatus", true);

            // If close process is complete.
            if (closeStatus == STATUS_FAIL || closeStatus == STATUS_OK)
            {
                nnPluginResult closeResult = new nnPluginResult();
                // The native close status carries no result struct, so one is built from the last
                // socket error code, and any non-zero code counts as a failure.
                closeResult.netErrorCode = AutoConnect_GetLastErrorCode();
                closeResult.isFail = false;
                if (closeResult.netErrorCode != 0)
                {
                    closeResult.isFail = true;
                }
                else
                {
                    WiiUnnPlugins.DebugPrint(MODULE_NAME, "Disconnected from network.");
                }

                WiiUnnPlugins.DebugPrintResult(closeResult, MODULE_NAME, "Update",
                    "Constructed close result.", true);

                // End the asynchronous process on our end.
                mIsClosingConnection = false;

                // Tell the callback that closing completed.
                mConnectionClosedCallback(closeResult);
            }
        }
    }

	/// <summary>
	/// Initialize the library and make it ready for use.
    /// Be sure to call this before using any other library functions.
	/// </summary>
	/// <returns>Returns initialization result with host error and error code information.</returns>
	public static nnPluginResult InitializeLibrary()
	{
		nnPluginResult result = new nnPluginResult();
		// Call this once before any other call; WiiUnnPlugins does it in Awake.
		AutoConnect_Initialize(ref result);
        WiiUnnPlugins.DebugPrint(MODULE_NAME, "Initializing Library");
        WiiUnnPlugins.DebugPrintResult(result, MODULE_NAME, "InitializeLibrary",
            "AutoConnect_Initialize");

        return result;
	}

	/// <summary>
	/// Finalizes the plugin and shuts it down.  Its best to do this when the game is closing.
	/// </summary>
	public static void FinalizeLibrary()
	{
		AutoConnect_Finalize();
        WiiUnnPlugins.DebugPrint(MODULE_NAME, "Finalizing Library");
	}

    /// <summary>
    /// Attempts to connect the WiiU to the network.  Before calling this, make sure the
    /// WiiU is on, and the WiiU game pad is linked in.  If the WiiU is not on and the game pad
    /// is not linked in you will not be able to connect to the network and this will
    /// return a fail, and cause no connection.  Games are allowed to the play offline (actually
    /// ARE REQUIRED TO BE ABLE TO), so if connection is to be made, you must check this result
    ///, handle player notification, and only when the WiiU and game pad are correctly setup,
    /// call this method again.
    /// 
    /// This is a blocking call, so don't do this on your main loop, as it can take
    /// multiple seconds to connect.  The result of the Connect is returned.  Check that.
    /// </summary>
    /// <param name="connectionLostCalback">Method to call if connection is lost.  This is called from
    /// UpdatePlugin when the periodic connection check fails.</param>
    /// <returns>Returns connection result with host error and error code information.  Check the
    /// isFail variable for success / fail.</returns>
    public static nnPluginResult Connect(ConnectionLostCallback connectionLostCalback)
    {
        // This blocks until the native connect finishes, so it stalls the frame for as long as the
        // connect takes.
        nnPluginResult connectResult = new nnPluginResult();

        // Give the user some stuff to wait on.
        WiiUnnPlugins.DebugPrint(MODULE_NAME, "Connecting to network synchronously...");

        AutoConnect_Connect(ref connectResult);
        WiiUnnPlugins.DebugPrintResult(connectResult, MODULE_NAME, "Connect", "AutoConnect_Connect", true);

        if (!connectResult.isFail)
        {
            WiiUnnPlugins.DebugPrint(MODULE_NAME, "Connected to network synchronously.");
            
            mIsConnected = true;
            // The lost callback is only stored on success, so a failed connect keeps the previous
            // callback.
            mConnectionLostCallback = connectionLostCalback;
        }

        return connectResult;
    }

    /// <summary>
    /// Attempts to connect the WiiU to the network.  See the blocking, Connect, version for details.
    /// This is a non-blocking version and your code will continue to execute after this.
    /// You will need to poll, GetisConnecting, or make sure the library thinks you are connected (runs loop)
    /// to update the library.
    /// </summary>
    /// <param name="callback">Method to call when action is completed.  In the connect
    /// result you can check the isFail variable to check for success / fail.  Further information
    /// can be check as well.  If no fail, the Application is connected as a WiiU app to the network.</param>
    /// <param name="connectionLostCalback">Method to call if connection is lost.  This is called from
    /// UpdatePlugin when the periodic connection check fails.</param>
    /// <returns>Returns initialization result with host error and error code information.</returns>
    public static nnPluginResult ConnectAsync(ConnectedCallback callback, ConnectionLostCallback connectionLostCalback)
    {
        nnPluginResult connectResult = new nnPluginResult();

        // A success here only means the attempt started; the real outcome reaches the callback
        // later from UpdatePlugin.
        AutoConnect_ConnectAsync(ref connectResult);
        WiiUnnPlugins.DebugPrintResult(connectResult, MODULE_NAME, "ConnectAsync", "AutoConnect_ConnectAsync");

        if (!connectResult.isFail)
        {
            // Give the user some stuff to wait on.
            WiiUnnPlugins.DebugPrint(MODULE_NAME, "Connecting to network asynchronously...");
            
            // The callback must not be null: UpdatePlugin invokes it without a null check once the
            // connect finishes.
            mIsConnecting = true;
            mConnectedCallback = callback;
            mConnectionLostCallback = connectionLostCalback;
        }

        return connectResult;
    }

    /// <summary>
    /// Runs the process of closing the connection to the network.
    /// </summary>
    /// <param name="callback">The callback function to call when done.</param>
    /// <returns>The result of starting the close.</returns>
    public static nnPluginResult Close(ConnectionClosedCallback callback)
    {
        nnPluginResult closeResult = new nnPluginResult();

        AutoConnect_Close(ref closeResult);
        WiiUnnPlugins.DebugPrintResult(closeResult, MODULE_NAME, "Close", "AutoConnect_Close");

        if (!closeResult.isFail)
        {
            // Give the user some stuff to wait on.
            WiiUnnPlugins.DebugPrint(MODULE_NAME, "Disconnecting from network...");

            // The connected flag is cleared as soon as the close starts, not when it finishes. The
            // callback must be non-null, because UpdatePlugin invokes it unchecked.
            mIsClosingConnection = true;
            mIsConnected = false;
            mConnectionClosedCallback = callback;
        }

        return closeResult;
    }

    /// <summary>
    /// Calls to the original connected around to the sockets that it attached to the Wii to check
    /// to see if the wii is still connected to the network.  If there was some re-connect applet
    /// called, this will detect the re-connection.
    /// </summary>
    /// <param name="isConnected">Whether the application thinks its connected or not.</param>
    /// <returns>
    /// If result is fail, something is wrong with the base level api.
    /// </returns>
    public static nnPluginResult CheckIsApplicationConnected(ref bool isConnected)
    {
        nnPluginResult result = new nnPluginResult();

        // This is a one-off query and changes no plugin state; mIsConnected and the lost callback
        // are left alone.
        isConnected = AutoConnect_IsApplicationConnected(ref result);
        WiiUnnPlugins.DebugPrintResult(result, MODULE_NAME, "CheckIsApplicationConnected",
            "AutoConnect_IsApplicationConnected");

        return result;
    }
}
