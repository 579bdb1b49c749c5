// The example: boots the game in the engine stand-in against the game server on the port given as
// its argument (else the one in Resources/Config/net_setting.json), then reads one command per line from standard
// input and prints what happened. Commands: open <Class>[.<Method>] [args], click <name>, type <name> <text>,
// check <name>, tab <name> <index>, scroll <name> <y>, key escape, wait <seconds>, show, quit.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost host = new GameHost(Path.Combine(AppContext.BaseDirectory, "data"), args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                switch (words[0])
                {
                    case "open": host.Open(words[1], words.Length > 2 ? words[2].Split(' ') : new string[0]); break;
                    case "click": host.Click(words[1]); break;
                    case "type": host.Type(words[1], words.Length > 2 ? words[2] : ""); break;
                    case "check": host.Check(words[1]); break;
                    case "tab": host.Tab(words[1], int.Parse(words[2])); break;
                    case "scroll": host.Scroll(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "key": host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                    case "wait": host.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "show": Console.Write(host.Show()); break;
                    case "quit": host.Shutdown(); return 0;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is System.Reflection.TargetInvocationException t ? t.InnerException : e).Message);
            }
        }
        host.Shutdown();
        return 0;
    }
}
