using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The GGZJ (pass-the-gates) screen: loads the mode's config, asks the server for the buff shop
/// and opens the shop (GGZJBuffShop) in it with the coin, goods, line-up state and buffs answered.
/// </summary>
public class GGZJMainHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/GGZJ/GGZJMain";

    /// <summary>Opens the screen; <paramref name="isFirst"/> does not change it.</summary>
    public static void Create(bool isFirst)
    {
        GGZJConfig.init();
        CommonUtil.GetDfControl(ViewPath).AddComponent<GGZJMainHandle>();
    }

    void Awake()
    {
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgGGZJBuffShopRet, OnBuffShop);
        WaitUIHandle.Start();
        Network.SendCommonMsg(eMsgEventID.eMsgGGZJBuffShopReq, new Dictionary<string, object> { { "flag", 0 } });
    }

    private void OnBuffShop(Dictionary<string, object> msg)
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgGGZJBuffShopRet, OnBuffShop);
        WaitUIHandle.Stop();
        if (msg["response_type"].ToInt() == 0)
        {
            GGZJBuffShop.Create(gameObject.GetdfControl(), msg["activity_coin"].ToInt(), msg["buff_shop_data"].ToMsg(),
                msg["my_lineup_status"].ToMsg(), msg["my_buff_plus"].ToMsg());
        }
    }

    void OnDestroy()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgGGZJBuffShopRet, OnBuffShop);
    }
}
