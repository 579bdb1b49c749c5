/// <summary>
/// Event ids the client sends to the game server (the "event_id" of each request) and the ids of
/// the pushes it registers for. A few members are ServiceData table keys instead (see below).
/// Values agree with the raw numbers the client code uses; ids the code only uses as raw
/// numbers are listed in the comments so no named member takes them.
/// </summary>
public enum eMsgEventID
{
    // ServiceData table keys, read as GameData.ServiceData[(int)id] by ThirdPartyAPI. Keys 1, 2,
    // 3, 7, 10 and 11 are read directly as numbers for other tables, so these stay clear of them.
    eMSG_SERVICE_ORDER_PRICE = 101,
    btn_order_tips = 102,

    // Account.
    eMsgEvent_LogOn = 1001,
    CS_BindAccount = 1002,
    CS_ChangePassword = 1003,
    eMsgEventRegisterReal = 1004,
    // Gift code (CommonInputUIHandle.ShowCouponInput); reply REQUEST_TYPE_PICKUP_COUPON_ServiceList_19.
    CS_PickupCoupon = 1005,

    // Portrait (show type). The list push that answers ShowTypeGet arrives under the event id
    // (eMsgEventID)eMsgResponseType.ShowType = 1012, which no member here uses.
    ShowTypeGet = 1010,
    ShowTypeChange = 1011,

    // Payment. One order message: every send carries {order_event, order_data}, with
    // order_event 1 = place an order, 2 = report a store receipt, 3 = query the balance.
    // ChargeUIHandle sends events 1 and 3 as MET_Order, ThirdPartyAPI sends event 2 as
    // report_order, so the two names are one message.
    MET_Order = 1100,
    report_order = MET_Order,

    // Shops.
    eMsg_CS_MYSTERIOUS_SHOP = 1200,
    eMsg_CS_MYSTERIOUS_REFRESH_SHOP = 1201,
    eMsg_CS_MYSTERIOUS_EXCHANGE_GOODS = 1202,
    eMsg_SC_MYSTERIOUS_SHOP = 1203,
    eMsg_CS_REQUEST_TOKEN_SHOP_DATA = 1210,
    eMsgSpiritShopOpen = 1220,
    eMsgSpiritShopMsg = 1221,
    eMsgSpiritShopTrade = 1222,
    eMsgSpiritShopMsgBack = 1223,
    ExploitShopTrade = 1230,

    // Exchange activity.
    E_MsgEventID_ExchangeInit = 1300,
    E_MsgEventID_Exchange = 1301,
    E_MsgEventID_Refresh = 1302,

    // Daily tasks and weekly chests.
    MSG_EVENT_DAILY_WEEKLY_MESSAGE = 1400,
    MSG_EVENT_DAILY_TASK_PRIZE = 1401,
    MSG_EVENT_DAILY_WEEKLY_PRIZE = 1402,

    // Activities.
    eMsgRoulette = 1410,
    eMsgZYZJInfo = 1420,
    eMsgZYZJInfo_rush = 1421,
    eMsgZYZJGetAward = 1422,
    // The tier list's Take button claims a tier by order through ZhenYingZhaoJiangUIHandle.SendMsg,
    // which builds {order} only for eMsgZYZJGetAward, and the get_award reply refreshes the tier
    // list: the same claim message.
    eZyzjPrize = eMsgZYZJGetAward,
    eMsgGGZJRefreshShopReq = 1430,
    eMsgGGZJBuyBuffReq = 1431,
    // The GGZJ screen asks for its buff shop (GGZJMainHandle).
    eMsgGGZJBuffShopReq = 1432,

    // Items.
    eMsgReqJewellerUpGrade = 1500,
    eMsgEquipItemUpgradeReq = 1501,
    ReqTalismanStrenghten = 1502,
    // 1719: talisman refine, sent as a raw number by HorseAndBookRefineHandle.
    // Wear another item in a lineup slot (AllEquipList); reply eMsgRequestTypeEquipCortegeAttributesReset.
    eMsgEquipChangeReq = 1503,
    // The resolve altar: resolve the chosen heroes or items, revert one to its first state.
    eMsgResolveReq = 1510,
    eMsgRevertReq = 1511,
    // Buy silver with gold (BuySilverUIHandle).
    eMsgBuySilverReq = 1520,
    // Put a hero to guard a ZhuLu city (AllCortegeList, OpenType.ChangeCityGuard); reply eResPutGuard.
    eMsgPutGuardReq = 1603,

    // Push of the player's data that changed (GameData.Update): role properties, items, heroes.
    PlayerDataUpdate = 1020,

    // Elite city fights.
    eMsgCoinBuySpecialNum = 1600,
    elite_fight_begin = 1601,
    elite_fight_end = 1602,

    // Hero visit.
    gsSangumaoluData = 1650,
    gsSangumaoluVisit = 1651,
    gsSangumaoluBuy = 1652,

    // LouLan: the ranking and the prizes of its rank tiers (LouLanUIHandle).
    eMsgLouLanTopList = 1660,

    // 1891, 1892, 1893: question list, submit question, submit reply, sent as raw numbers by
    // QuestionDataQuery.

    // Regional channel. 16101 is the number a comment in ThirdPartyAPI gives for the invite send.
    eMSG_YUENAN_CHARGE_CALLBACK = 16100,
    eMSG_YUENAN_INVITE_FACEBOOK = 16101,
}
