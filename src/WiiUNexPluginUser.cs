/// <summary>
/// The game's own side of the online plugin: the value types its clone elements carry.
/// </summary>
public class WiiUNexPluginUser
{
    public enum WUPP_USERCLONE_TYPENUM
    {
    }
}
