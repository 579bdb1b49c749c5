using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The token shop, from the server's answer: a row per goods of goods_list {"1".."n":
/// {object_type, attach_type, attach_count, price}} with its icon, name, count and price in
/// tokens. Close closes it.
/// </summary>
public static class TokenShopUIHandle
{
    public static void Create(GameObject parent, Dictionary<string, object> msg)
    {
        GameObject go = parent.GetdfControl().AddPrefabConcentric("UIPanel/Shop/TokenShop").gameObject;
        dfScrollPanel list = go.FindCtl("ScrollPanel") as dfScrollPanel;
        Dictionary<string, object> goodsList = msg["goods_list"].ToMsg();
        for (int i = 1; i <= goodsList.Count; ++i)
        {
            Dictionary<string, object> goods = goodsList[i.ToString()].ToMsg();
            int objectType = goods["object_type"].ToInt();
            int attachType = goods["attach_type"].ToInt();
            GameObject row = list.AddPrefab("UIPanel/Shop/TokenShopItem").gameObject;
            CommonUtil.SetIcon(row.FindCtl("Icon") as dfSprite, objectType, attachType);
            row.FindCtl("Name").SetText(CommonUtil.GetObjectName(objectType, attachType));
            row.FindCtl("Count").SetText(CommonUtil.Strcat("x{0}", goods["attach_count"].ToInt()));
            row.FindCtl("Price").SetText(CommonUtil.Strcat(StrDict.GetStr("token_shop_price"), goods["price"].ToInt()));
        }
        go.FindCtl("CloseBtn").Click += (ctl, args) => go.Destroy();
    }
}
