using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts one script's scene and plays it from standard input, one command a line, until the
/// input ends or the game asks to quit:
///     dotnet run --project example -- BubblePopMain
///     dotnet run --project example -- OldRCM
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || (args[0] != "BubblePopMain" && args[0] != "OldRCM"))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- BubblePopMain|OldRCM");
            return 2;
        }

        if (args[0] == "BubblePopMain")
        {
            Scenes.BubblePopMain();
        }
        else
        {
            Scenes.OldRCM();
        }

        Host host = new Host(Console.Out);
        // The first frame starts the scene, so that the opening screen is there to show.
        host.Frame(new List<Touch>());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }

        return 0;
    }
}
