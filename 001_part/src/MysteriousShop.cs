/*
 * Shows the mystery shop panel and keeps it in sync with server messages. Create loads the prefab,
 * attaches this component and at once passes the opening message to DealWithUpdateMysticalShop.
 * UpdateData splits the goods into one time-limited item (order 1) and a list of ordinary items,
 * and UpdateUI binds both to the controls. Buying runs from a slot click through coin checks and
 * the ExchangeTipsPanel confirmation to ExchangeGoods, and the server's answer reaches
 * DealWithBuyMysticalGoods. The static fields showFlag, _buyFlag and _wrInstance are shared by all
 * instances and reset in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataInterface;

public class MysteriousShop : MonoBehaviour
{
	/// <summary>
	/// Create sets this true and OnDestroy sets it false.
	/// </summary>
	static public bool showFlag = false;
	private GameObject shopUI;
	private dfControl root;
	
	private dfControl ScrollPanel;
	private dfLabel TLRHour;
	private dfControl RTIcon;
	private dfLabel RTDesc;
	private dfLabel RTCount;
	private dfLabel CGCount;
	private dfPanel TLChildPanel;
	private dfSprite TLIcon;
	private dfSprite TLDebris;
	private dfSprite TLPriceIcon;
	private dfLabel TLCount;
	private dfLabel TLName;
	private dfLabel TLGhostCount;
	private dfControl TLSoldAll;
	private dfControl TLGoodsExchange;
	private dfControl Disable;
	
	/// <summary>
	/// Holds the latest server message. The refresh handlers read "buy_token" from it as the number
	/// of refreshes bought so far, and UpdateUI reads the refresh-time fields.
	/// </summary>
	private Dictionary<string, object> shopData;
	
	/// <summary>
	/// Holds the goods whose order is 1. UpdateData replaces it only when the message contains such
	/// an item.
	/// </summary>
	private ShopGoods timeLimitGoods = new ShopGoods();
	/// <summary>
	/// Holds the other goods in key order. Position i here matches the slot whose controls carry
	/// Tag i.
	/// </summary>
	private List<ShopGoods> goodsList = new List<ShopGoods>();
	private ShopGoods exchangeData = new ShopGoods();
	/// <summary>
	/// Holds one dictionary of controls per slot, six in all, keyed by role ("Item", "Icon",
	/// "ExchangeBtn" and so on).
	/// </summary>
	private List<Dictionary<string, dfControl>> goodsControlList = new List<Dictionary<string, dfControl>>();
	
	//兑换ID
	private int exchangeGoodsOrder;
	/// <summary>
	/// These two fields are saved at click time because the confirm callback ExchangeGoods sends
	/// them rather than its own arguments. DealWithBuyMysticalGoods also uses them to choose the
	/// limit table or the common table.
	/// </summary>
	private int exchangeGoodsTypeID;
	
	private static System.WeakReference _wrInstance;
	/// <summary>
	/// Resolves the weak reference set by Create. Create checks it so that a second panel is not
	/// opened.
	/// </summary>
	public static MysteriousShop Instance {
		get
		{
			return _wrInstance.ToOrigin<MysteriousShop>();
		}
	}

	/// <summary>
	/// Is true from the moment an exchange request is sent until its reply arrives. While it is
	/// set, a shop update arriving in between leaves the wait indicator for
	/// DealWithBuyMysticalGoods to stop.
	/// </summary>
	static bool _buyFlag = false;

	public static void Create(GameObject root, Dictionary<string, object> msg)
	{
		if( null != MysteriousShop.Instance )
			return;
		
		_buyFlag = false;
		
		dfControl ctl = root.GetComponent<dfControl>();
		dfControl child = ctl.AddPrefabConcentric("UIPanel/Shop/MysteriousShop");
		_wrInstance = new WeakReference(child.AddComponent<MysteriousShop>());
		
		child.gameObject.GetComponent<MysteriousShop>().root = child;
		child.gameObject.GetComponent<MysteriousShop>().shopUI = child.gameObject;		
		showFlag = true;
		
		// Runs before Unity calls Start, so UpdateUI has already called GetUIComponent by the time
		// Start attaches handlers to TLIcon, RTIcon and TLGoodsExchange.
		child.gameObject.GetComponent<MysteriousShop>().DealWithUpdateMysticalShop(msg);
		child.RelativePosition += new Vector3(10,20,0);
	}

	//获取UI相关
	private void GetUIComponent()
	{
		ScrollPanel = root.Find("ScrollPanel");
		TLRHour = root.Find("TLRHour").GetComponent<dfLabel>();
		RTIcon = root.Find("RTIcon");
		RTDesc = root.Find("RTDesc").GetComponent<dfLabel>();
		RTCount = root.Find("RTCount").GetComponent<dfLabel>();
		CGCount = root.Find("CGCount").GetComponent<dfLabel>();
		TLChildPanel = root.Find("TLChildPanel").GetComponent<dfPanel>();
		TLIcon = root.Find("TLIcon").GetComponent<dfSprite>();
		TLDebris = root.Find("TLDebris").GetComponent<dfSprite>();
		TLPriceIcon = root.Find("TLPriceIcon").GetComponent<dfSprite>();
		TLCount = root.Find("TLCount").GetComponent<dfLabel>();
		TLName = root.Find("TLName").GetComponent<dfLabel>();
		TLGhostCount = root.Find("TLGhostCount").GetComponent<dfLabel>();
		TLSoldAll = root.Find("TLSoldAll");
		TLGoodsExchange = root.Find("TLGoodsExchange");
		Disable = root.Find("Disable");
		if(goodsControlList.Count > 0)
			return;
		
		for (int i=1; i < 7; ++i)
		{
			Dictionary<string, dfControl> controlItem = new Dictionary<string, dfControl>();
			// Groups the six slots under two parents. For example, i=1..3 gives j=1 and i=4..6
			// gives j=2, so i=4 resolves "ScrollPanel/MystrriousShopItem2/Item4".
			int j = ( i + 2 ) / 3;
			string strPanel = CommonUtil.Strcat("ScrollPanel/MystrriousShopItem{0}/Item{1}", j, i);
			string strExchangeBtn = CommonUtil.Strcat("{0}{1}", "ExchangeBtn", i);
			string strIcon = CommonUtil.Strcat("{0}{1}", "Icon", i);
			string strDebris = CommonUtil.Strcat("{0}{1}", "Debris", i);
			string strPriceIcon = CommonUtil.Strcat("{0}{1}", "PriceIcon", i);
			string strCount = CommonUtil.Strcat("{0}{1}", "Count", i);
			string strName = CommonUtil.Strcat("{0}{1}", "Name", i);
			string strGhost = CommonUtil.Strcat("{0}{1}", "Ghost", i);
			string strSoldAll = CommonUtil.Strcat("{0}{1}", "SoldAll", i);
			string strDisable = CommonUtil.Strcat("{0}{1}", "Disable", i);
			
			GameObject panelGo = shopUI.transform.Find(strPanel).gameObject;
			dfControl panel = panelGo.GetComponent<dfControl>();
			controlItem.Add("Item", panel.GetComponent<dfPanel>());
			
			dfControl exchangeBtn = panel.Find(strExchangeBtn);
			// The zero-based Tag is the index into goodsList that GoodsExchange and
			// ShowGoodsDetail read back.
			exchangeBtn.Tag = i - 1;
			exchangeBtn.Click += GoodsExchange;
			controlItem.Add("ExchangeBtn", exchangeBtn);
			
			dfControl icon = panel.Find(strIcon);
			icon.Tag = i - 1;
			icon.Click += ShowGoodsDetail;
			controlItem.Add("Icon", icon);
			controlItem.Add("Debris", panel.Find(strDebris).GetComponent<dfSprite>());
			controlItem.Add("PriceIcon", panel.Find(strPriceIcon).GetComponent<dfSprite>());
			controlItem.Add("Count", panel.Find(strCount).GetComponent<dfLabel>());
			controlItem.Add("Name", panel.Find(strName).GetComponent<dfLabel>());
			controlItem.Add("Ghost", panel.Find(strGhost).GetComponent<dfLabel>());
			controlItem.Add("SoldAll", panel.Find(strSoldAll));
			controlItem.Add("DisableStr", panel.Find(strDisable));

			goodsControlList.Add(controlItem);
		}
	}


	private void Start()
	{
		// shopUI is set only by Create, so a component added any other way does nothing.
		if(null == shopUI)
			return;
		
		TLIcon.Click += ShowTimelimitGoodsDetail;
		root.Find("CloseBtn").Click += CloseBtnClickHandle;
		TLGoodsExchange.Click += TLGoodsExchangeClickHandle;
		RTIcon.Click += RTIconClickHandle;
		
		// Both server handlers stay registered until OnDestroy.
		MsgHandler.RegistEventFun(eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP , DealWithUpdateMysticalShop);
		MsgHandler.RegistRequestFun(eMsgRequestType.eMsg_BUY_MYSTERIOUS_SHOP_GOODS, DealWithBuyMysticalGoods);
	}

	public void ShowGoodsDetail(dfControl control, dfMouseEventArgs args)
	{
		
		ShopGoods goods = goodsList[Convert.ToInt32(control.Tag)];
		CommonUtil.ShowInfo(goods.objectType, goods.attachType);
	}

	
	public void ShowTimelimitGoodsDetail(dfControl control, dfMouseEventArgs args)
	{
		CommonUtil.ShowInfo(timeLimitGoods.objectType, timeLimitGoods.attachType);
	}
	//刷新
	public void SendRefreshGoodsRequest(int order, int buyCount)
	{
		int cost = JShopMystical.GetRefreshCost(Convert.ToInt32(shopData["buy_token"]) + 1);
		if(cost>GameData.roleProperty.GoldCoin)
		{
			CommonUtil.DisplayHint(StrDict.GetStr("less_gold_tip_title"));
			return;
		}
		WaitUIHandle.Start(20, "wait_server_tip_default");
		// Clearing the flag lets the shop update that answers this request stop the wait
		// indicator.
		_buyFlag = false;

		Dictionary<string, object> msg = new Dictionary<string, object>
		{
			{"refresh_type" , 3},
			{"refresh_order" , Convert.ToInt32(shopData["buy_token"]) + 1}
		};
		Network.SendCommonMsg(eMsgEventID.eMsg_CS_MYSTERIOUS_REFRESH_SHOP, msg);
	}
	//兑换
	private void GoodsExchange(dfControl control, dfMouseEventArgs args)
	{
		ShopGoods goods = goodsList[Convert.ToInt32(control.Tag)];
		//银币是否足够
		if(goods.priceType == 1 && goods.price > GameData.roleProperty.SilverCoin)
		{
			MessageBoxUIHandle.ClickOK = BuySilverUIHandle.CreateOK;
			MessageBoxUIHandle.ShowMessageBox("go_to_buy_sliver", "tip_title", string.Empty, string.Empty, (int)MsgBoxType.eMsgBox_BUY_SILVER, (int)MsgBoxType.eMsgBox_NULL , 0);
			return;
		}
		//金币是否足够
		if (goods.priceType == 2 && goods.price > GameData.roleProperty.GoldCoin)
		{
			CommonUtil.DisplayHint(StrDict.GetStr("less_gold_tip_title"));
			return;
		}
		
		// These fields are stored before the confirm panel opens, because ExchangeGoods and the
		// reply handler rely on them.
		exchangeGoodsTypeID = goods.typeID;
		exchangeGoodsOrder = goods.order;
		
		goods.shopType = "mysterious_shop";
		ExchangeTipsPanel.Create(shopUI, goods, ExchangeGoods);
	}
	//限时物品兑换
	public void TLGoodsExchangeClickHandle(dfControl control, dfMouseEventArgs args)
	{
		//银币是否足够
		if(timeLimitGoods.priceType == 1 && timeLimitGoods.price > GameData.roleProperty.SilverCoin)
		{
			MessageBoxUIHandle.ClickOK = BuySilverUIHandle.CreateOK;
			MessageBoxUIHandle.ShowMessageBox("go_to_buy_sliver", "tip_title", string.Empty, string.Empty, (int)MsgBoxType.eMsgBox_BUY_SILVER, (int)MsgBoxType.eMsgBox_NULL , 0);
			return;
		}
		//金币是否足够
		if (timeLimitGoods.priceType == 2 && timeLimitGoods.price > GameData.roleProperty.GoldCoin)
		{
			CommonUtil.DisplayHint(StrDict.GetStr("less_gold_tip_title"));
			return;
		}
		exchangeGoodsTypeID = timeLimitGoods.typeID;
		exchangeGoodsOrder = timeLimitGoods.order;
		
		timeLimitGoods.shopType = "mysterious_shop";
		ExchangeTipsPanel.Create(shopUI, timeLimitGoods, ExchangeGoods);
	}
	
	/// <summary>
	/// Sends the saved order and type id, not its parameters. It sets _buyFlag so that the wait
	/// indicator stays up until the buy reply arrives.
	/// </summary>
	private void ExchangeGoods(int order, int buyCount)
	{
		WaitUIHandle.Start(20, "wait_server_tip_default");
		_buyFlag = true;
		Dictionary<string, object> msg = new Dictionary<string, object>
		{
			{"order" , exchangeGoodsOrder},
			{"goods_id" , exchangeGoodsTypeID}
		};
		
		Network.SendCommonMsg(eMsgEventID.eMsg_CS_MYSTERIOUS_EXCHANGE_GOODS, msg);
	}
	
	//刷新
	public void RTIconClickHandle(dfControl control, dfMouseEventArgs args)
	{
		Dictionary<string, object> serviceData = GameData.ServiceData[1] as Dictionary<string, object>;
		Dictionary<string, object> levelData = serviceData[GameData.roleProperty.VipLevel.ToString()] as Dictionary<string, object>;
		int totalCount = Convert.ToInt32(levelData[6.ToString()]);
		
		int canUseCount = totalCount - Convert.ToInt32(shopData["buy_token"]);
		BuyTipsItem item = new BuyTipsItem();
		item.todayHasBuy = Convert.ToInt32(shopData["buy_token"]);
		if(canUseCount > 0)
		{
			//还有可购买的次数
			item.price = JShopMystical.GetRefreshCost(Convert.ToInt32(shopData["buy_token"]) + 1) ;
			BuyTipsPanel.Create(shopUI, item, SendRefreshGoodsRequest);
		}
		else
		{
			//次数用完，VIP升级
			VipUpTipsPanel.Create(eShopType.MysteriousShop, shopUI, item, LevelUpVIP);
		}
	}
	
	public void CloseBtnClickHandle(dfControl control, dfMouseEventArgs args)
	{
		Close();
	}
	
	/// <summary>
	/// Only the top-level click handlers are removed here. Destroying shopUI triggers OnDestroy,
	/// which removes the slot handlers and the message handlers.
	/// </summary>
	private void Close()
	{
		root.Find("CloseBtn").Click -= CloseBtnClickHandle;
		TLGoodsExchange.Click -= TLGoodsExchangeClickHandle;
		RTIcon.Click -= RTIconClickHandle;
		TLIcon.Click -= ShowTimelimitGoodsDetail;
		UnityEngine.Object.Destroy (shopUI);
	}
	
	//更新数据
	private void UpdateData(Dictionary<string, object> data)
	{
		shopData = data;
		Dictionary<string, object> goodsList = shopData["goods_list"] as Dictionary<string, object>;
		
		this.goodsList.Clear();

		for(int i = 1; i <= goodsList.Count; ++i)
		{
			ShopGoods item = new ShopGoods();
			
			Dictionary<string, object> goods = goodsList[i.ToString()] as Dictionary<string, object>;
			
			item.typeID = Convert.ToInt32(goods["type_id"]);
			item.order= Convert.ToInt32(goods["order"]);
			item.soldOut= Convert.ToBoolean(goods["sold_out"]);
			item.shopType = string.Empty;
			item.limit = 0;
			item.limitDes = string.Empty;
			
			if(1 == item.order)//限时物品
			{
				item = JShopMystical.FillLimitData(item);
				timeLimitGoods = item;
			}
			else
			{
				item = JShopMystical.FillCommonData(item);
				this.goodsList.Add(item);
			}
		}		
	}
	
	/// <summary>
	/// refresh_time is in seconds and is shown as whole hours. For example, 75600/3600 gives 21,
	/// and next_day picks the tomorrow or today wording.
	/// </summary>
	private void UpdateUI()
	{		
		GetUIComponent();

		// 刷新时间
		int refreshTime = Convert.ToInt32(shopData["refresh_time"]) / 3600;
		if(MsgValueExtensions.ToBool(shopData["next_day"]))
		{
			TLRHour.Text = string.Format(StrDict.GetStr("tomorrow_dian"), refreshTime);
		}
		else
		{
			TLRHour.Text = string.Format(StrDict.GetStr("today_dian"), refreshTime);
		}

		if(timeLimitGoods.soldOut)
		{
			TLSoldAll.IsVisible = true;
			TLGoodsExchange.IsEnabled = false;
			// Sold-out goods are greyed with 200/255 on each colour channel and restored to full
			// white otherwise. The slots below follow the same rule.
			TLChildPanel.BackgroundColor = new Color(200.0f/255.0f,200.0f/255.0f,200.0f/255.0f,255.0f/255.0f);
			TLChildPanel.Color = new Color(200.0f/255.0f,200.0f/255.0f,200.0f/255.0f,255.0f/255.0f);
		}
		else
		{
			TLSoldAll.IsVisible = false;
			TLGoodsExchange.IsEnabled = true;
			TLChildPanel.BackgroundColor = new Color(255.0f/255.0f,255.0f/255.0f,255.0f/255.0f,255.0f/255.0f);
			TLChildPanel.Color = new Color(255.0f/255.0f,255.0f/255.0f,255.0f/255.0f,255.0f/255.0f);
		}
		
		// 限时物品
		TLCount.Text = CommonUtil.Strcat("{0}{1}", "x", timeLimitGoods.attachCount);
		TLGhostCount.Text = timeLimitGoods.price.ToString();
		
		int priceType = timeLimitGoods.priceType;
		if(priceType == 1)
		{
			TLPriceIcon.SpriteName = "silver";
		}
		else if(priceType == 2)
		{
			TLPriceIcon.SpriteName = "gold";
		}
		else if(priceType == 3)
		{
			TLPriceIcon.SpriteName = "soul";
		}
		
		int objectType = timeLimitGoods.objectType;
		int attachType = timeLimitGoods.attachType;
		timeLimitGoods.objectType = objectType;
		timeLimitGoods.attachType = attachType;
		
		string name = CommonUtil.GetObjectName(objectType, attachType);
		TLName.Text = name;
		CommonUtil.SetIcon(TLIcon, objectType, attachType);
		if(objectType == (int)ObjectType.EQUIPMENT_DEBRIS || objectType == (int)ObjectType.ROLE_DEBRIS)
		{
			TLDebris.SpriteName = "hero_fragment";
		}
		else
		{
			TLDebris.SpriteName = string.Empty;
		}
		
		// 普通兑换物品
		for (int i = 0; i < goodsControlList.Count; ++i)
		{
			Dictionary<string, dfControl> controlItem = goodsControlList[i];
			ShopGoods goodsItem = goodsList[i];
			
			dfSprite icon = controlItem["Icon"] as dfSprite;
			dfPanel panel = controlItem["Item"] as dfPanel;
			if(goodsItem.soldOut)
			{
				controlItem["SoldAll"].IsVisible = true;
				controlItem["ExchangeBtn"].IsEnabled = false;
				icon.Color = new Color(200.0f/255.0f,200.0f/255.0f,200.0f/255.0f,255.0f/255.0f);
				panel.BackgroundColor = new Color(200.0f/255.0f,200.0f/255.0f,200.0f/255.0f,255.0f/255.0f);
			}
			else
			{
				controlItem["SoldAll"].IsVisible = false;
				controlItem["ExchangeBtn"].IsEnabled = true;
				icon.Color = new Color(255.0f/255.0f,255.0f/255.0f,255.0f/255.0f,255.0f/255.0f);
				panel.BackgroundColor = new Color(255.0f/255.0f,255.0f/255.0f,255.0f/255.0f,255.0f/255.0f);
			}
			
			dfLabel count = controlItem["Count"] as dfLabel;
			count.Text = CommonUtil.Strcat("{0}{1}", "x", goodsItem.attachCount);
			dfLabel ghostCost = controlItem["Ghost"] as dfLabel;
			ghostCost.Text = goodsItem.price.ToString();
		
			int priceTypeTemp = goodsItem.priceType;
			dfSprite priceIcon = goodsControlList[i]["PriceIcon"] as dfSprite;
			if(priceTypeTemp == 1)
			{
				priceIcon.SpriteName = "silver";
			}
			else if(priceTypeTemp == 2)
			{
				priceIcon.SpriteName = "gold";
			}
			else if(priceTypeTemp == 3)
			{
				priceIcon.SpriteName = "soul";
			}
			
			objectType = goodsItem.objectType;
			attachType = goodsItem.attachType;
			goodsList[i].objectType = objectType;
			goodsList[i].attachType = attachType;
			
			dfSprite debris = goodsControlList[i]["Debris"] as dfSprite;
			dfLabel itemName = goodsControlList[i]["Name"] as dfLabel;
			dfSprite itemIcon = goodsControlList[i]["Icon"] as dfSprite;
			name = CommonUtil.GetObjectName(objectType, attachType);
			itemName.Text = name;
			CommonUtil.SetIcon(itemIcon, objectType, attachType);
			if(objectType == (int)ObjectType.EQUIPMENT_DEBRIS || objectType == (int)ObjectType.ROLE_DEBRIS)
			{
				debris.SpriteName = "hero_fragment";
			}
			else
			{
				debris.SpriteName = string.Empty;
			}
		}
		// Passes the tutorial a callback that triggers a follow-up ProcessExtra call in the same
		// sequence.
		Tutorial.GetInstance().ProcessExtra( 777, 
		                                    61, 
		                                    new Tutorial.CallbackFunc[] {
			(int _attr) =>
			{
			Tutorial.GetInstance().ProcessExtra( 777, 62, null , null, null);
		}
		},
	                                    null, null);
	}

	//神秘商店N
	public void DealWithUpdateMysticalShop(Dictionary<string, object> msg)
	{
		UpdateData(msg);
		UpdateUI();	
		if(!_buyFlag)WaitUIHandle.Stop(false);
		
	}
	
	//神秘商店刷新物品
	public void DealWithBuyMysticalGoods(Dictionary<string, object> msg)
	{
		if(Convert.ToInt32(msg["response_type"]) == 0)
		{
			List<PrizeTable> prizeTableList = new List<PrizeTable>();
			
			PrizeTable prizeTable = new PrizeTable();
			if(exchangeGoodsOrder == 1)
			{
				prizeTable.attachCount = JShopMystical.GetLimitData(exchangeGoodsTypeID, eShopGoodsProperties.AttachCount);
				prizeTable.objectType = JShopMystical.GetLimitData(exchangeGoodsTypeID, eShopGoodsProperties.ObjectType);
				prizeTable.attachType = JShopMystical.GetLimitData(exchangeGoodsTypeID, eShopGoodsProperties.AttachType);
			}
			else
			{
				prizeTable.attachCount = JShopMystical.GetCommonData(exchangeGoodsTypeID, eShopGoodsProperties.AttachCount);
				prizeTable.objectType = JShopMystical.GetCommonData(exchangeGoodsTypeID, eShopGoodsProperties.ObjectType);
				prizeTable.attachType = JShopMystical.GetCommonData(exchangeGoodsTypeID, eShopGoodsProperties.AttachType);
			}
			prizeTableList.Add(prizeTable);
			
			//打开奖励面板
			CommonUtil.DisplayPrize(shopUI, prizeTableList);
		}
		WaitUIHandle.Stop(false);
		_buyFlag = false;
	}

	//VIP升级
	public void LevelUpVIP(int order, int buyCount)
	{
		ChargeUIHandle.Create(null);
	}
	
	/// <summary>
	/// Resetting the statics here lets Create build a fresh panel next time.
	/// </summary>
	void OnDestroy()
	{
		MsgHandler.UnRegistEventFun(eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP, DealWithUpdateMysticalShop);
		MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsg_BUY_MYSTERIOUS_SHOP_GOODS, DealWithBuyMysticalGoods);
		
		for(int i = 0; i < goodsControlList.Count; ++i)
		{
			Dictionary<string, dfControl> controlItem = goodsControlList[i];
			
			dfControl items = controlItem["ExchangeBtn"];
			items.Click -= GoodsExchange;
			
			dfControl icon = controlItem["Icon"];
			icon.Click -= ShowGoodsDetail;
		}
		
		this.shopUI = null;
		MysteriousShop.showFlag = false;
		_wrInstance = null;
		_buyFlag = false;
	}
}
