/*
 * Shows the shop hub with three entries, each locked until the player reaches level 13, 16 or 20.
 * Create instantiates the prefab and keeps weak references to the component and its GameObject.
 * Start finds the lock labels, fills them, attaches the click handlers and registers for server
 * replies. The token and mystery entries send a request and show a wait indicator, and the replies
 * open TokenShopUIHandle or MysteriousShop as children of this panel. The hero entry opens
 * SpiritShopUIHandle directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataInterface;

public class ShopUnionUIHandle : MonoBehaviour
{
	private const int TokenShopLevel = 13;
	private const int HeroShopLevel = 16;
	private const int MysticalShopLevel = 20;
	private const int MinLevel = 13;
	private dfLabel TokenShopTip;
	private dfLabel HeroShopTip;
	private dfLabel MysticalShopTip;
	private dfLabel TokenLevelTip;
	private dfLabel HeroLevelTip;
	private dfLabel MysticalLevelTip;
	
	private static bool showFlag;
	
	/// <summary>
	/// A weak reference to the hub's GameObject. Child shops are attached to it and the close
	/// button destroys it.
	/// </summary>
	private static WeakReference _wrShopUnionUIGo = null;
	private static GameObject shopUnionUIGo
	{
		get { return _wrShopUnionUIGo.ToOrigin<GameObject>(); }
	}
	
	private static System.WeakReference _wrInstance;
	public static ShopUnionUIHandle Instance {
		get
		{
			return _wrInstance.ToOrigin<ShopUnionUIHandle>();
		}
	}
	
	public static void Create(GameObject root)
	{
		if( null != ShopUnionUIHandle.Instance )
			return;
		
		showFlag = true;
		
		dfControl ctl = root.GetComponent<dfControl>();
		dfControl child = ctl.AddPrefabConcentric("UIPanel/Shop/ShopUnionPanel");
		_wrInstance = new WeakReference(child.AddComponent<ShopUnionUIHandle>());
		_wrShopUnionUIGo = new WeakReference(child.gameObject);
	}
	
	/// <summary>
	/// When the GameObject reference is gone, the UI setup is skipped but the message handlers are
	/// still registered.
	/// </summary>
	private void Start()
	{
		if(null != shopUnionUIGo)
		{
			dfControl ctl = shopUnionUIGo.GetComponent<dfControl>();
			TokenShopTip = ctl.Find("TokenShopTip").GetComponent<dfLabel>();
			HeroShopTip = ctl.Find("HeroShopTip").GetComponent<dfLabel>();
			MysticalShopTip = ctl.Find("MysticalShopTip").GetComponent<dfLabel>();
			TokenLevelTip = ctl.Find("TokenLevelTip").GetComponent<dfLabel>();
			HeroLevelTip = ctl.Find("HeroLevelTip").GetComponent<dfLabel>();
			MysticalLevelTip = ctl.Find("MysticalLevelTip").GetComponent<dfLabel>();
			
			UpdateUI();
			
			ctl.Find("TokenShopPanel").Click += TokenShopTipClickHandle;
			ctl.Find("HeroShopPanel").Click += HeroShopTipTipClickHandle;
			ctl.Find("MysticalShopPanel").Click += MysticalShopTipClickHandle;
			ctl.Find("CloseBtn").Click += CloseBtnClickHandle;
		}
		
		MsgHandler.RegistRequestFun(eMsgRequestType.eMsg_REQUEST_TOKEN_SHOP_DATA, RecvTokenShopData);
		// MysteriousShop registers this same event. Its Create returns early once a shop exists,
		// so later pushes only update the open shop.
		MsgHandler.RegistEventFun(eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP , RecvMysticalShopData);
		
		Tutorial.GetInstance().ProcessExtra( 777, 
		                                    60,
		                                    new Tutorial.CallbackFunc[] {
			(int _attr) => 
			{
			// The tutorial callback simulates a click on the mystery shop entry.
			shopUnionUIGo.GetComponent<dfControl>().Find("MysticalShopPanel").DoClick();
		},
		null },
		null, null);

	}
	
	
	/// <summary>
	/// Unregisters again even if the close button already did, so that destruction by any route
	/// releases the handlers.
	/// </summary>
	protected void OnDestroy()
	{
		MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsg_REQUEST_TOKEN_SHOP_DATA, RecvTokenShopData);
		MsgHandler.UnRegistEventFun(eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP , RecvMysticalShopData);
		
		_wrShopUnionUIGo = null;
		showFlag = false;
		_wrInstance = null;
	}
	//请求代币商店物品数据返回
	public void RecvTokenShopData(Dictionary<string, object> msg)
	{
		// The wait indicator stops on any reply, but the token shop opens only when response_type
		// is 0.
		WaitUIHandle.Stop(false);
		int responseType = Convert.ToInt32(msg["response_type"]);
		if(0 == responseType)
		{
			TokenShopUIHandle.Create(shopUnionUIGo , msg);
		}
	}
	
	//神秘商店
	public void RecvMysticalShopData(Dictionary<string, object> msg)
	{
		MysteriousShop.Create(shopUnionUIGo, msg);
	}
	
	public void CloseBtnClickHandle(dfControl control, dfMouseEventArgs args)
	{
		dfControl ctl = shopUnionUIGo.GetComponent<dfControl>();
		ctl.Find("TokenShopPanel").Click -= TokenShopTipClickHandle;
		ctl.Find("HeroShopPanel").Click -= HeroShopTipTipClickHandle;
		ctl.Find("MysticalShopPanel").Click -= MysticalShopTipClickHandle;
		ctl.Find("CloseBtn").Click -= CloseBtnClickHandle;

		MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsg_REQUEST_TOKEN_SHOP_DATA, RecvTokenShopData);
		MsgHandler.UnRegistEventFun(eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP, RecvMysticalShopData);
		UnityEngine.Object.Destroy(shopUnionUIGo);
	}

	/// <summary>
	/// Below the required level only a hint is shown and no request is sent.
	/// </summary>
	public void TokenShopTipClickHandle(dfControl control, dfMouseEventArgs args)
	{
		if(GameData.PlayerLevel < TokenShopLevel)
		{
			ShowMinLevelHint(TokenShopLevel);
		}
		else
		{
			Dictionary<string, object> msg = new Dictionary<string, object> 
			{
				{"flag", 1}
			};
			Network.SendCommonMsg(eMsgEventID.eMsg_CS_REQUEST_TOKEN_SHOP_DATA, msg);
			WaitUIHandle.Start(10, "wait_server_tip_default");
		}
	}
	
	public void HeroShopTipTipClickHandle(dfControl control, dfMouseEventArgs args)
	{
		if(GameData.PlayerLevel < HeroShopLevel)
		{
			ShowMinLevelHint(HeroShopLevel);
		}
		else
		{
			SpiritShopUIHandle.Create(shopUnionUIGo);
		}
		
	}
	
	public void MysticalShopTipClickHandle(dfControl control, dfMouseEventArgs args)
	{
		if(GameData.PlayerLevel < MysticalShopLevel)
		{
			ShowMinLevelHint(MysticalShopLevel);
		}
		else
		{
			Dictionary<string, object> msg = new Dictionary<string, object> 
			{
				{"flag", 1}
			};
			Network.SendCommonMsg(eMsgEventID.eMsg_CS_MYSTERIOUS_SHOP, msg);
			WaitUIHandle.Start(10, "wait_server_tip_default");
		}
	}
	
	/// <summary>
	/// Each lock label is shown while the player is under that shop's level, together with the
	/// required level.
	/// </summary>
	private void UpdateUI()
	{
		if(GameData.PlayerLevel >= TokenShopLevel)
		{
			TokenShopTip.IsVisible = false;
		}
		else
		{
			TokenShopTip.IsVisible = true;
			TokenLevelTip.Text = CommonUtil.Strcat(StrDict.GetStr("open_less_level"), TokenShopLevel);
		}
		
		if(GameData.PlayerLevel >= HeroShopLevel)
		{
			HeroShopTip.IsVisible = false;
		}
		else
		{
			HeroShopTip.IsVisible = true;
			HeroLevelTip.Text = CommonUtil.Strcat(StrDict.GetStr("open_less_level"), HeroShopLevel);
		}
		
		if(GameData.PlayerLevel >= MysticalShopLevel)
		{
			MysticalShopTip.IsVisible = false;
		}
		else
		{
			MysticalShopTip.IsVisible = true;
			MysticalLevelTip.Text = CommonUtil.Strcat(StrDict.GetStr("open_less_level"), MysticalShopLevel);
		}
	}
	
	private static void ShowMinLevelHint(int minLevel)
	{
		String str = String.Format(StrDict.GetStr("activity_less_level"), minLevel);
		CommonUtil.DisplayHint(str);
	}
}
