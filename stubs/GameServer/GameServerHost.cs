// Stand-in of the game server, written for this project (not a rebuilt server): listens on the
// loopback address, keeps one sample player in memory (player.json beside the program) and answers
// each line {"event_id": N, ...} that a client sends with the reply lines of the Handlers table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServerHost
{
    private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

    private readonly object _clientsLock = new object();
    private readonly List<TcpClient> _clients = new List<TcpClient>();
    private TcpListener _listener;
    private Thread _acceptThread;

    /// <summary>The sample player. Lock on it to read or change it while the server runs.</summary>
    public JObject Player { get; private set; }

    /// <summary>The port listened on (the one picked when started with 0).</summary>
    public int Port { get; private set; }

    /// <summary>A server with the sample player of player.json beside the program.</summary>
    public GameServerHost() : this(Path.Combine(AppContext.BaseDirectory, "player.json")) { }

    public GameServerHost(string playerFile)
    {
        Player = JObject.Parse(File.ReadAllText(playerFile));
    }

    /// <summary>Listens on 127.0.0.1:<paramref name="port"/>; 0 picks a free port.</summary>
    public void Start(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        _acceptThread = new Thread(AcceptLoop);
        _acceptThread.IsBackground = true;
        _acceptThread.Name = "GameServer accept";
        _acceptThread.Start();
    }

    /// <summary>Stops listening and drops every client.</summary>
    public void Stop()
    {
        if (_listener == null) return;
        _listener.Stop();
        _listener = null;
        TcpClient[] clients;
        lock (_clientsLock)
        {
            clients = _clients.ToArray();
            _clients.Clear();
        }
        foreach (TcpClient client in clients) client.Close();
        if (_acceptThread != null) _acceptThread.Join(1000);
        _acceptThread = null;
    }

    private void AcceptLoop()
    {
        TcpListener listener = _listener;
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return; // stopped
            }
            client.NoDelay = true;
            lock (_clientsLock) _clients.Add(client);
            Thread thread = new Thread(() => Serve(client));
            thread.IsBackground = true;
            thread.Name = "GameServer client";
            thread.Start();
        }
    }

    private void Serve(TcpClient client)
    {
        try
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, Utf8);
            StreamWriter writer = new StreamWriter(stream, Utf8);
            writer.NewLine = "\n";
            writer.AutoFlush = true;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                foreach (JObject reply in Answer(line)) writer.WriteLine(reply.ToString(Formatting.None));
            }
        }
        catch (Exception)
        {
            // The client went away or the server stopped.
        }
        finally
        {
            lock (_clientsLock) _clients.Remove(client);
            client.Close();
        }
    }

    /// <summary>The reply lines to one request line.</summary>
    private List<JObject> Answer(string line)
    {
        List<JObject> none = new List<JObject>();
        JObject request;
        try
        {
            JsonTextReader reader = new JsonTextReader(new StringReader(line));
            reader.DateParseHandling = DateParseHandling.None;
            request = JToken.ReadFrom(reader) as JObject;
        }
        catch (Exception e)
        {
            Console.WriteLine("[server] bad line " + line + ": " + e.Message);
            return none;
        }
        JToken id = request == null ? null : request["event_id"];
        if (id == null || id.Type != JTokenType.Integer)
        {
            Console.WriteLine("[server] no event_id in " + line);
            return none;
        }
        eMsgEventID eventId = (eMsgEventID)(int)id;
        Func<JObject, JObject, IEnumerable<JObject>> handler;
        if (!Handlers.Table.TryGetValue(eventId, out handler))
        {
            Console.WriteLine("[server] unknown event id " + (int)id + ", not answered: " + line);
            return none;
        }
        try
        {
            lock (Player)
            {
                IEnumerable<JObject> replies = handler(request, Player);
                return replies == null ? none : replies.Where(r => r != null).ToList();
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("[server] handler of event " + eventId + " failed: " + e);
            return none;
        }
    }
}
