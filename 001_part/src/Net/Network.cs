using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The connection to the game server: one JSON object per line over TCP, UTF-8. A receive thread
/// reads the server's lines and queues them; the NetworkPump on the "Network" object hands the queue
/// to MsgHandler each frame on the main loop.
/// </summary>
public static class Network
{
    private const string SettingName = "net_setting";

    private static readonly object _lock = new object();
    private static readonly UTF8Encoding _utf8 = new UTF8Encoding(false);
    private static readonly ConcurrentQueue<KeyValuePair<string, Dictionary<string, object>>> _received = new ConcurrentQueue<KeyValuePair<string, Dictionary<string, object>>>();

    private static TcpClient _client;
    private static StreamWriter _writer;
    private static Thread _receiveThread;
    private static int _connection;
    private static bool _connected;
    private static long _lastTraffic;
    private static ServerInfo _serverInfo;
    private static NetworkPump _pump;

    /// <summary>Milliseconds since a line was last sent or received.</summary>
    public static long MillisecondsSinceTraffic
    {
        get { lock (_lock) return Environment.TickCount64 - _lastTraffic; }
    }

    /// <summary>Connects to the game server; false (and the error logged) when it cannot be reached.</summary>
    public static bool Connect(string host, int port)
    {
        Close();
        TcpClient client = new TcpClient();
        try
        {
            client.NoDelay = true;
            client.Connect(host, port);
        }
        catch (Exception e)
        {
            client.Close();
            Debug.LogError("Network: cannot connect to " + host + ":" + port + ": " + e.Message);
            return false;
        }

        NetworkStream stream = client.GetStream();
        int connection;
        lock (_lock)
        {
            _client = client;
            _writer = new StreamWriter(stream, _utf8);
            _writer.NewLine = "\n";
            _writer.AutoFlush = true;
            _connected = true;
            connection = ++_connection;
        }
        StreamReader reader = new StreamReader(stream, _utf8);
        Thread thread = new Thread(() => Receive(reader, connection));
        thread.IsBackground = true;
        thread.Name = "Network receive";
        _receiveThread = thread;
        thread.Start();

        if (_pump == null)
        {
            GameObject go = new GameObject("Network");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _pump = go.AddComponent<NetworkPump>();
        }
        Debug.Log("Network: connected to " + host + ":" + port);
        return true;
    }

    /// <summary>
    /// Connects to the server named by Resources/Config/net_setting.json ("host", "port",
    /// "server_id", "server_name"); a <paramref name="portOverride"/> above 0 replaces the port.
    /// </summary>
    public static bool ConnectFromSetting(int portOverride)
    {
        JObject setting = JSONConfigManager.GetConfigData(SettingName);
        if (setting == null)
        {
            Debug.LogError("Network: no connection setting " + SettingName);
            return false;
        }
        SetServerInfo(ServerInfoFrom(setting));
        string host = (string)setting["host"];
        int port = portOverride > 0 ? portOverride : (int)setting["port"];
        return Connect(host, port);
    }

    public static void SetServerInfo(ServerInfo info)
    {
        lock (_lock) _serverInfo = info;
    }

    /// <summary>The server the client plays on: the last one set, else the one of the connection setting.</summary>
    public static ServerInfo GetServerInfo()
    {
        lock (_lock)
        {
            if (_serverInfo != null) return _serverInfo;
        }
        JObject setting = JSONConfigManager.GetConfigData(SettingName);
        if (setting == null) return null;
        ServerInfo info = ServerInfoFrom(setting);
        SetServerInfo(info);
        return info;
    }

    private static ServerInfo ServerInfoFrom(JObject setting)
    {
        ServerInfo info = new ServerInfo();
        info.ID = setting["server_id"] != null ? (int)setting["server_id"] : 0;
        info.Name = setting["server_name"] != null ? (string)setting["server_name"] : "";
        return info;
    }

