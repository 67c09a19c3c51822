// The example: each part creates the plugin's components under the headless player, as a game's
// scene would, calls them with input it makes and prints each result as it comes back.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        NexServicesExample.Run();
        PiaSessionsExample.Run();
        ConsolePluginsExample.Run();
        Console.Out.Flush();
        return 0;
    }
}
