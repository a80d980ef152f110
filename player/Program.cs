// The start: parses the options, boots the game through Game.Setup and feeds it typed commands,
// one a line on stdin, until quit, the end of the input or Application.Quit.
using System;
using UnityEngine;

namespace JalraraPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Any option not given keeps its default here; a null config URL or language is passed
            // to Game.Setup unchanged.
            string data = "./player-data", configUrl = null, lang = null;
            int? seed = null;
            for (int i = 0; i < args.Length; i++)
            {
                // The value is the next argument, or null when the option comes last; each option
                // that uses it skips past it with i++.
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data": data = value; i++; break;
                    case "--seed": seed = int.Parse(value); i++; break;
                    case "--config-url": configUrl = value; i++; break;
                    case "--lang": lang = value; i++; break;
                    // Help and unknown options both return before anything boots: help exits with
                    // 0, an unknown option with 2.
                    case "-h": case "--help":
                        Console.WriteLine("usage: Player [--data DIR] [--seed N] [--config-url URL] [--lang ja|en|zh_Hans|zh_Hant|kr|de]");
                        Console.WriteLine("then type commands on stdin ('help' lists them)");
                        return 0;
                    default:
                        Console.Error.WriteLine("unknown option: " + args[i]);
                        return 2;
                }
            }

            // The sinks are set before Game.Setup, so events and logs sent during setup already
            // reach stdout and stderr.
            EngineHost.EventSink = e => Console.WriteLine(e);
            EngineHost.LogSink = l => Console.Error.WriteLine(l);
            Game.Setup(data, seed, configUrl, lang);

            string line;
            // The loop ends on a quit request, at end of input (ReadLine returns null), or when
            // Execute returns false. It skips blank lines and echoes each command trimmed with ">
            // " before running it, so its output follows the command. Execute gets the untrimmed
            // line.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                if (!Game.Execute(line, Console.Out)) break;
            }
            return 0;
        }
    }
}
