using System.Collections.Generic;

/// <summary>
/// A signed-in user and the controllers paired with it.
/// </summary>
public class User
{
    public static readonly User Instance = new User();

    public int Id;
    public string GameDisplayName = string.Empty;
    public List<ulong> pairedControllerIds = new List<ulong>();
}
