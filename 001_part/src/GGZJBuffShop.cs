/*
 * Runs a pop-up shop where the player spends activity coin on buffs and then picks which equipped
 * line-up slots receive them. Create instantiates the panel and hands it the coin count, the goods
 * table, line-up status and bought bonuses. Start then draws the goods and wires the buttons and
 * both server replies. Picking a goods opens a target panel that previews the buff on each chosen
 * slot, and the buy button sends the goods number and the chosen slots. Refresh and buy replies
 * overwrite the same fields that the drawing methods read, then redraw.
 */
using System.Collections.Generic;
using UnityEngine;

public class GGZJBuffShop : MonoBehaviour 
{
    /// <summary>
    /// Goods number of the buff whose target panel is open, used as a string key into BuffShopData.
    /// It is set only by OnClickGoodsBtn and read by every target-panel method.
    /// </summary>
    public string CurGoodsNO;
    /// <summary>
    /// Player's activity coin. It gates both the buy and refresh buttons on the client and is
    /// replaced by each successful server reply.
    /// </summary>
    public int ActivityCoin;
    /// <summary>
    /// Bought percent bonuses, keyed by line-up slot number as a string, then by attribute;
    /// ShowAttrValue adds any preview on top of these.
    /// </summary>
    public Dictionary<string, object> BuffPlus;
    /// <summary>
    /// Current HP and energy for each slot, keyed by slot number as a string, read by
    /// ShowHPAndEnergy.
    /// </summary>
    public Dictionary<string, object> LineupSataus;
    /// <summary>
    /// Goods keyed by goods number string; each entry carries price, is_sell, type, count and
    /// value.
    /// </summary>
    public Dictionary<string, object> BuffShopData;
    /// <summary>
    /// Slots chosen as buff targets. Only the keys matter, because every write stores true.
    /// </summary>
    public Dictionary<int, bool> TargetList;

    public static void Create(dfControl root, int ActivityCoin, Dictionary<string, object> BuffShopData,
        Dictionary<string, object> LineupSataus, Dictionary<string, object> BuffPlus)
    {
        var shop = Instantiate(ResourceManager.Instance.LoadResource("UIPanel/GGZJ/GGZJBuffShop")) as GameObject;
        shop.transform.parent = root.transform;
        // Start runs after Create returns, so the first RefreshBuffShopInfo already sees the
        // fields assigned here.
        var script = shop.AddComponent<GGZJBuffShop>();
        script.ActivityCoin = ActivityCoin;
        script.BuffPlus = BuffPlus;
        script.LineupSataus = LineupSataus;
        script.BuffShopData = BuffShopData;
        script.TargetList = new Dictionary<int, bool>();
    }

    //刷新Buff商店数据
    private void RefreshBuffShopInfo()
    {
        //刷新活动货币数
        transform.Find("CurCoin/value").GetComponent<dfLabel>().Text = ActivityCoin.ToString();
        //刷新刷新商店消耗
        transform.Find("RefreshBtn/FefreshCost").GetComponent<dfLabel>().Text = GGZJConfig.RefreshShopCost.ToString();
        // Each key must have a matching goods{key} node in the panel; a node with no entry keeps
        // whatever the prefab shows.
        foreach (string i in BuffShopData.Keys)
        {
            //刷新价格标签
            int cost = BuffShopData[i].ToMsg()["price"].ToInt();
            gameObject.FindGo(CommonUtil.Strcat("goods/goods{0}/price", i)).GetComponent<dfLabel>().Text = cost.ToString();
            //刷新售卖标签
            bool is_sell = BuffShopData[i].ToMsg()["is_sell"].ToBool();
            gameObject.FindGo(CommonUtil.Strcat("goods/goods{0}/soldout", i)).GetComponent<dfControl>().IsVisible = !is_sell;
            //刷新按钮灰显
            dfButton button = gameObject.FindCtl(CommonUtil.Strcat("goods/goods{0}/buy", i)) as dfButton;
            // Gray when unaffordable or sold out; for example, 150 coin against a price of 200
            // grays it. OnClickGoodsBtn repeats the same test, so a gray button also does nothing.
            button.IsGray = ActivityCoin < cost || !is_sell;
            string type = BuffShopData[i].ToMsg()["type"].ToString();
            //刷新描述
            gameObject.FindGo(CommonUtil.Strcat("goods/goods{0}/desc", i)).GetComponent<dfLabel>().Text = GetBuffDesc(i);
            //刷新标题
            gameObject.FindGo(CommonUtil.Strcat("goods/goods{0}/title", i)).GetComponent<dfLabel>().Text = CommonUtil.Strcat("{0}_buff_name", type);
            //刷新图标
            int count = BuffShopData[i].ToMsg()["count"].ToInt();
            string key;
            // Type max_hp with count 1 gives max_hp_1 and count 2 gives max_hp_2, while every
            // count above 2 shares max_hp_more.
            if (count > 2)
            {
                key = CommonUtil.Strcat("{0}_more",type);
            }
            else
            {
                key = CommonUtil.Strcat("{0}_{1}", type, count);
            }
            gameObject.FindGo(CommonUtil.Strcat("goods/goods{0}/icon", i)).GetComponent<dfSprite>().SpriteName = key;
        }
    }

