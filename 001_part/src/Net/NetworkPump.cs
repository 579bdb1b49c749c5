using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on the "Network" object: each frame hands the messages received from the game server to
/// MsgHandler on the main loop, and closes the connection when the application quits.
/// </summary>
public class NetworkPump : MonoBehaviour
{
    void Update()
    {
        // Only what has arrived by now: replies to messages that the handlers send wait for the next frame.
        int count = Network.QueuedCount;
        for (int i = 0; i < count; i++)
        {
            string line;
            Dictionary<string, object> msg;
            if (!Network.TryDequeue(out line, out msg)) break;
            Debug.Log("recv: " + line);
            MsgHandler.Dispatch(msg);
        }
    }

    void OnApplicationQuit()
    {
        Network.Close();
    }
}
