// Stand-in of the game server, written for this project (not a rebuilt server): the answers, one
// table entry per event id that the client sends. Each handler gets the request and the player
// (called under the player's lock) and returns the reply lines; it may change the player.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    public static readonly Dictionary<eMsgEventID, Func<JObject, JObject, IEnumerable<JObject>>> Table =
        new Dictionary<eMsgEventID, Func<JObject, JObject, IEnumerable<JObject>>>
        {
            { eMsgEventID.eMsgEvent_LogOn, LogOn },
            { eMsgEventID.eMsgReqJewellerUpGrade, JewellerUpGrade },
            { eMsgEventID.eMsgEquipItemUpgradeReq, EquipItemUpgrade },
            { eMsgEventID.ReqTalismanStrenghten, TalismanStrenghten },
            { (eMsgEventID)1719, TalismanRefine },
            { eMsgEventID.eMsgEquipChangeReq, EquipChange },
            { eMsgEventID.eMsgResolveReq, Resolve },
            { eMsgEventID.eMsgRevertReq, Revert },
            { eMsgEventID.eMsgBuySilverReq, BuySilver },
            { eMsgEventID.eMsgCoinBuySpecialNum, BuyFightCount },
            { eMsgEventID.elite_fight_begin, EliteFightBegin },
            { eMsgEventID.elite_fight_end, EliteFightEnd },
            { eMsgEventID.eMsgPutGuardReq, PutGuard },
            { eMsgEventID.gsSangumaoluData, SangumaoluData },
            { eMsgEventID.gsSangumaoluVisit, SangumaoluVisit },
            { eMsgEventID.gsSangumaoluBuy, SangumaoluBuy },
            { eMsgEventID.eMsgLouLanTopList, LouLanTopList },
            { eMsgEventID.MET_Order, Order },
            { eMsgEventID.eMSG_YUENAN_CHARGE_CALLBACK, YuenanChargeCallback },
        };

    /// <summary>A reply to a request: request_type, response_type and the server's time.</summary>
    public static JObject Reply(eMsgRequestType requestType, int responseType)
    {
        JObject reply = new JObject();
        reply["request_type"] = (int)requestType;
        reply["response_type"] = responseType;
        reply["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return reply;
    }

    /// <summary>Log-in: the reply carries every top-level property of the player.</summary>
    private static IEnumerable<JObject> LogOn(JObject request, JObject player)
    {
        JObject reply = Reply(eMsgRequestType.eRequest_LogOn, 0);
        foreach (JProperty p in player.Properties()) reply[p.Name] = p.Value.DeepClone();
        yield return reply;
    }
}
