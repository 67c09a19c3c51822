/// <summary>
/// The layout is passed by ref to the native plugin, so the field order and types must not change.
/// </summary>
public struct nnPluginResult
{
    /// The network error code of the result or -1 if just a fail on our end.
    public int netErrorCode;

    /// Return code of the native library function called.
    public int returnCode;

    /// Is the result a fail?
    public bool isFail;
};
