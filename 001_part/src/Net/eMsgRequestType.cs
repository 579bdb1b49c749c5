/// <summary>
/// The "request_type" of a server reply: which request it answers. Handlers register for these
/// with MsgHandler.RegistRequestFun. Values agree with the raw numbers the client code uses; the
/// ones it uses only as raw numbers are listed in the comments so no named member takes them.
/// </summary>
public enum eMsgRequestType
{
    // Gift code reply (the code is sent by CommonInputUIHandle).
    REQUEST_TYPE_PICKUP_COUPON_ServiceList_19 = 19,

    // Reply to ShowTypeChange. PlayerInfoUIHandle and ConfigUIHandle both open the same list and
    // wait for the reply to the same ShowTypeChange send, each under its own name, and both read
    // show_type from it.
    REQUEST_TYPE_CHANGE_SHOW_TYPE_119 = 119,
    CS_ChangePlayerShowType = REQUEST_TYPE_CHANGE_SHOW_TYPE_119,

    // 134, 135, 136: question list, submit and reply results (QuestionDataQuery, raw numbers).
    // 167: talisman refine result (HorseAndBookRefineHandle, raw number).

    // Account.
    eRequest_LogOn = 201,
    eRequest_Register = 202,
    CS_BindAccount = 203,
    CS_ChangePassword = 204,
    eRequestRegisterReal = 205,
    // Reply to ShowTypeGet (the list itself comes as a push). Not an alias of 119: the list panel
    // is closed, and this handler removed, before ShowTypeChange is sent, and a ShowTypeGet reply
    // under 119 would reach PlayerInfoUIHandle's change handler.
    ShowType = 206,

    // Payment. ChargeUIHandle and ThirdPartyAPI both listen for the replies to the one order
    // message (eMsgEventID.MET_Order / report_order) under their own names.
    ResponsePreOrder = 210,
    eMRT_prebuy_back = ResponsePreOrder,
    ResponseOrderCallBack = 211,
    eMRT_order_back = ResponseOrderCallBack,
    ResponseYYBQuery = 212,
    eMRT_yuenanInviteFacebook = 213,

    // Shops.
    eMsg_BUY_MYSTERIOUS_SHOP_GOODS = 220,
    eMsg_REQUEST_TOKEN_SHOP_DATA = 221,
    eMsgShopOpen = 222,
    eMsgShopRefresh = 223,
    eMsgShopBuy = 224,

    // Exchange activity.
    E_MsgReqest_ExchangeInfo = 230,
    E_MsgReqest_ExchangeResult = 231,
    E_MsgReqest_ExchangeStorageUpdate = 232,

    // Daily tasks and weekly chests.
    REQ_GET_DAILY_WEEKLY_STATUS = 240,
    REQ_GET_DAILY_TASK_PRIZE = 241,
    REQ_GET_WEEKLY_PRIZE = 242,
    TASK_SYSTEM_LINE_DATA = 243,

    // Activities.
    eMsgRoulette = 245,
    msg_request_zyzj_get_info = 250,
    msg_request_zyzj_get_data = 251,
    msg_request_zyzj_get_award = 252,
    eMsgGGZJRefreshShopRet = 255,
    eMsgGGZJBuyBuffRet = 256,
    eMsgGGZJBuffShopRet = 257,

    // Items.
    eRequFusion = 260,
    eMsgRequestTypeEquipItemUpgrade = 261,
    eMsgRequestTypeEquipCortegeAttributesReset = 262,
    eRequest_Talisman_Upgrade = 263,
    eMsgRequestTypeResolve = 264,
    eMsgRequestTypeRevert = 265,
    eMsgRequestTypeBuySilver = 266,

    // Elite city fights and guards.
    eResEliteBuyFightCount = 280,
    eResPutGuard = 281,
    // Replies to elite_fight_begin (the fight data, read by FightHandle) and elite_fight_end.
    eResEliteFightBegin = 282,
    eResEliteFightEnd = 283,

    // Hero visit.
    sangumaoluData = 290,
    sangumaoluVisit = 291,
    sangumaoluBuy = 292,

    // LouLan ranking.
    eResLouLanTopList = 295,
}
