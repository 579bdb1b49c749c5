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
            { eMsgEventID.eMsgEvent_LogOn, LogOnOrRegister },
            { eMsgEventID.CS_BindAccount, BindAccount },
            { eMsgEventID.CS_ChangePassword, ChangePassword },
            { eMsgEventID.eMsgEventRegisterReal, RegisterReal },
            { eMsgEventID.CS_PickupCoupon, PickupCoupon },
            { eMsgEventID.ShowTypeGet, ShowTypeGet },
            { eMsgEventID.ShowTypeChange, ShowTypeChange },
            { (eMsgEventID)1891, QueryQuestion },
            { (eMsgEventID)1892, SubmitQuestion },
            { (eMsgEventID)1893, SubmitReply },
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
            { eMsgEventID.eMsg_CS_MYSTERIOUS_SHOP, MysteriousOpen },
            { eMsgEventID.eMsg_CS_MYSTERIOUS_REFRESH_SHOP, MysteriousRefresh },
            { eMsgEventID.eMsg_CS_MYSTERIOUS_EXCHANGE_GOODS, MysteriousExchange },
            { eMsgEventID.eMsg_CS_REQUEST_TOKEN_SHOP_DATA, TokenShopData },
            { eMsgEventID.eMsgSpiritShopOpen, SpiritOpen },
            { eMsgEventID.eMsgSpiritShopMsg, SpiritRefresh },
            { eMsgEventID.eMsgSpiritShopTrade, SpiritTrade },
            { eMsgEventID.MET_Order, Order },
            { eMsgEventID.eMSG_YUENAN_CHARGE_CALLBACK, YuenanChargeCallback },
            { eMsgEventID.eMSG_YUENAN_INVITE_FACEBOOK, YuenanInviteFacebook },
            { eMsgEventID.eMsgRoulette, Roulette },
            { eMsgEventID.MSG_EVENT_DAILY_WEEKLY_MESSAGE, DailyWeeklyState },
            { eMsgEventID.MSG_EVENT_DAILY_TASK_PRIZE, DailyTaskPrize },
            { eMsgEventID.MSG_EVENT_DAILY_WEEKLY_PRIZE, DailyWeeklyPrize },
            { eMsgEventID.eMsgZYZJInfo, ZyzjInfo },
            { eMsgEventID.eMsgZYZJInfo_rush, ZyzjRush },
            { eMsgEventID.eMsgZYZJGetAward, ZyzjGetAward },
            { eMsgEventID.E_MsgEventID_ExchangeInit, ExchangeInit },
            { eMsgEventID.E_MsgEventID_Exchange, Exchange },
            { eMsgEventID.E_MsgEventID_Refresh, ExchangeRefresh },
            { eMsgEventID.eMsgGGZJBuffShopReq, GGZJBuffShop },
            { eMsgEventID.eMsgGGZJRefreshShopReq, GGZJRefreshShop },
            { eMsgEventID.eMsgGGZJBuyBuffReq, GGZJBuyBuff },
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

    /// <summary>Log-in: the reply carries every top-level property of the player but the password hash and the gift codes. A role without a create_time is new: created at this first log-in.</summary>
    private static IEnumerable<JObject> LogOn(JObject request, JObject player)
    {
        if (player["role"]["create_time"] == null) player["role"]["create_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        JObject reply = Reply(eMsgRequestType.eRequest_LogOn, 0);
        foreach (JProperty p in player.Properties()) if (p.Name != "password" && p.Name != "coupons") reply[p.Name] = p.Value.DeepClone();
        yield return reply;
    }
}
