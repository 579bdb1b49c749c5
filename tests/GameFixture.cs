using System;
using System.IO;

/// <summary>A game server stand-in on a free loopback port and the game booted against it, as the example runs them.</summary>
public sealed class GameRun : IDisposable
{
    public readonly GameServerHost Server = new GameServerHost();
    public readonly GameHost Host;

    public GameRun()
    {
        Server.Start(0);
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Host = new GameHost(data, Server.Port);
    }

    public void Dispose()
    {
        Host.Shutdown();
        Network.Close();
        Server.Stop();
    }
}
