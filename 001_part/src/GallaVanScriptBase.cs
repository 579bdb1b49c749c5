/*
 * Keeps per-object tables of message handlers, keyed by event id and by request type, and lets
 * derived scripts attach or detach the stored handler for a key through MsgHandler. Derived
 * classes fill the two dictionaries, and the methods here act only on keys already present in
 * them.
 */
using UnityEngine;
using Logic;
using System.Collections.Generic;

/// <summary>
/// 脚本类
/// 统一取消消息流注册
/// </summary>
public class GallaVanScriptBase:MonoBehaviour
{
    protected Dictionary<eMsgEventID, MsgHandler.MsgEventHandler> _eventReceivers = new Dictionary<eMsgEventID, MsgHandler.MsgEventHandler>();
    protected Dictionary<eMsgRequestType, MsgHandler.MsgEventHandler> _requestReceivers = new Dictionary<eMsgRequestType, MsgHandler.MsgEventHandler>();

    /// <summary>
    /// Unregisters before registering, so calling this again for the same id re-registers the
    /// stored handler instead of adding it a second time. Ids with no stored handler are ignored.
    /// </summary>
    protected void RegistEventFun(eMsgEventID eventId)
    {
        if (_eventReceivers.ContainsKey(eventId))
        {
            MsgHandler.UnRegistEventFun(eventId, _eventReceivers[eventId]);
            MsgHandler.RegistEventFun(eventId, _eventReceivers[eventId]);
        }
    }

    protected void UnRegistEventFun(eMsgEventID eventId)
    {
        if (_eventReceivers.ContainsKey(eventId))
        {
            MsgHandler.UnRegistEventFun(eventId, _eventReceivers[eventId]);
        }
    }

    protected void RegistRequestFun(eMsgRequestType reqType)
    {
        if (_requestReceivers.ContainsKey(reqType))
        {
            MsgHandler.UnRegistRequestFun(reqType, _requestReceivers[reqType]);
            MsgHandler.RegistRequestFun(reqType, _requestReceivers[reqType]);
        }
    }

    protected void UnRegistRequestFun(eMsgRequestType reqType)
    {
        if (_requestReceivers.ContainsKey(reqType))
        {
            MsgHandler.UnRegistRequestFun(reqType, _requestReceivers[reqType]);
        }
    }
}
