/*
 * Drives a timed hero-visit screen. Static Create sends a data request and registers
 * RecvInitResult, which builds the view, adds this component and calls Init. Init reads the VIP
 * purchase thresholds and the server state, derives the starting status, wires up the controls,
 * registers the visit and buy response handlers, and starts a one-second Countdown coroutine.
 * Status is the shared state that Refresh turns into panel visibility, fog, cost labels and the
 * displayed hero model. Clicks move the status forward through server requests whose responses
 * update the fields and refresh the screen. OnDestroy undoes the handlers and the fog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Sangumaolu: MonoBehaviour
{

	/// <summary>
	/// Cast to int and passed as the message box style; both confirmations use okCancel.
	/// </summary>
	private enum mbStyle
	{
		okOnly = 1,
		okCancel = 2
	}

	/// <summary>
	/// Cast to int as the message box inner style; the purchase box uses consume together with
	/// buyCost.
	/// </summary>
	private enum innerStyle
	{
		common = 1,
		consume = 2
	}

	/// <summary>
	/// The visit cycle runs empty, then heroSelected (ClickItem), then onGoing (a visit response of
	/// type 1), then finished (Countdown reaches zero), then back to empty (a reward response).
	/// </summary>
	private enum visitStatus
	{
		empty = 1,
		heroSelected = 2,
		onGoing = 3,
		finished = 4
	}

	/// <summary>
	/// Static, set by RecvInitResult before Init runs; displayHeroModel parents each hero model
	/// under it, so it refers only to the most recently created view.
	/// </summary>
	private static GameObject viewGo;

	private HeroModel heroModel;
	private dfControl rootpanel;
	private dfControl shadow;
	private dfControl scrollPanel;
	private dfControl selectPanel;
	private dfControl soulPanel;
	private dfLabel soulLeft;
	private dfLabel soulNeedLabel;
	private dfLabel heroName;
	private dfSprite heroQuality;
	private dfControl infoPanel;
	private dfControl buttonPanel;
	private dfButton confirmButton;
	private dfControl timePanel;
	private dfControl banner;
	private dfControl buyTime;
	private dfLabel timeLeft;
	private dfControl heroBubble;
	private dfLabel heroBubbleText;
	private dfLabel countdown;
	private dfControl closeBtn;
	private dfControl animateControl;
	private dfLabel animateNumber;
	/// <summary>
	/// Init overwrites this value before the first Refresh.
	/// </summary>
	private visitStatus status = visitStatus.onGoing;

	/// <summary>
	/// Remaining visit attempts from "can_count". A value of zero blocks starting a visit and is
	/// the only case in which buying is allowed.
	/// </summary>
	private int availableTime = 1;
	private List<int> availableHeroList = new List<int>();
	private int selectedHero;
	private GameObject heroObject;
	private List<dfControl> scrollItems = new List<dfControl>();
	/// <summary>
	/// Chosen in Refresh by rarity: 120 costs 100 and 135 costs 200; any other rarity costs 0.
	/// </summary>
	private readonly int[] soulCost = {100, 200};
	/// <summary>
	/// Indexed by todayBuyTime, so three entries cap daily purchases at three.
	/// </summary>
	private readonly int[] goldCostList = {100, 200, 300};
	/// <summary>
	/// Minimum VIP level for each purchase index; Init replaces these defaults from the service
	/// data.
	/// </summary>
	private readonly int[] vipLevelList = {13, 13, 13};
	private int todayBuyTime = 0;
	/// <summary>
	/// Server time at which the visit started; a visit lasts 300 seconds from this value.
	/// </summary>
	private long visitStartTime = 0;
	/// <summary>
	/// Number of bubble string keys, with suffixes 0 to 7.
	/// </summary>
	private readonly int bubbleContentCount = 8;
	/// <summary>
	/// Resets to 10 after each change and counts down one per tick, so the bubble changes every 11
	/// seconds.
	/// </summary>
	private int refreshBubbleCountdown = 0;
	private int bubbleContentIndex = 0;
	/// <summary>
	/// Taken from the server once, then advanced locally by one each Countdown tick instead of
	/// being re-read.
	/// </summary>
	private long curTime = 0;
	/// <summary>
	/// Set by Refresh and checked again by ClickBtn before a visit starts.
	/// </summary>
	private int soulNeed = 0;

	//訪問者位置
	static readonly Vector3 HeroPostion = new Vector3(1.95f, -2.6f, 7.2f);
	static readonly Vector3 HeroRotation = new Vector3(0.0f, 248f, 0.0f);
	static readonly Vector3 HeroScale = new Vector3(0.85f, 0.85f, 0.85f);
	/// <summary>
	/// Local to heroObject, so the foot effect follows the hero model.
	/// </summary>
	static readonly Vector3 FootEffectPosition = new Vector3(0f, 0f, 0f);
	static readonly Vector3 FootEffectRotation = new Vector3(0.0f, 0.0f, 0.0f);
	static readonly Vector3 FootEffectScale = new Vector3(1.7f, 1.7f, 1.7f);
	/// <summary>
	/// Local to the bubble control that parents the narrator model.
	/// </summary>
	static readonly Vector3 NarratorPostion = new Vector3(-0.45f, -1.09f, -1.37f);
	static readonly Vector3 NarratorRotation = new Vector3(0.0f, 174f, 0.0f);
	static readonly Vector3 NarratorScale = new Vector3(0.8f, 0.8f, 0.8f);

	/// <summary>
	/// Shared by Init and a successful start-visit response, so both take the attempt count, start
	/// time, server time and hero from the same keys; each key must be present.
	/// </summary>
	private void UpdateData(Dictionary<string, object> msg)
	{
		availableTime = (int)msg["can_count"].ToInt();
		visitStartTime =  (long)msg["last_visit_time"].ToInt();
		curTime = msg["cur_time"].ToLong();
		selectedHero = (int)msg["last_visit_type_id"].ToInt();
	}

	/// <summary>
	/// Must run after viewGo is assigned, because the Refresh call at its end creates the hero
	/// model under viewGo.
	/// </summary>
	void Init(Dictionary<string, object> msg)
	{
		var vipSet = (Dictionary<string, object>)GameScriptProxy.Instance.gameDataProxy.ServiceData()[1] ;
		// Walks entries "Count-1" down to "0". An entry whose "32" value is 1 to 3 stores its own
		// index as the VIP level for that purchase slot, so the lowest index wins. For example, if
		// entries "5" and "2" both hold 1, slot 0 ends at 2.
		for (int i = vipSet.Count - 1; i >= 0; i--)
		{
			var vipSetItem = (Dictionary<string, object>)vipSet[i.ToString()];
			var vipLevel = System.Convert.ToInt32(vipSetItem[32.ToString()]);
			// Values outside 1 to vipLevelList.Length leave that slot at its default of 13.
			if (vipLevel <= vipLevelList.Length && vipLevel > 0)
			{
				vipLevelList[vipLevel - 1] = i;
			}
		}

		todayBuyTime = (int)msg["today_already_buy_count"].ToInt();

		UpdateData(msg);

		// A zero hero means no visit is recorded. Otherwise the 300-second window decides the
		// status: a start of 1000 with a current time of 1250 is onGoing, while a current time of
		// 1300 is finished.
		if (selectedHero == 0)
		{
			status = visitStatus.empty;
		}
		else
		{
			if (visitStartTime + 300L > curTime)
			{
				status = visitStatus.onGoing;
			}
			else
			{
				status = visitStatus.finished;
			}
		}
		// Controls are looked up by name; if one is missing, it stays null and the click
		// subscriptions below throw.
		rootpanel = gameObject.GetComponent<dfControl>();
		closeBtn = rootpanel.Find("Close");
		closeBtn.Click += ClickClose;
		shadow = rootpanel.Find("Shadow");
		shadow.Click += ClickShadow;
		soulPanel = rootpanel.Find("soulPanel");
		soulLeft = rootpanel.Find("soulLeft") as dfLabel;
		soulNeedLabel = rootpanel.Find("soulNeed") as dfLabel;
		infoPanel = rootpanel.Find("Info");
		heroName = rootpanel.Find("Name") as dfLabel;
		heroQuality = rootpanel.Find("Quality") as dfSprite;
		buttonPanel = rootpanel.Find("btnPanel");
		confirmButton = rootpanel.Find("Button") as dfButton;
		confirmButton.Click += ClickBtn;
		timePanel = rootpanel.Find("timePanel");
		banner = rootpanel.Find("banner");
		buyTime = rootpanel.Find("buyTime");
		buyTime.Click += ClickBuyTime;
		timeLeft = rootpanel.Find("timeLeft") as dfLabel;
		heroBubble = rootpanel.Find("heroBubble");
		heroBubbleText = rootpanel.Find("heroBubbleText") as dfLabel;
		countdown = rootpanel.Find("countdown") as dfLabel;
		animateControl = rootpanel.Find("AniSprite");
		animateNumber = rootpanel.Find("CostSoulLabel") as dfLabel;

		dfControl bubble = rootpanel.Find("bubble");
		GameObject narratorObject = HeroModel.CreateByResourceID(4004).gameObject;
		// The narrator model goes under the bubble control and onto the FightUI layer so it
		// renders with the UI.
		bubble.gameObject.AddChild(narratorObject);
		narratorObject.SetLayerRecursively("FightUI");
		narratorObject.transform.localPosition = NarratorPostion;
		narratorObject.transform.localRotation = Quaternion.Euler(NarratorRotation);
		narratorObject.transform.localScale = NarratorScale;
		(bubble.Find("bubbleText") as dfLabel).Text = StrDict.GetStr("sangumaolu_narrator_tip");

		(rootpanel.Find("timeLeftTitle") as dfLabel).Text = StrDict.GetStr("left_fight_times");
		(rootpanel.Find("countdownTitle") as dfLabel).Text = StrDict.GetStr("sangumaolu_countdown");

		// Registered before any request can be sent from this screen; OnDestroy removes both
		// handlers.
		MsgHandler.RegistRequestFun(eMsgRequestType.sangumaoluVisit, RecvVisitResult);
		MsgHandler.RegistRequestFun(eMsgRequestType.sangumaoluBuy, RecvBuyResult);
		Refresh();
		GameScriptProxy.Instance.commonProxy.CreateMainFrameUI(rootpanel.gameObject, 2);
		// The coroutine loops forever and ends only when Unity stops coroutines on this
		// component's destruction.
		StartCoroutine(Countdown());
	}

	private IEnumerator Countdown()
	{
		while (true) {
			yield return new WaitForSeconds(1f);

			curTime += 1;

			if (status == visitStatus.onGoing)
			{
				// For example, 125 seconds left shows as "2:05".
				long remainTime = visitStartTime + 300L  - curTime;

				// Reaching zero switches to finished and refreshes once; later ticks skip this
				// block because the status is no longer onGoing.
				if (remainTime <= 0) {
					status = visitStatus.finished;
					Refresh();
				} else {
					countdown.Text = (remainTime / 60).ToString() + ":" + (remainTime % 60).ToString("00");
					//刷新heroBubble
					if (refreshBubbleCountdown == 0) 
					{
						// Range(1, 7) adds 1 to 6 before the modulo 8, so the new index always
						// differs from the old one; for example, 5 + 6 = 11 gives 3.
						bubbleContentIndex += UnityEngine.Random.Range(1, bubbleContentCount - 1);
						bubbleContentIndex %= bubbleContentCount;
						heroBubbleText.Text = StrDict.GetStr("sangumaolu_bubble_content_" + bubbleContentIndex);
						refreshBubbleCountdown = 10;
	
						// Reseeds from TimeUtil.GetTime() before the draw that picks the
						// animation: even values trigger attack and odd values trigger cast.
						UnityEngine.Random.seed = (int)(TimeUtil.GetTime() % 10000000);
						Debug.Log("UnityEngine.Random.Range(0, 100)%2" + UnityEngine.Random.Range(0, 100)%2);
						if (UnityEngine.Random.Range(0, 100)%2 == 0)
						{
							// heroModel was created by displayHeroModel, which builds a model for
							// any non-empty status.
							heroModel.CurrentAnimator.SetTrigger(HashIDs.Instance.attackTrigger);
						}
						else
						{
							heroModel.CurrentAnimator.SetTrigger(HashIDs.Instance.castTrigger);
						}
					}
					else
					{
						refreshBubbleCountdown--;
					}
				}
			}
		}
	}

	void Update ()
	{
	}

	/// <summary>
	/// Called after every state change. It rebuilds the whole screen from status and the fields,
	/// and discards and recreates the hero model each time.
	/// </summary>
	private void Refresh()
	{
		switch (status)
		{
		case visitStatus.empty:
			soulPanel.IsVisible = false;
			buttonPanel.IsVisible = false;
			// In the other states the shadow is only faded to 0.01, not hidden; ClickShadow itself
			// limits when it reacts.
			shadow.Opacity = 1f;
			infoPanel.IsVisible = false;
			banner.IsVisible = false;
			heroBubble.IsVisible = false;
			break;
		case visitStatus.heroSelected:
			soulPanel.IsVisible = true;
			buttonPanel.IsVisible = true;
			shadow.Opacity = 0.01f;
			infoPanel.IsVisible = true;
			banner.IsVisible = false;
			heroBubble.IsVisible = false;
			confirmButton.Text = StrDict.GetStr("sangumaolu_start");
			break;
		case visitStatus.onGoing:
			soulPanel.IsVisible = false;
			buttonPanel.IsVisible = false;
			shadow.Opacity = 0.01f;
			infoPanel.IsVisible = true;
			banner.IsVisible = true;
			heroBubble.IsVisible = true;
			break;
		case visitStatus.finished:
			soulPanel.IsVisible = false;
			buttonPanel.IsVisible = true;
			shadow.Opacity = 0.01f;
			infoPanel.IsVisible = true;
			banner.IsVisible = false;
			heroBubble.IsVisible = false;
			confirmButton.Text = StrDict.GetStr("sangumaolu_get_reward");
			break;
		}

		// Linear fog applies only during a visit; the other branch sets the same values that
		// OnDestroy restores.
		if (status == visitStatus.onGoing)
		{
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogColor = new Color32(0, 123, 239, 255);
			RenderSettings.fogDensity = 0.03f;
			RenderSettings.fogStartDistance = -11f;
			RenderSettings.fogEndDistance = 22f;
		}
		else
		{
			RenderSettings.fogMode = FogMode.Exponential;
			RenderSettings.fogColor = new Color32(31, 129, 228, 255);
			RenderSettings.fogDensity = 0.001f;
			RenderSettings.fogStartDistance = 0f;
			RenderSettings.fogEndDistance = 1000f;
		}

		// The property read here is the soul count compared with soulNeed, both here and in
		// ClickBtn.
		int ownedSoul = GameScriptProxy.Instance.gameDataProxy.GetRoleProperty(27);
		soulNeed = 0;
		// The cost is nonzero only in heroSelected. For example, rarity 135 gives 200, and the
		// label turns red if the owned count is 150.
		if (status == visitStatus.heroSelected) 
		{
			CortegeConfig config = CortegeProperty.GetCortegeConfig(selectedHero);
			switch (config.rarity)
			{
			case 120:
				soulNeed = soulCost[0];
				break;
			case 135:
				soulNeed = soulCost[1];
				break;
			default:
				break;
			}
		}
		soulNeedLabel.Text = soulNeed.ToString();
		if (ownedSoul < soulNeed)
		{
			soulNeedLabel.Color = new Color32(255, 55, 21, 255);
		}
		else
		{
			soulNeedLabel.Color = new Color32(229, 212, 194, 255);
		}
		soulLeft.Text = "/" + ownedSoul;


		// The label always shows a maximum of "/1"; it turns red at zero attempts and orange
		// otherwise.
		timeLeft.Text = availableTime.ToString() + "/1";
		if (availableTime == 0)
		{
			timeLeft.Color = new Color32(255, 55, 21, 255);
		}
		else
		{
			timeLeft.Color = new Color32(255, 176, 53, 255);
		}

		displayHeroModel();
	}

	/// <summary>
	/// In heroSelected, checks the attempts left and the soul count, then asks for confirmation
	/// with confirmStart as the OK action. In finished, sends the reward claim directly. Any other
	/// status does nothing.
	/// </summary>
	public void ClickBtn(dfControl control, dfMouseEventArgs args)
	{
		switch (status)
		{
		case visitStatus.heroSelected:
			if (availableTime == 0)
			{
				GameScriptProxy.Instance.commonProxy.DisplayHint(StrDict.GetStr("sangumaolu_no_available_time"), 255, 255, 255);
				return;
			}

			int ownedSoul = GameScriptProxy.Instance.gameDataProxy.GetRoleProperty(27);
			if (ownedSoul < soulNeed)
			{
				GameScriptProxy.Instance.commonProxy.DisplayHint(StrDict.GetStr("notenoughjianghun"), 255, 255, 255);
				return;
			}

			// The OK callback must be set before the box is shown so that confirming starts the
			// visit.
			GameScriptProxy.Instance.commonProxy.SetClickOK(confirmStart);
			GameScriptProxy.Instance.commonProxy.ShowMessageBox("sangumaolu_confirm_visit_tip", "tip_title", string.Empty, string.Empty, (int)mbStyle.okCancel, 
				(int)innerStyle.common, 0, string.Empty, 0);
			break;
		case visitStatus.finished:
			Dictionary<string, object> reqMsg = new Dictionary<string, object>();
			// Type 2 claims the reward and type 1 starts a visit; RecvVisitResult branches on the
			// type it receives back.
			reqMsg["type"] = 2;
			reqMsg["type_id"] = selectedHero;
			GameScriptProxy.Instance.netProxy.SendCommonMsg(eMsgEventID.gsSangumaoluVisit, reqMsg);
			// The wait overlay started here is stopped at the top of RecvVisitResult.
			GameScriptProxy.Instance.commonProxy.WaitStart(20, "wait_server_tip_default");
			break;

		}
	}

	private void confirmStart()
	{
		Dictionary<string, object> reqMsg = new Dictionary<string, object>();
		reqMsg["type"] = 1;
		reqMsg["type_id"] = selectedHero;
		GameScriptProxy.Instance.netProxy.SendCommonMsg(eMsgEventID.gsSangumaoluVisit, reqMsg);
		GameScriptProxy.Instance.commonProxy.WaitStart(20, "wait_server_tip_default");
	}

	/// <summary>
	/// Checks in order: no purchase during a visit, purchases only at zero attempts, at most three
	/// per day, then VIP level, then gold. For example, with todayBuyTime 1, the purchase needs
	/// vipLevelList[1] and costs 200.
	/// </summary>
	public void ClickBuyTime(dfControl control, dfMouseEventArgs args)
	{
		if (status == visitStatus.onGoing)
		{
			return;
		}

		if (availableTime != 0)
		{
			GameScriptProxy.Instance.commonProxy.DisplayHint(StrDict.GetStr("sangumaolu_no_available_buy"), 255, 255, 255);
			return;
		}

		if (todayBuyTime >= goldCostList.Length)
		{
			GameScriptProxy.Instance.commonProxy.DisplayHint(StrDict.GetStr("sangumaolu_buy_limit_exceeded"), 255, 255, 255);
			return;
		}

		int currentVipLevel = GameScriptProxy.Instance.gameDataProxy.GetRoleProperty(10);
		int buyNeedVip = vipLevelList[todayBuyTime];
		int buyCost = goldCostList[todayBuyTime];

		if (currentVipLevel < buyNeedVip)
		{
			GameScriptProxy.Instance.commonProxy.DisplayHint(GameScriptProxy.Instance.commonProxy.Strcat(StrDict.GetStr("sangumaolu_buy_limit_vip"), buyNeedVip.ToString()), 
				255, 255, 255);
			return;
		}

		int ownedGold = GameScriptProxy.Instance.gameDataProxy.GetRoleProperty(8);
		// Too little gold shows the charge tip instead of a hint.
		if (ownedGold < buyCost)
		{
			GameScriptProxy.Instance.commonProxy.ShowChargeTip();
			return;
		}

		GameScriptProxy.Instance.commonProxy.SetClickOK(confirmBuy);
		GameScriptProxy.Instance.commonProxy.ShowMessageBox("sangumaolu_buy_limit_confirm_tip", "tip_title", string.Empty, string.Empty, (int)mbStyle.okCancel, 
			(int)innerStyle.consume, buyCost, string.Empty, 0);
	}

	/// <summary>
	/// Unlike the visit requests, this starts no wait overlay, and RecvBuyResult stops none.
	/// </summary>
	private void confirmBuy()
	{
		Dictionary<string, object> reqMsg = new Dictionary<string, object>();
		reqMsg["flag"] = 1;
		GameScriptProxy.Instance.netProxy.SendCommonMsg(eMsgEventID.gsSangumaoluBuy, reqMsg);
	}

	/// <summary>
	/// Only response_type 0 updates the counts and refreshes; any other code is ignored.
	/// </summary>
	public void RecvBuyResult(Dictionary<string, object> msg)
	{
		int responseType = System.Convert.ToInt32(msg["response_type"]);
		if (responseType == 0)
		{
			availableTime = (int)msg["can_count"].ToInt();
			todayBuyTime = (int)msg["today_already_buy_count"].ToInt();
			GameScriptProxy.Instance.commonProxy.DisplayHint(StrDict.GetStr("sangumaolu_buy_success_tip"), 255, 255, 255);
			Refresh();
		}
	}

	/// <summary>
	/// Stops the wait overlay before checking the result, so a failed response still clears it.
	/// </summary>
	public void RecvVisitResult(Dictionary<string, object> msg)
	{
		GameScriptProxy.Instance.commonProxy.WaitStop(false);
		int responseType = System.Convert.ToInt32(msg["response_type"]);
		if (responseType == 0)
		{
			int type = (int)msg["type"].ToInt();

			if (type == 1)
			{
				// The start time and server time come from this response, so the countdown begins
				// from the server's values.
				UpdateData(msg);
				status = visitStatus.onGoing;
			}
			else
			{
				// A reward claim returns the screen to empty and shows three prize entries: debris
				// of selectedHero, an item, and silver. selectedHero itself keeps its old value.
				status = visitStatus.empty;

				List<PrizeTable> resultList = new List<PrizeTable>();
				PrizeTable item0 = new PrizeTable();
				item0.objectType = 10;
				item0.attachType = selectedHero;
				item0.attachCount = (int)msg["debris_count"].ToInt();
				resultList.Add(item0);
				PrizeTable item1 = new PrizeTable();
				item1.objectType = 5;
				item1.attachType = (int)msg["item_type_id"].ToInt();
				item1.attachCount = (int)msg["item_count"].ToInt();
				resultList.Add(item1);
				PrizeTable item2 = new PrizeTable();
				item2.objectType = 12;
				item2.attachCount = (int)msg["silver_count"].ToInt();
				resultList.Add(item2);
				GameScriptProxy.Instance.commonProxy.DisplayPrize(rootpanel.gameObject, resultList, StrDict.GetStr("sangumaolu_reward_title"));
			}

			if (type == 1)
			{
				// Refresh is deferred here until the tween finishes. soulNeedLabel still shows the
				// cost from the heroSelected refresh, and that cost is copied into the animated
				// label.
				heroModel.CurrentAnimator.SetTrigger(HashIDs.Instance.attackTrigger);
				animateNumber.Text = soulNeedLabel.Text;
				SetSilverAnimation(true);
			}
			else
			{
				Refresh();
			}
		}
	}

	/// <summary>
	/// Subscribes on show and unsubscribes on hide, so each playback calls OnAnimationComplete
	/// once.
	/// </summary>
	private void SetSilverAnimation(bool isVisible)
	{
		animateControl.IsVisible = isVisible;
		dfTweenGroup tweenGroup = animateControl.GetComponent<dfTweenGroup>();
		if (isVisible)
		{
			tweenGroup.Play();
			tweenGroup.TweenCompleted += OnAnimationComplete;
		}
		else
		{
			tweenGroup.TweenCompleted -= OnAnimationComplete;
		}
	}

	/// <summary>
	/// Hides the animation and refreshes, which draws the onGoing state set in RecvVisitResult.
	/// </summary>
	private void OnAnimationComplete(dfTweenPlayableBase sender)
	{
		SetSilverAnimation(false);
		Refresh();
	}

	public void ClickClose(dfControl control, dfMouseEventArgs args)
	{
		// Destroying the view triggers OnDestroy, which removes the handlers and restores the fog.
		GameScriptProxy.Instance.commonProxy.DestroyView();
	}

	/// <summary>
	/// The selection panel opens only before a visit starts.
	/// </summary>
	public void ClickShadow(dfControl control, dfMouseEventArgs args)
	{
		if (status == visitStatus.empty || status == visitStatus.heroSelected)
		{
			selectHero();
		}

	}

	/// <summary>
	/// Tag holds the typeID assigned in selectHero. The panel's close handler is removed before the
	/// panel is destroyed.
	/// </summary>
	public void ClickItem(dfControl control, dfMouseEventArgs args)
	{
		selectedHero = (int)control.Tag;
		selectPanel.Find("CloseButton").Click -= ClickCloseSelect;
		GameObjectExtensions.Destroy(selectPanel.gameObject, false);
		status = visitStatus.heroSelected;
		Refresh();
	}

	/// <summary>
	/// Closes the panel without changing the selected hero or the status.
	/// </summary>
	public void ClickCloseSelect(dfControl control, dfMouseEventArgs args)
	{
		control.Click -= ClickCloseSelect;
		GameObjectExtensions.Destroy(selectPanel.gameObject, false);
	}

	/// <summary>
	/// RenderSettings is global scene state, so the fog is reset here. The message handlers are
	/// removed so later responses no longer reach this destroyed instance.
	/// </summary>
	void OnDestroy()
	{
		closeBtn.Click -= ClickClose;
		shadow.Click -= ClickShadow;
		confirmButton.Click -= ClickBtn;
		buyTime.Click -= ClickBuyTime;

		RenderSettings.fogMode = FogMode.Exponential;
		RenderSettings.fogColor = new Color32(31, 129, 228, 255);
		RenderSettings.fogDensity = 0.001f;
		RenderSettings.fogStartDistance = 0f;
		RenderSettings.fogEndDistance = 1000f;

		MsgHandler.UnRegistRequestFun(eMsgRequestType.sangumaoluVisit, RecvVisitResult);
		MsgHandler.UnRegistRequestFun(eMsgRequestType.sangumaoluBuy, RecvBuyResult);
	}

	/// <summary>
	/// Fills heroModel through the out parameter for Countdown and RecvVisitResult. The foot effect
	/// appears only in onGoing and finished.
	/// </summary>
	void displayHeroModel()
	{
		if (heroObject != null)
		{
			GameObjectExtensions.Destroy(heroObject, false);
		}

		if (status != visitStatus.empty)
		{
			heroObject = HeroModel.CreateCharByTypeID(selectedHero, out heroModel);
			viewGo.AddChild(heroObject);
			heroObject.transform.localPosition = HeroPostion;
			heroObject.transform.localRotation = Quaternion.Euler(HeroRotation);
			heroObject.transform.localScale = HeroScale;
			heroName.Text = GameScriptProxy.Instance.commonProxy.GetObjectName(4, selectedHero);

			if (status != visitStatus.heroSelected)
			{
				GameObject footEffect = GameObjectExtensions.Create("Effect/choujiang/Scene_Cj_1_3");
				heroObject.AddChild(footEffect);
				footEffect.transform.localPosition = FootEffectPosition;
				footEffect.transform.localRotation = Quaternion.Euler(FootEffectRotation);
				footEffect.transform.localScale = FootEffectScale;
			}
		}
	}

	/// <summary>
	/// Lists heroes with AdvanceLevel 4 or higher and quality 1. It skips the role's own cortege
	/// and repeated typeIDs, which availableHeroList tracks. Each item is tagged with its typeID
	/// for ClickItem.
	/// </summary>
	void selectHero()
	{
		availableHeroList.Clear();
		selectPanel = rootpanel.AddPrefabWithPosition("UIPanel/MainUI/MAIN_ShowTypeRootPanel", new Vector3(0, 0, 0));
		(selectPanel.Find("TitleFrgSprite") as dfLabel).Text = StrDict.GetStr("select_cortege");
		(selectPanel.Find("TipLabel") as dfLabel).Text = StrDict.GetStr("sangumaolu_select_hero_tip");

		dfControl closeBtn = selectPanel.Find("CloseButton");
		closeBtn.Click += ClickCloseSelect;

		scrollPanel = rootpanel.Find("ShowTypeScrollPanel");
		List<CortegeProperty> cortegeListOrder = GameScriptProxy.Instance.gameDataProxy.CortegeListOrder;

		for (int i = 0; i < cortegeListOrder.Count; i++)
		{
			CortegeProperty cortegeProperty = cortegeListOrder[i];
			if (cortegeProperty.AdvanceLevel < 4 || cortegeProperty.Config.quality != 1)
			{
				continue;
			}

			if (cortegeProperty.ID == GameScriptProxy.Instance.gameDataProxy.RoleCortegeId)
			{
				continue;
			}

			if (availableHeroList.Contains(cortegeProperty.typeID))
			{
				continue;
			}

			dfControl item = scrollPanel.AddPrefab("UIPanel/MainUI/MAIN_ShowTypeScrollItem");
			dfSprite heroIcon = item.Find("IconSprite") as dfSprite;
			GameScriptProxy.Instance.commonProxy.SetIcon(heroIcon, 4, cortegeProperty.typeID, false);

			item.Click += ClickItem;
			item.Tag = cortegeProperty.typeID;
			availableHeroList.Add(cortegeProperty.typeID);

			// The highlight sprite stays visible only on the current selection when the status is
			// not empty.
			if (status == visitStatus.empty || cortegeProperty.typeID != selectedHero)
			{
				item.Find("SplashSprite").IsVisible = false;
			}
		}
	}

	/// <summary>
	/// Unregisters itself first, so it handles a single response. On success it stores the new view
	/// in viewGo before Init. The wait overlay is stopped in every case.
	/// </summary>
	public static void RecvInitResult(Dictionary<string, object> msg)
	{
		MsgHandler.UnRegistRequestFun(eMsgRequestType.sangumaoluData, RecvInitResult);

		int responseType = System.Convert.ToInt32(msg["response_type"]);
		if (responseType == 0)
		{
			viewGo = GameScriptProxy.Instance.commonProxy.CreateView("UIPanel/Sangumaolu/SangumaoluView");
			Sangumaolu script = viewGo.FindGo("RootPanel").AddComponent<Sangumaolu>();
			script.Init(msg);
		}

		GameScriptProxy.Instance.commonProxy.WaitStop(false);
	}

	/// <summary>
	/// Entry point for the screen: sends the data request, registers RecvInitResult for the reply,
	/// and shows the wait overlay until that reply stops it.
	/// </summary>
	public static void Create()
	{
		Dictionary<string, object> reqMsg = new Dictionary<string, object>();
		reqMsg["flag"] = 1;
		GameScriptProxy.Instance.netProxy.SendCommonMsg(eMsgEventID.gsSangumaoluData, reqMsg);
		MsgHandler.RegistRequestFun(eMsgRequestType.sangumaoluData, RecvInitResult);
		GameScriptProxy.Instance.commonProxy.WaitStart(20, "wait_server_tip_default");
	}
} 
