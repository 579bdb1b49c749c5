/*
 * Builds the attack panel for one elite city. Create loads the prefab, stores CityID and IsFirst
 * in static fields and reads the city's config entry. Start fills in enemies and rewards, binds
 * the close and attack buttons, registers for buy-count replies and hooks a tutorial step.
 * Attacking first checks the remaining fights. If none are left, it offers a gold purchase or a
 * VIP prompt; otherwise it sends elite_fight_begin and sets FightEndCallBack, which reports the
 * result for the static CityID. Because those fields are static, a later Create replaces them for
 * every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZhuLuAttackHandler : MonoBehaviour {
	public static int CityID;
	public static bool IsFirst;
	
	private Newtonsoft.Json.Linq.JObject CityConfig;
	private Callback cb;
	
	public static void Create(dfControl root, int CityID, bool IsFirst, Callback cb)
	{
		var view = root.AddPrefabConcentric("UIPanel/ZhuLuUI/attack");
		ZhuLuAttackHandler cmp = view.AddComponent<ZhuLuAttackHandler>();
		ZhuLuAttackHandler.CityID = CityID;  
		ZhuLuAttackHandler.IsFirst = IsFirst;
		cmp.CityConfig = JSONConfigManager.GetConfigData("elite_tollgate_city_config")[CityID.ToString()] as Newtonsoft.Json.Linq.JObject;	
		cmp.cb = cb;
	}
	
	private void InitCityInfo()
	{
		string title = string.Format(StrDict.GetStr("jingying"), StrDict.GetCityName(CityID));
		gameObject.transform.Find("panel/title/city_name").GetComponent<dfLabel>().Text = title;
		// npc_list_str is a '|'-separated id list. The loop reads its first four entries, one for
		// each slot from enemy_1 to enemy_4, so the list needs at least four.
		string[] npcList = ((string)CityConfig["npc_list_str"]).Split('|');
		
		for(int i = 0; i < 4; i++)
		{	
			int npcID = ((string)npcList[i]).ToInt();
			dfSprite icon = gameObject.transform.Find(CommonUtil.Strcat("panel/enemy_panel/enemy_{0}", i + 1)).GetComponent<dfSprite>();
			CommonUtil.SetIcon(icon, 4, npcID);
			dfLabel label = gameObject.transform.Find(CommonUtil.Strcat("panel/enemy_panel/enemy_{0}/Label", i + 1)).GetComponent<dfLabel>();
			label.Text = CommonUtil.GetObjectName(4, npcID);
			int quality = CommonUtil.GetQuality(4, npcID);
			label.SetQualityColor(quality);
		}
		
		Newtonsoft.Json.Linq.JArray prizelist = CityConfig["fight_prize_list"] as Newtonsoft.Json.Linq.JArray;
						
		// There are eight reward slots. Slots past the end of fight_prize_list hide their icon;
		// with three prizes, item4 to item8 are hidden.
		for(int i = 0; i < 8; i ++)
		{
			dfSprite icon = gameObject.transform.Find(CommonUtil.Strcat("panel/reward_panel/item{0}", i + 1)).GetComponent<dfSprite>();
            dfLabel label = gameObject.transform.Find(CommonUtil.Strcat("panel/reward_panel/item{0}/item_name", i + 1)).GetComponent<dfLabel>();
			if(i >= prizelist.Count)
			{
				icon.IsVisible = false;	
			}				
			else
			{
				var prize = prizelist[i] as Newtonsoft.Json.Linq.JObject;
				CommonUtil.SetIcon(icon, (int)prize["object_type"], (int)prize["attach_type"]);			
				label.Text = CommonUtil.GetObjectName((int)prize["object_type"], (int)prize["attach_type"]);
				int quality = CommonUtil.GetQuality((int)prize["object_type"], (int)prize["attach_type"]);
				label.SetQualityColor(quality);
				
				// prize is declared inside the loop, so each icon's handler shows info for its own
				// item.
				icon.Click += (dfControl a, dfMouseEventArgs b)=>
				{
					CommonUtil.ShowInfo((int)prize["object_type"], (int)prize["attach_type"]);
				};
				//特殊处理碎片，上层加遮罩
				if((int)prize["object_type"] == 10 || (int)prize["object_type"] == 17)
				{
					icon.Find("fragment").IsVisible = true;				
				}
			}
		}
	}
	
	//购买次数
	private void SendBuyCountMsg()
	{
		WaitUIHandle.Start(20, "wait_server_tip_default");
		
		var info = new Dictionary<string, object>();
		info.Add("flag", 0);//开启失败回复， 0：不处理， 1：弹框，引导元宝购买，2：弹框，通知道具不够
		
		Network.SendCommonMsg(eMsgEventID.eMsgCoinBuySpecialNum, info);
	}
	
	private void RefreshFightCount()
	{
		// On a first attack the count panel is hidden, so the label is left untouched.
		if(IsFirst)
			return;				
		
		var label = gameObject.transform.Find("panel/today_left_times/Label").GetComponent<dfLabel>();
		label.Text = GameData.roleProperty.EliteCanFightCount.ToString();
	}
	
	/// <summary>
	/// This is static and reads the static CityID, so it reports whichever city the latest Create
	/// set; is_win is true only when result equals 1.
	/// </summary>
	public static void FightEndCallBack(int result, int fightID, int totalDamage, string skillSeries,NordeRen.Scripts.FightHandler.FightController controller)
	{
		var info = new Dictionary<string, object>();		
		info.Add("city_id", CityID);
		info.Add("fight_id", fightID);
		info.Add("skill_series", skillSeries);		
		info.Add("is_win", result == 1);
		
		Network.SendCommonMsg(eMsgEventID.elite_fight_end, info);
	}
	
	private bool CheckFightCount()
	{		
		//第1次没有数量限制，不用购买
		if(IsFirst || GameData.roleProperty.EliteCanFightCount > 0)
			return true;
					
		var vipLevel = GameData.roleProperty.VipLevel;
		var cs = GameData.ServiceData[1] as Dictionary<string, object>;
		// The current VIP level's row in ServiceData entry 1 gives, under key "12", the limit on
		// how many elite fights can be bought.
		var detailcs = cs[vipLevel.ToString()] as Dictionary<string, object>;
		var maxCount = System.Convert.ToInt32(detailcs[12.ToString()]);
		
		if(GameData.roleProperty.BuyEliteFightCount < maxCount)
		{
			//还有购买次数
			string text = "buyfightcount";	
			int type = 2;
			
			// The cost table is indexed by the purchases made so far and clamped to its last
			// entry; with a 5-entry table and 7 purchases, index 4 is used.
			int nextcount = GameData.roleProperty.BuyEliteFightCount;
			var arr = JSONConfigManager.GetArrayConfigData("gold_buy_fight_count");
			if(nextcount >= arr.Count) nextcount = arr.Count - 1;
			var cost = System.Convert.ToInt32(arr[nextcount]);
			
			MessageBoxUIHandle.ShowMessageBox(text , string.Empty, "sure", "cancel", 2, type, cost);
			
			// Confirming sends the purchase request; the reply arrives in OnBuyFightCount.
			MessageBoxUIHandle.ClickOK += () =>
			{
				SendBuyCountMsg();
			};
			
		}
		else
		{
			//没有购买次数,去提升VIP
			string text = "upgradevip";	
			int type = 1;
			MessageBoxUIHandle.ShowMessageBox(text , "tip_title", "sure", "cancel", 1 , type);
		}
		
		// Both prompt branches return false, so this click never starts a fight, even if a
		// purchase follows.
		return false;
	}
			
	private void OnClickAttackBtn (dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(!CheckFightCount())
			return;
		
		WaitUIHandle.Start(20, "wait_server_tip_default");
		var info = new Dictionary<string, object>();
		info.Add("city_id", CityID);
		
		Network.SendCommonMsg(eMsgEventID.elite_fight_begin, info);
		// The end callback is set on each attack, so this fight's result is sent as
		// elite_fight_end.
		FightHandle.endCallback = FightEndCallBack;
	}
	
	/// <summary>
	/// 购买次数结果返回
	/// </summary>
	/// <param name='msg'>
	/// Message.
	/// </param>
	void OnBuyFightCount(Dictionary<string, object> msg)
	{
		WaitUIHandle.Stop(false);
		// The wait indicator stops either way; only response_type 0 refreshes the remaining-count
		// label.
		if(msg["response_type"].ToInt() == 0)
		{
			RefreshFightCount();	
		}
	}
	
	private void OnClickCloseBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
		// cb must be non-null; it runs before the panel object is destroyed.
		cb();
		Destroy(gameObject);
    }
	
	void OnDestroy()
	{
		gameObject.transform.Find("close_2").GetComponent<dfControl>().Click -= OnClickCloseBtn;
		gameObject.transform.Find("close").GetComponent<dfControl>().Click -= OnClickCloseBtn;
		gameObject.transform.Find("panel/attack_button").GetComponent<dfControl>().Click -= OnClickAttackBtn;
		MsgHandler.UnRegistRequestFun(eMsgRequestType.eResEliteBuyFightCount, OnBuyFightCount);
	}
	
	// Use this for initialization
	void Start () 
	{
		GetComponent<dfPanel>().ZOrder = 20;
		gameObject.transform.Find("panel/today_left_times").GetComponent<dfControl>().IsVisible = !IsFirst;
		
		InitCityInfo();
		RefreshFightCount();
		gameObject.transform.Find("close_2").GetComponent<dfControl>().Click += OnClickCloseBtn;
		gameObject.transform.Find("close").GetComponent<dfControl>().Click += OnClickCloseBtn;
		gameObject.transform.Find("panel/attack_button").GetComponent<dfControl>().Click += OnClickAttackBtn;
		MsgHandler.RegistRequestFun(eMsgRequestType.eResEliteBuyFightCount, OnBuyFightCount);

		// Tutorial stage 6, step 3 gets one callback that clicks the attack button, along with the
		// button itself.
		Tutorial.CallbackFunc[] callbacks = new Tutorial.CallbackFunc[1];
		callbacks[0] = (attr) =>
		{
			gameObject.transform.Find("panel/attack_button").GetComponent<dfControl>().DoClick();
		};
		
		dfControl[] tempcontrols =  new dfControl[1];
		tempcontrols[0] = gameObject.transform.Find("panel/attack_button").GetComponent<dfControl>();

		Tutorial.GetInstance().ProcessExtra(6, 3, callbacks, null, tempcontrols);
	}
}
