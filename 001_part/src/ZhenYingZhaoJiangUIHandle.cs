/*
 * Runs an event panel where the player recruits with gold or free picks and collects prizes by
 * score tier. The public Create stores weak references to two root objects and sends an info
 * request. Its reply reaches the static RequestReceiver, which builds the panel under RootGo and
 * calls UpdateUI to parse the config, prize tiers, preview list and player data, redraw the panel
 * and start a one-second countdown. Clicks handled in CtlClickHandler send recruit or award
 * requests through SendMsg. Their replies come back to RequestReceiver, which runs UpdateUI again
 * on the live Instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DataInterface;
using CommonExtensions;

public class ZhenYingZhaoJiangUIHandle : MonoBehaviour
{
	/// <summary>
	/// Init stores each value in its control's Tag, and CtlClickHandler casts the Tag back to
	/// choose the action.
	/// </summary>
	private enum eCtlTags
	{
		Preview,
		Tip,
		Recruit,
		FreeRecruit,
		RushRecruit,
		Prize,
		Take,
		Detail,
	}

	/// <summary>
	/// Sets the number of picks in one rush. GetFreeLeftTime also uses it as its index into
	/// GameData.ServiceData.
	/// </summary>
	private const int _rushTimes = 10;

	/// <summary>
	/// Makes Init run once, even though UpdateUI calls it on every reply.
	/// </summary>
	private bool _ctlInited = false;

	private dfLabel _lblLeftTime;
	private dfLabel _lblGold;
	private dfLabel _lblCost;
	private dfLabel _lblChanceDesc;
	private dfLabel _lblLeftChance;
	private dfLabel _lblMaxChance;
	private dfLabel _lblFreeTime;
	private dfLabel _lblScore;
	private dfLabel _lblPrizeDesc;
	private dfLabel _lblDiffScore;
	private dfLabel _lblPrizeName;
	private dfLabel _lblPrizeCount;
	private dfSprite _sprDynasty;
	private dfSprite _sprFirstPay;
	private dfSprite _sprPrize;
	private dfSprite _sprPrizeStamp;
	private dfControl _btnRecruit;
	private dfControl _btnFreeRecruit;
	private dfControl _btnTake;
	private dfTextureSprite _txsBkg;

	/// <summary>
	/// Holds every control wired to CtlClickHandler, so OnDestroy can unwire the same set.
	/// </summary>
	private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

	private Vector2 _prizeDescPos;
	private Vector2 _diffScorePos;

    /// <summary>
    /// Maps a prize order to the score it needs. Both this and _prizeList are rebuilt only when a
    /// reply carries "prize".
    /// </summary>
    public Dictionary<int, int> _scoreGrade = new Dictionary<int, int>();
    public Dictionary<int, PrizeTable> _prizeList = new Dictionary<int, PrizeTable>();
	private Dictionary<epochStatus, List<RecruitPreviewInfo>> _previewData = new Dictionary<epochStatus, List<RecruitPreviewInfo>>();
	/// <summary>
	/// Maps an order to its taken flag from data.take_prize. An order that is absent is not yet
	/// reached.
	/// </summary>
	public Dictionary<int, bool> _prizeStatusList = new Dictionary<int, bool>();

	/// <summary>
	/// Dynasty values that are not keys here fall back to hun_da in UpdateUI.
	/// </summary>
	private static readonly Dictionary<epochStatus, string> _dynastySprNames = new Dictionary<epochStatus, string>
	{
		{ epochStatus.hun_da, "dynasty_hunda" },
		{ epochStatus.chun_qiu, "dynasty_chunqiu" },
		{ epochStatus.qin_han, "dynasty_qinhan" },
		{ epochStatus.san_guo, "dynasty_sanguo" },
		{ epochStatus.sui_tang, "dynasty_suitang" },
		{ epochStatus.song_yuan, "dynasty_songyuan" },
		{ epochStatus.ming_ching, "dynasty_mingqing" }
	};
	private static readonly string _leftTimeFormat;
	private static readonly string _freeTimeFormat;

	/// <summary>
	/// Both timers count seconds and go down by one per RefreshLeftTime call. A _freeTime of zero
	/// or less means a free pick is available.
	/// </summary>
	private long _leftTime = 0;
	private long _freeTime = 0;
	private epochStatus _dynasty;
	private bool _chanceLimitFlag = false;
	private int _costPerPick = 0;
	private int _chancePerDay = 0;
	private long _freeWaitTime = 0;
	public int _score = 0;
	public int _diffScore = 0;
	private int _chance = 0;
	private int _cortegeTypeId = 0;
	private int _payCount = 0;
	private long _pickTime = 0;
	/// <summary>
	/// Is never reset, so it keeps the highest order seen across all replies.
	/// </summary>
	private int _maxOrder = 0;
	private int _topOrder = 0;
	private int _nextOrder = 0;
	/// <summary>
	/// Holds the tier shown in the prize slot, which the Prize and Take clicks act on.
	/// </summary>
	private int _topCanTakeOrder = 0;
	private bool _hasTaken = false;
	private bool _canTake = false;
	public bool _canTakeAll = false;

	/// <summary>
	/// The references are weak so these statics do not keep a destroyed panel alive. They are read
	/// back through ToOrigin.
	/// </summary>
	private static WeakReference _rootGo = null;
	private static WeakReference _rootGo2 = null;
	private static WeakReference _wrInstance = null;

	static ZhenYingZhaoJiangUIHandle()
	{
		_leftTimeFormat = StrDict.GetStr("zyzj_lefttime_format");
		_freeTimeFormat = StrDict.GetStr("zyzj_freetime_format");
	}

	void Awake()
	{

	}

	/// <summary>
	/// Only the data and award handlers are registered here. SendMsg registers the info handler
	/// just before its request.
	/// </summary>
	void Start()
	{
		MsgHandler.RegistRequestFun(eMsgRequestType.msg_request_zyzj_get_data, RequestReceiver);
		MsgHandler.RegistRequestFun(eMsgRequestType.msg_request_zyzj_get_award, RequestReceiver);
	}

	private void Init()
	{
		if (_ctlInited)
		{
			return;
		}
		_ctlInited = true;

		Dictionary<eCtlTags, string> dicTagPath = new Dictionary<eCtlTags, string>
		{
			{ eCtlTags.Preview, "TopRight/Preview" },
			{ eCtlTags.Tip, "TopRight/Tip" },
			{ eCtlTags.Recruit, "Bottom/Left/Recruit/Pay" },
			{ eCtlTags.FreeRecruit, "Bottom/Left/Recruit/Free" },
			{ eCtlTags.RushRecruit, "Bottom/Left/Recruit/Rush" },
			{ eCtlTags.Prize, "Bottom/Right/Prize/Icon" },
			{ eCtlTags.Take, "Bottom/Right/Prize/Take" },
			{ eCtlTags.Detail, "Bottom/Right/Detail" },
		};

		GameObject aGameObject = gameObject;
		foreach (var item in dicTagPath)
		{
			eCtlTags tag = item.Key;
			// Each path is looked up under this panel. The tag stored on the control is what
			// CtlClickHandler reads back.
			dfControl aControl = aGameObject.FindCtl(item.Value);
			aControl.Tag = tag;
			aControl.Click += CtlClickHandler;
			_clickCtls.Add(tag, aControl);
		}

		_btnRecruit = _clickCtls[eCtlTags.Recruit];
		_btnFreeRecruit = _clickCtls[eCtlTags.FreeRecruit];
		_btnTake = _clickCtls[eCtlTags.Take];
		_txsBkg = aGameObject.FindCtl("Bottom/Bkg") as dfTextureSprite;
		_txsBkg.SetTexture(LouLanUIHandle.LoadTexture("Bkg/Texture/HuoDong/huodong_zhaojiang"));

		_sprDynasty = aGameObject.FindCtl("TopLeft/Dynasty") as dfSprite;
		_sprFirstPay = aGameObject.FindCtl("Bottom/Left/FirstPay") as dfSprite;
		_sprPrize = _clickCtls[eCtlTags.Prize] as dfSprite;
		_sprPrizeStamp = aGameObject.FindCtl("Bottom/Right/Prize/Stamp") as dfSprite;

		_lblLeftTime = aGameObject.FindCtl("TopLeft/LeftTimeDesc/Value") as dfLabel;
		_lblGold = aGameObject.FindCtl("TopLeft/GoldDesc/Value") as dfLabel;
		_lblCost = aGameObject.FindCtl("Bottom/Left/Recruit/Pay/Cost") as dfLabel;
		_lblChanceDesc = aGameObject.FindCtl("Bottom/Left/LeftChanceDesc") as dfLabel;
		_lblLeftChance = aGameObject.FindCtl("Bottom/Left/LeftChanceDesc/Value") as dfLabel;
		_lblMaxChance = aGameObject.FindCtl("Bottom/Left/LeftChanceDesc/Max") as dfLabel;
		_lblFreeTime = aGameObject.FindCtl("Bottom/Left/FreeTime") as dfLabel;
		_lblScore = aGameObject.FindCtl("Bottom/Right/Score") as dfLabel;
		_lblPrizeDesc = aGameObject.FindCtl("Bottom/Right/Prize/Desc") as dfLabel;
		_lblDiffScore = aGameObject.FindCtl("Bottom/Right/DiffScore") as dfLabel;
		_lblPrizeName = aGameObject.FindCtl("Bottom/Right/Prize/Name") as dfLabel;
		_lblPrizeCount = aGameObject.FindCtl("Bottom/Right/Prize/Count/Value") as dfLabel;

		// Records the starting relative positions of the prize description and score-gap labels.
		_prizeDescPos = _lblPrizeDesc.GetRelativePosition();
		_diffScorePos = _lblDiffScore.GetRelativePosition();
	}

	private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
	{
		eCtlTags tag = (eCtlTags)ctl.Tag;
		Print.P("CtlClickHandler", tag);

		switch (tag)
		{
		case eCtlTags.Preview:
			{
				RecruitPreviewUIHandle.Create(RootGo2, _previewData, 2);
			}
			break;
		case eCtlTags.Tip:
			{
				string strId = _chanceLimitFlag ? "zyzj_desc_content_1" : "zyzj_desc_content_2";
				ActivityRuleUIHandle.Create(RootGo2, "zyzj_desc_title", strId);
			}
			break;
		case eCtlTags.Recruit:
			{
				// Gold is checked only while the free timer is still running. Once the free pick
				// is ready, the click goes straight through and SendMsg's chance check applies.
				if (_freeTime > 0
					&& GameData.roleProperty.GoldCoin < _costPerPick)
				{
					MessageBoxUIHandle.ShowChargeTip("goto_charge_tip", "less_gold_tip_title");
					return;
				}

				SendMsg(eMsgEventID.eMsgZYZJInfo_rush);
			}
			break;
		case eCtlTags.FreeRecruit:
			{
				SendMsg(eMsgEventID.eMsgZYZJInfo_rush);
			}
			break;
		case eCtlTags.RushRecruit:
			{
				// When a free pick is ready, one of the ten picks costs nothing. For example, with
				// a cost of 20 per pick the charge is 9 × 20 = 180 gold, and 9 chances are
				// required.
				int rushTimes = _rushTimes;
				if (_freeTime <= 0)
				{
					rushTimes--;
				}
				if (_chanceLimitFlag &&_chance < rushTimes)
				{
					CommonUtil.DisplayHint("zyzj_lack_chance");
					return;
				}

				int consumeGold = _costPerPick * rushTimes;
				if (GameData.roleProperty.GoldCoin < consumeGold)
				{
					MessageBoxUIHandle.ShowChargeTip("goto_charge_tip", "less_gold_tip_title");
					return;
				}

				// With a zero cost per pick there is nothing to confirm, so the rush is sent
				// directly.
				if (consumeGold <= 0)
				{
					SendMsg(eMsgEventID.eMsgZYZJInfo_rush, 0, true);
				}
				else
                {
				    MessageBoxUIHandle.ShowMessageBox("zyzj_rush_tip", 
					    string.Empty, "sure", "cancel", 
					    MessageBoxUIHandle.eBtnType.BuyCancel, MessageBoxUIHandle.eCostType.Gold, 
					    consumeGold, string.Empty, 0);
				    // The rush is sent only when the player confirms the message box.
				    MessageBoxUIHandle.ClickOK += () =>
				    {
					    SendMsg(eMsgEventID.eMsgZYZJInfo_rush, 0, true);
				    };
                }
			}
			break;
        case eCtlTags.Prize:
            {
                // The _topCanTakeOrder key comes from the last UpdateUI.
                PrizeTable prizeInfo = _prizeList[_topCanTakeOrder];
                CommonUtil.ShowInfo(prizeInfo.objectType, prizeInfo.attachType);
            }
            break;
		case eCtlTags.Take:
			{
				// The button is grayed whenever UpdateUI found no takeable tier, so clicks then do
				// nothing.
				if (_btnTake.GetGray())
					return;

				SendMsg(eMsgEventID.eMsgZYZJGetAward, _topCanTakeOrder);
			}
			break;
		case eCtlTags.Detail:
			{
				ZhenYingZhaoJiangPrizeUIHandle.Create(RootGo2);
			}
			break;
        }
	}

	/// <summary>
	/// Clears the static references so Instance and RootGo stop resolving to this panel. A panel
	/// that a new Create has already replaced leaves the new root and info request alone.
	/// </summary>
	void OnDestroy()
	{
		if (_wrInstance != null)
		{
			_wrInstance = null;
			_rootGo = null;
			MsgHandler.UnRegistRequestFun(eMsgRequestType.msg_request_zyzj_get_info, RequestReceiver);
		}
		// These two handlers are unregistered on every destroy, whichever panel is current.
		MsgHandler.UnRegistRequestFun(eMsgRequestType.msg_request_zyzj_get_data, RequestReceiver);
		MsgHandler.UnRegistRequestFun(eMsgRequestType.msg_request_zyzj_get_award, RequestReceiver);
		foreach (var item in _clickCtls.Values)
		{
			item.Click -= CtlClickHandler;
		}
	}

	private void Clear()
	{
		GameObjectExtensions.Destroy(gameObject, false);
	}

	/// <summary>
	/// InvokeRepeating calls this once a second. When _leftTime is negative, it is clamped to zero
	/// and the repeat is cancelled, but that call still draws a zero before decrementing.
	/// </summary>
	void RefreshLeftTime()
	{
		if (_leftTime < 0)
		{
			_leftTime = 0;
			CancelInvoke("RefreshLeftTime");
		}
		TimeSpan tsLeft = TimeSpan.FromSeconds(_leftTime--);
		_lblLeftTime.SetText(string.Format(_leftTimeFormat, tsLeft.Days, tsLeft.Hours, tsLeft.Minutes, tsLeft.Seconds));

		// Shows either the free button or the paid button with its countdown, depending on whether
		// the free wait is over.
		bool showFree = _freeTime <= 0;
		_btnFreeRecruit.SetVisible(showFree);
		_btnRecruit.SetVisible(!showFree);
		_lblFreeTime.SetVisible(!showFree);
		if (!showFree)
		{
			_lblFreeTime.SetText(TimeUtil.FormatSpanInSecs(_freeTime--, _freeTimeFormat));
		}
	}

	/// <summary>
	/// The "config", "prize" and "cortege" sections are optional, and values from earlier replies
	/// stay in place when one is absent. The "data" section is always read.
	/// </summary>
	private void UpdateUI(Dictionary<string, object> msg, eMsgRequestType reqType = eMsgRequestType.msg_request_zyzj_get_info)
	{
		Init();

		PrizeTable info = null;
		Dictionary<string, object> msgData = msg["plus_data"].ToMsg();
		if (msgData.ContainsKey("config"))
		{
			Dictionary<string, object> config = msgData["config"].ToMsg();
			_dynasty = (epochStatus)config["dynasty"].ToInt();
			_chancePerDay = config["chance_per_day"].ToInt();
			_costPerPick = config["cost_per_pick"].ToInt();
			_freeWaitTime = config["free_wait_time"].ToLong();
			// The limit defaults to on when the reply omits chance_limit_flag.
			_chanceLimitFlag = true;
			if (config.ContainsKey("chance_limit_flag"))
			{
				_chanceLimitFlag = config["chance_limit_flag"].ToBool();
			}

			if (!_dynastySprNames.ContainsKey(_dynasty))
			{
				_dynasty = epochStatus.hun_da;
			}
			_sprDynasty.SetSpriteName(_dynastySprNames[_dynasty]);
		}

		if (msgData.ContainsKey("prize"))
		{
			_scoreGrade.Clear();
			_prizeList.Clear();
			Dictionary<string, object> prize = msgData["prize"].ToMsg();
			foreach (var item in prize)
			{
				Dictionary<string, object> stage = item.Value.ToMsg();
				int order = stage["order"].ToInt();
				int score = stage["score"].ToInt();
				// Only the first entry, "1", of each tier's prize_list is used.
				stage = stage["prize_list"].ToMsg()["1"].ToMsg();

				int objType = stage["object_type"].ToInt();
				int objTypeId = stage["attach_type"].ToInt();
				int objCount = stage["attach_count"].ToInt();
                int objLevel = stage["attach_level"].ToInt();
				info = new PrizeTable(objType, objTypeId, objCount, objLevel);

				_scoreGrade[order] = score;
				_prizeList[order] = info;
				if (_maxOrder < order)
				{
					_maxOrder = order;
				}
			}
		}

		if (msgData.ContainsKey("cortege"))
		{
			List<int> cortegeList = new List<int>();
			Dictionary<string, object> cortege = msgData["cortege"].ToMsg();
			foreach (var item in cortege)
			{
				cortegeList.Add(item.Value.ToInt());
			}
			_previewData.Clear();
			_previewData = JRecruitPreview.MakePreviewData(cortegeList);
		}

		Dictionary<string, object> data = msgData["data"].ToMsg();
		_score = data["score"].ToInt();
		// Remaining chances come from the role property, not from this message.
		_chance = GameData.roleProperty.ZyzjChance;
		_cortegeTypeId = data["cortege"].ToInt();
		_payCount = data["pay_count"].ToInt();
		// The first-pay badge stays visible while pay_count is zero.
		_sprFirstPay.SetVisible(_payCount <= 0);

		if (reqType == eMsgRequestType.msg_request_zyzj_get_data)
		{
			HuoDongListUI._HotDot();
			// A flag of 1 matches a single pick sent by SendMsg. Any other flag is treated as a
			// rush and shows the whole list.
			if (msgData["flag"].ToInt() == 1)
			{
				List<int> cortegeInfo = new List<int>(){ _cortegeTypeId };
				RecruitShowUIHandle.CreateFromOther(cortegeInfo);
			}
			else
			{
				Dictionary<string, object> cortegeList = msgData["cortege_list"].ToMsg();
				ZhenYingZhaoJiangRushShow.Create(RootGo2, cortegeList);
			}
		}
		else if (reqType == eMsgRequestType.msg_request_zyzj_get_award)
		{
			// The awarded order is read from the top level of the reply, not from plus_data.
			int order = msg["order"].ToInt();
			info = _prizeList[order];
			CommonUtil.DisplayPrize(RootGo2, new List<PrizeTable>(){ info }, "getprice");
		}

		long closeTime = HuoDongListUI.GetHuoDongCloseTimeStamp(HuoDongType.zhenying_zhaojiang);
		long curTime = TimeUtil.GetServerStandardTimeStamp();
		// The free time is the wait minus the time since the last pick. For example, a 600 s wait
		// with a pick 100 s ago leaves 500 s.
		_leftTime = closeTime - curTime;
		long pickTime = data["pick_time"].ToLong();
		_freeTime = _freeWaitTime - (curTime - pickTime);
		// Cancels first so repeated updates do not stack several countdowns.
		CancelInvoke("RefreshLeftTime");
		InvokeRepeating("RefreshLeftTime", 0.0f, 1.0f);

		// Takes the highest order listed in take_prize, whether or not that tier is taken.
		_topOrder = 0;
		_prizeStatusList.Clear();
		Dictionary<string, object> takePrize = data["take_prize"].ToMsg();
		foreach (var item in takePrize)
		{
			int aOrder = item.Key.ToInt();
			bool status = item.Value.ToBool();
			_prizeStatusList[aOrder] = status;
			if (_topOrder < aOrder)
			{
				_topOrder = aOrder;
			}
		}

		_nextOrder = _topOrder + 1;
		// With no tier above _topOrder, the gap stays at 0.
		_diffScore = 0;
		if (_scoreGrade.ContainsKey(_nextOrder))
		{
			_diffScore = _scoreGrade[_nextOrder] - _score;
		}

		_lblGold.SetText(GameData.roleProperty.GoldCoin);
		_lblCost.SetText(_costPerPick);
		_lblChanceDesc.SetVisible(_chanceLimitFlag);
		_lblLeftChance.SetText(_chance);
		_lblMaxChance.SetText(string.Format("/{0}", _chancePerDay));
		_lblScore.SetText(_score);
		_lblDiffScore.SetText(_diffScore);
		// This is also true when no next tier exists, because the gap stays 0.
		_canTakeAll = (0 == _diffScore);
		_lblDiffScore.SetVisible(!_canTakeAll);
		_lblDiffScore.SetText(_diffScore);
		// Starting above the maximum, the lowest order that is listed but not taken wins. For
		// example, with tiers 1–3 and take_prize {1:true, 2:false}, the result is 2 and _canTake
		// is true. With {1:true}, it stays at 4, _canTake is false, and the slot falls back to the
		// next order, 2.
		_topCanTakeOrder = _maxOrder + 1;
		bool allTaken = true;
		foreach (var item in _prizeList.Keys)
		{
			if (!_prizeStatusList.ContainsKey(item)
				|| !_prizeStatusList[item])
			{
				allTaken = false;
			}
			if (  _prizeStatusList.ContainsKey(item)
				&& !_prizeStatusList[item]
				&& _topCanTakeOrder > item)
			{
				_topCanTakeOrder = item;
			}
		}
		_canTake = (_topCanTakeOrder <= _maxOrder);
		if (!_canTake && !allTaken)
		{
			_topCanTakeOrder = _nextOrder;
		}
		// When every tier is taken, the slot shows the last tier with its stamp.
		_topCanTakeOrder = allTaken ? _maxOrder : _topCanTakeOrder;
		_hasTaken = _prizeStatusList.ContainsKey(_topCanTakeOrder) && _prizeStatusList[_topCanTakeOrder];

		string strDescId = _canTake ? "zyzj_prize_desc" : (allTaken ? "zyzj_prize_desc_3" : "zyzj_prize_desc_2");
		_lblPrizeDesc.SetText(strDescId);
		// This lookup needs _topCanTakeOrder to be a key in _prizeList.
		info = _prizeList[_topCanTakeOrder];
		CommonUtil.SetIcon(_sprPrize, info.objectType, info.attachType, false);
		_lblPrizeName.SetText(CommonUtil.GetObjectName(info.objectType, info.attachType));
		_lblPrizeCount.SetText(info.attachCount);
		_sprPrizeStamp.SetVisible(_hasTaken);
		_btnTake.SetGray(!_canTake);
	}

	private static void RequestReceiver(Dictionary<string, object> msg)
	{
		// Stops the wait indicator for every reply, and ignores any reply that is not a success.
		WaitUIHandle.Stop();
		Print.P("ZhenYingZhaoJiang RequestReceiver", msg);
		eMsgRequestType msgRequestType = (eMsgRequestType)msg["request_type"].ToInt();
		eMsgResponseType msgResponseType = (eMsgResponseType)msg["response_type"].ToInt();
		if (msgResponseType != eMsgResponseType.eResponseSuccess)
		{
			return;
		}

		switch (msgRequestType)
		{
		case eMsgRequestType.msg_request_zyzj_get_info:
			{
                // Unregisters itself before building the panel, so each info request creates at
                // most one panel.
                MsgHandler.UnRegistRequestFun(eMsgRequestType.msg_request_zyzj_get_info, RequestReceiver);
				Create(msg);
			}
			break;
		case eMsgRequestType.msg_request_zyzj_get_data:
		case eMsgRequestType.msg_request_zyzj_get_award:
			{
				// Reaches the panel only through the weak Instance reference set by the private
				// Create.
				Instance.UpdateUI(msg, msgRequestType);
				if (null != ZhenYingZhaoJiangPrizeUIHandle.Instance)
				{
					ZhenYingZhaoJiangPrizeUIHandle.Instance.UpdateUI();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Builds the payload for each event. When no payload is built, nothing is sent and the wait
	/// indicator does not start.
	/// </summary>
	public static void SendMsg(eMsgEventID eventId, int order = 0, bool isRush = false)
	{
		Dictionary<string, object> msg = null;

		switch (eventId)
		{
		case eMsgEventID.eMsgZYZJInfo:
			{
				msg = new Dictionary<string, object>
		        {
			        { "flag", 1 },
		        };
				// The handler is registered before the send, so the reply has a receiver.
				MsgHandler.RegistRequestFun(eMsgRequestType.msg_request_zyzj_get_info, RequestReceiver);
			}
			break;
		case eMsgEventID.eMsgZYZJInfo_rush:
			{
				// The chance check happens before any message is built, so nothing is sent and no
				// indicator starts. A free pick takes no chance.
				if (Instance._chanceLimitFlag && 0 >= Instance._chance && Instance._freeTime > 0)
				{
					CommonUtil.DisplayHint("zyzj_lack_chance");
					return;
				}
				
				msg = new Dictionary<string, object>
		        {
			        { "flag", isRush ? 2 : 1 },
		        };
			}
			break;
		case eMsgEventID.eMsgZYZJGetAward:
			{
				msg = new Dictionary<string, object>
		        {
			        { "order", order },
		        };
			}
			break;
		}

		if (null != msg)
		{
			WaitUIHandle.Start(20);
			Network.SendCommonMsg(eventId, msg);
		}
	}

	public static long GetFreeLeftTime()
	{
		// Uses the same formula as UpdateUI's _freeTime, but reads the wait from
		// GameData.ServiceData and the last pick time from the role property, so it works without
		// a panel.
		Dictionary<string, object> fake = GameData.ServiceData[_rushTimes].ToMsg();
		long freeWaitTime = fake["free_wait_time"].ToLong();
		long zyzjFreePickTime = GameData.roleProperty.ZyzjFreePickTime;
		long serverTimeStamp = TimeUtil.GetServerStandardTimeStamp();
		return freeWaitTime - (serverTimeStamp - zyzjFreePickTime);
	}

	public static GameObject RootGo
	{
		get
		{
			return _rootGo.ToOrigin<GameObject>();
		}
	}

	public static GameObject RootGo2
	{
		get
		{
			return _rootGo2.ToOrigin<GameObject>();
		}
	}

	public static ZhenYingZhaoJiangUIHandle Instance
	{
		get
		{
			return _wrInstance.ToOrigin<ZhenYingZhaoJiangUIHandle>();
		}
	}

	private static void Create(Dictionary<string, object> msg)
	{
		// Builds the panel under RootGo and makes it the current Instance before filling it from
		// the reply.
		dfControl parent = RootGo.GetdfControl();
		dfControl aControl = parent.AddPrefabConcentric("UIPanel/HuoDong/ZhenYingZhaoJiang/ZhenYingZhaoJiang");
		_wrInstance = new WeakReference(aControl.AddComponent<ZhenYingZhaoJiangUIHandle>());
		Instance.UpdateUI(msg, eMsgRequestType.msg_request_zyzj_get_info);
	}

	public static void Create(GameObject rootGo, GameObject rootGo2)
	{
		// Clears the old instance and stores the new roots. The panel appears only once the info
		// reply arrives.
		_wrInstance = null;
		_rootGo = new WeakReference(rootGo);
		_rootGo2 = new WeakReference(rootGo2);
		SendMsg(eMsgEventID.eMsgZYZJInfo);
	}

}
