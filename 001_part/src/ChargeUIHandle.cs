/*
 * Builds and runs a charge panel. Create loads the panel prefab, attaches this component and
 * stores it in the static self. Start parses the static OrderConfig into _OrderConfigList, wires
 * the close and VIP buttons, fills the VIP progress bar and one button per pack, and registers
 * server response handlers, which OnDestroy removes again. Clicking a pack stores its key in
 * selectedItem and sends an order in one of three ways: App Store purchases go straight to the
 * store; the yyb platforms first query a balance, then either pay from it or top up through a
 * third-party purchase and poll; other platforms send an order message whose pre-order reply
 * starts the purchase. Static fields such as self, OrderConfig, yyb_canPay and account_yu_er carry
 * state between instances and the static callers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using CommonExtensions;

/// <summary>
/// 充值界面
/// </summary>
public class ChargeUIHandle : MonoBehaviour 
{
	/// <summary>
	/// Set by the latest successful Create call; queryYYBYuerCircleStart schedules its repeating
	/// query on this instance, so a panel must exist before it runs.
	/// </summary>
	public static ChargeUIHandle self;
	/// <summary>
	/// 充值场景
	/// </summary>
	public dfControl RootPanel;
	/// <summary>
	/// The panel prefab instance this component sits on; Start and Refresh find every child control
	/// under it by name.
	/// </summary>
	public dfControl MainPanel;
	/// <summary>
	/// 充值条目
	/// </summary>
	public dfControl ItemPanel;
	/// <summary>
	/// 确认付款
	/// </summary>
	public dfControl ConfirmPanel;
	/// <summary>
	/// 提示信息，显示价格
	/// </summary>
	public dfLabel ConfirmHint;
	public dfSprite ConfirmStamp;
	/// <summary>
	/// Found in Start and unsubscribed in OnDestroy, so it must be set before the component is
	/// destroyed.
	/// </summary>
	public dfButton CloseBtn;
	/// <summary>
	/// 经验条
	/// </summary>
	private dfSprite progressBar;
	private dfLabel progressLabel;
	private dfControl progressLabel2;
	private dfControl progressLabel3;
	private dfControl vipBtn;
	private dfSprite level1;
	private dfSprite level2;
	private dfLabel NeedMoney;
	private dfLabel NextVip;
	
	//竖板
	private Vector3 barNumPadPos;
	private Vector3 barLabel2Pos;
	private Vector3 barLabel3Pos;

	/// <summary>
	/// Raw pack table taken from GameData.ServiceData[2] in Create and parsed in Start. Close and
	/// gotoVip set it to null, so a later instance relies on Create having loaded it again.
	/// </summary>
	private static Dictionary<string,object> OrderConfig;
	/// <summary>
	/// Packs keyed by ItemId, built by ParseOrderConfig; selectedItem indexes into it, and its
	/// enumeration order decides the order of the buttons.
	/// </summary>
	private Dictionary<int,OrderItemProperty> _OrderConfigList;
	/// <summary>
	/// Buttons made by the last Refresh, keyed by ItemId; kept so the next Refresh and OnDestroy
	/// can detach itemClick from them.
	/// </summary>
	private Dictionary<int,dfControl> itemControlList;
	private Dictionary<string,object> vipConfig;
	/// <summary>
	/// Key of the pack clicked last, copied from the button Tag; every order sender and the balance
	/// callback price against this key.
	/// </summary>
	private int selectedItem;

	// 屏蔽充值中心
	public static bool yyb_canPay = true;
	/// <summary>
	/// Seconds between balance polls in queryYYBYuerCircleStart; the wait screen there is given
	/// four times this value, so 5 gives 20.
	/// </summary>
	public static int yyb_query_interval = 5;
	/// <summary>
	/// Set from the server's charge_flag by UpdateChargeFlag; when false, Create shows a hint
	/// instead of building the panel.
	/// </summary>
	public static bool IsOpen = true;

	/// <summary>
	/// Last balance from ReceiveYuErBack, already divided by yyb_rate. It is compared against
	/// ItemPrice and, while polling, against each new reply to detect a change.
	/// </summary>
	public static double account_yu_er = 0;
	/// <summary>
	/// Counts polls sent by queryYYBYuerCircle; it is set back to 0 only when that method reaches
	/// its limit.
	/// </summary>
	public int queryTimer = 0;

	/// <summary>
	/// Flow padding for the scroll panel: this one applies to up to eight packs, the next one to
	/// more.
	/// </summary>
	private RectOffset _8FlowPadding = new RectOffset(20, 5, 20, 18);
	private RectOffset _more8FlowPadding = new RectOffset(20, 5, 14, 0);

	/// <summary>
	/// Chooses between the scroll prefab, whose items are added at runtime, and the fixed prefab
	/// with ItemPanel1, ItemPanel2 and so on. Create and Refresh both read this flag, so they
	/// always agree.
	/// </summary>
	private static bool _useScrollPanel = true;

	/// <summary>
	/// Create only reads IsOpen, so the charge flag it acts on is the one stored by the last call
	/// of this method.
	/// </summary>
	public static void UpdateChargeFlag()
	{
		Dictionary<string,object> infoMsg = GameData.ServiceData[7] as Dictionary<string,object>;
		IsOpen = infoMsg["charge_flag"].ToBool();
	}

	/// <summary>
	/// With RootPanel null the panel goes onto the last active dfGUIManager; otherwise it becomes a
	/// child of RootPanel. In both cases it sits at the origin, and zOffset is then added to its
	/// local z.
	/// </summary>
	public static void Create(dfControl RootPanel = null,float zOffset = 0)
	{
		string chargePanelRes = _useScrollPanel ? "UIPanel/ChargeUI/ScrollChargePanel" : "UIPanel/ChargeUI/ChargePanel";

		OrderConfig = GameData.ServiceData[2] as Dictionary<string,object>;
		// When the flag is off or the table is missing, nothing is built and self keeps its
		// previous value.
		if(IsOpen && OrderConfig != null)
		{
			dfControl ChargePanel;
			if(RootPanel == null)
			{
				//main scene
				dfGUIManager manager = dfGUIManager.ActiveManagers.LastOrDefault();
				GameObject resource =  ResourceManager.Instance.LoadResource(chargePanelRes) as GameObject;
				ChargePanel = manager.AddPrefab(resource);
				ChargePanel.SetRelativePosition(new Vector3(0f,0f,0f));
			}
			else
			{
				ChargePanel = RootPanel.AddPrefabWithPosition(chargePanelRes,new Vector3(0f,0f,0f));
			}
			
			// Unity runs Start on the new component before its first update, so MainPanel and
			// RootPanel are already assigned when Start looks up controls.
			self = ChargePanel.gameObject.AddComponent<ChargeUIHandle>();
			self.MainPanel = ChargePanel;
			self.RootPanel = RootPanel;
			ChargePanel.transform.localPosition+=new Vector3(0f,0f,zOffset);
		}
		else
		{
			CommonUtil.DisplayHint(StrDict.GetStr ("charge_no_tip"));
		}
	}
	/// <summary>
	/// Each table key becomes ItemId and each value a message whose fields fill an
	/// OrderItemProperty. Only is_usd is optional and defaults to false; every other field is read
	/// through the indexer, so a missing one throws. Two keys that convert to the same number make
	/// Add throw.
	/// </summary>
	private void ParseOrderConfig(Dictionary<string,object> _OrderConfig)
	{
		_OrderConfigList = new Dictionary<int, OrderItemProperty>();
		foreach(KeyValuePair<string,object> kvp in _OrderConfig)
		{
			OrderItemProperty item = new OrderItemProperty();
			item.ItemId = kvp.Key.ToInt();
			Dictionary<string,object> orderMsg = kvp.Value.ToMsg();
			
			item.ItemName = orderMsg["item_name"].ToString();
			item.GoldCount = orderMsg["gold_count"].ToInt();
			item.PlusCount = orderMsg["plus_count"].ToInt();
			item.OrderMode = orderMsg["order_mode"].ToInt();
			item.FirstCharge = orderMsg["first_charge"].ToInt();
			item.ItemPrice = orderMsg["item_price"].ToDouble();
			item.ProductId = orderMsg["product_id"].ToString();
			item.ItemType = orderMsg["item_type"].ToInt();
			item.IsUsd = false;
			if(orderMsg.ContainsKey("is_usd"))
			{
				item.IsUsd = orderMsg["is_usd"].ToBool();
			}
			_OrderConfigList.Add(item.ItemId,item);
		}
	}
	
	public void Start()
	{
		// Must run before Refresh, which reads _OrderConfigList; the control lookups below must
		// also come first, because refreshBarPanel writes to them.
		ParseOrderConfig(OrderConfig);
		vipBtn = MainPanel.Find("GotoVip");

		dfControl barPanel = MainPanel.Find ("BarPanel");
		NextVip = barPanel.Find ("NextVIP") as dfLabel;
		level1 = barPanel.Find ("VIPLevel1") as dfSprite;
		level2 = barPanel.Find ("VIPLevel2") as dfSprite;
		progressBar = barPanel.Find ("ProgressBar") as dfSprite;
		progressLabel = barPanel.Find ("ProgressLabel") as dfLabel;
		progressLabel2 = barPanel.Find ("ProgressLabel2");
		progressLabel3 = barPanel.Find ("ProgressLabel3");
		NeedMoney = barPanel.Find ("NeedMoney") as dfLabel;

		CloseBtn = MainPanel.Find ("CloseButton") as dfButton;
		CloseBtn.Click += Close;
		vipBtn.Click += gotoVip;

		Refresh();

		// Only the yyb platforms listen for balance replies; OnDestroy repeats this switch so that
		// the same handler is removed.
		switch (ThirdPartyAPI.platformFlag) {
		case ((int)ThirdPartyAPI.TestPlatformFlag.YouYiBao_Android):
		case ((int)ThirdPartyAPI.TestPlatformFlag.YouYiBao_IOS): {
				MsgHandler.RegistRequestFun (eMsgRequestType.ResponseYYBQuery, ReceiveYuErBack);
			}
			break;
		default:
			;
			break;
		}


		// Pre-order and order-result handlers are registered on every platform.
		MsgHandler.RegistRequestFun (eMsgRequestType.ResponsePreOrder, ReceiveGSPreOrderBack);
		MsgHandler.RegistRequestFun (eMsgRequestType.ResponseOrderCallBack, ReceiveGSOrderBack);
	}

	public void OnDestroy()
	{
		CloseBtn.Click -= Close;
		// Detaches itemClick from the buttons of the last Refresh, since the controls can outlive
		// this handler.
		foreach(KeyValuePair<int, dfControl> kvp in itemControlList)
		{
			kvp.Value.Click -= itemClick;
		}

		switch (ThirdPartyAPI.platformFlag) {
		case ((int)ThirdPartyAPI.TestPlatformFlag.YouYiBao_Android):
		case ((int)ThirdPartyAPI.TestPlatformFlag.YouYiBao_IOS): {
				
				MsgHandler.UnRegistRequestFun (eMsgRequestType.ResponseYYBQuery, ReceiveYuErBack);
			}
			break;
		default:
			;
			break;
		}
		
		MsgHandler.UnRegistRequestFun (eMsgRequestType.ResponsePreOrder, ReceiveGSPreOrderBack);
		MsgHandler.UnRegistRequestFun (eMsgRequestType.ResponseOrderCallBack, ReceiveGSOrderBack);
	}
	/// <summary>
	/// 关闭充值场景
	/// </summary>
	/// <param name="control">Control.</param>
	/// <param name="mouseEvent">Mouse event.</param>
	public void Close(dfControl control = null,dfMouseEventArgs mouseEvent = null)
	{
		// Because OrderConfig is cleared here, reopening the panel requires another Create call.
		Destroy(gameObject);
		OrderConfig = null;
	}

	private void sendItemRequest()
	{

		// App Store purchases buy ProductId directly and send no server message. The yyb platforms
		// send no order here either; they query the balance, and its reply drives the order. Every
		// other platform sends MET_Order with order_event 1; ItemId 6, for example, gives
		// order_data "{item_id=6}". The reply arrives in ReceiveGSPreOrderBack, which closes this
		// wait screen.
		if (ThirdPartyAPI.platformFlag == ((int)ThirdPartyAPI.TestPlatformFlag.APPSTORE)) {
			ThirdPartyAPI.Purchase (_OrderConfigList [selectedItem].ProductId);
		} else {
			WaitUIHandle.Start (20, "wait_server_tip_default");
			Dictionary<string,object> msg = new Dictionary<string, object> ();
			msg.Add ("order_event", 1);
			msg.Add ("order_data", "{item_id=" + _OrderConfigList [selectedItem].ItemId + "}");
			// The server answers with the fields that this channel's payment reads.
			msg.Add ("platform", ThirdPartyAPI.platformFlag);

			switch (ThirdPartyAPI.platformFlag) {
				case ((int)ThirdPartyAPI.TestPlatformFlag.YouYiBao_Android):
				case ((int)ThirdPartyAPI.TestPlatformFlag.YouYiBao_IOS):
				{
					// 获取余额
					// 调用订单预处理
					queryYYBYuer();
				}
				break;
				default:
				Network.SendCommonMsg(eMsgEventID.MET_Order, msg);
				break;
			}

		}

	}

	/// <summary>
	/// 预约币充值。
	/// 
	/// 1⃣️判断余额是否足够（需要远程查询）
	/// 2⃣️不足进入第三方，足够直接发送订单
	/// </summary>
	public void sendItemRequest_yyb()
	{
		// False while a top-up is being polled, and then only a hint is shown. Otherwise price and
		// balance decide the prompt: with a price of 30 and a balance of 50 the user confirms
		// paying from the balance, and with a balance of 10 the user confirms a third-party
		// top-up. Both prompts format the balance into their text.
		if(yyb_canPay)
		{
			if(_OrderConfigList[selectedItem].ItemPrice <= account_yu_er)
			{
				// ClickOK is assigned before the box is shown, so the YES button runs the sender
				// chosen here.
				MessageBoxUIHandle.ClickOK = sendYYBOrderForPay;
				MessageBoxUIHandle.ShowMessageBox(
					string.Format(StrDict.GetStr("yyb_pay_confirm"),
						              account_yu_er),
					"tip_title", 
					string.Empty,
					string.Empty, 
					(int)MessageBoxMgr.MessageButtons.ButtonYESNO,
					(int)MessageBoxMgr.MessageTips.NoTips,
					0
					);
			}
			else
			{
				MessageBoxUIHandle.ClickOK = sendYYBThirdAPIPay;
				MessageBoxUIHandle.ShowMessageBox(
					string.Format(StrDict.GetStr("yyb_thirdAPI_confirm"),
						              account_yu_er),
					"tip_title", 
					string.Empty,
					string.Empty, 
					(int)MessageBoxMgr.MessageButtons.ButtonYESNO,
					(int)MessageBoxMgr.MessageTips.NoTips,
					0
					);
			}
		}
		else
		{
			CommonUtil.DisplayHint(StrDict.GetStr("yyb_pay_error"));
		}
	}
	
	public void sendYYBOrderForPay()
	{
		WaitUIHandle.Start (20, "wait_server_tip_default");
		Dictionary<string,object> msg = new Dictionary<string, object> ();
		msg.Add ("order_event", 1);
		
		// Same order_event 1 message that other platforms send, but order_data also carries the
		// user's credentials. The string values are wrapped in double quotes, while item_id stays
		// a bare number.
		msg.Add ("order_data",
		         "{item_id=" + 
		         _OrderConfigList [selectedItem].ItemId + 
		         ",openid=\"" + ThirdPartyAPI.userInfo.userId + "\"" +
		         ",access_token=\""  + ThirdPartyAPI.userInfo.token + "\"" +
		         ",pay_token=\"" + ThirdPartyAPI.userInfo.yyb_pay_token + "\"" +
		         ",pf=\"" + ThirdPartyAPI.userInfo.yyb_pf + "\"" +
		         ",pf_key=\"" + ThirdPartyAPI.userInfo.yyb_pf_key + "\"" + 
		         "}");
		msg.Add ("platform", ThirdPartyAPI.platformFlag);
		Network.SendCommonMsg(eMsgEventID.MET_Order, msg);
	}
	
	/// <summary>
	/// 余额不足，通过第三方支付
	/// </summary>
	public void sendYYBThirdAPIPay()
	{
		Debug.Log("sendYYBThirdAPIPay");
		WaitUIHandle.Start (20, "wait_server_tip_default");
		// Marks a top-up as in progress. Later balance replies are treated as poll results in
		// ReceiveYuErBack, and sendItemRequest_yyb refuses to pay until queryYYBYuerCircleStop
		// sets this back to true.
		yyb_canPay = false;
		// The amount is the shortfall scaled by yyb_rate: a price of 30, a balance of 10 and a
		// rate of 10 give 200. The other arguments are null or zero for this call.
		ThirdPartyAPI.Purchase(null,
			null,
			null,
			0,
			(_OrderConfigList [selectedItem].ItemPrice - account_yu_er)*ThirdPartyAPI.userInfo.yyb_rate,
			null,
			0,
			null,
			null);
	}

	/// <summary>
	/// Sends order_event 3 with item_id -1 and the user's credentials. The reply comes back as
	/// ResponseYYBQuery, which is handled only while a panel on a yyb platform has registered
	/// ReceiveYuErBack.
	/// </summary>
	public static void queryYYBYuer()
	{
		Dictionary<string,object> msg = new Dictionary<string, object> ();
		msg.Add ("order_event", 3);


		msg.Add ("order_data",
		         "{item_id=" + 
		         (-1) + 
		         ",openid=\"" + ThirdPartyAPI.userInfo.userId + "\"" +
		         ",access_token=\""  + ThirdPartyAPI.userInfo.token + "\"" +
		         ",pay_token=\"" + ThirdPartyAPI.userInfo.yyb_pay_token + "\"" +
		         ",pf=\"" + ThirdPartyAPI.userInfo.yyb_pf + "\"" +
		         ",pf_key=\"" + ThirdPartyAPI.userInfo.yyb_pf_key + "\"" + 
		         "}");
		Network.SendCommonMsg(eMsgEventID.MET_Order, msg);
	}

	public static void queryYYBYuerCircleStart()
	{
		yyb_canPay = false;
		WaitUIHandle.Start (ChargeUIHandle.yyb_query_interval*4, "yyb_pay_error");
		// The first poll runs after 3 seconds and then one every yyb_query_interval seconds.
		// InvokeRepeating finds queryYYBYuerCircle by its name, so renaming that method stops
		// polling with no compile error.
		self.InvokeRepeating("queryYYBYuerCircle",3.0f,yyb_query_interval);
	}

	public void queryYYBYuerCircleStop()
	{
		yyb_canPay = true;
		// Only cancels the repeating call and allows paying again; queryTimer keeps its value.
		CancelInvoke("queryYYBYuerCircle");
	}

	/// <summary>
	/// 
	/// 如果失败后超过循环次数的话，提示用户是否需要升级到米大师。
	/// 正常会在切换后台并打开米大师的时候失效，这是保底的情况。
	/// </summary>
	public void queryYYBYuerCircle()
	{
		// Starting from 0, calls one to three send a query and raise the counter to 3, and the
		// fourth call stops polling and shows a hint. The counter is reset only on this path.
		if(queryTimer > 2)
		{
			queryTimer = 0;
			queryYYBYuerCircleStop();
			WaitUIHandle.Stop(false);
			CommonUtil.DisplayHint("yyb_pay_unget");
		}
		else
		{
			Dictionary<string,object> msg = new Dictionary<string, object> ();
			msg.Add ("order_event", 3);
			
			
			msg.Add ("order_data",
			         "{item_id=" + 
			         (-1) + 
			         ",openid=\"" + ThirdPartyAPI.userInfo.userId + "\"" +
			         ",access_token=\""  + ThirdPartyAPI.userInfo.token + "\"" +
			         ",pay_token=\"" + ThirdPartyAPI.userInfo.yyb_pay_token + "\"" +
			         ",pf=\"" + ThirdPartyAPI.userInfo.yyb_pf + "\"" +
			         ",pf_key=\"" + ThirdPartyAPI.userInfo.yyb_pf_key + "\"" + 
			         "}");
			Network.SendCommonMsg(eMsgEventID.MET_Order, msg);
			queryTimer++;
		}

	}

	/// <summary>
	/// The Tag holds the pack key set during Refresh. Type 2 asks for confirmation before sending,
	/// type 1 sends at once, and type 3 or any other type does nothing.
	/// </summary>
	private void itemClick(dfControl control = null,dfMouseEventArgs mouseEvent = null)
	{
		selectedItem = (int)control.Tag;

		//check if the item was month card
		switch(_OrderConfigList[selectedItem].ItemType)
		{
		case 2:
			long nowTime = TimeUtil.GetServerStandardTimeStamp();
			long remain = GameData.roleProperty.MonthCardTime - TimeUtil.GetServerStandardTimeStamp();
			// Remaining seconds become whole days by integer division: 5,270,400 seconds is 61
			// days and is refused, while 59.9 days counts as 59 and is allowed.
			int remainDays = (int)(remain/86400);
			if(remainDays >= 60)
			{
				CommonUtil.DisplayHint("monthcard_no_more_charge");
				return;
			}
			// The confirm box's OK button runs sendItemRequest, so the order is sent only after
			// the user agrees.
			MessageBoxUIHandle.ClickOK = sendItemRequest;
			MessageBoxUIHandle.ShowMessageBox("monthcard_confirm_tip",
			                                  "tip_title", 
			                                  string.Empty,
			                                  string.Empty, 
			                                  (int)MessageBoxMgr.MessageButtons.ButtonYESNO,
			                                  (int)MessageBoxMgr.MessageTips.NoTips,
			                                  0
			                                  );
			break;
		case 1:
			sendItemRequest();
			break;
		case 3:
			break;
		}
	}

	private void gotoVip(dfControl control = null, dfMouseEventArgs mouseEvent = null)
	{
		// Closes the panel the same way Close does, then opens the VIP UI under the same
		// RootPanel, which is null when the panel was created in the main scene.
		Destroy(gameObject);
		OrderConfig = null;
		VIPUI.Create(RootPanel);
	}

	private void refreshBarPanel()
	{
		vipConfig = GameData.ServiceData[1] as Dictionary<string,object>;
		// The highest level is taken as the table size minus one, so a table with keys for levels
		// 0 to 15 gives 15; entries are looked up by the level number as a string.
		int vipLevelMax = vipConfig.Count - 1;
		int nowLevel = GameData.roleProperty.VipLevel;

		//set label level
		if(nowLevel < 10)
		{
			level1.IsVisible = true;
			level2.IsVisible = false;
			level1.SpriteName = nowLevel.ToString();
		}
		else
		{
			level1.IsVisible = true;
			level2.IsVisible = true;
			level1.SpriteName = (nowLevel/10).ToString();
			level2.SpriteName = (nowLevel%10).ToString();
		}
		
		if(nowLevel < vipLevelMax)
		{
			Dictionary<string,object> NextLevelMsg = vipConfig[(nowLevel + 1).ToString()] as Dictionary<string,object>;
			int NextLevelDiamond = Convert.ToInt32(NextLevelMsg[((int)VIP.Diamond).ToString()]);
			int DifferenceGold = GameData.roleProperty.NextChargeGold;
			//set bar progress
			progressBar.FillAmount = (float)(NextLevelDiamond-DifferenceGold)/(float)NextLevelDiamond;
			progressLabel.Text = StrDict.GetStr("vip_progress");
			progressLabel2.IsVisible = true;
			progressLabel3.IsVisible = true;
			//set vip label
			NextVip.Text = CommonUtil.Strcat("VIP{0}",(nowLevel + 1));


			int tempNum = DifferenceGold;
			int count = 0;
			NeedMoney.Text = tempNum.ToString();
			while (tempNum > 0)
			{
				tempNum = tempNum / 10;
				count++;
			}

		}
		else
		{
			// At or above the highest level the bar is full and the labels for the next level are
			// hidden.
			progressBar.FillAmount = 1;
			progressLabel.Text = "vip_max";
			progressLabel2.IsVisible = false;
			progressLabel3.IsVisible = false;
			NeedMoney.IsVisible = false;
			NextVip.IsVisible = false;
		}
	}

	private string FormatPrice(double price,bool isUsd=false)
	{
		// The currency text comes from the localized string for the IsUsd choice and is passed to
		// Strcat together with the price.
		string priceFlag = isUsd?"vietnam_usd":"vietnam_vnd";
		return CommonUtil.Strcat(StrDict.GetStr(priceFlag),price);
	}

	public void Refresh()
	{
		// Called from Start and again after ReceiveGSOrderBack, so the bar and the first-charge
		// stamps reflect the latest role data; the pack table itself is not re-read.
		if(_useScrollPanel)
		{
			Refresh_scroll();
		}
		else
		{
			Refresh_org();
		}
	}

	public void Refresh_scroll()
	{
		// Rebuilds everything: old handlers are detached and the scroll panel is cleared before
		// new buttons are added. At most one month-card button is added first, for the first
		// type-2 pack in enumeration order, followed by one gold button for each other pack.
		refreshBarPanel();
		if(_OrderConfigList!=null)
		{
			int itemControlIndex = 1;

			if(itemControlList!=null)
			{
				foreach(KeyValuePair<int,dfControl> kvp in itemControlList)
				{
					dfControl item = kvp.Value;
					item.Click -= itemClick;
				}
			}
			dfScrollPanel scrollPanel = MainPanel.Find("Scroll Panel") as dfScrollPanel;
			scrollPanel.RemoveAllControl();
			scrollPanel.FlowPadding = (_OrderConfigList.Count <= 8) ? _8FlowPadding : _more8FlowPadding;

			bool couponFlag = true;
			
			Dictionary<string,object> infoMsg = GameData.ServiceData[7] as Dictionary<string,object>;
			// A missing coupon_flag counts as on.
			if(infoMsg.ContainsKey("coupon_flag"))
			{
				couponFlag = infoMsg["coupon_flag"].ToBool();
			}

			itemControlList = new Dictionary<int, dfControl>();
			foreach(KeyValuePair<int,OrderItemProperty> kvp in _OrderConfigList)
			{

				// With the flag off, the first loop ends before it adds anything, so no month-card
				// button appears, but the gold packs below still do.
				if(!couponFlag ) //礼金功能没开，就不加载礼金的界面
                    break;
				if(kvp.Value.ItemType == 2)
				{
					OrderItemProperty item = kvp.Value;
					dfControl itemPanel = scrollPanel.AddPrefab("UIPanel/ChargeUI/ScrollItemMonthCard");
					
					dfButton itemButton = (dfButton)itemPanel.Find ("Button");
					
					//移除button中小箭头的效果
					itemButton.Find("Sprite").SetVisible(false);
					itemButton.Font.FontSize = 11;
					itemButton.Padding = new RectOffset(0,0,0,0);
					
					dfSprite stamp = (dfSprite)itemPanel.Find ("Stamp");
				
					// The dictionary key equals ItemId, because ParseOrderConfig keys the table by
					// ItemId; itemClick reads it back from the Tag.
					itemButton.Tag = kvp.Key;
					itemButton.Click += itemClick;
					itemButton.Text = FormatPrice(item.ItemPrice,item.IsUsd);
					
					itemControlList.Add(item.ItemId,itemButton);
					itemControlIndex++;
					break;
				}
			}
			foreach(KeyValuePair<int,OrderItemProperty> kvp in _OrderConfigList)
			{
				if(kvp.Value.ItemType != 2)
				{
					OrderItemProperty item = kvp.Value;
					dfControl itemPanel = scrollPanel.AddPrefab("UIPanel/ChargeUI/ScrollItemGold");
					if( itemPanel == null )
						continue;
					
					dfButton itemButton = (dfButton)itemPanel.Find ("Button");
					
					//移除button中小箭头的效果
					itemButton.Find("Sprite").SetVisible(false);
					itemButton.Font.FontSize = 11;
					itemButton.Padding = new RectOffset(0,0,0,0);
					
					dfSprite stamp = (dfSprite)itemPanel.Find ("Stamp");
					
					dfControl numBack =  itemPanel.Find("NumBack");
					dfLabel num = (dfLabel)itemPanel.Find ("Num");
					num.Text = item.GoldCount.ToString();
					
					dfLabel bonusLabel = (dfLabel)itemPanel.Find ("Bonus");
					bonusLabel.Text = StrDict.GetStr("charge_bonus_tip") + item.PlusCount.ToString();
					
					
					itemButton.Tag = kvp.Key;
					itemButton.Click += itemClick;
					itemButton.Text = FormatPrice(item.ItemPrice,item.IsUsd);
					
					itemControlList.Add(item.ItemId,itemButton);
					
					// Bit (key - 1) of the role's FirstCharge marks a pack charged before. Key 3
					// tests mask 4, so a FirstCharge of 5 hides this stamp; when the bit is clear,
					// the stamp shows the sprite "stamp" followed by the pack's FirstCharge value.
					if((GameData.roleProperty.FirstCharge & (int)Math.Pow(2,kvp.Key - 1)) == 0 )
					{
						
						//get current record kvp index,and set the stamp,if has not charged before
						stamp.SpriteName = string.Concat("stamp",item.FirstCharge.ToString());
						stamp.IsVisible = true;
					}
					else
					{
						stamp.IsVisible = false;
					}
					
					itemControlIndex++;
				}
			}
		}
	}

	public void Refresh_org()
	{
		// Fills the fixed ItemPanel1, ItemPanel2 and so on inside MainPanel instead of adding
		// prefabs, and skips the coupon check. itemControlIndex advances only after a slot is
		// filled.
		refreshBarPanel();
		if(_OrderConfigList!=null)
		{
			int itemControlIndex = 1;

			if(itemControlList!=null)
			{
				foreach(KeyValuePair<int,dfControl> kvp in itemControlList)
				{
					dfControl item = kvp.Value;
					item.Click -= itemClick;
				}
			}

			itemControlList = new Dictionary<int, dfControl>();
			foreach(KeyValuePair<int,OrderItemProperty> kvp in _OrderConfigList)
			{
				if(kvp.Value.ItemType == 2)
				{
					OrderItemProperty item = kvp.Value;
					// The month card takes ItemPanel1, so the gold packs then start at ItemPanel2;
					// otherwise they start at ItemPanel1.
					dfControl itemPanel = MainPanel.Find(CommonUtil.Strcat("ItemPanel{0}",itemControlIndex));
					
					dfButton itemButton = (dfButton)itemPanel.Find ("Button");
					
					//移除button中小箭头的效果
					itemButton.Find("Sprite").SetVisible(false);
					itemButton.Font.FontSize = 11;
					itemButton.Padding = new RectOffset(0,0,0,0);
					
					dfSprite stamp = (dfSprite)itemPanel.Find ("Stamp");
					
					
					itemButton.Tag = kvp.Key;
					itemButton.Click += itemClick;
					itemButton.Text = FormatPrice(item.ItemPrice,item.IsUsd);
					
					itemControlList.Add(item.ItemId,itemButton);
					itemControlIndex++;
					break;
				}
			}
			foreach(KeyValuePair<int,OrderItemProperty> kvp in _OrderConfigList)
			{
				if(kvp.Value.ItemType != 2)
				{
					OrderItemProperty item = kvp.Value;
					dfControl itemPanel = MainPanel.Find(CommonUtil.Strcat("ItemPanel{0}",itemControlIndex));
					// A missing slot skips this pack without advancing the index, so the next pack
					// tries the same slot name.
					if( itemPanel == null )
						continue;
					
					dfButton itemButton = (dfButton)itemPanel.Find ("Button");
					
					//移除button中小箭头的效果
					itemButton.Find("Sprite").SetVisible(false);
					itemButton.Font.FontSize = 11;
					itemButton.Padding = new RectOffset(0,0,0,0);
					
					dfSprite stamp = (dfSprite)itemPanel.Find ("Stamp");
					
					dfControl numBack =  itemPanel.Find("NumBack");
					dfLabel num = (dfLabel)itemPanel.Find ("Num");
					num.Text = item.GoldCount.ToString();
					
					dfLabel bonusLabel = (dfLabel)itemPanel.Find ("Bonus");
					bonusLabel.Text = StrDict.GetStr("charge_bonus_tip") + item.PlusCount.ToString();
					
					
					itemButton.Tag = kvp.Key;
					itemButton.Click += itemClick;
					itemButton.Text = FormatPrice(item.ItemPrice,item.IsUsd);
					
					itemControlList.Add(item.ItemId,itemButton);
					
					if((GameData.roleProperty.FirstCharge & (int)Math.Pow(2,kvp.Key - 1)) == 0 )
					{
						
						//get current record kvp index,and set the stamp,if has not charged before
						stamp.SpriteName = string.Concat("stamp",item.FirstCharge.ToString());
						stamp.IsVisible = true;
					}
					else
					{
						stamp.IsVisible = false;
					}
					
					itemControlIndex++;
				}
			}
		}
	}

	/// <summary>
	/// Receives the GSP re order back.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void ReceiveGSPreOrderBack(Dictionary<string,object> msg)
	{
		// The wait screen is stopped before the check, so it closes even when the reply has no
		// order_id; a reply without one ends here, and otherwise the whole message goes to
		// Purchase.
		WaitUIHandle.Stop (false);
		if (!msg.ContainsKey ("order_id")) {
			Debug.Log ("No order id received");
			return;
		}
		string orderCode = msg ["order_id"].ToString ();
		Debug.Log (orderCode);
		Debug.Log (("ReceiveGSPreOrderBack"));
		ThirdPartyAPI.Purchase (msg);
	}

	/// <summary>
	/// Receives the GS order back.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void ReceiveGSOrderBack(Dictionary<string,object> msg)
	{
		Debug.Log ("ReceiveGSOrderBack");
		int eventType = msg ["response_type"].ToInt ();
		// Success, amount_err and order_repeated all redraw the panel; any other response type is
		// ignored here.
		if (eventType == ((int)Global_Define.GSOrderEventType.order_success) || eventType == ((int)Global_Define.GSOrderEventType.amount_err ) || eventType == ((int)Global_Define.GSOrderEventType.order_repeated)) {
			Debug.Log ("orderSuccess");
			Refresh ();
		}
	}


	/// <summary>
	/// 收到查询余额回调
	/// 
	/// 根据该回调来提示用户判断发送订单矿建。
	/// </summary>
	/// <param name="msg">Message.</param>
	public void ReceiveYuErBack(Dictionary<string,object> msg)
	{
		Debug.Log ("ReceiveYuErBack");
		Print.P (msg);
		int eventType = msg ["response_type"].ToInt ();
		if(eventType == ((int)Global_Define.GSOrderEventType.query_yer_response))
		{
			// The raw balance is divided by yyb_rate, the inverse of the scaling in
			// sendYYBThirdAPIPay: 500 at a rate of 10 gives 50.
			float balance = msg["balance"].ToInt()/ThirdPartyAPI.userInfo.yyb_rate;
			//判断是第几次回调了，如果是第一次回调的话，正常走一遍流程。
			//如果是第二次回调的话，则需要先判断余额是否有改变，如果有改变的话，不走流程。
			if(yyb_canPay)
			{
				account_yu_er = balance;
				sendItemRequest_yyb();
			}
			else
			{
				if(balance == account_yu_er)
				{
					// Keeps polling mode; the repeating invoke continues until queryYYBYuerCircle
					// reaches its limit.
					yyb_canPay = false;
					return;
				}
				queryYYBYuerCircleStop();
				account_yu_er = balance;
				//判断是否足够建立订单，足够建立订单，不足够打开米大师
				//打开米大师的时候先把查询定时去掉
				if(_OrderConfigList[selectedItem].ItemPrice <= account_yu_er)
				{
					sendYYBOrderForPay();
				}
				else
				{
					MessageBoxUIHandle.ClickOK = sendYYBThirdAPIPay;
					MessageBoxUIHandle.ShowMessageBox(
						string.Format(StrDict.GetStr("yyb_thirdAPI_confirm"),
						              account_yu_er),
						"tip_title", 
						string.Empty,
						string.Empty, 
						(int)MessageBoxMgr.MessageButtons.ButtonYESNO,
						(int)MessageBoxMgr.MessageTips.NoTips,
						0
						);
				}
			}

		}

	}
}

/// <summary>
/// One pack from the server price table; filled only by ParseOrderConfig and read by the refresh
/// and order methods.
/// </summary>
public class OrderItemProperty
{
	// Keys of a pack's fields in the order price table.
	public string MSG_ITEM_NAME = "item_name";
	public string MSG_GOLD_COUNT = "gold_count";
	public string MSG_PLUS_COUNT = "plus_count";
	public string MSG_ORDER_MODE = "order_mode";
	public string MSG_FIRST_CHARGE = "first_charge";
	public string MSG_ITEM_PRICE = "item_price";
	public string MSG_PRODUCT_ID = "product_id";
	public string MSG_ITEM_TYPE = "item_type";

	/// <summary>
	/// Taken from the table key; also used as the dictionary key and as the button Tag, and bit
	/// (ItemId - 1) of the role's FirstCharge marks the pack as charged before.
	/// </summary>
	public int ItemId;
	public string ItemName;
	/// <summary>
	/// //gold when charge done
	/// </summary>
	public int GoldCount;

	/// <summary>
	/// plus count when first time charge
	/// </summary>
	public int PlusCount;

	/// <summary>
	/// 1 per time
	///2 month card
	///3 target
	/// </summary>
	public int OrderMode;

	/// <summary>
	/// Array of orders that can only charge once,set 1 to last.
	/// such as 1 8 64 1024.
	/// use (firstBit & 2<sup><i>n-1</i></sup>) == 2<sup><i>n-1</i></sup> to judge
	/// </summary>
	public int FirstCharge;

	/// <summary>
	/// price need charge
	/// </summary>
	public double ItemPrice;
	/// <summary>
	/// Used only for direct App Store purchases in sendItemRequest.
	/// </summary>
	public string ProductId;
	
	/// <summary>
	/// 1 per time
	///2 month card
	///3 target
	/// </summary>
	public int ItemType;
	/// <summary>
	/// Read from the optional is_usd field, defaulting to false; chooses the currency text in
	/// FormatPrice.
	/// </summary>
	public bool IsUsd;
}