    //获取Buff描述
    private string GetBuffDesc(string order)
    {
        // The StrDict template receives count as {0} and value as {1}.
        string type = BuffShopData[order].ToMsg()["type"].ToString();
        string count = BuffShopData[order].ToMsg()["count"].ToString();
        string value = BuffShopData[order].ToMsg()["value"].ToString();
        string str = string.Format(StrDict.GetStr(CommonUtil.Strcat("{0}_buff_desc", type)), count, value);
        // Every type except cur_energy gets a percent sign appended after the filled template.
        if (type != "cur_energy")
        {
            str = CommonUtil.Strcat("{0}%", str);
        }
        return str;
    }

    //刷新商店
    private void OnRefreshShopRet(Dictionary<string, object> msg)
    {
        // Stopped before the success check, so the waiting indicator started by OnClickRefreshBtn
        // also clears on failure.
        WaitUIHandle.Stop();
        // Only a response_type of 0 updates state; any other value leaves the old coin count and
        // goods in place.
        if (msg["response_type"].ToInt() == 0)
        {
            ActivityCoin = msg["activity_coin"].ToInt();
            // The whole goods table is replaced, so its keys may differ from the previous one.
            BuffShopData = msg["buff_shop_data"].ToMsg();
            RefreshBuffShopInfo();
        }
    }

    private void OnBuyBuffRet(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        if (msg["response_type"].ToInt() == 0)
        {
            ActivityCoin = msg["activity_coin"].ToInt();
            // Each part of the reply is optional, and an absent key keeps the current table.
            if (msg.ContainsKey("my_buff_plus"))
            {
               BuffPlus = msg["my_buff_plus"].ToMsg();
            }
            if (msg.ContainsKey("my_lineup_status"))
            {
                LineupSataus = msg["my_lineup_status"].ToMsg();
            }
            if (msg.ContainsKey("buff_shop_data"))
            {
                BuffShopData = msg["buff_shop_data"].ToMsg();
            }
            else
            {
                // Without a fresh table only the bought goods changes: is_sell becomes "false", so
                // the redraw shows it sold out and grays its button.
                string order = msg["goods_no"].ToString();
                BuffShopData[order].ToMsg()["is_sell"] = "false";
            }
            RefreshBuffShopInfo();
            // The target panel closes only after a successful purchase; a failed reply leaves it
            // open with the same selection.
            transform.Find("ChooseTargetPanel").GetComponent<dfControl>().IsVisible = false;
        }
    }

