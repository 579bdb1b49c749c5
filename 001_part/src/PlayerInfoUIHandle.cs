/*
 * Shows the player info panel: name, team fight capacity, portrait, VIP digits and title icon,
 * live countdowns for strength and energy regeneration, and buttons that open other panels. Create
 * loads the prefab under a root object, adds this component and keeps weak references to both.
 * Awake then wires the buttons by tag, and Start fills the labels and starts a once-per-second
 * refresh. The portrait and coupon buttons register their network result handlers just before
 * opening their sub-panels. OnDestroy removes those handlers, stops the refresh and clears both
 * static references.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfoUIHandle : GallaVanScriptBase
{
    private enum eCtlTags
    {
        Close,
        Bulletin,
        Coupon,
        ShowType,
        Config,
        Service,
        Community,

        MotifyName,
        MotifyNameSys,
        BlindPhone,
        ReturnLogin,
    }

    private long _serverLocalTime;
    //本机和服务器的时间差
    private long _offsetTime;

    /// <summary>
    /// Seconds per regenerated point: 6 minutes per strength point and 30 minutes per energy point.
    /// The countdowns below are multiples of these periods.
    /// </summary>
    private const long _StrengthRenewTime = 6 * 60;
    private const long _EnergyRenewTime = 30 * 60;
    /// <summary>
    /// Each stat has two timers: seconds until it is full and seconds until the next single point.
    /// RefreshLeftTime decrements the first timer and derives the second from it.
    /// </summary>
    private long _strengthAllTime;
    private long _strengthNextTime;
    private long _energyAllTime;
    private long _energyNextTime;

    /// <summary>
    /// Weak references let the static accessors reach the panel and its root without keeping them
    /// alive. Create sets both and OnDestroy nulls them.
    /// </summary>
    private static System.WeakReference _wrRootGo = null;
    public static  GameObject RootGo{
        get { return _wrRootGo.ToOrigin<GameObject>(); }
    }

    public dfControl btnClose;
    public dfControl btnBulletin;
    public dfControl btnCoupon;
    public dfControl btnShowType;
    public dfControl btnConfig;
    public dfControl btnService;
    public dfControl btnCommunity;
    public dfLabel lblRoleName;
    public dfLabel lblRolePower;
    public dfLabel lblNextStrengthTime;
    public dfLabel lblAllStrengthTime;
    public dfLabel lblNextEnergyTime;
    public dfLabel lblAllEnergyTime;

    public dfSprite sprShowType;
    public dfSprite sprVip1;
    public dfSprite sprVip2;
    public dfSprite NameSysIcon;
    /// <summary>
    /// Holds the buttons wired in Awake, keyed by tag, so OnDestroy can unhook the same click
    /// handler from each of them.
    /// </summary>
    Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    static System.WeakReference _wrInstance;
    public static PlayerInfoUIHandle Instance
    {
        get { return _wrInstance.ToOrigin<PlayerInfoUIHandle>(); }
    }

    public static void Create(UnityEngine.GameObject rootGo)
    {
        // The panel prefab is added at the local origin of the root's df control.
        var go = rootGo.GetdfControl().AddPrefabWithPosition("UIPanel/MainUI/MAIN_playerInfoPanel", new Vector3(0, 0, 0));
        _wrInstance = new System.WeakReference(go.AddComponent<PlayerInfoUIHandle>());
        _wrRootGo = new System.WeakReference(rootGo);
    }


    void Awake()
    {
        _requestReceivers.Add(eMsgRequestType.REQUEST_TYPE_CHANGE_SHOW_TYPE_119, RequestReceiver);
        _requestReceivers.Add(eMsgRequestType.REQUEST_TYPE_PICKUP_COUPON_ServiceList_19, OnPickupCouponResult);

        // Maps each tag to the name of its child control. ShowType is not in this table because
        // the portrait sprite is wired separately at the end of Awake.
        var tagMapping = new Dictionary<eCtlTags, string>() { 
            { eCtlTags.Close, "MAIN_playerInfoCloseButton" },
			{ eCtlTags.Bulletin, "MAIN_playerInfoProclameButton" },
			{ eCtlTags.Coupon, "MAIN_playerInfoPresentButton" },
			{ eCtlTags.Config, "MAIN_playerInfoConfigButton" },
            { eCtlTags.Service, "MAIN_playerInfoServiceButton" },
            {eCtlTags.Community,"MAIN_playerInfoCommunityButton" },

            {eCtlTags.ReturnLogin,"ReturnLoginButton" }
        };

        GameObject go = gameObject;
        foreach (var kvp in tagMapping)
        {
            var tag = kvp.Key;
            var ctl = go.FindCtl(kvp.Value);
            // Storing the tag on the control lets the single shared CtlClickHandler tell the
            // buttons apart with a switch.
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(tag, ctl);
        }

        // The community button is visible only when the platform maps to type 1 or 2. The same
        // mapping decides what a click on it does.
        if (getShowUserCenterType(ThirdPartyAPI.platformFlag) == 1 || getShowUserCenterType(ThirdPartyAPI.platformFlag) == 2)
            go.FindCtl(tagMapping[eCtlTags.Community]).IsVisible = true;
        else
            go.FindCtl(tagMapping[eCtlTags.Community]).IsVisible = false;

        //礼包码、客服中心是否显示
        var data = GameData.ServiceData[7] as Dictionary<string, object>;
        // Both the coupon button and the service button follow the coupon_flag of service data
        // entry 7.
        if ( data["coupon_flag"].ToBool() )
        {
            go.FindCtl(tagMapping[eCtlTags.Coupon]).IsVisible = true;
            go.FindCtl(tagMapping[eCtlTags.Service]).IsVisible = true;
        }
        else 
        {
            go.FindCtl(tagMapping[eCtlTags.Coupon]).IsVisible = false;
            go.FindCtl(tagMapping[eCtlTags.Service]).IsVisible = false;
        }

        // These lookups overwrite any inspector-assigned references, so the fields point at this
        // prefab's children.
        lblRoleName = go.FindCtl("MAIN_playerInfoPlayerName") as dfLabel;
        lblRolePower = go.FindCtl("MAIN_playerInfoZhandouliNumber") as dfLabel;
        lblNextStrengthTime = go.FindCtl("MAIN_playerInfoContent1") as dfLabel;
        lblAllStrengthTime = go.FindCtl("MAIN_playerInfoContent2") as dfLabel;
        lblNextEnergyTime= go.FindCtl("MAIN_playerInfoContent3") as dfLabel;
        lblAllEnergyTime= go.FindCtl("MAIN_playerInfoContent4") as dfLabel;
        sprShowType = go.FindCtl("MAIN_playerInfoPortrait") as dfSprite;
        sprVip1 = go.FindCtl("MAIN_playerInfovipIcon") as dfSprite;
        sprVip2 = go.FindCtl("MAIN_playerInfovipIcon2") as dfSprite;
        NameSysIcon = go.FindCtl("MAIN_playerInfoNameSysIcon") as dfSprite;

        // The portrait sprite is clickable through the same handler, tagged ShowType.
        sprShowType.Tag = eCtlTags.ShowType;
        sprShowType.Click += CtlClickHandler;
    }

    // Use this for initialization
    void Start()
    {
        InitCtls();
    }

    void InitCtls()
    {
        RoleProperty roleProperty = GameData.roleProperty;
       
        string roleName = roleProperty.Name;
        int power = roleProperty.TeamFightCapacity;
        int showType = roleProperty.ShowType;
        int vipLevel = roleProperty.VipLevel;		
        // Points missing below the caps of 150 strength and 30 energy. At or above a cap this is
        // zero or negative, which makes the total below non-positive, and the first refresh then
        // clamps it to zero.
        int needStrength = 150 - roleProperty.Strength;
        int needEnergy = 30 - roleProperty.Energy;

        CommonUtil.SetIcon(sprShowType, 4,showType, false);
        // The VIP level is split into two digit sprites. Level 7 shows "7" and hides the second
        // sprite; level 12 shows "1" and "2".
        if (vipLevel < 10)
        {
            sprVip1.SetSpriteName(vipLevel.ToString());
            sprVip2.SetSpriteNone();
        }
        else
        {
            sprVip1.SetSpriteName( ( vipLevel /10) .ToString());
            sprVip2.SetSpriteName((vipLevel %10).ToString());
        }

        lblRoleName.SetText(roleName);
        lblRolePower.SetText(power.ToString());

        _serverLocalTime = TimeUtil.GetServerTime();

        // Server time modulo the period gives the seconds already spent in the current cycle.
        // Total remaining is the needed points times the period, minus that. Example: strength 148
        // needs 2 points; with 100 s elapsed the total is 2*360-100 = 620 s.
        _strengthAllTime = _serverLocalTime % _StrengthRenewTime;//计算已经过去了的时间
        _strengthAllTime = _StrengthRenewTime * needStrength - _strengthAllTime;

        _energyAllTime = _serverLocalTime % _EnergyRenewTime;//计算已经过去了的时间
        _energyAllTime = _EnergyRenewTime * needEnergy - _energyAllTime;

        // RefreshLeftTime runs immediately, then every second until CancelInvoke in OnDestroy.
        InvokeRepeating("RefreshLeftTime", 0, 1);
    }

    /// <summary>
    /// Counts down locally instead of re-reading server time: each tick subtracts one second from
    /// the total. Time to the next point is the total modulo the period, so a total of 620 s gives
    /// 620 % 360 = 260 s. Once a total reaches zero, both of that stat's values stay at zero.
    /// </summary>
    public void RefreshLeftTime()
    {
        if (_strengthAllTime <= 0)
        {
            _strengthAllTime = 0;
            _strengthNextTime = 0;
        }
        else
        {
            _strengthAllTime--;
            _strengthNextTime = _strengthAllTime % _StrengthRenewTime;
        }

        lblAllStrengthTime.SetText(FormatSec(_strengthAllTime));
        lblNextStrengthTime.SetText(FormatSec(_strengthNextTime));

        if (_energyAllTime <= 0)
        {
            _energyAllTime = 0;
            _energyNextTime = 0;
        }
        else
        {
            _energyAllTime-- ;
            _energyNextTime = _energyAllTime % _EnergyRenewTime;
        }

        lblAllEnergyTime.SetText(FormatSec(_energyAllTime));
        lblNextEnergyTime.SetText(FormatSec(_energyNextTime));


    }

    /// <summary>
    /// Turns a second count into a TimeSpan and lets TimeUtil.FormatSpan render it with the "h:m:s"
    /// pattern.
    /// </summary>
    string FormatSec(long secs)
    {
        return TimeUtil.FormatSpan(System.TimeSpan.FromSeconds(secs), "h:m:s", true);
    }

    /// <summary>
    /// Handles the change-portrait response. It stops the wait indicator and unregisters itself, so
    /// each portrait click is matched with one response. On a normal response it applies show_type
    /// to the portrait and shows a hint; any other response only stops the wait and unregisters.
    /// </summary>
    void RequestReceiver(Dictionary<string,object> msg)
    {
        WaitUIHandle.Stop(); // 停止等待

        eMsgRequestType requestType = (eMsgRequestType)msg["request_type"].ToInt();
        eMsgResponseType responseType = (eMsgResponseType)msg["response_type"].ToInt();

        if (requestType == eMsgRequestType.REQUEST_TYPE_CHANGE_SHOW_TYPE_119 )
        {
            // Pairs with the unregister-then-register step in the ShowType click case.
            MsgHandler.UnRegistRequestFun(eMsgRequestType.REQUEST_TYPE_CHANGE_SHOW_TYPE_119, RequestReceiver);

            if (responseType == eMsgResponseType.RESPONSE_TYPE_NORMAL_0)
            {
                // 更换成功
                int showType = msg["show_type"].ToInt();
                CommonUtil.SetIcon(sprShowType, 4, showType, false);

                CommonUtil.DisplayHint("change_show_type_success");
            }
        }
    }

    /// <summary>
    /// On a normal response, each entry of attach_list becomes a PrizeTable, and all of them go to
    /// one prize display. Other responses do nothing here. The handler stays registered until the
    /// next coupon click or OnDestroy.
    /// </summary>
    public void OnPickupCouponResult(Dictionary<string, object> msg)
    {
        eMsgRequestType requestType = (eMsgRequestType)msg["request_type"].ToInt();
        eMsgResponseType responseType = (eMsgResponseType)msg["response_type"].ToInt();

        if (responseType == eMsgResponseType.RESPONSE_TYPE_NORMAL_0)
        {
            Dictionary<string, object> attachListDictionary = msg["attach_list"] as Dictionary<string, object>;
            //读取attachList
            List<PrizeTable> prizeTable = new List<PrizeTable>();

            foreach (KeyValuePair<string, object> kvpPair in attachListDictionary)
            {            
                Dictionary<string,object> attach = kvpPair.Value as Dictionary<string,object>;
                int objectType = System.Convert.ToInt32(attach["object_type"]);
                int attachType = System.Convert.ToInt32(attach["attach_type"]);
                int attachLevel = System.Convert.ToInt32(attach["attach_level"]);
                int attachCount = System.Convert.ToInt32(attach["attach_count"]);
 
                // The constructor takes the count before the level, which is not the order the
                // fields are read in.
                PrizeTable newTable = new PrizeTable(objectType, attachType, attachCount, attachLevel);
                prizeTable.Add(newTable);    
            }
            CommonUtil.DisplayPrize(gameObject, prizeTable, "use_coupon_success");
        }
    }

    /// <summary>
    /// Title id 0 hides the icon. Any other id shows it with sprite name "2" followed by the id, so
    /// title 15 gives "215".
    /// </summary>
    public void SetNameSysIcon()
    {
        if (GameData.roleProperty.curTitleID == 0)
        {
            NameSysIcon.SetVisible(false);
        }
        else
        {
            NameSysIcon.SetVisible(true);
            NameSysIcon.SpriteName = string.Format("2{0}", GameData.roleProperty.curTitleID);
        }
    }

    void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        // Casts back the tag assigned in Awake, or ShowType for the portrait sprite.
        eCtlTags ctlTag = (eCtlTags)ctl.Tag;
        switch (ctlTag)
        {
            case eCtlTags.Close:
                // Destroying the panel triggers OnDestroy, which does the cleanup.
                Clear();
                break;
            case eCtlTags.Bulletin:
                BulletinUIHandle.Create( null );
                break;
            case eCtlTags.Coupon:
                // Unregistering first keeps exactly one subscription, however many times the
                // button is clicked.
                MsgHandler.UnRegistRequestFun(eMsgRequestType.REQUEST_TYPE_PICKUP_COUPON_ServiceList_19, OnPickupCouponResult);
                MsgHandler.RegistRequestFun(eMsgRequestType.REQUEST_TYPE_PICKUP_COUPON_ServiceList_19, OnPickupCouponResult);
                // 弹出兑换框
                CommonInputUIHandle.ShowCouponInput(RootGo);
                break;
            case eCtlTags.ShowType:
                MsgHandler.UnRegistRequestFun(eMsgRequestType.REQUEST_TYPE_CHANGE_SHOW_TYPE_119, RequestReceiver);
                MsgHandler.RegistRequestFun(eMsgRequestType.REQUEST_TYPE_CHANGE_SHOW_TYPE_119, RequestReceiver);
                // 弹出更换头像界面
                ShowTypeUIHandle.Create( RootGo);
                break;
            case eCtlTags.Config:
                // 弹出游戏设置界面
                ConfigUIHandle.Create( RootGo );
                break;
            case eCtlTags.Service:
                // 弹出客服中心界面
                ServiceUIHandle.Create( RootGo );
                break;

            case eCtlTags.ReturnLogin:
                // 返回登录界面
                MainUIHandle.ReturnToLoginUI();
                break;
            case eCtlTags.Community:
                // Type 1 opens the platform user center and type 2 opens the personal center
                // panel. Type 3 does nothing.
                if (getShowUserCenterType(ThirdPartyAPI.platformFlag) == 1)
                {
                    // 显示社区
                    ThirdPartyAPI.UserCenter();
                }
                else if (getShowUserCenterType(ThirdPartyAPI.platformFlag) == 2)
                {
                    // 弹出个人中心界面
                    PersonalCenterUIHandle.Create(RootGo);
                }
                break;
            default:
                break;
        }

    }

    void OnDestroy() 
    {
        //解绑定
        _wrInstance = null;
        _wrRootGo = null;

        CancelInvoke("RefreshLeftTime");

        // Removes both handlers in case a response never arrived, so a late message does not reach
        // this destroyed component.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.REQUEST_TYPE_CHANGE_SHOW_TYPE_119, RequestReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.REQUEST_TYPE_PICKUP_COUPON_ServiceList_19, OnPickupCouponResult);

        // Unhooks every button wired in Awake, then the portrait sprite.
        foreach( dfControl handler in _clickCtls.Values )
            handler.Click -= CtlClickHandler;

        sprShowType.Click -= CtlClickHandler;
    }

    private bool _beforeCommunity;
    /// <summary>
    /// Records the flag, then destroys the GameObject; cleanup happens in OnDestroy.
    /// </summary>
    void Clear(bool beforeCommunity = false)
    {
        _beforeCommunity = beforeCommunity;
        gameObject.Destroy();
    }

    /// <summary>
    /// 1-社区
    /// 2-个人中心
    /// 3-无
    /// </summary>
    int getShowUserCenterType(int pt)
    {
        // The result depends on ThirdPartyAPI.platformFlag, not on the pt argument. Platforms 51
        // and 56 give 1, platforms 0 through 4 give 2, and every other value gives 3.
        switch (ThirdPartyAPI.platformFlag)
        {
            case 51:
            case 56:
                return 1;
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                return 2;
            default:
                return 3;
        }
    }
}
