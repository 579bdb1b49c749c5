using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Buying silver with gold, at the price of the config buy_silver: shows the gold it costs, the
/// silver it gives and the silver held. Buy asks to charge when the gold is short, else sends the
/// purchase; the answer shows the silver held and a hint.
/// </summary>
public class BuySilverUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/MainUI/BuySilverPanel";

    private JObject _price;

    /// <summary>Opens the screen; <paramref name="fromTip"/> tells that a "not enough silver" box opened it, the screen is the same.</summary>
    public static void Create(bool fromTip)
    {
        CommonUtil.GetDfControl(ViewPath).AddComponent<BuySilverUIHandle>();
    }

    /// <summary>The OK of a "not enough silver" message box (MessageBoxUIHandle.ClickOK).</summary>
    public static void CreateOK()
    {
        Create(true);
    }

    void Awake()
    {
        _price = JSONConfigManager.GetConfigData("buy_silver");
        gameObject.FindCtl("CostLabel").SetText(_price["gold"].ToInt());
        gameObject.FindCtl("GainLabel").SetText(_price["silver"].ToInt());
        gameObject.FindCtl("HaveLabel").SetText(GameData.roleProperty.SilverCoin);
        gameObject.FindCtl("BuyBtn").Click += OnClickBuy;
        gameObject.FindCtl("CloseBtn").Click += (ctl, args) => gameObject.Destroy();
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgRequestTypeBuySilver, OnBuyResult);
    }

    private void OnClickBuy(dfControl control, dfMouseEventArgs args)
    {
        if (GameData.roleProperty.GoldCoin < _price["gold"].ToInt())
        {
            MessageBoxUIHandle.ShowChargeTip("goto_charge_tip", "less_gold_tip_title");
            return;
        }
        WaitUIHandle.Start();
        Network.SendCommonMsg(eMsgEventID.eMsgBuySilverReq, new Dictionary<string, object> { { "flag", 1 } });
    }

    private void OnBuyResult(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        if (msg["response_type"].ToInt() == 0)
        {
            gameObject.FindCtl("HaveLabel").SetText(GameData.roleProperty.SilverCoin);
            CommonUtil.DisplayHint(CommonUtil.Strcat(StrDict.GetStr("buy_silver_done"), _price["silver"].ToInt()));
        }
    }

    void OnDestroy()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgRequestTypeBuySilver, OnBuyResult);
    }
}
