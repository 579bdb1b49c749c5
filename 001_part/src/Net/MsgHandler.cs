using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the messages received from the game server to the handlers registered for them: a reply
/// (a message with "request_type") to the handlers of its request type, a push from the server (no
/// "request_type") to the handlers of its "event_id". Several handlers may wait on one key; a handler
/// may unregister itself or others while it is being called.
/// </summary>
public static class MsgHandler
{
    public delegate void MsgEventHandler(Dictionary<string, object> msg);

    private static readonly object _lock = new object();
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
    /// called are those registered when the dispatch starts. An exception in one handler is logged
    /// and the others still run.
    /// </summary>
    public static void Dispatch(Dictionary<string, object> msg)
    {
        if (msg == null) return;
        MsgEventHandler[] handlers = null;
        object value;
        if (msg.TryGetValue("request_type", out value) && value != null)
        {
            int requestType;
            if (!ToInt(value, out requestType))
            {
                Debug.LogError("MsgHandler: bad request_type " + value);
                return;
            }
            handlers = Snapshot(_requestHandlers, (eMsgRequestType)requestType);
        }
        else if (msg.TryGetValue("event_id", out value) && value != null)
        {
            int eventId;
            if (!ToInt(value, out eventId))
            {
                Debug.LogError("MsgHandler: bad event_id " + value);
                return;
            }
            handlers = Snapshot(_eventHandlers, (eMsgEventID)eventId);
        }
        if (handlers == null) return;
        foreach (MsgEventHandler handler in handlers)
        {
            try
            {
                handler(msg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private static void Add<TKey>(Dictionary<TKey, List<MsgEventHandler>> table, TKey key, MsgEventHandler handler)
    {
        if (handler == null) return;
        lock (_lock)
        {
            List<MsgEventHandler> list;
            if (!table.TryGetValue(key, out list))
            {
                list = new List<MsgEventHandler>();
                table[key] = list;
            }
            list.Add(handler);
        }
    }

    /// <summary>Removes the handler's last registration for the key, as removing from a delegate does.</summary>
    private static void Remove<TKey>(Dictionary<TKey, List<MsgEventHandler>> table, TKey key, MsgEventHandler handler)
    {
        if (handler == null) return;
        lock (_lock)
        {
            List<MsgEventHandler> list;
            if (!table.TryGetValue(key, out list)) return;
            int index = list.LastIndexOf(handler);
            if (index >= 0) list.RemoveAt(index);
            if (list.Count == 0) table.Remove(key);
        }
    }

    private static MsgEventHandler[] Snapshot<TKey>(Dictionary<TKey, List<MsgEventHandler>> table, TKey key)
    {
        lock (_lock)
        {
            List<MsgEventHandler> list;
            return table.TryGetValue(key, out list) ? list.ToArray() : null;
        }
    }

    private static bool ToInt(object value, out int result)
    {
        result = 0;
        try
        {
            result = Convert.ToInt32(value);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