    private void OnClickRefreshBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Client-side check against RefreshShopCost; the reply then supplies the new coin count.
        if (ActivityCoin < GGZJConfig.RefreshShopCost)
        {
            return;
        }
        WaitUIHandle.Start();
        Dictionary<string, object> msg;
        msg = new Dictionary<string, object>()
        {
            {"flag", 0},
        };
        Network.SendCommonMsg(eMsgEventID.eMsgGGZJRefreshShopReq, msg);
    }

    //显示选中目标面板
    private void ShowChooseTargetPanel()
    {
        // Clears the selection left from the previous goods, so the previews and the count check
        // start from zero.
        TargetList.Clear();
        int count = BuffShopData[CurGoodsNO].ToMsg()["count"].ToInt();
        gameObject.FindGo("ChooseTargetPanel/effect").GetComponent<dfLabel>().Text = count.ToString();
        for (int i = 1; i <= GGZJConfig.MaxCortegeCount; i++)
        {
            dfControl choose = gameObject.FindCtl(CommonUtil.Strcat("ChooseTargetPanel/MyLineupPanel/Panel/cortege{0}/choose", i));
            // Every marker shows only when the buff covers at least as many targets as there are
            // equipped slots; otherwise they start hidden and the player picks.
            choose.IsVisible = (count >= GameData.EquipCortegeList.Count);
        }
        // ShowLineupStatus draws base values first, so the AddClickEffect previews below overwrite
        // them for preselected slots.
        ShowLineupStatus();
        if (count >= GameData.EquipCortegeList.Count)
        {
            // This preselects every equipped slot, wherever it stands in the line-up.
            foreach (int i in GameData.EquipCortegeList.Keys)
            {
                TargetList[i] = true;
                AddClickEffect(i);
            }
        }
        // For example, count 2 with three equipped slots and nothing preselected leaves the buy
        // button gray until two slots are chosen.
        gameObject.FindGo("ChooseTargetPanel/MyLineupPanel/BufBtn").GetComponent<dfButton>().IsGray = !CheckTargetCount();
        gameObject.FindGo("ChooseTargetPanel/effect").GetComponent<dfLabel>().Text = GetBuffDesc(CurGoodsNO);
    }

    //显示阵容状态
    private void ShowLineupStatus()
    {
        for (int i = 1; i <= GGZJConfig.MaxCortegeCount; i++)
        {
            // Slots with no equipped cortege are hidden and skipped, so they need no LineupSataus
            // entry.
            if (!GameData.EquipCortegeList.ContainsKey(i))
            {
                gameObject.FindCtl(CommonUtil.Strcat("ChooseTargetPanel/MyLineupPanel/Panel/cortege{0}", i)).IsVisible = false;
                continue;
            }
            dfSprite icon = gameObject.FindCtl(CommonUtil.Strcat("ChooseTargetPanel/MyLineupPanel/Panel/cortege{0}/icon", i)) as dfSprite;
            CommonUtil.SetIcon(icon, 4, GameData.EquipCortegeList[i].Config.baseTypeID);
            foreach (string str in GGZJConfig.AttrList)
            {
                if (str == "cur_hp" || str == "cur_energy")
                {
                    ShowHPAndEnergy(i, str);
                }
                else
                {
                    ShowAttrValue(i, str);
                }
            }
        }
        // The panel is shown only after every visible slot has been drawn.
        gameObject.FindCtl("ChooseTargetPanel").IsVisible = true;
    }

    //显示血量与怒气
    private void ShowHPAndEnergy(int order, string attr, int value = 0)
    {
        // value is the buff preview amount; it is zero when redrawing the plain status.
        value += LineupSataus[order.ToString()].ToMsg()[attr].ToInt();
        dfSprite imgStar = gameObject.FindCtl(CommonUtil.Strcat("ChooseTargetPanel/MyLineupPanel/Panel/cortege{0}/attr/{1}", order, attr)) as dfSprite;
        if (attr == "cur_hp")
        {
            // cur_hp is read as a percent: 60 fills 0.6 of the bar, and a preview of 20 raises it
            // to 0.8.
            imgStar.FillAmount = value.ToFloat() / 100;
        }
        else
        {
            // Slot 1 divides by MainHeroMaxEnergy (1500) and other slots by OtherHeroMaxEnergy
            // (1000); 750 energy fills 0.5 in slot 1 but 0.75 in slot 2.
            imgStar.FillAmount = (value.ToFloat() / (order == 1 ? GGZJConfig.MainHeroMaxEnergy : GGZJConfig.OtherHeroMaxEnergy));
        }
    }

    //显示属性
    private void ShowAttrValue(int order, string attr, int value = 0)
    {
        // A slot or attribute missing from BuffPlus counts as a bonus of 0.
        if (BuffPlus.ContainsKey(order.ToString()))
        {
            Dictionary<string, object> Plus = BuffPlus[order.ToString()].ToMsg();
            if (Plus.ContainsKey(attr))
            {
                value += Plus[attr].ToInt();
            }
        }
        dfLabel label = gameObject.FindCtl(CommonUtil.Strcat("ChooseTargetPanel/MyLineupPanel/Panel/cortege{0}/attr/{1}", order, attr)) as dfLabel;
        // For example, a bought bonus of 5 with a preview of 10 shows +15%.
        label.Text = CommonUtil.Strcat("+{0}%",value);
    }

    //选择目标
    private void OnChooseTarget(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // TabIndex holds the slot number assigned in RegisterAllEvent.
        int order = control.TabIndex;
        int count = BuffShopData[CurGoodsNO].ToMsg()["count"].ToInt();
        // Clicking a chosen slot deselects it. An unchosen slot is added only while fewer than
        // count are chosen, so with count 2 a third click changes nothing.
        if (TargetList.ContainsKey(order))
        {
            RemoveClickEffect(order);
            control.Find("choose").IsVisible = false;
        }
        else if (TargetList.Count < count)
        {
            AddClickEffect(order);
            control.Find("choose").IsVisible = true;
        }
        //刷新购买按钮是否可用
        gameObject.FindGo("ChooseTargetPanel/MyLineupPanel/BufBtn").GetComponent<dfButton>().IsGray = !CheckTargetCount();
    }

    //添加点击效果
    private void AddClickEffect(int i)
    {
        TargetList[i] = true;
        // The buff value is added on top of the slot's base, so the panel shows the stat as it
        // would be after purchase.
        int value = BuffShopData[CurGoodsNO].ToMsg()["value"].ToInt();
        string attr = BuffShopData[CurGoodsNO].ToMsg()["type"].ToString();
        if (attr == "cur_hp" || attr == "cur_energy")
        {
            ShowHPAndEnergy(i, attr, value);
        }
        else
        {
            ShowAttrValue(i, attr, value);
        }
    }

    //清除点击效果
    private void RemoveClickEffect(int i)
    {
        // Redrawing with the default value of 0 restores the slot's plain figure and undoes the
        // preview.
        TargetList.Remove(i);
        string attr = BuffShopData[CurGoodsNO].ToMsg()["type"].ToString();
        if (attr == "cur_hp" || attr == "cur_energy")
        {
            ShowHPAndEnergy(i, attr);
        }
        else
        {
            ShowAttrValue(i, attr);
        }
    }

    //检查点击数量是否满足BufferCount或者精灵数量
    private bool CheckTargetCount()
    {
        int count = TargetList.Count;
        int buffCount = BuffShopData[CurGoodsNO].ToMsg()["count"].ToInt();
        // Valid when exactly count slots are chosen or when every equipped slot is chosen; for
        // example, a count-3 buff with two equipped slots is valid once both are chosen.
        if (count == buffCount || count == GameData.EquipCortegeList.Count)
        {
            return true;
        }
        return false;
    }

    private void OnClickBuyBuffBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (!CheckTargetCount())
        {
            return;
        }
        // Builds a pipe-terminated slot list in dictionary enumeration order: slots 1 and 3 give
        // "1|3|".
        System.Text.StringBuilder tar = new System.Text.StringBuilder();
        foreach (int i in TargetList.Keys)
        {
            tar.Append(i);
            tar.Append("|");
        }
        // Paired with the Stop call in OnBuyBuffRet.
        WaitUIHandle.Start();
        Dictionary<string, object> msg;
        msg = new Dictionary<string, object>()
        {
            {"goods_no",CurGoodsNO},
            {"target",tar},
        };
        Network.SendCommonMsg(eMsgEventID.eMsgGGZJBuyBuffReq, msg);
    }

    private void OnClickGoodsBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Tag holds the goods number string set in RegisterAllEvent, and that key must exist in
        // BuffShopData.
        int cost = BuffShopData[control.Tag.ToString()].ToMsg()["price"].ToInt();
        bool isConsume = BuffShopData[control.Tag.ToString()].ToMsg()["is_sell"].ToBool();
        if (ActivityCoin < cost || !isConsume)
        {
            return;
        }
        // Set only after the checks pass, so the target panel opens only for goods that are
        // affordable and on sale.
        CurGoodsNO = control.Tag.ToString();
        ShowChooseTargetPanel();
    }

    private void OnClickCloseBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Destroying the object triggers OnDestroy, which unhooks every handler.
        Object.Destroy(gameObject);
    }

    private void OnCloseChoosePanel(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Hides the panel without clearing TargetList; ShowChooseTargetPanel clears it the next
        // time it opens.
        transform.Find("ChooseTargetPanel").GetComponent<dfControl>().IsVisible = false;
    }

    private void RegisterAllEvent()
    {
        transform.Find("close").GetComponent<dfControl>().Click += OnClickCloseBtn;
        transform.Find("RefreshBtn").GetComponent<dfControl>().Click += OnClickRefreshBtn;
        transform.Find("ChooseTargetPanel/close").GetComponent<dfControl>().Click += OnCloseChoosePanel;
        transform.Find("ChooseTargetPanel/MyLineupPanel/BufBtn").GetComponent<dfControl>().Click += OnClickBuyBuffBtn;
        // Tag and TabIndex attach the goods number and slot number to each button, so one handler
        // serves all of them.
        for (int i = 1; i <= GGZJConfig.BuffShopCount; i++)
        {
            dfControl btn = gameObject.FindCtl(CommonUtil.Strcat("goods/goods{0}/buy", i));
            btn.Tag = i.ToString();
            btn.Click += OnClickGoodsBtn;
        }
        for (int i = 1; i <= GGZJConfig.MaxCortegeCount; i++)
        {
            dfControl btn = gameObject.FindCtl(CommonUtil.Strcat("ChooseTargetPanel/MyLineupPanel/Panel/cortege{0}", i));
            btn.TabIndex = i;
            btn.Click += OnChooseTarget;
        }
        // Server replies are routed to this instance until OnDestroy unregisters them.
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgGGZJRefreshShopRet, OnRefreshShopRet);
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgGGZJBuyBuffRet, OnBuyBuffRet);
    }

    void OnDestroy()
    {
        // Mirrors RegisterAllEvent, so no button or message handler keeps calling into the
        // destroyed panel.
        transform.Find("close").GetComponent<dfControl>().Click -= OnClickCloseBtn;
        transform.Find("RefreshBtn").GetComponent<dfControl>().Click -= OnClickRefreshBtn;
        transform.Find("ChooseTargetPanel/close").GetComponent<dfControl>().Click -= OnCloseChoosePanel;
        transform.Find("ChooseTargetPanel/MyLineupPanel/BufBtn").GetComponent<dfControl>().Click -= OnClickBuyBuffBtn;
        for (int i = 1; i <= GGZJConfig.BuffShopCount; i++)
        {
            dfControl btn = gameObject.FindCtl(CommonUtil.Strcat("goods/goods{0}/buy", i));
            btn.Click -= OnClickGoodsBtn;
        }
        for (int i = 1; i <= GGZJConfig.MaxCortegeCount; i++)
        {
            dfControl btn = gameObject.FindCtl(CommonUtil.Strcat("ChooseTargetPanel/MyLineupPanel/Panel/cortege{0}", i));
            btn.Click -= OnChooseTarget;
        }
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgGGZJRefreshShopRet, OnRefreshShopRet);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgGGZJBuyBuffRet, OnBuyBuffRet);
    }

    void Start ()
    {
        // Drawing comes before wiring, and both rely on the fields set by Create.
        RefreshBuffShopInfo();
        RegisterAllEvent();
    }
}
