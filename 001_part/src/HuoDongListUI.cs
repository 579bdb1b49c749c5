/*
 * Builds the activity window. Create attaches HuoDongListUI to a prefab. Start then adds one tab
 * button for each open activity, in HuoDongTypeList order, and shows the first one. Each tab click
 * clears the content panel and builds that activity's page. IsHuoDongOpen decides whether an
 * activity counts as open, using GameData.HuoDongConfig; Start, HotDot and HasHuoDongOpen all rely
 * on it. HotDot toggles a dot on each tab and is exposed through the static _HotDot delegate,
 * which Start sets and OnDestroy clears. Roulette is one such page: it asks the server for a spin,
 * animates the wheel frame by frame to the returned sector, then marks the reward as taken.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CommonExtensions;
using System;

/// <summary>
/// 活动界面
/// </summary>
public class HuoDongListUI : MonoBehaviour
{
    /// <summary>
    /// Parent control passed to Create and handed on to several activity pages as their root.
    /// Create assigns it right after AddComponent, so it is already set when Unity runs Start.
    /// </summary>
    public dfControl RootPanel { get; set; }

    /// <summary>
    /// Maps each activity type to two string keys. Only the second key is read here: Start passes
    /// it to SetText as the tab label. A listed type missing from this map would throw in that
    /// lookup.
    /// </summary>
    private Dictionary<HuoDongType, List<string>> _huodongDict = new Dictionary<HuoDongType, List<string>>(){
        {HuoDongType.VIP,new List<string>(){"page_vip","huodong_page_vip"}},
        {HuoDongType.ChengZhangJiJin,new List<string>(){"page_jijin","huodong_page_jijin"}},
        {HuoDongType.ZhenYingZhaoJiang,new List<string>(){"page_zhaojiang","huodong_page_zhaojiang"}},
        {HuoDongType.LeiJiChongZhi,new List<string>(){"page_czlj","huodong_page_leiji"}},
        {HuoDongType.LeiJiXiaoFei,new List<string>(){"page_xflj","huodong_page_xiaofei"}},

		{HuoDongType.ShouChongLiBao,new List<string>(){"page_shouchong","huodong_page_shouchong"}},
        {HuoDongType.YueKa,new List<string>(){"page_yueka","huodong_page_yueka"}},
        {HuoDongType.Qiandao,new List<string>(){"page_qiandao","huodong_page_qiandao"}},
        {HuoDongType.Dengji,new List<string>(){"page_dengji","huodong_page_dengji"}},
        {HuoDongType.DuiHuan,new List<string>(){"page_duihuan","huodong_page_duihuan"}},
        {HuoDongType.Roulette,new List<string>(){"page_roulette","huodong_page_roulette"}},
        {HuoDongType.XingYunLunPanFirst,new List<string>(){"page_fortune_wheel","huodong_page_fortune_wheel"}}
	};

    /// <summary>
    /// Activities that can get a tab, in display order. The first open one becomes the initially
    /// shown page, and HasHuoDongOpen scans the same list.
    /// </summary>
    public static List<HuoDongType> HuoDongTypeList = new List<HuoDongType>()
    {
        HuoDongType.Dengji,
        HuoDongType.Qiandao,
        HuoDongType.ChengZhangJiJin,
        HuoDongType.ZhenYingZhaoJiang,
        HuoDongType.VIP,
        HuoDongType.LeiJiChongZhi,
        HuoDongType.LeiJiXiaoFei,
        HuoDongType.DuiHuan,
        HuoDongType.Roulette,
        HuoDongType.XingYunLunPanFirst
    };

    //活动列表
    private List<dfButton> _huodongButton = new List<dfButton>();

    /// <summary>
    /// Tab button for each activity type that got one in Start. HotDot indexes it directly for
    /// every open type except the growth fund, so a button must exist for each of those types.
    /// </summary>
    private Dictionary<HuoDongType, dfControl> _huodongControlDict = new Dictionary<HuoDongType, dfControl>();


    private dfScrollPanel _itemScrollPanel;
    private dfPanel _contentPanel;
    private dfButton _closeButton;

    /// <summary>
    /// Currently highlighted tab. showByType resets its sprite before highlighting the new one.
    /// </summary>
    private dfControl _lastChooseButton;

    private dfButton _jiJinBtn;

    /// <summary>
    /// The value 0 means "not chosen yet". Start stores the first open type here.
    /// </summary>
    private HuoDongType _firstShow = 0;
    void Start()
    {

        Transform t = transform.Find("Bkg/ItemButtonPanel/ItemButtonScroll");
        _itemScrollPanel = t.GetComponent<dfScrollPanel>();

        t = transform.Find("Bkg/ContentPanel");
        _contentPanel = t.GetComponent<dfPanel>();

        for (int i = 0; i < HuoDongTypeList.Count; i++)
        {
            if (IsHuoDongOpen(HuoDongTypeList[i]))
            {
                // The growth fund tab is skipped once IsAllGot reports everything claimed, even
                // while the activity is open. HasHuoDongOpen applies the same filter.
                if (HuoDongTypeList[i] == HuoDongType.ChengZhangJiJin && ChengZhangJiJinDetailUI.IsAllGot())
                {
                    continue;
                }
                if (_firstShow == 0)
                {
                    _firstShow = HuoDongTypeList[i];
                }
                dfControl control = _itemScrollPanel.AddPrefab("UIPanel/HuoDong/ItemButton");
                // Dictionary.Add throws on a duplicate key, so HuoDongTypeList must not repeat a
                // type.
                _huodongControlDict.Add(HuoDongTypeList[i], control);

                dfButton button = control as dfButton;
                // The Tag carries the type back to clickEventHandler, which casts it to
                // HuoDongType.
                button.Tag = HuoDongTypeList[i];
                button.Click += clickEventHandler;
                _huodongButton.Add(button);

                dfLabel name = GameObjectExtensions.FindCtl(button.gameObject, "Name") as dfLabel;
                name.SetText(_huodongDict[HuoDongTypeList[i]][1]);

            }
        }


        // Dots are drawn once here. _HotDot is then published before showByType, because building
        // the Roulette page calls HuoDongListUI._HotDot() from Init and would hit a null delegate
        // otherwise.
        HotDot();
        _HotDot = HotDot;


        showByType(_firstShow);

        t = transform.Find("Bkg/Close");
        _closeButton = t.GetComponent<dfButton>();
        _closeButton.Click += closeButton;

        // The tutorial receives two callbacks: index 0 shows Dengji and index 1 shows Qiandao.
        // Both go through showByType, so the tab highlight follows.
        Tutorial.CallbackFunc[] callbackFunc = new Tutorial.CallbackFunc[2];
        callbackFunc[0] = delegate(int _attr)
        {
            showByType(HuoDongType.Dengji);
        };
        callbackFunc[1] = delegate(int _attr)
        {
            showByType(HuoDongType.Qiandao);
        };

        Tutorial.GetInstance().ProcessTutorial(106, callbackFunc);
    }

    /// <summary>
    /// Static hook to the live window's HotDot. It is null whenever no list window exists, and
    /// invoking it then throws NullReferenceException.
    /// </summary>
    public static CallBackVoid _HotDot;
    private static readonly Dictionary<HuoDongType, int> _openLevels = new Dictionary<HuoDongType, int>(){
        {HuoDongType.ZhenYingZhaoJiang,12}
    };
    /// <summary>
    /// Shows or hides the dot on each tab based on that activity's own state check. Each branch
    /// passes the tab control to CommonUtil.HotDotTip with a zero offset and sets the returned
    /// control's visibility.
    /// </summary>
    public void HotDot()
    {
        bool chenzhangjijinhotdot = false;
        // Without the fund's config only the fund's own dot is skipped.
        if (MainUIHandle.jijinConfig != null)
        for (int i = 0; i < MainUIHandle.jijinConfig.Count; ++i)
        {
            // The fund dot requires bit 0 of the record to be set. It then lights for the first
            // tier i whose bit i+1 is clear and whose level requirement the player meets. Example:
            // record 0b011, player level 30, jijinConfig[1].level 25. Tier 0 (bit 1) is claimed;
            // tier 1 (bit 2) is clear and 30 >= 25, so the dot shows.
            if (CheckIsGet(0))
            {
                if (!CheckIsGet(i + 1))
                {
                    if (GameData.PlayerLevel >= MainUIHandle.jijinConfig[i].level)
                    {
                        chenzhangjijinhotdot = true;
                        break;
                    }
                }
            }
        }
        // Only the fund is checked with ContainsKey, because Start can skip its tab while the
        // activity is open.
        if (_huodongControlDict.ContainsKey(HuoDongType.ChengZhangJiJin))
        {
            if (chenzhangjijinhotdot)
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.ChengZhangJiJin], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.ChengZhangJiJin], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }
        if (IsHuoDongOpen(HuoDongType.ZhenYingZhaoJiang))
        {
            if (ZhenYingZhaoJiangUIHandle.GetFreeLeftTime() <= 0)
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.ZhenYingZhaoJiang], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.ZhenYingZhaoJiang], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }
        if (IsHuoDongOpen(HuoDongType.Qiandao))
        {
            if (MainUIHandle.GetQianDaoState())
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.Qiandao], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.Qiandao], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }
        if (IsHuoDongOpen(HuoDongType.Dengji))
        {
            if (MainUIHandle.GetDengJiLiBaoState())
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.Dengji], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.Dengji], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }
        if (IsHuoDongOpen(HuoDongType.LeiJiChongZhi))
        {
            if (ChongZhiLeiJiUI.GetChongZLJState())
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.LeiJiChongZhi], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.LeiJiChongZhi], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }
        if (IsHuoDongOpen(HuoDongType.LeiJiXiaoFei))
        {
            if (XiaoFeiLJUI.GetXiaoFeiLJState())
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.LeiJiXiaoFei], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.LeiJiXiaoFei], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }
        if (IsHuoDongOpen(HuoDongType.DuiHuan))
        {
            if (ExchangeUIHandle.GetHotDotState())
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.DuiHuan], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.DuiHuan], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }
        if (IsHuoDongOpen(HuoDongType.Roulette))
        {
            if (Roulette.RouletteAvailable())
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.Roulette], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.Roulette], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }

        if (IsHuoDongOpen(HuoDongType.XingYunLunPanFirst))
        {
            // The dot shows only when XylpHotDot equals exactly 2; any other value hides it.
            if (GameData.roleProperty.XylpHotDot == 2)
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.XingYunLunPanFirst], new UnityEngine.Vector2(0f, 0F)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(_huodongControlDict[HuoDongType.XingYunLunPanFirst], new UnityEngine.Vector2(0f, 0F)).SetVisible(false);
            }
        }

    }
    /// <summary>
    /// Returns true when bit number index of GrowupFoundationRecord is set. Example: index 2 tests
    /// mask 4.
    /// </summary>
    bool CheckIsGet(int index)
    {
        int growFundation = GameData.roleProperty.GrowupFoundationRecord;
        if ((growFundation & (1 << index)) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 获取活动的开始时间
    /// </summary>
    /// <param name="hdType"></param>
    /// <returns>1970年以来的秒数</returns>
    public static long GetHuoDongBeginTimeStamp(HuoDongType hdType)
    {
        // A type with no config entry yields 0.
        if (GameData.HuoDongConfig.ContainsKey(hdType))
        {
            return GameData.HuoDongConfig[hdType].Begin;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 获取活动的结束时间
    /// </summary>
    /// <param name="hdType"></param>
    /// <returns>1970年以来的秒数</returns>
    public static long GetHuoDongCloseTimeStamp(HuoDongType hdType)
    {
        if (GameData.HuoDongConfig.ContainsKey(hdType))
        {
            return GameData.HuoDongConfig[hdType].Close;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 判断活动是否开启
    /// </summary>
    public static bool IsHuoDongOpen(HuoDongType hdType, long judgeTimeStamp = -1)
    {
        if (!GameData.HuoDongConfig.ContainsKey(hdType))
        {
            return false;
        }
        if (hdType == HuoDongType.Roulette)
        {
            // Creation time is truncated to a multiple of 86400 s, the start of that day, and
            // compared with now. Past 604800 s (seven days) the roulette is closed whatever the
            // config says. Example: created at 10:00 on day D, it stays open until 00:00 of day
            // D+7.
            long serviceCreateTime = TimeUtil.GetLocalTime(GameData.roleProperty.CreateTime) / 86400L * 86400L;
            long nowTime = TimeUtil.GetLocalTime(TimeUtil.GetServerStandardTimeStamp());
            if (nowTime - serviceCreateTime > 604800L)
            {
                return false;
            }
        }
        HuoDongLimitData hdLimitData = GameData.HuoDongConfig[hdType];

        //是否打开
        if (!hdLimitData.IsOpen)
        {
            return false;
        }

        // An empty platform map allows every platform. Otherwise the current
        // ThirdPartyAPI.platformFlag must be a key in it.
        if (hdLimitData.PlatformTypeDict.Count > 0 && !hdLimitData.PlatformTypeDict.ContainsKey((PlatformType)ThirdPartyAPI.platformFlag))
        {
            return false;
        }

        if (judgeTimeStamp < 0)
        {
            judgeTimeStamp = TimeUtil.GetServerStandardTimeStamp();
        }

        //有一项限制时间不为空才进行判断
        long beginTimeStamp = hdLimitData.Begin;
        long closeTimeStamp = hdLimitData.Close;
        // With both bounds at 0 there is no time limit. Once either bound is nonzero, both are
        // enforced inclusively, so a judge time equal to Begin or Close still counts as open.
        if ((beginTimeStamp != 0) || (closeTimeStamp != 0))
        {
            if ((judgeTimeStamp < beginTimeStamp) || (judgeTimeStamp > closeTimeStamp))
            {
                return false;
            }
        }

        //玩家等级限制
        long minLevelVal = hdLimitData.MinLevel;
        long maxLevelVal = hdLimitData.MaxLevel;
        // Level bounds, like the VIP bounds below, are inclusive at both ends.
        if ((GameData.PlayerLevel < minLevelVal) || (GameData.PlayerLevel > maxLevelVal))
        {
            return false;
        }


        //判断VIP等级
        long minVIPVal = hdLimitData.MinVip;
        long maxVIPVal = hdLimitData.MaxVip;

        if ((GameData.roleProperty.VipLevel < minVIPVal) || (GameData.roleProperty.VipLevel > maxVIPVal))
        {
            return false;
        }

        return true;
    }

    void closeButton(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Destroy(this.gameObject);
    }

    void clickEventHandler(dfControl control, dfMouseEventArgs mouseEvent)
    {


        // The Tag was set to the activity type in Start.
        HuoDongType def = (HuoDongType)control.Tag;
        showByType(def);
    }

    /// <summary>
    /// Clears the content panel first so only one page is hosted at a time. It then moves the tab
    /// highlight if the type has a tab, and finally builds that page. A type with no case leaves
    /// the panel empty.
    /// </summary>
    void showByType(HuoDongType def)
    {


        _contentPanel.RemoveAllControl();
        if (_huodongControlDict.ContainsKey(def))
        {
            dfControl dfc = _huodongControlDict[def];
            if (_lastChooseButton != null)
            {
                (_lastChooseButton as dfButton).SetBackgroundSprite("page_btn");

            }
            _lastChooseButton = dfc;
            (_lastChooseButton as dfButton).SetBackgroundSprite("page_btn_2");
        }
        switch (def)
        {
            case HuoDongType.VIP:
                VIPTeHuiUI.Create(_contentPanel, RootPanel);
                break;
            case HuoDongType.ChengZhangJiJin:
                ChengZhangJiJinUI.Create(_contentPanel, RootPanel);
                break;
            case HuoDongType.ZhenYingZhaoJiang:
                // This page takes GameObjects instead of controls, and it receives this window's
                // object rather than RootPanel.
                ZhenYingZhaoJiangUIHandle.Create(_contentPanel.gameObject, this.gameObject);
                break;

            case HuoDongType.LeiJiChongZhi:
                ChongZhiLeiJiUI.Create(_contentPanel, RootPanel);
                break;
            case HuoDongType.LeiJiXiaoFei:
                XiaoFeiLJUI.Create(_contentPanel, RootPanel);
                break;

            case HuoDongType.Qiandao:
                CheckUIHandle.Create(_contentPanel.gameObject,1);
                break;
            case HuoDongType.Dengji:
                UpLevelGiftUIHandle.Create(_contentPanel);
                break;



            case HuoDongType.DuiHuan:
                ExchangeUIHandle.Create(_contentPanel);
                break;
            case HuoDongType.Roulette:
                Roulette.Create(_contentPanel);
                break;
			case HuoDongType.XingYunLunPanFirst:
				FortuneWheelUIHandle.create(_contentPanel);
                break;

        }



    }

    /// <summary>
    /// Detaches the button handlers and clears the static hook, so pages stop calling into this
    /// destroyed window.
    /// </summary>
    void OnDestroy()
    {
        UnRegister();
        _HotDot = null;
    }

    void UnRegister()
    {

        for (int i = 0; i < _huodongButton.Count; i++)
        {
            _huodongButton[i].Click -= clickEventHandler;
        }

        _closeButton.Click -= closeButton;
    }

    /// <summary>
    /// Returns true if any listed type passes IsHuoDongOpen, except that the growth fund counts
    /// only while IsAllGot is false, matching the tab filter in Start. The loop keeps scanning
    /// after a hit, but the result never turns back to false.
    /// </summary>
    public static bool HasHuoDongOpen()
    {
        bool result = false;
        for (int i = 0; i < HuoDongTypeList.Count; i++)
        {
            if (IsHuoDongOpen(HuoDongTypeList[i]))
            {
                if (HuoDongTypeList[i] == HuoDongType.ChengZhangJiJin)
                {
                    if (!ChengZhangJiJinDetailUI.IsAllGot())
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Instantiates the window prefab under root, attaches this component and records root. Unity
    /// calls Start afterwards, and Start builds the tabs.
    /// </summary>
    public static void Create(dfControl root)
    {
        dfControl dfc = root.AddPrefabConcentric("UIPanel/HuoDong/HuoDong");
        HuoDongListUI licScript = dfc.gameObject.AddComponent<HuoDongListUI>();
        licScript.RootPanel = root;
    }
}


/// <summary>
/// Roulette page. Init decodes the seven-slot record and the last reward time from roleData, marks
/// taken rewards and decides whether a spin is allowed. Play requests a spin, PlayResult starts the
/// wheel toward the returned sector, Update animates it, and GetReward marks the prize when the
/// wheel stops.
/// </summary>
public class Roulette : MonoBehaviour
{
    /// <summary>
    /// Static, so each Create overwrites it. GetReward shows the prize display under it.
    /// </summary>
    static dfControl root;
    private List<dfControl> bindControls = new List<dfControl>();
    private dfControl roulettePanel, spinner, spinnerBtn, zone;
    private dfLabel timeLabel;
    /// <summary>
    /// Stored in each reward frame's Tag so ShowDetail can show that item's info.
    /// </summary>
    private class ItemTag
    {
        public int objectType;
        public int attachType;

        public ItemTag(int o, int a)
        {
            objectType = o;
            attachType = a;
        }
    }
    enum rotationStageList
    {
        stable,
        accelerate,
        constantSpeed,
        decelerate
    }
    /// <summary>
    /// Holds a rotationStageList value as an int. The default 0 is stable, so the wheel stays still
    /// until PlayResult starts it.
    /// </summary>
    int rotationStage;
    /// <summary>
    /// Units are degrees per frame, since Update applies these values once per frame without
    /// scaling by frame time. Deceleration is maxSpeed/150, so braking from full speed takes 150
    /// frames.
    /// </summary>
    static float acceleration = 0.5f;
    static float maxSpeed = 10f;
    static float deceleration = maxSpeed / 150f;
    float rotationSpeed;
    float rotationDestZ, rotationZ;

    bool available;

    int resultIndex;

    /// <summary>
    /// Seven slots decoded from roleData[47], one decimal digit each, least significant digit
    /// first. A nonzero digit is the reward index (1 to 9) taken in that slot.
    /// </summary>
    int[] record;
    int lastRewardWeekDay;

    float rotationStartDecelerateZ;
    float rotationGoal;

    Dictionary<string, object> resultMsg;
    void Init()
    {
        roulettePanel = gameObject.GetComponent<dfControl>();
        spinner = roulettePanel.Find("spinner");
        zone = roulettePanel.Find("zone");
        timeLabel = (roulettePanel.Find("LeftTime") as dfLabel);
        (roulettePanel.Find("BtnLabel") as dfLabel).Text = StrDict.GetStr("start_roulette");
        (roulettePanel.Find("TitleLabel") as dfLabel).Text = StrDict.GetStr("start_roulette");
        (roulettePanel.Find("LeftTimeTitle") as dfLabel).Text = StrDict.GetStr("roulette_left_time");
        Dictionary<string, object> wholeData = GameData.ServiceData[11] as Dictionary<string, object>;

        int record1 = GameData.roleProperty.roleData[47];
        long lastRewardTime = TimeUtil.GetLocalTime(GameData.roleProperty.roleData[48]);
        long curTime = TimeUtil.GetLocalTime(TimeUtil.GetServerStandardTimeStamp());
        record = new int[7];
        // Example: roleData[47] = 305 gives record {5,0,3,0,0,0,0}. Below, reward 5 then gets
        // banner "1" and reward 3 gets banner "3".
        for (int i = 0; i < 7; i++)
        {
            record[i] = record1 % 10;
            record1 = record1 / 10;
        }
        lastRewardWeekDay = System.Convert.ToInt32(TimeUtil.GetWeekDays(lastRewardTime));
        // Spinning is blocked when a last reward time exists and its weekday equals today's, or
        // when the seventh slot is filled. Only weekdays are compared, not full dates.
        if ((GameData.roleProperty.roleData[48] != 0 && lastRewardWeekDay == TimeUtil.GetWeekDays(curTime)) || record[6] != 0)
        {
            available = false;
            spinner.Find("spinnerBtn").IsGray = true;
        }
        else available = true;

        // Sets up nine reward frames, keyed "1" to "9" in the service data. A frame taken in some
        // slot is greyed and gets the banner of the first such slot; otherwise its banner stays
        // "0".
        for (int i = 1; i <= 9; i++)
        {

            Dictionary<string, object> rewardData = wholeData["" + i] as Dictionary<string, object>;
            Dictionary<string, object> rewardInfo = rewardData["prize_info"] as Dictionary<string, object>;
            dfSprite rewardFrame = roulettePanel.Find("reward" + i) as dfSprite;
            int objectType = rewardInfo["object_type"].ToInt();
            int attachType = rewardInfo["attach_type"].ToInt();
            int attachCount = rewardInfo["attach_count"].ToInt();
            CommonUtil.SetIcon(rewardFrame, objectType, attachType);
            (rewardFrame.Find("rewardCount") as dfLabel).Text = attachCount.ToString();
            (rewardFrame.Find("banner") as dfSprite).SpriteName = "0";
            for (int j = 0; j < record.Length; j++)
            {
                if (record[j] == i)
                {
                    rewardFrame.IsGray = true;
                    (rewardFrame.Find("banner") as dfSprite).SpriteName = (j + 1).ToString();
                    break;
                }
            }
            rewardFrame.Tag = new ItemTag(objectType, attachType);

            rewardFrame.Click += ShowDetail;
            bindControls.Add(rewardFrame);
        }

        spinnerBtn = roulettePanel.Find("spinnerBtn");
        spinnerBtn.Click += Play;

        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgRoulette, PlayResult);
        // Refreshes the tab dots through the list window's static hook, which the list sets before
        // it creates this page.
        HuoDongListUI._HotDot();
    }
    bool IsAcitive(Dictionary<string, object> ItemInfo)
    {
        if (ItemInfo != null && !ItemInfo["taken_flag"].ToBool())
        {
            return true;
        }
        return false;
    }
    public void ShowDetail(dfControl control, dfMouseEventArgs args)
    {
        ItemTag info = (ItemTag)control.Tag;
        CommonUtil.ShowInfo(info.objectType, info.attachType);
    }
    /// <summary>
    /// Plans a spin that ends at 1800 + destZ, five full turns past the target angle. Braking from
    /// speed 10 at 10/150 per frame lasts about 150 frames averaging 5, roughly 750 degrees
    /// (75*maxSpeed). So braking starts at 1050 + destZ, the wheel coasts close to the goal, and
    /// Update then snaps it exactly onto the goal.
    /// </summary>
    void startRotation(float destZ)
    {
        rotationDestZ = destZ;
        rotationSpeed = 0;
        rotationZ = 0;
        rotationStage = (int)rotationStageList.accelerate;
        zone.IsVisible = true;
        rotationStartDecelerateZ = 1800f - 75f * maxSpeed + destZ;
        rotationGoal = 1800f + destZ;
    }
    public void Play(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Ignores presses while the wheel is moving. A spin request is sent only when available is
        // true, and the outcome arrives in PlayResult.
        if (rotationStage != (int)rotationStageList.stable) return;
        if (available)
        {
            WaitUIHandle.Start(20, "wait_server_tip_default");
            Dictionary<string, object> msg = new Dictionary<string, object>();
            msg["flag"] = 1;
            Network.SendCommonMsg(eMsgEventID.eMsgRoulette, msg);
        }
        else
        {
            CommonUtil.DisplayHint("roulette_not_available_hint");
            return;
        }
    }
    /// <summary>
    /// Runs once when the wheel stops. It shows the prize list from the saved server reply, greys
    /// the won frame, blocks further spins and refreshes the tab dots.
    /// </summary>
    void GetReward()
    {
        CommonUtil.DisplayPrizeWithWebData(root.gameObject, (resultMsg["prize_list"]).ToMsg(), "getprice");
        dfSprite rewardFrame = roulettePanel.Find("reward" + resultIndex.ToString()) as dfSprite;
        rewardFrame.IsGray = true;
        available = false;
        spinner.Find("spinnerBtn").IsGray = true;
        HuoDongListUI._HotDot();


        // The banner number is the last filled slot's number plus the weekdays since the last
        // reward, wrapped into 0 to 6. Example: last filled slot i = 2, last reward weekday 5,
        // today weekday 1. Then diff = -4 + 7 = 3 and the banner is "6".
        int i = record.Length - 1;
        for (; i >= 0; i--)
        {
            if (record[i] != 0)
            {
                long localTime = TimeUtil.GetLocalTime(TimeUtil.GetServerStandardTimeStamp());
                int diff = System.Convert.ToInt32(TimeUtil.GetWeekDays(localTime)) - lastRewardWeekDay;
                if (diff < 0) diff += 7;
                (rewardFrame.Find("banner") as dfSprite).SpriteName = (i + 1 + diff).ToString();
                break;
            }
        }

        // With no filled slot, the banner counts from the creation day instead: 1 plus the
        // weekdays since creation, wrapped the same way.
        if (i < 0)
        {
            long serviceCreateTime = TimeUtil.GetLocalTime(GameData.roleProperty.CreateTime);
            long nowTime = TimeUtil.GetLocalTime(TimeUtil.GetServerStandardTimeStamp());
            int diff = System.Convert.ToInt32(TimeUtil.GetWeekDays(nowTime)) - TimeUtil.GetWeekDays(serviceCreateTime);
            if (diff < 0) diff += 7;
            (rewardFrame.Find("banner") as dfSprite).SpriteName = (1 + diff).ToString();

        }

    }
    void Update()
    {
        // Accelerate adds 0.5 per frame until speed reaches 10, which takes 20 frames and about
        // 105 degrees. Constant speed runs until rotationStartDecelerateZ. Decelerate ends when
        // speed reaches 0 or the goal is passed: it snaps to rotationGoal and returns to stable,
        // so GetReward runs only once.
        switch (rotationStage)
        {
            case (int)rotationStageList.accelerate:
                rotationSpeed += acceleration;
                rotationZ += rotationSpeed;
                if (rotationSpeed >= maxSpeed)
                {
                    rotationStage = (int)rotationStageList.constantSpeed;
                }
                break;
            case (int)rotationStageList.constantSpeed:
                rotationZ += rotationSpeed;
                if (rotationZ >= rotationStartDecelerateZ)
                {
                    rotationStage = (int)rotationStageList.decelerate;
                }
                break;
            case (int)rotationStageList.decelerate:
                rotationSpeed -= deceleration;
                rotationZ += rotationSpeed;
                if (rotationSpeed <= 0 || rotationZ >= rotationGoal)
                {
                    rotationSpeed = 0;
                    rotationZ = rotationGoal;
                    rotationStage = (int)rotationStageList.stable;
                    GetReward();
                }
                break;
            default:
                break;
        }
        // The angle is negated, so a growing rotationZ turns the wheel toward negative Z.
        spinner.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -rotationZ));
        // The highlight zone snaps to 40-degree sectors. Example: rotationZ 1900 gives 1900 % 360
        // = 100, 100 / 40 = 2, index 3, so the zone sits at -120 degrees. Integer division keeps
        // the index within 1 to 9.
        int destZInd = Mathf.RoundToInt(rotationZ) % 360 / 40 + 1;
        zone.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -40 * destZInd));

        long serviceCreateTime = TimeUtil.GetLocalTime(GameData.roleProperty.CreateTime) / 86400L * 86400L;
        long nowTime = TimeUtil.GetLocalTime(TimeUtil.GetServerStandardTimeStamp());
        // The countdown is 604800 s minus the time since the start of the creation day, matching
        // the seven-day window in IsHuoDongOpen. It is recomputed every frame.
        string countDown = TimeUtil.CovertSecondsToCountdownStr(604800L - (nowTime - serviceCreateTime), true);
        timeLabel.Text = countDown;
    }
    public void PlayResult(Dictionary<string, object> msg)
    {
        // Any reply stops the wait indicator, but only response_type 0 starts a spin.
        WaitUIHandle.Stop();
        int response_type = System.Convert.ToInt32(msg["response_type"]);
        if (response_type == 0)
        {
            resultIndex = msg["random_index"].ToInt();
            resultMsg = msg;
            // Sector k spans (k-1)*40 to k*40 degrees, and the target is its centre plus up to 10
            // degrees either way. Example: index 3 lands between 90 and 110 degrees.
            startRotation((resultIndex - 1) * 40 + 20 + UnityEngine.Random.Range(-10f, 10f));
        }
    }
    /// <summary>
    /// Unhooks the spin button, each reward frame and the server message handler registered in
    /// Init.
    /// </summary>
    void OnDestroy()
    {
        spinnerBtn.Click -= Play;
        foreach (dfControl control in bindControls)
        {
            control.Click -= ShowDetail;
        }
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgRoulette, PlayResult);
    }
    /// <summary>
    /// Stores r in the static root, creates the page prefab at the origin of r, attaches this
    /// component and runs Init immediately.
    /// </summary>
    public static void Create(dfControl r)
    {
        root = r;
        dfControl dfc = root.AddPrefabWithPosition("UIPanel/HuoDong/Roulette/RouletteRootPanel", new Vector3(0, 0, 0));
        Roulette script = dfc.gameObject.AddComponent<Roulette>();
        script.Init();
    }

    /// <summary>
    /// Static version of Init's check, used for the tab dot. Dividing by 1000000 leaves the seventh
    /// digit, the same slot Init tests as record[6], as long as the value has at most seven digits.
    /// </summary>
    public static bool RouletteAvailable()
    {
        int record1 = GameData.roleProperty.roleData[47];
        long lastRewardTime = TimeUtil.GetLocalTime(GameData.roleProperty.roleData[48]);
        long curTime = TimeUtil.GetLocalTime(TimeUtil.GetServerStandardTimeStamp());
        int lastRewardWeekDay = TimeUtil.GetWeekDays(lastRewardTime);
        record1 = record1 / 1000000;
        if ((GameData.roleProperty.roleData[48] != 0 && lastRewardWeekDay == TimeUtil.GetWeekDays(curTime)) || record1 != 0)
            return false;
        return true;
    }
}
