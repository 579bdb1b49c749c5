using UnityEngine;

/// <summary>
/// The confirm panel of a paid refresh: its gold price and how many refreshes were bought today.
/// Sure calls the shop back, then closes; Cancel closes.
/// </summary>
public static class BuyTipsPanel
{
    public static void Create(GameObject parent, BuyTipsItem item, ShopSureCallback callback)
    {
        GameObject go = parent.GetdfControl().AddPrefabConcentric("UIPanel/Shop/BuyTipsPanel").gameObject;
        go.FindCtl("TextLabel").SetText(CommonUtil.Strcat(StrDict.GetStr("buy_tips_refresh"), item.price, item.todayHasBuy));
        go.FindCtl("SureBtn").Click += (ctl, args) => { callback(0, 1); go.Destroy(); };
        go.FindCtl("CancelBtn").Click += (ctl, args) => go.Destroy();
    }
}
