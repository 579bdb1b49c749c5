using UnityEngine;

/// <summary>
/// The confirm panel of buying one goods: what it gives (icon, name, count) and its price. Sure
/// calls the shop back with the goods' order and one to buy, then closes; Cancel closes.
/// </summary>
public static class ExchangeTipsPanel
{
    public static void Create(GameObject parent, ShopGoods goods, ShopSureCallback callback)
    {
        GameObject go = parent.GetdfControl().AddPrefabConcentric("UIPanel/Shop/ExchangeTipsPanel").gameObject;
        CommonUtil.SetIcon(go.FindCtl("Icon") as dfSprite, goods.objectType, goods.attachType);
        go.FindCtl("Name").SetText(CommonUtil.GetObjectName(goods.objectType, goods.attachType));
        go.FindCtl("Count").SetText(CommonUtil.Strcat("x{0}", goods.attachCount));
        go.FindCtl("Price").SetText(CommonUtil.Strcat(StrDict.GetStr("exchange_tips_price"), goods.price, StrDict.GetStr("coin_type_" + goods.priceType)));
        go.FindCtl("SureBtn").Click += (ctl, args) => { callback(goods.order, 1); go.Destroy(); };
        go.FindCtl("CancelBtn").Click += (ctl, args) => go.Destroy();
    }
}
