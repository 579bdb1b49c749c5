using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The main view: the bottom of the view stack, where the player's screens open from.
/// </summary>
public class MainUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/MainUI/MainView";

    public static MainUIHandle Instance { get; private set; }

    /// <summary>Puts up the main view at the bottom of the view stack, in place of the main or login view up before.</summary>
    public static GameObject Create()
    {
        if (Instance != null) Instance.gameObject.Destroy();
        GameObject login = GameObject.Find("Login(Clone)");
        if (login != null) login.Destroy();
        ViewController.ClearStack();
        var view = ViewController.CreateView(ViewPath, null);
        view.name = "MainView";
        return view;
    }

    /// <summary>The growth fund's tiers (config chengzhang_jijin), loaded with the main view.</summary>
    public static List<JiJinConfig> jijinConfig;

    void Awake()
    {
        Instance = this;
        jijinConfig = JSONConfigManager.GetArrayConfigData("chengzhang_jijin").ToObject<List<JiJinConfig>>();
    }

    /// <summary>The events button opens the events screen, the daily tasks button the daily tasks; then their dots.</summary>
    void Start()
    {
        dfControl root = gameObject.GetdfControl();
        gameObject.FindCtl("HuoDongButton").Click += (ctl, args) => HuoDongListUI.Create(root);
        gameObject.FindCtl("MeiriButton").Click += (ctl, args) => MeiriUIHandle.CreateMeiri(root);
        MainHotDot();
        MeriHotDot();
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    /// <summary>Leaves the main view for the login view (after the player signs out); a login view already up stays.</summary>
    public static void ReturnToLoginUI()
    {
        if (Instance != null) Instance.gameObject.Destroy();
        if (GameObject.Find("Login(Clone)") == null)
        {
            ViewController.ClearStack();
            ViewController.CreateView(LoginUIHandle.ViewPath, null);
        }
    }

    /// <summary>
    /// Refreshes the daily tasks' red dot of the main view: asks the server for the tasks' state
    /// (from level 21, where they open); the answer lights the dot when a task or a weekly chest
    /// can be claimed.
    /// </summary>
    public static void MeriHotDot()
    {
        if (Instance == null || GameData.PlayerLevel < 21)
        {
            return;
        }
        MsgHandler.UnRegistRequestFun(eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS, OnMeiriState);
        MsgHandler.RegistRequestFun(eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS, OnMeiriState);
        Network.SendCommonMsg(eMsgEventID.MSG_EVENT_DAILY_WEEKLY_MESSAGE, new Dictionary<string, object> { { "flag", 0 } });
    }

    private static void OnMeiriState(Dictionary<string, object> msg)
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS, OnMeiriState);
        if (Instance == null)
        {
            return;
        }
        bool dot = msg["daily"].ToMsg().Values.Any(task => task.ToMsg()["status"].ToInt() == (int)EVENT_STATUS.CAN_GET_REWARD)
            || msg["weekly"].ToMsg().Values.Any(chest => chest.ToInt() == (int)EVENT_STATUS.CAN_GET_REWARD);
        CommonUtil.HotDotTip(Instance.gameObject.FindCtl("MeiriButton"), Vector2.zero).SetVisible(dot);
    }

    /// <summary>
    /// Refreshes the main view's events button: shown while an event is open, its red dot lit when
    /// an open event's page has something to take (the states the events screen's tabs show).
    /// </summary>
    public static void MainHotDot()
    {
        if (Instance == null)
        {
            return;
        }
        dfControl button = Instance.gameObject.FindCtl("HuoDongButton");
        button.SetVisible(HuoDongListUI.HasHuoDongOpen());
        int fund = GameData.roleProperty.GrowupFoundationRecord;
        bool dot = IsOpen(HuoDongType.ChengZhangJiJin) && (fund & 1) != 0
                && jijinConfig.Where((tier, i) => (fund & (1 << (i + 1))) == 0 && GameData.PlayerLevel >= tier.level).Any()
            || IsOpen(HuoDongType.ZhenYingZhaoJiang) && ZhenYingZhaoJiangUIHandle.GetFreeLeftTime() <= 0
            || IsOpen(HuoDongType.Qiandao) && GetQianDaoState()
            || IsOpen(HuoDongType.Dengji) && GetDengJiLiBaoState()
            || IsOpen(HuoDongType.LeiJiChongZhi) && ChongZhiLeiJiUI.GetChongZLJState()
            || IsOpen(HuoDongType.LeiJiXiaoFei) && XiaoFeiLJUI.GetXiaoFeiLJState()
            || IsOpen(HuoDongType.DuiHuan) && ExchangeUIHandle.GetHotDotState()
            || IsOpen(HuoDongType.Roulette) && Roulette.RouletteAvailable()
            || IsOpen(HuoDongType.XingYunLunPanFirst) && GameData.roleProperty.XylpHotDot == 2;
        CommonUtil.HotDotTip(button, Vector2.zero).SetVisible(dot);
    }

    private static bool IsOpen(HuoDongType type)
    {
        return HuoDongListUI.IsHuoDongOpen(type);
    }

    /// <summary>Whether the player has not signed in yet today (the game's day, QianDaoTime).</summary>
    public static bool GetQianDaoState()
    {
        return TimeUtil.GetLocalTime(GameData.roleProperty.QianDaoTime) / 86400 != TimeUtil.GetServerTime() / 86400;
    }

    /// <summary>Whether a level gift (config uplevel_gift) that the player's level reaches is not claimed yet.</summary>
    public static bool GetDengJiLiBaoState()
    {
        return HuoDongTiers.AnyClaimable("uplevel_gift", "level", GameData.PlayerLevel, GameData.roleProperty.DengJiLiBaoRecord);
    }
}
