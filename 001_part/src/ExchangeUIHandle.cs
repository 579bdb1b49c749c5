/*
 * Shows a server-driven item exchange panel. The static Create stores a parent control and asks
 * the server for exchange data; InitResult then builds the root panel, attaches this component and
 * calls Init, which parses the reply into rowList and creates one row panel per parsed slot. Row
 * buttons send exchange or refresh requests keyed by slot, and RefreshResult and ExchangeResult
 * reparse each successful reply and redraw every row. rowList and rowPanelList share indices, so
 * rowPanelList[i] displays rowList[i]. OnDestroy removes the callbacks registered in Init and each
 * row's click bindings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonExtensions;
using MuGame;

public class ExchangeUIHandle : MonoBehaviour 
{

	/// <summary>
	/// Per-slot state parsed from the server reply; available is recomputed by RefreshRow and read
	/// by Exchange.
	/// </summary>
	class rowProperty
	{
		public int index;
		public int type;
		public int sourceID;
		public int destID;
		public int cost1ID;
		public int cost2ID;
		public int sourceCount;
		public int cost1Count;
		public int cost2Count;
		public int goldCount;
		public int exchangeChance;
		public bool sourceRefresh;
		public bool destRefresh;
		public bool available;
	}

	/// <summary>
	/// Stored in an icon sprite's Tag so ShowInfo can recover which item id and object type was
	/// clicked.
	/// </summary>
	class iconInfo
	{
		public iconInfo(int t,int o)
		{
			typeID = t;
			obejctType = o;
		}
		public int typeID;
		public int obejctType;
	}

	/// <summary>
	/// Fixed capacity of ten slots; slots the server does not send stay null and are skipped by the
	/// loops below.
	/// </summary>
	private rowProperty[] rowList = new rowProperty[10];
	private dfControl[] rowPanelList = new dfControl[10];
	/// <summary>
	/// Static so the static InitResult callback can reach the parent passed to Create; a later
	/// Create replaces it.
	/// </summary>
	private static dfControl root;
	/// <summary>
	/// Row index of the latest refresh click, read by the request method that may run later from
	/// the confirmation box.
	/// </summary>
	private int refreshIndex = 0;
	/// <summary>
	/// Replaced by the server's refresh_cost on every UpdateData call.
	/// </summary>
	private int refreshCostGold = 10;

	/// <summary>
	/// UpdateData runs first so rowList is filled before rows are created, and each created panel
	/// is stored at the same index as its data.
	/// </summary>
	private void Init(Dictionary<string, object> msg)
	{
		UpdateData(msg);
		dfControl coverflowPanel = this.gameObject.GetComponent<dfControl>().Find("LIBAO_CoverflowPanel");
		
		for(int i = 0;i < rowList.Length;i ++)
		{
			if(rowList[i] == null)
				continue;

			dfControl go = coverflowPanel.AddPrefab("UIPanel/HuoDong/Exchange/ExchangeRowPanel"); 
			RefreshRow(go,rowList[i]);
			rowPanelList[i] = go;
		}
		
		// Registered only after the rows exist, since both callbacks redraw through rowPanelList.
		MsgHandler.RegistRequestFun(eMsgRequestType.E_MsgReqest_ExchangeStorageUpdate,RefreshResult);
		MsgHandler.RegistRequestFun(eMsgRequestType.E_MsgReqest_ExchangeResult,ExchangeResult);
	}

	private void UpdateData(Dictionary<string, object> msg)
	{
		// The payload is nested as plus_data then data; init, refresh and exchange replies are all
		// parsed through this same path.
		Dictionary<string, object> temsg = msg["plus_data"].ToMsg() ["data"].ToMsg();
		refreshCostGold = (temsg["refresh_cost"]).ToInt();

		// Slots are keyed "1", "2", ... and parsing stops at the first missing key, so with keys
		// 1, 2 and 4 only rows 0 and 1 are filled.
		int count = 1;
		while(temsg.ContainsKey(count.ToString()))
		{
			rowProperty rp = new rowProperty();
			rp.index = count - 1;
			Dictionary<string, object> pretemsg  = (temsg[count.ToString()]).ToMsg();
			rp.exchangeChance = (pretemsg ["exchange_chance"]).ToInt();
			// Only the first target entry is read; its object_type becomes the row's type and is
			// also used for the source and cost icons.
			Dictionary<string, object> dest = ((pretemsg ["cur_target"]).ToMsg() ["1"]).ToMsg();
			rp.type = (dest ["object_type"]).ToInt();
			rp.destID = (dest ["attach_type"]).ToInt();
			// cur_source entry 1 is the item given up, entries 2 and 3 are extra costs, and entry
			// 4 only supplies the gold amount.
			Dictionary<string, object> source = ((pretemsg ["cur_source"]).ToMsg() ["1"]).ToMsg();
			Dictionary<string, object> cost1 = ((pretemsg ["cur_source"]).ToMsg() ["2"]).ToMsg();
			Dictionary<string, object> cost2 = ((pretemsg ["cur_source"]).ToMsg() ["3"]).ToMsg();
			rp.sourceID = (source ["attach_type"]).ToInt();
			rp.cost1ID = (cost1 ["attach_type"]).ToInt();
			rp.cost2ID = (cost2 ["attach_type"]).ToInt();
			rp.sourceCount = (source ["attach_count"]).ToInt();
			rp.cost1Count = (cost1 ["attach_count"]).ToInt();
			rp.cost2Count = (cost2 ["attach_count"]).ToInt();
			rp.goldCount = ((pretemsg ["cur_source"]).ToMsg() ["4"].ToMsg() ["attach_count"]).ToInt();
			// A chance value of exactly 1 marks a free refresh; any other value means the refresh
			// costs refreshCostGold.
			rp.sourceRefresh = (pretemsg ["source_chance"]).ToInt() == 1 ? true : false;
			rp.destRefresh = (pretemsg ["target_chance"]).ToInt() == 1 ? true : false;
			// Stored at index count - 1, so each row's index equals its array position.
			rowList[count - 1] = rp;

			count ++;
		}
	}

	/// <summary>
	/// Redraws existing row panels in place and expects a panel in rowPanelList for every non-null
	/// row, as created by Init.
	/// </summary>
	private void Refresh()
	{
		for(int i = 0;i < rowList.Length;i ++)
		{
			if(rowList[i] == null)
				continue;

			RefreshRow(rowPanelList[i],rowList[i]);
		}

	}

	//解除事件绑定
	private void UnboundRow(dfControl rowPanel)
	{
		// Looks up the same child names RefreshRow uses, so each handler it attached to this row
		// is removed.
		dfSprite source = rowPanel.Find("Source") as dfSprite;
		dfSprite dest = rowPanel.Find("Dest") as dfSprite;
		dfSprite cost1 = rowPanel.Find("Cost1") as dfSprite;
		dfSprite cost2 = rowPanel.Find("Cost2") as dfSprite;
		dfSprite gold = rowPanel.Find("Gold") as dfSprite;
		dfButton exchangeBtn = rowPanel.Find("Exchange") as dfButton;
		dfButton sourceRefreshBtn = rowPanel.Find("SourceRefresh") as dfButton;
		dfButton destRefreshBtn = rowPanel.Find("DestRefresh") as dfButton;
		exchangeBtn.Click -= Exchange;
		sourceRefreshBtn.Click -= SourceRefresh;
		destRefreshBtn.Click -= DestRefresh;
		source.Click -= ShowInfo;
		dest.Click -= ShowInfo;
		cost1.Click -= ShowInfo;
		cost2.Click -= ShowInfo;
	}

	/// <summary>
	/// Fills one row panel from rp, recolours counts, recomputes rp.available and rebinds handlers.
	/// It runs on both new and existing panels, so each subscription is removed before being added,
	/// keeping one handler per event.
	/// </summary>
	private void RefreshRow(dfControl rowPanel,rowProperty rp)
	{
		dfSprite source = rowPanel.Find("Source") as dfSprite;
		dfSprite dest = rowPanel.Find("Dest") as dfSprite;
		dfSprite cost1 = rowPanel.Find("Cost1") as dfSprite;
		dfSprite cost2 = rowPanel.Find("Cost2") as dfSprite;
		dfSprite gold = rowPanel.Find("Gold") as dfSprite;
		dfControl sourceGold = rowPanel.Find("SourceGold");
		dfControl refreshGold = rowPanel.Find("RefreshGold");
		dfLabel sourceNum = rowPanel.Find("SourceNum") as dfLabel;
		dfLabel destNum = rowPanel.Find("DestNum") as dfLabel;
		dfLabel cost1Num = rowPanel.Find("Cost1Num") as dfLabel;
		dfLabel cost2Num = rowPanel.Find("Cost2Num") as dfLabel;
		dfButton exchangeBtn = rowPanel.Find("Exchange") as dfButton;
		dfButton sourceRefreshBtn = rowPanel.Find("SourceRefresh") as dfButton;
		dfButton destRefreshBtn = rowPanel.Find("DestRefresh") as dfButton;
		CommonUtil.SetIcon(source,rp.type,rp.sourceID);
		CommonUtil.SetIcon(dest,rp.type,rp.destID);
		CommonUtil.SetIcon(cost1,rp.type,rp.cost1ID);
		CommonUtil.SetIcon(cost2,rp.type,rp.cost2ID);

		// A free refresh hides the gold icon; otherwise the label shows the cost, e.g. a cost of
		// 10 gives "  10" followed by the localized refresh word.
		if(rp.sourceRefresh)
		{
			sourceRefreshBtn.Text = StrDict.GetStr("refresh_free");
			sourceGold.IsVisible = false;
		}
		else
		{
			sourceRefreshBtn.Text = "  " + refreshCostGold.ToString() + StrDict.GetStr("refresh");
			sourceGold.IsVisible = true;
		}
		if(rp.destRefresh)
		{
			destRefreshBtn.Text = StrDict.GetStr("refresh_free");
			refreshGold.IsVisible = false;
		}
		else
		{
			refreshGold.IsVisible = true;
			destRefreshBtn.Text = "  " + refreshCostGold.ToString() + StrDict.GetStr("refresh");
		}

		// Source and cost counts come from GetInitialItemCountByType, while the target's stock
		// comes from GetItemCountByType.
		int sourceNumInStock = GameData.GetInitialItemCountByType(rp.sourceID);
		int cost1NumInStock = GameData.GetInitialItemCountByType(rp.cost1ID);
		int cost2NumInStock = GameData.GetInitialItemCountByType(rp.cost2ID);
		// Shown as owned/required, e.g. 3 owned with 5 required reads "3/5" and turns red below.
		sourceNum.Text = sourceNumInStock.ToString() + "/" + rp.sourceCount.ToString();
		destNum.Text = StrDict.GetStr("number_in_stock") + GameData.GetItemCountByType(rp.destID).ToString();
		cost1Num.Text = cost1NumInStock.ToString() + "/" + rp.cost1Count.ToString();
		cost2Num.Text = cost2NumInStock.ToString() + "/" + rp.cost2Count.ToString();
		exchangeBtn.Text = rp.goldCount.ToString() + StrDict.GetStr("exchange");
		
		// The row counts as usable only if the source, both costs and the gold amount are all
		// covered; any single shortfall clears it.
		rp.available = true;
		if(sourceNumInStock < rp.sourceCount)
		{
			sourceNum.Color = new Color32(255, 55, 21, 255);
			rp.available = false;
		}
		else
			sourceNum.Color = new Color32(85,200,40,255);

		if(cost1NumInStock < rp.cost1Count)
		{
			cost1Num.Color = new Color32(255,55,21,255);
			rp.available = false;
		}
		else
			cost1Num.Color = new Color32(85,200,40,255);

		if(cost2NumInStock < rp.cost2Count) 
		{
			cost2Num.Color = new Color32(255,55,21,255);
			rp.available = false;
		}
		else 
			cost2Num.Color = new Color32(85,200,40,255);

		// A gold shortfall only clears available; no label changes colour for it.
		if(GameData.roleProperty.GoldCoin < rp.goldCount)
			rp.available = false;


		bool sourceIsGray = false;
		bool destIsGray = false;
		// With no exchange chances left the exchange button is greyed, and each paid refresh
		// button is greyed and unbound, while free refreshes stay usable.
		if(rp.exchangeChance == 0)
		{
			exchangeBtn.IsGray = true;
			
			if(!rp.sourceRefresh)
				sourceIsGray = true;
			
			if(!rp.destRefresh)
				destIsGray = true;
		}
		else
			exchangeBtn.IsGray = false;
		
		if(sourceIsGray)
		{
			sourceRefreshBtn.IsGray = true;
			sourceRefreshBtn.Click -= SourceRefresh;
		}
		else
		{
			sourceRefreshBtn.IsGray = false;
			sourceRefreshBtn.Click -= SourceRefresh;			
			sourceRefreshBtn.Click += SourceRefresh;
		}
		
		if(destIsGray)
		{
			destRefreshBtn.IsGray = true;
			destRefreshBtn.Click -= DestRefresh;
		}
		else
		{
			destRefreshBtn.IsGray = false;
			destRefreshBtn.Click -= DestRefresh;			
			destRefreshBtn.Click += DestRefresh;
		}
		// Buttons carry the row index so the shared handlers know which row was clicked.
		exchangeBtn.Tag = rp.index;
		sourceRefreshBtn.Tag = rp.index;
		destRefreshBtn.Tag = rp.index;
		source.Tag = new iconInfo(rp.sourceID,rp.type);
		dest.Tag = new iconInfo(rp.destID,rp.type);
		cost1.Tag = new iconInfo(rp.cost1ID,rp.type);
		cost2.Tag = new iconInfo(rp.cost2ID,rp.type);
		exchangeBtn.Click -= Exchange;
		exchangeBtn.Click += Exchange;
		source.Click -= ShowInfo;
		source.Click += ShowInfo;
		dest.Click -= ShowInfo;
		dest.Click += ShowInfo;
		cost1.Click -= ShowInfo;	
		cost1.Click += ShowInfo;
		cost2.Click -= ShowInfo;
		cost2.Click += ShowInfo;
		
	}


	//界面消失时释放资源
	void OnDestroy()
	{
		// Unregisters the callbacks so later server replies no longer reach this component once it
		// is gone.
		MsgHandler.UnRegistRequestFun(eMsgRequestType.E_MsgReqest_ExchangeStorageUpdate,RefreshResult);
		MsgHandler.UnRegistRequestFun(eMsgRequestType.E_MsgReqest_ExchangeResult,ExchangeResult);
		for(int i = 0;i < rowPanelList.Length;i ++)
		{
			if(rowPanelList[i] == null)
				continue;
			
			UnboundRow(rowPanelList[i]);
		}
		
	}

	public void Exchange(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Tag was set to rp.index by RefreshRow, which equals the row's array position.
		int index = (int)control.Tag;

		// Chances are checked before requirements, so a depleted row shows that hint even when
		// requirements are met.
		if(rowList[index].exchangeChance == 0)
		{
			CommonUtil.DisplayHint("exchange_chance_depleted");
			return;
		}

		if(!rowList[index].available)
		{
			CommonUtil.DisplayHint("exchange_condition_not_reached");
			return;
		}

		Dictionary<string, object> _request = new Dictionary<string, object>(); 
		// Server slots are one-based, so row 0 is sent as slot 1.
		_request["slot"] = rowList[index].index + 1;
		Network.SendCommonMsg(eMsgEventID.E_MsgEventID_Exchange,_request);
	}

	public void SourceRefresh(dfControl control, dfMouseEventArgs mouseEvent)
	{
		int index = (int)control.Tag;
		// Saved because the request may run later from the confirmation box callback, which takes
		// no arguments.
		refreshIndex = index;
		// A free refresh is requested at once; a paid one first checks gold against
		// refreshCostGold and then asks for confirmation.
		if(rowList[index].sourceRefresh == true)
		{
			RequestSourceRefresh();
		}
		else
		{
			if(GameData.roleProperty.GoldCoin < refreshCostGold)
			{
				CommonUtil.DisplayHint("notenoughgoldcoin");
				return;
			}
			
			// ClickOK is a static member of the message box, so this assignment replaces any
			// earlier callback.
			MessageBoxUIHandle.ClickOK = RequestSourceRefresh;
			
			MessageBoxUIHandle.ShowMessageBox("exchange_confirm_tip","tip_title",string.Empty,string.Empty,2,2,refreshCostGold,string.Empty);
		}
	}

	private void RequestSourceRefresh()
	{
		// The wait indicator started here is stopped in RefreshResult.
		WaitUIHandle.Start();
		Dictionary<string, object> _request = new Dictionary<string, object>(); 
		_request["slot"] = rowList[refreshIndex].index + 1;
		// is_source true targets the item given up; RequestDestRefresh sends false for the target
		// item.
		_request["is_source"] = true;
		Network.SendCommonMsg(eMsgEventID.E_MsgEventID_Refresh,_request);
	}

	public void DestRefresh(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Same flow as SourceRefresh, applied to the target item.
		int index = (int)control.Tag;
		refreshIndex = index;
		
		if(rowList[index].destRefresh == true)
		{
			RequestDestRefresh();
		}
		else
		{			
			if(GameData.roleProperty.GoldCoin < refreshCostGold)
			{
				CommonUtil.DisplayHint("notenoughgoldcoin");
				return;
			}

			MessageBoxUIHandle.ClickOK = RequestDestRefresh;
			
			MessageBoxUIHandle.ShowMessageBox("exchange_confirm_tip","tip_title",string.Empty,string.Empty,2,2,refreshCostGold,string.Empty);
		}
	}
	
	private void RequestDestRefresh()
	{
		WaitUIHandle.Start();
		Dictionary<string, object> _request = new Dictionary<string, object>(); 
		_request["slot"] = rowList[refreshIndex].index + 1;
		_request["is_source"] = false;
		Network.SendCommonMsg(eMsgEventID.E_MsgEventID_Refresh,_request);
	}

	public void ShowInfo(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Tag is the iconInfo that RefreshRow set on this sprite.
		iconInfo ii = (iconInfo)control.Tag;
		CommonUtil.ShowInfo(ii.obejctType,ii.typeID);
	}

	public void RefreshResult(Dictionary<string, object> msg)
	{
		WaitUIHandle.Stop();
		
		// response_type arrives as a string; "0" means success, and any other code leaves the data
		// and display unchanged.
		int result = System.Convert.ToInt32(msg["response_type"] as string);
		if( result == 0 ) //成功处理
		{
			UpdateData(msg);
			Refresh();
		}
	}

	public void ExchangeResult(Dictionary<string, object> msg)
	{
		WaitUIHandle.Stop();
		int result = System.Convert.ToInt32(msg["response_type"] as string);
		if( result == 0 ) //成功处理
		{
			// A successful reply carries the new slot data, so rows are reparsed before the hint
			// and redraw.
			UpdateData(msg);
			CommonUtil.DisplayHint("exchange_success");
			Refresh();
		}
	}

	//初始化问询结果
	public static  void InitResult(Dictionary<string, object> msg)
	{
		// Unregisters itself so it handles a single reply per Create call.
		WaitUIHandle.Stop();
		MsgHandler.UnRegistRequestFun(eMsgRequestType.E_MsgReqest_ExchangeInfo,InitResult);

		// Built under the root stored by Create; the new component's Init parses this same reply.
		dfControl rootPanel = root.AddPrefabWithPosition("UIPanel/HuoDong/Exchange/ExchangeRootPanel",new Vector3(0,0,0)); 
		ExchangeUIHandle pui = rootPanel.gameObject.AddComponent<ExchangeUIHandle>();
		pui.Init(msg);

		HuoDongListUI._HotDot();
	}

	/// <summary>
	/// Unregistering before registering keeps one InitResult handler even if Create is called
	/// repeatedly.
	/// </summary>
	public static void Create(dfControl r)
	{
		root = r;
		Dictionary<string, object> _request = new Dictionary<string, object>(); 
		_request["flag"] = 1;
		
		MsgHandler.UnRegistRequestFun(eMsgRequestType.E_MsgReqest_ExchangeInfo,InitResult);
		MsgHandler.RegistRequestFun(eMsgRequestType.E_MsgReqest_ExchangeInfo,InitResult);
		Network.SendCommonMsg(eMsgEventID.E_MsgEventID_ExchangeInit,_request);
	}

	public static bool GetHotDotState()
	{
		// Returns true only while ExchangeRequestCount is zero.
		if(GameData.roleProperty.ExchangeRequestCount == 0)
			return true;

		return false;
	}
}
