// Part of the example (to be written).
public static class ConsolePluginsExample
{
    public static void Run()
    {
    }
}