    /// <summary>Sends {"event_id": id, ...data} as one line. Values that are not JSON types go as their ToString().</summary>
    public static void SendCommonMsg(eMsgEventID id, Dictionary<string, object> data)
    {
        JObject msg = new JObject();
        msg["event_id"] = (int)id;
        if (data != null)
        {
            foreach (KeyValuePair<string, object> kv in data)
            {
                if (kv.Key == "event_id") continue;
                msg[kv.Key] = ToJson(kv.Value);
            }
        }
        string line = msg.ToString(Formatting.None);
        lock (_lock)
        {
            if (!_connected)
            {
                Debug.LogError("Network: not connected, not sent: " + line);
                return;
            }
            Debug.Log("send: " + line);
            try
            {
                _writer.WriteLine(line);
                _lastTraffic = Environment.TickCount64;
            }
            catch (Exception e)
            {
                Debug.LogError("Network: send failed: " + e.Message);
                _connected = false;
            }
        }
    }

    /// <summary>Closes the connection; messages not yet handed out are dropped.</summary>
    public static void Close()
    {
        TcpClient client;
        Thread thread;
        lock (_lock)
        {
            client = _client;
            thread = _receiveThread;
            _client = null;
            _writer = null;
            _receiveThread = null;
            _connected = false;
            _connection++;
        }
        if (client == null) return;
        client.Close();
        if (thread != null && thread != Thread.CurrentThread) thread.Join(1000);
        KeyValuePair<string, Dictionary<string, object>> dropped;
        while (_received.TryDequeue(out dropped)) { }
        Debug.Log("Network: closed");
    }

    /// <summary>Takes the next received message, with the line it came as, off the queue (main loop).</summary>
    internal static bool TryDequeue(out string line, out Dictionary<string, object> msg)
    {
        KeyValuePair<string, Dictionary<string, object>> item;
        bool taken = _received.TryDequeue(out item);
        line = item.Key;
        msg = item.Value;
        return taken;
    }

    /// <summary>Received messages not yet handed to the handlers.</summary>
    public static int QueuedCount
    {
        get { return _received.Count; }
    }

    private static void Receive(StreamReader reader, int connection)
    {
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Dictionary<string, object> msg;
                try
                {
                    msg = Parse(line);
                }
                catch (Exception e)
                {
                    Debug.LogError("Network: bad message " + line + ": " + e.Message);
                    continue;
                }
                lock (_lock)
                {
                    if (connection != _connection) return;
                    _lastTraffic = Environment.TickCount64;
                    _received.Enqueue(new KeyValuePair<string, Dictionary<string, object>>(line, msg));
                }
            }
        }
        catch (Exception)
        {
            // The socket was closed under the reader.
        }
        lock (_lock)
        {
            if (connection != _connection) return;
            _connected = false;
        }
        Debug.Log("Network: the server closed the connection");
    }

    /// <summary>A received line as the handlers take it; not an object is an error.</summary>
    internal static Dictionary<string, object> Parse(string line)
    {
        JsonTextReader reader = new JsonTextReader(new StringReader(line));
        reader.DateParseHandling = DateParseHandling.None;
        reader.FloatParseHandling = FloatParseHandling.Double;
        JToken token = JToken.ReadFrom(reader);
        JObject obj = token as JObject;
        if (obj == null) throw new FormatException("not a JSON object");
        return obj.ToMsg();
    }

    /// <summary>A value to send: JSON types as they are, anything else as its ToString().</summary>
    internal static JToken ToJson(object value)
    {
        if (value == null) return JValue.CreateNull();
        if (value is JToken) return ((JToken)value).DeepClone();
        if (value is string || value is bool) return new JValue(value);
        if (value is int || value is long || value is short || value is byte || value is sbyte
            || value is uint || value is ulong || value is ushort
            || value is float || value is double || value is decimal)
            return new JValue(value);
        IDictionary dict = value as IDictionary;
        if (dict != null)
        {
            JObject obj = new JObject();
            foreach (DictionaryEntry entry in dict) obj[entry.Key.ToString()] = ToJson(entry.Value);
            return obj;
        }
        IList list = value as IList;
        if (list != null)
        {
            JArray array = new JArray();
            foreach (object item in list) array.Add(ToJson(item));
            return array;
        }
        return new JValue(value.ToString());
    }
}
