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
        // The social service's search thread keeps a process alive, as the start also knows.
        Environment.Exit(0);
        return 0;
    }
}
