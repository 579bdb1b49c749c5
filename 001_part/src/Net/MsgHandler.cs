using System.Collections.Generic;

/// <summary>
/// Hands the messages received from the game server to the handlers registered for them: a reply
/// (a message with "request_type") to the handlers of its request type, a push from the server (no
/// "request_type") to the handlers of its "event_id". Several handlers may wait on one key; a handler
/// may unregister itself or others while it is being called. Runs on the main loop only.
/// </summary>
public static class MsgHandler
{
    public delegate void MsgEventHandler(Dictionary<string, object> msg);

    private static readonly Dictionary<eMsgRequestType, List<MsgEventHandler>> _requestHandlers = new Dictionary<eMsgRequestType, List<MsgEventHandler>>();
    private static readonly Dictionary<eMsgEventID, List<MsgEventHandler>> _eventHandlers = new Dictionary<eMsgEventID, List<MsgEventHandler>>();

    public static void RegistRequestFun(eMsgRequestType requestType, MsgEventHandler handler)
    {
        Add(_requestHandlers, requestType, handler);
    }

    public static void UnRegistRequestFun(eMsgRequestType requestType, MsgEventHandler handler)
    {
        Remove(_requestHandlers, requestType, handler);
    }

    public static void RegistEventFun(eMsgEventID eventId, MsgEventHandler handler)
    {
        Add(_eventHandlers, eventId, handler);
    }

    public static void UnRegistEventFun(eMsgEventID eventId, MsgEventHandler handler)
    {
        Remove(_eventHandlers, eventId, handler);
    }

    /// <summary>
    /// Calls the handlers of a received message, in the order they were registered. The handlers
    /// called are those registered when the dispatch starts.
    /// </summary>
    public static void Dispatch(Dictionary<string, object> msg)
    {
        List<MsgEventHandler> list = null;
        object value;
        if (msg.TryGetValue("request_type", out value) && value != null)
        {
            _requestHandlers.TryGetValue((eMsgRequestType)value.ToInt(), out list);
        }
        else if (msg.TryGetValue("event_id", out value) && value != null)
        {
            _eventHandlers.TryGetValue((eMsgEventID)value.ToInt(), out list);
        }
        if (list == null) return;
        foreach (MsgEventHandler handler in list.ToArray()) handler(msg);
    }

    private static void Add<TKey>(Dictionary<TKey, List<MsgEventHandler>> table, TKey key, MsgEventHandler handler)
    {
        List<MsgEventHandler> list;
        if (!table.TryGetValue(key, out list))
        {
            list = new List<MsgEventHandler>();
            table[key] = list;
        }
        list.Add(handler);
    }

    /// <summary>Removes the handler's last registration for the key, as removing from a delegate does.</summary>
    private static void Remove<TKey>(Dictionary<TKey, List<MsgEventHandler>> table, TKey key, MsgEventHandler handler)
    {
        List<MsgEventHandler> list;
        if (!table.TryGetValue(key, out list)) return;
        int index = list.LastIndexOf(handler);
        if (index >= 0) list.RemoveAt(index);
        if (list.Count == 0) table.Remove(key);
    }
}
