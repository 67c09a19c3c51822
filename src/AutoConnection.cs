using UnityEngine;

/// <summary>
/// Starts the network auto-connect when the game starts and keeps its state for the menus. Needs
/// WiiUnnPlugins in the scene, which initializes and polls the plugin.
/// </summary>
public class AutoConnection : MonoBehaviour
{
    public enum Status
    {
        WiFiDisconnected,
        Connecting,
        Connected
    }

    public static Status connectStatus = Status.WiFiDisconnected;

    void Start()
    {
        connectStatus = Status.Connecting;
        if (WiiUAutoConnectPlugin.ConnectAsync(OnConnected, OnConnectionLost).isFail)
        {
            connectStatus = Status.WiFiDisconnected;
        }
    }

    void OnConnected(nnPluginResult result)
    {
        connectStatus = result.isFail ? Status.WiFiDisconnected : Status.Connected;
    }

    void OnConnectionLost()
    {
        connectStatus = Status.WiFiDisconnected;
    }
}
