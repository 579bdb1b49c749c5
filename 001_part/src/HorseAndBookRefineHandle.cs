/*
 * Drives a refine panel for one talisman item. Init finds the panel's controls and loads the two
 * intensify config tables, then Refresh shows the current and next-level attributes with the item
 * and silver cost. Item data comes from GameData.itemList when refining is enabled, or else from a
 * passed ItemProperty in a read-only view that hides the button and cost. Refine checks the level
 * cap, item count and silver, then sends the request and starts a wait overlay. ReceiveResult
 * stops that overlay and, on success, refreshes this panel and the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class HorseAndBookRefineHandle : MonoBehaviour {
    private static Dictionary<ItemSubType, int> RefineAttrMap = new Dictionary<ItemSubType, int>() {
        { ItemSubType.Laozi, 181 },
        { ItemSubType.Taikong, 182 },
    };

    /// <summary>
    /// For quality 1 items the refine material is a separate item type, taken from this map by
    /// subtype; other qualities pay with copies of the item's own type.
    /// </summary>
    private static Dictionary<ItemSubType, int> RefineCostMap = new Dictionary<ItemSubType, int>() {
        { ItemSubType.Laozi, 1090021 },
        { ItemSubType.Taikong, 1090020 },
    };

    long itemID;
    ItemSubType subtype;
    int level;
    int quality;
    int typeID;
    ItemProperty itemProperty;
    bool enableRefine;
    readonly int maxLevel = 30;
    JObject costConfig;
    JObject valueConfig;
    dfControl refineRoot;
    dfLabel beforeAttr;
    dfLabel afterAttr;
    dfLabel attrChange;
    dfControl refineBtn;
    dfSprite icon;
    dfSprite smallIcon;
    dfLabel costItem;
    dfLabel costLabel;
    Action mainRefresh;
    /// <summary>
    /// Set once a refine succeeds; OnDestroy reads it to decide whether the equip list must reload
    /// its talismans.
    /// </summary>
    bool itemConsumed;

    public void Init(long id, Action mRefresh, bool enable, ItemProperty ip = null) {
        itemID = id;
        mainRefresh = mRefresh;
        enableRefine = enable;
        itemProperty = ip;
        refineRoot = this.gameObject.GetComponent<dfControl>();
        var attrPanel = refineRoot.Find("AttrPanel");
        beforeAttr = attrPanel.Find("value") as dfLabel;
        var resultPanel = refineRoot.Find("RefineResult");
        afterAttr = resultPanel.Find("value") as dfLabel;
        attrChange = resultPanel.Find("change") as dfLabel;
        refineBtn = refineRoot.Find("RefineBtn");
        costLabel = refineRoot.Find("ItemCount") as dfLabel;
        icon = refineRoot.Find("icon") as dfSprite;
        smallIcon = refineRoot.Find("smallicon") as dfSprite;
        costItem = refineRoot.Find("costItem") as dfLabel;
        costConfig = JSONConfigManager.GetConfigData("talisman_intensify_cost");
        valueConfig = JSONConfigManager.GetConfigData("talisman_intensify_value");
        refineBtn.Click += Refine;
        // quality and typeID must be set before Refresh, because every config lookup keys on
        // quality. In the read-only case ip is dereferenced here, so it must be non-null.
        if (enableRefine) {
            quality = GameData.itemList[itemID].Config.quality;
            typeID = GameData.itemList[itemID].typeID;
        } else {
            quality = itemProperty.Config.quality;
            typeID = itemProperty.typeID;
        }
        Refresh();
        MsgHandler.RegistRequestFun((eMsgRequestType)167, ReceiveResult);
    }

    /// <summary>
    /// Re-reads level and subtype on each call, so after a successful refine the display moves to
    /// the new level; Refine also relies on these fields being current.
    /// </summary>
    void Refresh() {
        if (enableRefine) {
            level = GameData.itemList[itemID].IntensifyLevel;
            subtype = (ItemSubType)GameData.itemList[itemID].Config.subType;
        } else {
            level = itemProperty.IntensifyLevel;
            subtype = (ItemSubType)itemProperty.Config.subType;
        }
        var attrName = StrDict.GetPropertyName(5, GetAttrName(subtype));
        var attrName2 = StrDict.GetPropertyName(5, GetAttrName2(subtype));
        CommonUtil.SetIcon(icon, 5, typeID);
        beforeAttr.Text = StrDict.GetStr("talisman_refine_level")+level+"\n"+attrName+": "+GetAttr(subtype,level)+"\n"+attrName2+": "+GetAttr2(subtype,level);
        if (!enableRefine) {
            refineBtn.IsVisible = false;
            costLabel.IsVisible = false;
            refineRoot.Find("xuantieshi").IsVisible = false;
        }
        // At the cap the after-state and change texts are blanked and the button grayed, and the
        // method returns before the level+1 lookups below.
        if (level == maxLevel) {
            afterAttr.Text = string.Empty;
            attrChange.Text = string.Empty;
            costItem.Text = "max_level_reached";
            costLabel.Text = "0";
            smallIcon.IsVisible = false;
            refineBtn.IsGray = true;
            return;
        }
        if (quality == 1) {
            CommonUtil.SetIcon(smallIcon, 5, RefineCostMap[subtype]);
            if (enableRefine) {
                costItem.Text = CommonUtil.GetObjectName(5, RefineCostMap[subtype])+ "x" + GetRefineCost(subtype,level)+"/"+GameData.GetItemCountByType(RefineCostMap[subtype]);
            } else {
                costItem.Text = string.Empty;
            }
        } else {
            CommonUtil.SetIcon(smallIcon, 5, typeID);
            if (enableRefine) {
                // One copy is subtracted from the owned count, matching the check in Refine: with
                // 4 owned and a cost of 3 the label ends in x3/3.
                costItem.Text = CommonUtil.GetObjectName(5, typeID)+ "x" + GetRefineCost(subtype,level)+"/"+(GameData.GetItemCountByType(typeID)-1);
            } else {
                costItem.Text = string.Empty;
            }
        }
        afterAttr.Text = StrDict.GetStr("talisman_refine_level")+(level+1)+"\n"+attrName+": "+GetAttr(subtype,level+1)+"\n"+attrName2+": "+GetAttr2(subtype,level+1);
        // Shows the gain per attribute, e.g. 120 at this level and 135 at the next give (+15); the
        // leading newline lines it up with afterAttr's level line.
        attrChange.Text = "\n(+" + (GetAttr(subtype, level + 1) - GetAttr(subtype, level)) + ")\n(+" + (GetAttr2(subtype, level + 1) - GetAttr2(subtype, level)) + ")";
        costLabel.Text = GetRefineCostSilver(subtype,level).ToString();
    }

    /// <summary>
    /// Handles the server's answer: response_type arrives as a string and 0 means success. The wait
    /// overlay is stopped whatever the result.
    /// </summary>
    public void ReceiveResult(Dictionary<string, object> msg) {
        int resultType = Convert.ToInt32(msg["response_type"] as string);
        if (resultType == 0) {
            itemConsumed = true;
            Refresh();
            mainRefresh();
        }
        WaitUIHandle.Stop(false);
    }

    /// <summary>
    /// Checks run in order cap, material count, silver; each failure shows a hint and returns
    /// without sending. The request carries the item id and its EquipOrder.
    /// </summary>
    public void Refine(dfControl control, dfMouseEventArgs mouseEvent) {
        if (level == maxLevel) {
            CommonUtil.DisplayHint("max_level_reached");
            return;
        }
        if (quality == 1) {
            if (GameData.GetItemCountByType(RefineCostMap[subtype]) < GetRefineCost(subtype,level)) {
                CommonUtil.DisplayHint(string.Format(StrDict.GetStr("shop_buy_tip1"),CommonUtil.GetObjectName(5, RefineCostMap[subtype])));
                return;
            }
        } else {
            if (GameData.GetItemCountByType(typeID) - 1 < GetRefineCost(subtype,level)) {
                CommonUtil.DisplayHint(string.Format(StrDict.GetStr("shop_buy_tip1"),CommonUtil.GetObjectName(5, typeID)));
                return;
            }
        }
        if (GameData.roleProperty.SilverCoin < GetRefineCostSilver(subtype,level)) {
            CommonUtil.DisplayHint("less_silver_tip_title");
            return;
        }
        var jsonObj = new Dictionary<string, object>();
        jsonObj["order"] = GameData.itemList[itemID].EquipOrder;
        jsonObj["id"] = itemID;
        Network.SendCommonMsg((eMsgEventID)1719, jsonObj);
        WaitUIHandle.Start(20, "wait_server_tip_default");
    }

    /// <summary>
    /// valueConfig is keyed by subtype, quality and level, each as a string, and holds two values
    /// per level; GetAttr reads the first and GetAttr2 the second.
    /// </summary>
    int GetAttr(ItemSubType subtype, int level) {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()][quality.ToString()][level.ToString()][0]);
    }

    int GetAttr2(ItemSubType subtype, int level) {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()][quality.ToString()][level.ToString()][1]);
    }

    int GetAttrName(ItemSubType subtype) {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()]["plus_fields"][0]);
    }

    int GetAttrName2(ItemSubType subtype) {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()]["plus_fields"][1]);
    }

    /// <summary>
    /// costConfig holds, per subtype, an array indexed by quality minus one (quality 1 reads index
    /// 0), each entry keyed by level with need_item and need_money.
    /// </summary>
    int GetRefineCost(ItemSubType subtype, int level) {
        return Convert.ToInt32(costConfig[((int)subtype).ToString()][quality-1][level.ToString()]["need_item"]);
    }

    int GetRefineCostSilver(ItemSubType subtype, int level) {
        return Convert.ToInt32(costConfig[((int)subtype).ToString()][quality-1][level.ToString()]["need_money"]);
    }

    /// <summary>
    /// Removes the click and result handlers. The equip list reload is skipped when no refine
    /// succeeded or when the current list is not an EquipListUIHandle.
    /// </summary>
    void OnDestroy() {
        refineBtn.Click -= Refine;
        MsgHandler.UnRegistRequestFun((eMsgRequestType)167, ReceiveResult);
        if (itemConsumed) {
            var equipHandle = ItemListUIHandleBase.itemList as EquipListUIHandle;
            if (equipHandle != null) equipHandle.RefreshTalismanList();
        }
    }
}
