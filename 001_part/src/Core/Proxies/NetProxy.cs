using System.Collections.Generic;

/// <summary>Hands the fight side's messages on to Network.</summary>
public class NetProxy : INetProxy
{
    public void SendCommonMsg(eMsgEventID eventId, Dictionary<string, object> msg)
    {
        Network.SendCommonMsg(eventId, msg);
    }
}
