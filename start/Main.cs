// The start: boots the game and runs the headless player on standard input and output.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "make-levels")
        {
            GameplayScenes.MakeLevels(args.Length > 1 ? args[1] : "start/Resources/Levels");
            return 0;
        }
        Boot.Start(null);
        HeadlessPlayer.Run(Console.In, Console.Out);
        Console.Out.Flush();
        Environment.Exit(0);
        return 0;
    }
}
