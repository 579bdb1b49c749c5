/*
 * Runs a shop window whose content arrives from the server. The public Create checks the player
 * level, stores the root object, close callback and altar flag in static fields, and sends an open
 * request through SendMsg, which starts the wait indicator and registers one-shot receivers. When
 * the reply event arrives, EventReceiver builds the window (inside the altar panel when opened
 * from there), and UpdateUI fills the labels and goods rows; refresh and buy requests go through
 * SendMsg the same way. The instance and root are held through weak references, and OnDestroy
 * resets the static state and unregisters the receivers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonExtensions;
using DataInterface;

//神秘商店消息处理控件
public class SpiritShopUIHandle : MonoBehaviour
{ 
    /// <summary>
    /// Each interactive control carries its value as Tag so the shared CtlClickHandler can tell
    /// them apart.
    /// </summary>
    enum eCtlTags : int
    {
        Close = 0,
        LianHun = 1,
        RefreshFree = 2,
        RefreshToken = 3,
    }

    /// <summary>
    /// Number of goods rows created on the first goods update; RefreshGoods adds no rows later, so
    /// row i shows goods 3i to 3i + 2 for i below this count.
    /// </summary>
    const int _StartAddRowCount = 2; //至少可开两行商品槽
    const int _CountPerRow = 3;

    static WeakReference _wrRootGo;
    static WeakReference _wrInstance;
    /// <summary>
    /// Run once by Clear and then dropped; OnDestroy also drops it, so destroying the window
    /// without Clear never runs it.
    /// </summary>
    static Action _callback;
    /// <summary>
    /// Set by the public Create; it changes the window offset, makes EventReceiver parent the
    /// window under the altar panel, and makes the LianHun button close the shop instead of opening
    /// the altar.
    /// </summary>
    static bool _isFromLianHun;
    static bool _showFlag;
	
	/// <summary>
	/// Goods grouped in rows of _CountPerRow, cleared and refilled in place by BuildGoodsData.
	/// </summary>
	List<List<ShopGoods>> _goodsData = new List<List<ShopGoods>>();
	List<SpiritGoodsScrollItemUIHandle> _goodsRows = new List<SpiritGoodsScrollItemUIHandle>();

	Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();
    dfRichTextLabel _rtlTip;
    dfControl _ctlRefreshFree;
    dfControl _ctlRefreshToken;
    dfLabel _lblSpirit;               // 拥有魂魄的数量
    dfLabel _lblRefreshCount;            // 点击刷新需要的数量
    dfLabel _lblRefreshDesc;            // 刷新文字
    dfScrollPanel _scpGoods;            // 商品面板
    ShopGoods _buyingGoods;             // 正在购买的商品

    int _boughtTokenCount;              // 已经购买的令牌数量
    int _refreshFreeCount;              // 剩余免费刷新次数
    int _nextAutoRefreshTime;           // 距离下次自动刷新的时间
    bool _isAutoRefreshAtNextDay;       // 是否下一个自动刷新是在下一天

    public static GameObject RootGo
    {
        get { return _wrRootGo.ToOrigin<GameObject>(null); }
    }

    public static SpiritShopUIHandle Instance
    {
        get { return _wrInstance.ToOrigin<SpiritShopUIHandle>(null); }
    }

    // UI中的交互控件获取
    void Awake()
    {
        // Each control gets its tag and the click handler here, and is kept in _clickCtls so
        // OnDestroy can detach the same handler.
        Dictionary<eCtlTags, string> map = new Dictionary<eCtlTags, string>
        {
            { eCtlTags.Close, "CloseBtn" },
            { eCtlTags.LianHun, "LianHunBtn" },
            { eCtlTags.RefreshFree, "RefreshTypePanel/RTIcon1" },
            { eCtlTags.RefreshToken, "RefreshTypePanel/RTIcon2" },
        };

        var rootGo = gameObject;
        
        foreach (var kv in map)
        {
            var ctl = rootGo.FindCtl(kv.Value);
            ctl.Tag = kv.Key;
            ctl.Click += CtlClickHandler;
			
			_clickCtls.Add(kv.Key, ctl);
        }

		_ctlRefreshFree = _clickCtls[eCtlTags.RefreshFree];
		_ctlRefreshToken = _clickCtls[eCtlTags.RefreshToken];
        _rtlTip = rootGo.FindCtl("ShopTip/TipContent") as dfRichTextLabel;
        _lblSpirit = rootGo.FindCtl("CurrentGhostPanel/CTCount") as dfLabel;
        _lblRefreshCount = rootGo.FindCtl("RefreshTypePanel/RTCount") as dfLabel;
        _lblRefreshDesc = rootGo.FindCtl("RefreshTypePanel/RTDesc") as dfLabel;
        _scpGoods = rootGo.FindCtl("ScrollPanel") as dfScrollPanel;

        _rtlTip.SetText(StrDict.GetStr("jianghunshopsuoming"));
    }

    // 控件单击事件处理
    void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)ctl.Tag;

        switch (tag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            case eCtlTags.LianHun:
                if (_isFromLianHun)
                {
                    Clear();
                }
                else
                {
                    ResolveAltarUIHandle.Create(true);
                }
                break;
            case eCtlTags.RefreshFree:
                SendMsg(eMsgEventID.eMsgSpiritShopMsg, 1);
                break;
            case eCtlTags.RefreshToken:
                // Holding the token item sends refresh type 2; otherwise the player is asked to
                // buy one, and confirming sends refresh type 3.
                if (GameData.GetItemCountByType(1090007) > 0)
                {
                    SendMsg(eMsgEventID.eMsgSpiritShopMsg, 2);
                }
                else
                {
                    MessageBoxUIHandle.ShowMessageBox("buy_refresh_token", string.Empty, "sure", "cancel", 2, 2, 20);
                    MessageBoxUIHandle.ClickOK += () => { SendMsg(eMsgEventID.eMsgSpiritShopMsg, 3); };
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets the static state so a later Create starts from scratch, and removes the receivers so
    /// a reply arriving after destruction is not handled here.
    /// </summary>
    void OnDestroy()
    {
        _isFromLianHun = false;
        _callback = null;
        _wrRootGo = null;
        _wrInstance = null;

        MsgHandler.UnRegistEventFun(eMsgEventID.eMsgSpiritShopMsgBack, EventReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgShopOpen, RequestReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgShopRefresh, RequestReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgShopBuy, RequestReceiver);

		foreach (var ctl in _clickCtls.Values)
		{
            ctl.Click -= CtlClickHandler;
		}
    }

    public void Clear()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
        }

        GameObjectExtensions.Destroy(gameObject, false);
    }

    /// <summary>
    /// The break leaves only the inner loop, so when several rows hold the same type id, the match
    /// in the last such row wins; with no match, _buyingGoods keeps its previous value.
    /// </summary>
    void RecordBuyingGoods(int goodsTypeId)
    {
        foreach (var row in _goodsData)
        {
            foreach (var col in row)
            {
                if (col.typeID == goodsTypeId)
                {
                    _buyingGoods = col;
                    break;
                }
            }
        }
    }

    // 拼凑出规整的商品数据
    List<List<ShopGoods>> BuildGoodsData(Dictionary<string, object> msg)
    {
        // goods_list is keyed by the strings 1 to n, so entries are copied into a plain list in
        // that order.
        var goodsMsg = msg["goods_list"].ToMsg();
        var goodsCount = goodsMsg.Count;

        // 先拼凑出规整的消息包
        var goodsList = new List<object>();
        for (int i = 0, idx = 1; i < goodsCount; ++i, ++idx)
        {
            var data = goodsMsg[idx.ToString()];
            goodsList.Add(data);
        }

        _goodsData.Clear();
        // Ceiling of goods / 3: seven goods give three rows of 3, 3 and 1, and an empty list gives
        // no rows.
        int rowCount = (int)Math.Ceiling(1.0 * goodsCount / _CountPerRow);

        for (int i = 0, offset = 0; i < rowCount; ++i)
        {
            var row = new List<ShopGoods>();
            _goodsData.Add(row);

            for (int j = 0; j < _CountPerRow && offset < goodsCount; ++j, ++offset)
            {
                var data = new ShopGoods();
                data.shopType = "spirit_shop";
                row.Add(data);

                var msgData = goodsList[offset].ToMsg();
                var order = msgData["order"].ToInt();
                var typeId = msgData["type_id"].ToInt();
                var soldOut = msgData["sold_out"].ToBool();

                data.order = order;
                data.typeID = typeId;
                data.soldOut = soldOut;

                // Only order, type id and sold-out state come from the message; the other fields
                // are looked up by type id through JShopHero.
                data.attachCount = JShopHero.GetData(typeId, eShopGoodsProperties.AttachCount);
                data.price = JShopHero.GetData(typeId, eShopGoodsProperties.Price);
                data.priceType = JShopHero.GetData(typeId, eShopGoodsProperties.CoinType);
                data.objectType = JShopHero.GetData(typeId, eShopGoodsProperties.ObjectType);
                data.attachType = JShopHero.GetData(typeId, eShopGoodsProperties.AttachType);
            }
        }

        // Returns the shared _goodsData field itself, which RefreshGoods and RecordBuyingGoods
        // also read.
        return _goodsData;
    }

    // 刷新商品UI
    void RefreshGoods(Dictionary<string, object> msg)
    {
        BuildGoodsData(msg);

        // Rows are created once, on the first goods update, and reused afterwards.
        if (_goodsRows.Count == 0)
        {
            for (int i = 0; i < _StartAddRowCount; ++i)
            {
                _goodsRows.Add(SpiritGoodsScrollItemUIHandle.Create(eShopType.SpiritShop, _scpGoods));
            }
        }

        for (int i = 0; i < _goodsRows.Count; ++i)
        {
            // Row i receives _goodsData[i], so this relies on there being at least as many data
            // rows as created rows.
            _goodsRows[i].UpdateUI(_goodsData[i]);
        }
    }

    public void UpdateUI(Dictionary<string, object> msg = null)
    {
        // Shows role property 27, the same amount the row handles compare against the price when
        // buying in this shop.
        var spirit = GameData.GetRoleProperty(27);
        _lblSpirit.SetText(spirit);

        // Without msg, only the labels are redrawn from the values cached by the last reply, and
        // the goods rows stay as they are.
        if (msg != null)
        {
            _boughtTokenCount = msg["buy_token"].ToInt();
            _refreshFreeCount = msg["free_refresh"].ToInt();
            _nextAutoRefreshTime = msg["refresh_time"].ToInt();
            _isAutoRefreshAtNextDay = msg["next_day"].ToBool();
        }

        int refreshCount = 0;

        // Free refreshes take priority: while any remain, the free button shows with that count;
        // at zero, the token button shows with the number of token items held.
        if (_refreshFreeCount > 0)
        {
            refreshCount = _refreshFreeCount;
            _ctlRefreshFree.SetVisible(true);
            _ctlRefreshToken.SetVisible(false);
        }
        else
        {
            refreshCount = GameData.GetItemCountByType(1090007);
            _ctlRefreshFree.SetVisible(false);
            _ctlRefreshToken.SetVisible(true);
        }

        _lblRefreshCount.SetText(refreshCount);
        if (msg != null)
        {
            RefreshGoods(msg);
        }

        // The tutorial hook runs on every UpdateUI, including calls without msg.
        Tutorial.CallbackFunc cb = new Tutorial.CallbackFunc(delegate(int _attr)
        {
            Tutorial.GetInstance().ProcessExtra(777, 56, null);
        });

		Tutorial.GetInstance().ProcessExtra(777, 53, new Tutorial.CallbackFunc[] { cb });
    }

    /// <summary>
    /// EventReceiver calls Instance.UpdateUI again after this, so a first reply goes through
    /// UpdateUI twice; the second pass finds the rows already created and only refreshes them.
    /// </summary>
    static void Create(GameObject rootGo, Dictionary<string, object> msg)
    {
        var ctl = rootGo.GetdfControl().AddPrefabConcentric("UIPanel/Shop/JianghunShop");
        _wrInstance = new WeakReference(ctl.AddComponent<SpiritShopUIHandle>());
        if (_isFromLianHun)
	    {
            ctl.RelativePosition += new Vector3(10, 5, 0);
	    }
        else
        {
            ctl.RelativePosition += new Vector3(10, 20, 0);
        }

        Instance.UpdateUI(msg);
    }

    static bool _buyFlag = false;

    // 事件消息处理函数
    static void EventReceiver(Dictionary<string, object> msg)
    {
        var eventId = (eMsgEventID)msg["event_id"];

        // Each receiver unregisters itself on arrival, so it handles one reply per SendMsg, which
        // registers it again.
        MsgHandler.UnRegistEventFun(eventId, EventReceiver);

        if (eventId == eMsgEventID.eMsgSpiritShopMsgBack) // 神秘商店消息
        {
            // The first reply creates the window; when opened from the altar, the root is replaced
            // by a new shop background inside the altar panel, which the altar also keeps in
            // _shopBkgGo.
            if (Instance == null)   // 若未创建
            {
                if (_isFromLianHun && ResolveAltarUIHandle.Instance)
                {
                    var rootCtl = ResolveAltarUIHandle.Instance.gameObject.GetdfControl();
                    var ctl = rootCtl.AddPrefabWithPosition("UIPanel/LianhunUI/LIANHUN_ShopPanel",
                                                            new Vector3(-10, 0, 0));
                    ResolveAltarUIHandle.Instance._shopBkgGo = ctl.gameObject;
                    _wrRootGo = new WeakReference(ctl.gameObject);
                }
                Create(RootGo, msg);
            }

            Instance.UpdateUI(msg);
        }

        // During a buy, the wait indicator is left for RequestReceiver to stop, since _buyFlag is
        // set only for buy requests.
        if (!_buyFlag)
        {
            WaitUIHandle.Stop();
        }
    }

    // 请求消息处理函数
    static void RequestReceiver(Dictionary<string, object> msg)
    {
        var requestType = (eMsgRequestType)msg["request_type"].ToInt();

        MsgHandler.UnRegistRequestFun(requestType, RequestReceiver);

        var responseType = (eMsgResponseType)msg["response_type"].ToInt();

        // Only a successful buy shows anything: the prize uses the goods and attach count recorded
        // by RecordBuyingGoods before the request was sent.
        if (responseType == eMsgResponseType.eRE_SUCCESS)
        {
            string hintId = null;

            switch (requestType)
            {
                case eMsgRequestType.eMsgShopOpen:
                    break;
                case eMsgRequestType.eMsgShopRefresh:
                    break;
                case eMsgRequestType.eMsgShopBuy:
                    var item = Instance._buyingGoods;
                    var prize = new PrizeTable(item.objectType, item.attachType, item.attachCount, 1);
                    var prizeList = new List<PrizeTable> { prize };
                    CommonUtil.DisplayPrize(Instance.gameObject, prizeList, "purchase_success");
                    break;
                default:
                    break;
            }

            if (hintId != null)
            {
                CommonUtil.DisplayHint(hintId);
            }
        }

        // Stops the wait indicator for non-buy requests, and for the buy response itself even when
        // it failed.
        if (!_buyFlag || requestType == eMsgRequestType.eMsgShopBuy)
        {
            WaitUIHandle.Stop();
        }
    }

    // 发送相关消息到后台处理
    // 参数1：消息id
    public static void SendMsg(eMsgEventID eventId, int refreshType = 0, int goodsOrder = 0, int goodsTypeId = 0)
    {
        // The wait indicator starts before the event check; each branch then picks the reply
        // event, the request type and the payload.
        WaitUIHandle.Start();

        eMsgEventID respType_1 = 0;         // 返回消息事件
        eMsgRequestType requestType = 0;    // 请求类型
        Dictionary<string, object> request = null;  // 请求消息

        if (eventId == eMsgEventID.eMsgSpiritShopOpen)      // 打开商店界面
        {
            respType_1 = eMsgEventID.eMsgSpiritShopMsgBack;
            requestType = eMsgRequestType.eMsgShopOpen;
            request = new Dictionary<string, object>
            {
                { "flag", 1 }
            };
        }
        else if (eventId == eMsgEventID.eMsgSpiritShopMsg)  // 刷新商店
        {
            // refreshType comes from the click handler: 1 for free, 2 for token, 3 after the
            // buy-token prompt.
            respType_1 = eMsgEventID.eMsgSpiritShopMsgBack;
            requestType = eMsgRequestType.eMsgShopRefresh;
            request = new Dictionary<string, object>
            {
                { "refresh_type", refreshType },
                { "refresh_order", 1 }, //商品列表刷新的顺序
            };
        }
        else if (eventId == eMsgEventID.eMsgSpiritShopTrade)// 兑换
        {
            // Recorded before sending so RequestReceiver can show what was bought; this needs the
            // window instance to exist.
            Instance.RecordBuyingGoods(goodsTypeId);   // 记录当前购买的商品

            respType_1 = eMsgEventID.eMsgSpiritShopMsgBack;
            requestType = eMsgRequestType.eMsgShopBuy;
            request = new Dictionary<string, object>
            {
                { "order", goodsOrder },
                { "goods_id", goodsTypeId },
            };
        }

        if (request != null)
        {
            // _buyFlag decides which receiver stops the wait indicator for this request.
            _buyFlag = requestType == eMsgRequestType.eMsgShopBuy;

            // Unregistering first keeps a repeated send from registering the same receiver twice.
            MsgHandler.UnRegistEventFun(respType_1, EventReceiver);
            MsgHandler.RegistEventFun(respType_1, EventReceiver);

            MsgHandler.UnRegistRequestFun(requestType, RequestReceiver);
            MsgHandler.RegistRequestFun(requestType, RequestReceiver);

            Network.SendCommonMsg(eventId, request);
        }
    }

    public static void Create(GameObject rootGo, Action callback = null, bool isFromLianHun = false)
    {
        // Below level 16, only a hint is shown, and nothing is stored or sent.
        if (GameData.PlayerLevel < 16)
        {
            CommonUtil.DisplayHint("not_enough_role_level");
            return;
        }

        _wrRootGo = new WeakReference(rootGo);
        _callback = callback;
        _isFromLianHun = isFromLianHun;

        // The window itself is built later, in EventReceiver, when the reply arrives.
        SendMsg(eMsgEventID.eMsgSpiritShopOpen);
    }

	
	void OnGUI()
	{
	}
}
