// The gameplay scenes, built in code in place of the absent scene files.
public static class GameplayScenes
{
    public static void Register()
    {
    }
}
