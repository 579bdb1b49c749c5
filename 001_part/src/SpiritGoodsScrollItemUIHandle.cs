/*
 * Drives one row of up to three shop item slots inside a scroll panel. Create adds the row prefab,
 * attaches this component, sets the shop type and fills the slots. Awake looks up each slot's
 * controls by path and hooks the exchange buttons and icons to one click handler. Clicks resolve
 * through the goods list stored by UpdateUI: an exchange click checks the player's currency and
 * opens a confirmation whose callback sends the trade message to the matching shop handler, while
 * an icon click shows item info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataInterface;
using CommonExtensions;

public class SpiritGoodsScrollItemUIHandle : MonoBehaviour
{
    const int _CountPerRow = 3;

    /// <summary>
    /// Each per-slot array has one entry per slot; index i holds the control whose path carries
    /// slot number i + 1.
    /// </summary>
    dfPanel[] _items = new dfPanel[3];
    dfControl[] _exchanges = new dfControl[3];
    dfControl[] _soldOuts = new dfControl[3];
    dfLabel[] _names = new dfLabel[3];
    dfLabel[] _prices = new dfLabel[3];
    dfLabel[] _counts = new dfLabel[3];
    dfSprite[] _priceTypes = new dfSprite[3];
    dfSprite[] _icons = new dfSprite[3];
    dfSprite[] _debris = new dfSprite[3];
    dfLabel[] _limits = new dfLabel[3];
    dfControl[] _disables = new dfControl[3];

    /// <summary>
    /// Goods shown by this row, replaced on each non-null UpdateUI; a slot index is used directly
    /// as a list index by BuyGoods and ShowGoods.
    /// </summary>
    List<ShopGoods> _goodsList;
    /// <summary>
    /// Set by Create before the first UpdateUI; it picks the currency and message path in BuyGoods
    /// and SureCallback, and enables the level-limit display in UpdateUI only for ExploitShop.
    /// </summary>
    eShopType _shopType;

    void Awake()
    {
        var rootGo = gameObject;

        // The tag pairs an action code with the slot index: key 1 makes CtlClickHandler buy, and
        // the icons below use key 2 to show item info.
        for (int i = 1; i <= _icons.Length; ++i)
        {
            _exchanges[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/ExchangeBtn{1}", i, i));
            _exchanges[i - 1].Tag = new KeyValuePair<int, int>(1, i - 1);
            _exchanges[i - 1].Click += CtlClickHandler;
        }

        for (int i = 1; i <= _items.Length; ++i)
        {
            _items[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}", i, i)) as dfPanel;
        }

        for (int i = 1; i <= _soldOuts.Length; ++i)
        {
            _soldOuts[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/SoldAll{1}", i, i));
        }

        for (int i = 1; i <= _names.Length; ++i)
        {
            _names[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/Name{1}", i, i)) as dfLabel;
        }

        for (int i = 1; i <= _prices.Length; ++i)
        {
            _prices[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/ItemChild2/Ghost{1}", i, i)) as dfLabel;
        }

        for (int i = 1; i <= _counts.Length; ++i)
        {
            _counts[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/ItemChild1/Count{1}", i, i)) as dfLabel;
        }

        for (int i = 1; i <= _priceTypes.Length; ++i)
        {
            _priceTypes[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/ItemChild2/PriceIcon{1}", i, i)) as dfSprite;
        }

        for (int i = 1; i <= _icons.Length; ++i)
        {
            _icons[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/ItemChild1/Icon{1}", i, i)) as dfSprite;
            _icons[i - 1].Tag = new KeyValuePair<int, int>(2, i - 1);
            _icons[i - 1].Click += CtlClickHandler;
        }

        for (int i = 1; i <= _debris.Length; ++i)
        {
            _debris[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/ItemChild1/Debris{1}", i, i)) as dfSprite;
        }

        // Limit labels start hidden; only UpdateUI in an ExploitShop row can show them.
        for (int i = 0; i < _limits.Length; ++i)
        {
            Debug.Log(i + "/" + _limits.Length);
            _limits[i] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/Limit{0}", i + 1, i + 1)) as dfLabel;
            _limits[i].SetVisible(false);
        }

        for (int i = 1; i <= _disables.Length; ++i)
        {
            _disables[i - 1] = rootGo.FindCtl(CommonUtil.Strcat("Item{0}/Disable{0}", i, i));
        }
    }

    void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        // Tag was set in Awake as a KeyValuePair<int, int>; any key other than 1 falls through to
        // ShowGoods.
        var tagPair = (KeyValuePair<int, int>)ctl.Tag;

        switch (tagPair.Key)
        {
            case 1:
                BuyGoods(tagPair.Value);
                break;
            default:
                ShowGoods(tagPair.Value);
                break;
        }
    }

    void OnDestroy()
    {
        foreach (var ctl in _exchanges)
        {
            ctl.Click -= CtlClickHandler;
        }

        foreach (var ctl in _icons)
        {
            ctl.Click -= CtlClickHandler;
        }
    }

    /// <summary>
    /// Finds the confirmed goods by its order rather than by slot and sends one trade for the first
    /// match with refresh type 0; an unknown order or a shop type other than the two handled sends
    /// nothing.
    /// </summary>
    void SureCallback(int buyOrder, int buyCount = 1)
    {
        foreach (var goods in _goodsList)
        {
            if (goods.order == buyOrder)
            {
                switch (_shopType)
                {
                    case eShopType.SpiritShop:
                        SpiritShopUIHandle.SendMsg(eMsgEventID.eMsgSpiritShopTrade, 0, goods.order, goods.typeID);
                        break;
                    case eShopType.ExploitShop:
                        ExploitShopUIHandle.SendMsg(eMsgEventID.ExploitShopTrade, 0, goods.order, goods.typeID);
                        break;
                    default:
                        break;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Only an affordable item reaches the confirmation: with a price of 100, holding 80 of the
    /// role property shows the not-enough hint, while 100 or more opens ExchangeTipsPanel with
    /// SureCallback. Other shop types return before the list is read.
    /// </summary>
    void BuyGoods(int index)
    {
        int roleType;
        GameObject parentGo;
        string hintId;

        switch (_shopType)
        {
            case eShopType.SpiritShop:
                roleType = 27;
                parentGo = SpiritShopUIHandle.Instance.gameObject;
                hintId = "notenoughjianghun";
                break;
            case eShopType.ExploitShop:
                roleType = 6;
                parentGo = ExploitShopUIHandle.Instance.gameObject;
                hintId = "notenoughexploit";
                break;
            default:
                return;
        }

        var goods = _goodsList[index];
        var myCount = GameData.GetRoleProperty(roleType);

        if (myCount >= goods.price)
        {
            ExchangeTipsPanel.Create(parentGo, goods, SureCallback);
        }
        else
        {
            CommonUtil.DisplayHint(hintId);
        }
    }

    void ShowGoods(int index)
    {
        var goods = _goodsList[index];
        CommonUtil.ShowInfo(goods.objectType, goods.attachType);
    }

    /// <summary>
    /// A null list returns at once and keeps the previous goods and slot state; this is the path
    /// Create's default argument takes.
    /// </summary>
    public void UpdateUI(List<ShopGoods> goodsList)
    {
        if (goodsList == null)
        {
            return;
        }

        _goodsList = goodsList;

        for (int i = 0; i < _items.Length; ++i)
        {
            if (i >= _goodsList.Count)
            {
                _items[i].SetVisible(false);
            }
            else
            {
                _items[i].SetVisible(true);
                var goods = _goodsList[i];
                var name = CommonUtil.GetObjectName(goods.objectType, goods.attachType);

                _names[i].SetText(name);
                _prices[i].SetText(goods.price);
                _counts[i].SetText(string.Format("x{0}", goods.attachCount));

                // Sold-out goods get the sold-out marker, a disabled exchange button, and an icon
                // and background tinted to 200/255 grey; the else branch restores full white so a
                // reused slot drops the grey from an earlier list.
                if (goods.soldOut)
                {
                    _soldOuts[i].SetVisible(true);
                    _exchanges[i].SetEnable(false);
                    _icons[i].SetColor(200f / 255, 200f / 255, 200f / 255, 1f);
                    _items[i].SetBkgColor(200f / 255, 200f / 255, 200f / 255, 1f);
                }
                else
                {
                    _soldOuts[i].SetVisible(false);
                    _exchanges[i].SetEnable(true);
                    _icons[i].SetColor(1f, 1f, 1f, 1f);
                    _items[i].SetBkgColor(1f, 1f, 1f, 1f);
                }

                CommonUtil.SetIcon(_icons[i], goods.objectType, goods.attachType);

                // priceType 1, 2 and 3 each have their own sprite; any other value, including 0,
                // falls back to the exploit icon.
                if (goods.priceType == 1)
                {
                    _priceTypes[i].SetSpriteName("silver");
                }
                else if (goods.priceType == 2)
                {
                    _priceTypes[i].SetSpriteName("gold");
                }
                else if (goods.priceType == 3)
                {
                    _priceTypes[i].SetSpriteName("soul");
                }
                else
                {
                    _priceTypes[i].SetSpriteName("exploit_icon");
                }

                // Object types 17 and 10 get the fragment overlay; every other type clears it.
                if (goods.objectType == 17 || goods.objectType == 10)
                {
                    _debris[i].SetSpriteName("hero_fragment");
                }
                else
                {
                    _debris[i].SetSpriteNone();
                }

                // Example: goods.limit 30 at player level 25 makes isLimit true, hiding the
                // exchange button and showing the disable overlay and the formatted limit text; at
                // level 30 or above the button shows again. Other shop types skip this block, so
                // their limit labels stay hidden.
                if (_shopType == eShopType.ExploitShop)
                {
                    int level = GameData.PlayerLevel;
                    bool isLimit = goods.limit > level;
                    _exchanges[i].SetVisible(!isLimit);
                    _disables[i].SetVisible(isLimit);
                    _limits[i].SetVisible(isLimit);
                    if (isLimit)
                    {
                        _limits[i].SetText(string.Format(StrDict.GetStr("exploit_shop_limit_des"), goods.limit));
                    }
                }
            }
        }
    }

    /// <summary>
    /// shopType is set before UpdateUI because UpdateUI reads it for the limit display; with
    /// goodsList left null the row keeps its prefab content until a later UpdateUI.
    /// </summary>
    public static SpiritGoodsScrollItemUIHandle Create(eShopType shopType, dfScrollPanel fatherScp, List<ShopGoods> goodsList = null)
    {
	    var go = fatherScp.AddPrefab("UIPanel/Shop/MystrriousShopItem");
        var instance = go.AddComponent<SpiritGoodsScrollItemUIHandle>();
        instance._shopType = shopType;
        instance.UpdateUI(goodsList);
        return instance;
    }
}
