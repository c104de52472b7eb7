using System;
using UnityEngine;

/// <summary>
/// Starts the game at the scene named on the command line (scene_splash by default), then shows
/// the screen, reads one line, applies it and runs a second of game time, until the input ends,
/// "quit" is typed or the game quits.
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        Host.start(args.Length > 0 ? args[0] : Host.SCENES[0]);
        Host.run(Host.FRAME);
        while (!Engine.quitRequested) {
            Console.Write(Host.screen() + "> ");
            string line = Console.ReadLine();
            if (line == null) break;
            if (Console.IsInputRedirected) Console.WriteLine(line);
            string reply = Host.command(line);
            if (reply != null) Console.WriteLine(reply);
        }
        Console.WriteLine();
    }
}
