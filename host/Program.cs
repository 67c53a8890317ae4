// The start: boots the game on the engine stand-in, runs to the main menu, prints it, then reads commands
// from standard input or from a file given with --script.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Start();
            Game.RunUntil(() => MenuController.instance != null && GameObject.Find("Loader") == null, 120f);
            Console.WriteLine(Commands.Screen());

            int script = Array.IndexOf(args, "--script");
            using (TextReader input = script >= 0 ? new StreamReader(args[script + 1]) : Console.In)
                Commands.RunScript(input, Console.Out);
            EngineHost.Quit();
            return 0;
        }
    }
}
