using System.Collections.Generic;

/// <summary>Sends the fight-side scripts' messages to the game server.</summary>
public interface INetProxy
{
	void SendCommonMsg(eMsgEventID eventId, Dictionary<string, object> msg);
}
