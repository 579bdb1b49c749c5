// Stand-in of the game server, written for this project (not a rebuilt server): the console entry.
// Usage: GameServer <port>   (port 0 or none picks a free one); runs until killed.
using System;
using System.Threading;

internal static class Program
{
    private static int Main(string[] args)
    {
        int port = 0;
        if (args.Length > 0 && !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: GameServer <port>");
            return 2;
        }
        GameServerHost host = new GameServerHost();
        host.Start(port);
        Console.WriteLine("listening on 127.0.0.1:" + host.Port);
        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
        stop.WaitOne();
        host.Stop();
        return 0;
    }
}
