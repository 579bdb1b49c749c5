/*
 * Drives a daily-task and weekly-reward panel. CreateMeiri checks the player level, stores the
 * parent control and asks the server for status; ReceiveStartMessage then builds the panel prefab,
 * attaches this component and hands the reply to Init. Init turns the reply into dailyList,
 * weeklyStatus and activeness, reads the daily_task_prize and weekly_prize config arrays, and
 * builds one row for each unlocked, unclaimed task. Claim clicks send a request and remember the
 * index in requestDaily or requestWeekly, which ReceiveResult reads when the server answers before
 * updating rows and tiers through Rearrange and Refresh. HotDot separately keeps the MeriMsg cache
 * and the red-dot tips on tab1 and tab2 current from server messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;
using CommonExtensions;

public class MeiriUIHandle : MonoBehaviour
{
    /// <summary>
    /// Cache of the latest server status, keyed by request type; HotDot fills it and scans it. The
    /// daily entry maps a task id string to a status dictionary, the weekly entry maps a tier id
    /// string to a status number, and the line-data entry maps line ids "1" to "8" to either "0" or
    /// a step dictionary.
    /// </summary>
    public Dictionary<eMsgRequestType, Dictionary<string,System.Object>> MeriMsg = new Dictionary<eMsgRequestType, Dictionary<string, object>>()
    {
        { eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS, new Dictionary<string, object>() },
        { eMsgRequestType.REQ_GET_WEEKLY_PRIZE, new Dictionary<string, object>() },
        { eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE, new Dictionary<string, object>() },
        { eMsgRequestType.TASK_SYSTEM_LINE_DATA, new Dictionary<string, object>() },
    };

    /// <summary>
    /// Sprite names indexed by task position 0 to 11, the same position used for dailyList, the
    /// dailyTaskPrize config and the Tag of each row; QianwangEntrance uses that position plus one
    /// to pick a destination.
    /// </summary>
    readonly string[] taskIconMap = new string[]{"manhanquanxi","yingxiongbang","tiaozhanfuben","duobaoqibing","zhuluzhongyuan",
        "mingjiangbaifang","shachangdianbing","manyizhiluan","jinglianzhuangbei","caishuhengtong","guoguanzhanjiang","lingdizhengtao" };
    /// <summary>
    /// One size per entry of taskIconMap, in the same order.
    /// </summary>
    readonly Vector2[] taskIconSize = new Vector2[]{
        new Vector2( 113,114),
        new Vector2( 134,133),
        new Vector2( 100,92),
        new Vector2( 112,95),
        new Vector2( 114,100),
        new Vector2( 110,114),
        new Vector2( 106,99),
        new Vector2( 118,114),
        new Vector2( 106,120),
        new Vector2( 111,126),
        new Vector2( 111,126),
        new Vector2( 111,126),
    };

    /// <summary>
    /// Sprite shown for weekly tier i once it is claimable or claimed, indexed like weeklyStatus.
    /// </summary>
    readonly string[] indexToSprite = new string[] { "meiri_normal_received", "meiri_blue_received", "meiri_yellow_received", "meiri_purple_received" };
    /// <summary>
    /// Upper bound on daily tasks; it sizes dailyList, and Init walks exactly this many config
    /// entries.
    /// </summary>
    private static readonly int MAXDAILYCOUNT = 12;
    /// <summary>
    /// Static parent control set by CreateMeiri; ReceiveStartMessage attaches the panel under it,
    /// and QianwangEntrance still reaches it after the panel itself is destroyed.
    /// </summary>
    private static dfControl root;
    private dfControl meiriUI;
    private dfControl dailyPanel;
    private dfControl rewardPanel;
    private dfSprite totalActive;
    private dfControl closeButton;
    private dfButton tab1;
    private dfButton tab2;

    /// <summary>
    /// The four arrays below hold one control per weekly tier, indexed 0 to 3 and filled by Init.
    /// </summary>
    private dfLabel[] rewardLabel = new dfLabel[4];
    private dfSprite[] rewardImage = new dfSprite[4];
    private dfControl[] rewardReceived = new dfControl[4];
    private dfLabel totalActiveness;
    private int activeness;
    /// <summary>
    /// Per-task status from the server, indexed by task position. Status 2 means the reward can be
    /// claimed and 3 means it has been claimed; any other value shows the step progress.
    /// </summary>
    private dailyStatus[] dailyList=new dailyStatus[MAXDAILYCOUNT];
    /// <summary>
    /// Per weekly tier: 1 means the activeness threshold is not reached, 2 means claimable, 3 means
    /// claimed.
    /// </summary>
    private int[] weeklyStatus=new int[4];
    /// <summary>
    /// Row controls currently on the daily panel, each tagged with its task position; ReceiveResult
    /// removes a row from here when its reward is claimed.
    /// </summary>
    private ArrayList dailyArray = new ArrayList();
    private List<PrizeTable>[] weeklyPrizeList = new List<PrizeTable>[4];
    
    /// <summary>
    /// Index of the daily task whose claim is awaiting a server reply; set by Lingqu and read by
    /// ReceiveResult.
    /// </summary>
    private int requestDaily;
    /// <summary>
    /// Index of the weekly tier whose claim is awaiting a reply; set by RewardButton and read by
    /// ReceiveResult.
    /// </summary>
    private int requestWeekly;
    private int tabSelected=1;
    private bool isInit=true;

    class dailyStatus
    {
        public int status;
        public int curStep;
    }

    private JArray dailyTaskPrize;
    private JArray weeklyPrize;
    private Dictionary<string, object> mainCourseStatus;




    /// <summary>
    /// Fills one reward label and icon from entry prize of task index's prize_list in the config.
    /// Silver and gold use fixed sprites, props look up their icon by attach_type, and any other
    /// object type returns early, leaving the icon as the prefab had it while the count text is
    /// already set.
    /// </summary>
    void GetPrizeContent(dfLabel reward, dfSprite icon,int index,int prize)
    {
        reward.Text = "x" + CommonUtil.TrasformSliverCount(dailyTaskPrize[index]["prize_list"][prize]["attach_count"].ToString());
        switch (Convert.ToInt32(dailyTaskPrize[index]["prize_list"][prize]["object_type"]))
        {
            case (int)eAwardType.SILVER:
                icon.SpriteName = "silver2";
                break;
            case (int)eAwardType.GOLD:
                icon.SpriteName = "gold2";
                break;
            case (int)eAwardType.PROP:
                CommonUtil.SetIcon(icon, (int)eAwardType.PROP, Convert.ToInt32(dailyTaskPrize[index]["prize_list"][prize]["attach_type"]));
                break;		
            default:
                return;

        }
    }

    /// <summary>
    /// Redraws the activeness bar and the four weekly tiers. The bar fills against a scale of 1000,
    /// so 250 activeness gives a fill of 0.25.
    /// </summary>
    void Refresh()
    {
        totalActive.FillAmount = activeness / 1000f;
        totalActiveness.Text = activeness.ToString();
        for (int i = 0; i < (int)eWeeklyType.MAXCOUNT; i++)
        {
            // Promotes a tier from 1 to 2 once activeness reaches its config threshold. With a
            // threshold of 300 and activeness 320, status 1 becomes 2 and the tier shows as
            // claimable; tiers at 3 are never demoted.
            if (activeness >=Convert.ToInt32(weeklyPrize[i]["activeness"])&& weeklyStatus[i]==1)
            {
                weeklyStatus[i] = 2;
            }
            switch (weeklyStatus[i])
            {
                case 1:
                    rewardLabel[i].Text = weeklyPrize[i]["activeness"].ToString();
                    break;
                case 2:
                    rewardLabel[i].Text = "gift_available";
                    rewardImage[i].SpriteName = indexToSprite[i];
                    rewardLabel[i].SetColorGreen();
                    break;
                case 3:
                    rewardLabel[i].Text = string.Empty;
                    rewardImage[i].SpriteName = indexToSprite[i];
                    rewardLabel[i].SetColorGray(); 
                    rewardReceived[i].IsVisible = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Orders rows so that claimable tasks (status 2) come first, then in-progress ones (status 1),
    /// numbering ZOrder from 1. For rows with statuses 1, 2, 1 the second row gets 1, the first 2
    /// and the third 3. Rows with any other status keep their ZOrder.
    /// </summary>
    void Rearrange()
    {
        int zorder = 1;
        for (int i = 0; i < dailyArray.Count; i++)
        {
            dfControl obj = dailyArray[i] as dfControl;
            int index = (int)obj.Tag;
            if (dailyList[index].status == 2)
            {
                obj.ZOrder = zorder;
                zorder += 1;
            }
        }
        for (int i = 0; i < dailyArray.Count; i++)
        {
            dfControl obj = dailyArray[i] as dfControl;
            int index = (int)obj.Tag;
            if (dailyList[index].status == 1)
            {
                obj.ZOrder = zorder;
                zorder += 1;
            }
        }
    }

    /// <summary>
    /// Handler registered by Init for both claim replies; it acts only on COMMON_OPERATE_OK and
    /// relies on requestDaily or requestWeekly set before the request was sent. WaitUIHandle.Stop
    /// runs on every reply, so the wait indicator closes even after an error code.
    /// </summary>
    public void ReceiveResult(Dictionary<string,object> msg)
    {
        int reqType = msg["request_type"].ToInt();
        int resType = msg["response_type"].ToInt();
        if (reqType == (int)eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE && resType == (int)eErrorCode.COMMON_OPERATE_OK)
        {
            // Marks the task claimed and adds its configured activeness before Refresh, so a
            // weekly tier whose threshold is now met turns claimable in the same update.
            dailyList[requestDaily].status = 3;
            activeness += Convert.ToInt32(dailyTaskPrize[requestDaily]["activeness"]);
            // Finds the row by its Tag, not by its list position, because earlier removals shift
            // positions in dailyArray; the break stops the loop before the shifted index is read
            // again.
            for (int i = 0; i < dailyArray.Count; i++)
            {
                dfControl obj = dailyArray[i] as dfControl;
                if ((int)obj.Tag!=requestDaily)
                {
                    continue;
                }
                dailyPanel.RemoveControl(obj);
                dailyArray.RemoveAt(i);
                Destroy(obj.gameObject);                
                break;
            }
            Rearrange();
            Refresh();
            // Copies the task's prize_list from the config into PrizeTable entries for the reward
            // popup.
            List<PrizeTable> preDisplay = new List<PrizeTable>();
            for (int i = 0; i < dailyTaskPrize[requestDaily]["prize_list"].Count(); i++)
            {
                PrizeTable pr = new PrizeTable();
                pr.attachCount = Convert.ToInt32(dailyTaskPrize[requestDaily]["prize_list"][i]["attach_count"]);
                pr.objectType = Convert.ToInt32(dailyTaskPrize[requestDaily]["prize_list"][i]["object_type"]);
                pr.attachType = Convert.ToInt32(dailyTaskPrize[requestDaily]["prize_list"][i]["attach_type"]);
                preDisplay.Add(pr);
            }
            CommonUtil.DisplayPrize(meiriUI.gameObject, preDisplay, "getprice");
        }
        if (reqType == (int)eMsgRequestType.REQ_GET_WEEKLY_PRIZE && resType == (int)eErrorCode.COMMON_OPERATE_OK)
        {    
            // The weekly tier list was built in Init, so the popup uses it directly; the tier is
            // then drawn as received in the same way as status 3 in Refresh.
            CommonUtil.DisplayPrize(meiriUI.gameObject, weeklyPrizeList[requestWeekly], "getprice");
            rewardLabel[requestWeekly].Text = string.Empty;
            rewardLabel[requestWeekly].SetColorGray();
            rewardImage[requestWeekly].SpriteName = indexToSprite[requestWeekly];
            rewardReceived[requestWeekly].IsVisible = true;
            weeklyStatus[requestWeekly] = 3;
        }
        WaitUIHandle.Stop();
    }

    /// <summary>
    /// Updates the MeriMsg cache from a status reply or a claim notice, then recomputes the red-dot
    /// tips; an unknown request type returns before either tip is touched.
    /// </summary>
    public void HotDot(Dictionary<string, object> msg)
    {
        bool _bol = false;
        int reqType = msg["request_type"].ToInt();
        int resType = msg["response_type"].ToInt();

        switch ((eMsgRequestType)reqType)
        {
            case eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS:
                // A full status reply replaces all three cache sections at once, so later partial
                // updates edit these dictionaries.
                MeriMsg[eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE] = msg["daily"] as Dictionary<string, object>;
                MeriMsg[eMsgRequestType.REQ_GET_WEEKLY_PRIZE] = msg["weekly"] as Dictionary<string, object>;
                MeriMsg[eMsgRequestType.TASK_SYSTEM_LINE_DATA] = msg["task_system_data"] as Dictionary<string, object>;
                break;
            case eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE:
                var tType = msg["t_type"].ToString();
                // Marks the claimed daily task in the cache; t_type is the task id used as the key
                // of the daily section.
                var daily_task_status = MeriMsg[eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE][tType].ToMsg();
                daily_task_status["status"] = (int)EVENT_STATUS.HAD_GOT_REWARD;
                MeriMsg[eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE][tType] = daily_task_status;
                break;
            case eMsgRequestType.REQ_GET_WEEKLY_PRIZE:
                var wType = msg["t_type"].ToString();
                MeriMsg[eMsgRequestType.REQ_GET_WEEKLY_PRIZE][wType] = (int)EVENT_STATUS.HAD_GOT_REWARD;
                break;
            case eMsgRequestType.TASK_SYSTEM_LINE_DATA:
                var line = msg["line_type"].ToString();
                MeriMsg[eMsgRequestType.TASK_SYSTEM_LINE_DATA][line] = msg["line_data"];
                break;
            default:
                return;
        }
        var config = JSONConfigManager.GetArrayConfigData("task_system_config_data");
        for (int i = 1; i <= 8; i++)
        {
            if (MeriMsg[eMsgRequestType.TASK_SYSTEM_LINE_DATA][i.ToString()].ToString().Equals("0") )
            {
                continue;
            }
            var task_msg = MeriMsg[eMsgRequestType.TASK_SYSTEM_LINE_DATA][i.ToString()].ToMsg();
            bool is_done = task_msg["is_done"].ToBool();
            int cur_step = task_msg["cur_step"].ToInt();
            if (Convert.ToInt32(config[i - 1][cur_step - 1]["min_level"]) > GameData.PlayerLevel)
            {
                continue;
            }
            // The first finished eligible line is enough to turn the tab1 tip on.
            if (is_done)
            {
                _bol = true;
                break;
            }
        }
        if (_bol)
        {
            CommonUtil.HotDotTip(tab1, new Vector2(-9, -9)).SetVisible(true);
        }
        else
        {
            CommonUtil.HotDotTip(tab1, new Vector2(-9, -9)).SetVisible(false);
        }
        _bol = false;

        // The tab2 tip is only recomputed at level 21 or above, the same gate CreateMeiri uses;
        // below it the tip keeps its previous state.
        if (GameData.PlayerLevel >= 21)
        {
            foreach (var p in MeriMsg[eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE])
            {
                Dictionary<string, object> dl = p.Value as Dictionary<string, object>;
                if (Convert.ToInt32(dl["status"]) == (int)EVENT_STATUS.CAN_GET_REWARD)
                {
                    _bol = true;
                    break;
                }
            }
            foreach (var p in MeriMsg[eMsgRequestType.REQ_GET_WEEKLY_PRIZE])
            {
                if (Convert.ToInt32(p.Value) == (int)EVENT_STATUS.CAN_GET_REWARD)
                {
                    _bol = true;
                    break;
                }
            }
            if (_bol)
            {
                CommonUtil.HotDotTip(tab2, new Vector2(-9, -9)).SetVisible(true);
            }
            else
            {
                CommonUtil.HotDotTip(tab2, new Vector2(-9, -9)).SetVisible(false);
            }
        }
    }

    /// <summary>
    /// Builds the panel from the status reply. It requires meiriUI to be set first, which
    /// ReceiveStartMessage does.
    /// </summary>
    public void Init(Dictionary<string, object> msg)
    {        
        meiriUI.RelativePosition = new Vector3(0, 0);
        activeness = msg["activeness"].ToInt();
        var daily = msg["daily"].ToMsg();
        // Daily ids are 1-based strings read until the first missing key, so ids "1" to "12" fill
        // dailyList[0] to dailyList[11]; a gap ends the loop early.
        for (int i = 1; daily.ContainsKey(i.ToString()); i++)
        {            
            var stat = daily[i.ToString()].ToMsg();
            var mystat = new dailyStatus();
            mystat.status = stat["status"].ToInt();
            mystat.curStep = stat["cur_step"].ToInt();
            dailyList[i - 1] = mystat;
        }
        var weekly = msg["weekly"].ToMsg();
        for (int i = 0; i < (int)eWeeklyType.MAXCOUNT; i++)
        {
            // Weekly ids are 1-based strings as well, so key "1" fills weeklyStatus[0].
            weeklyStatus[i]=(weekly[(i+1).ToString()]).ToInt();
        }
        meiriUI.RelativePosition = new Vector3(0, 0);
        meiriUI.BringToFront();
        dailyPanel = meiriUI.Find("MEIRI_CoverflowPanel");
        rewardPanel = meiriUI.Find("MEIRI_rewardPanel");

        totalActive = rewardPanel.Find("MEIRI_progress") as dfSprite;
        totalActiveness = rewardPanel.Find("MEIRI_livenessLabel") as dfLabel;
        for (int i = 0; i < (int)eWeeklyType.MAXCOUNT; i++)
        {
            rewardLabel[i] = rewardPanel.Find("MEIRI_rewardLabel" + (i + 1).ToString()) as dfLabel;
            rewardImage[i] = rewardPanel.Find("MEIRI_rewardImage" + (i + 1).ToString()) as dfSprite;
            rewardReceived[i] = rewardPanel.Find("MEIRI_rewardReceived" + (i + 1).ToString());
            // The Tag carries the tier index, which RewardButton reads back to choose the tier.
            rewardImage[i].Click += RewardButton;
            rewardImage[i].Tag = i;
        }

        closeButton = meiriUI.Find("MEIRI_closeButton");
        closeButton.Click += Close;

        dailyTaskPrize = JSONConfigManager.GetArrayConfigData("daily_task_prize");
        weeklyPrize = JSONConfigManager.GetArrayConfigData("weekly_prize");
        // Converts each tier's prize_list into PrizeTable entries once, for RewardButton previews
        // and the ReceiveResult popup.
        for (int i = 0; i < (int)eWeeklyType.MAXCOUNT; i++)
        {
            List<PrizeTable> prelist = new List<PrizeTable>();
            for (int j = 0; j < weeklyPrize[i]["prize_list"].Count(); j++)
            {
                PrizeTable pr = new PrizeTable();
                pr.attachCount = Convert.ToInt32(weeklyPrize[i]["prize_list"][j]["attach_count"]);
                pr.objectType = Convert.ToInt32(weeklyPrize[i]["prize_list"][j]["object_type"]);
                pr.attachType = Convert.ToInt32(weeklyPrize[i]["prize_list"][j]["attach_type"]);
                prelist.Add(pr);                
            }
            weeklyPrizeList[i] = prelist;
        }
        int level=GameData.PlayerLevel;
        for (int i = 0; i < MAXDAILYCOUNT; i++)
        {
            // Creates a row only for tasks unlocked at the player's level and not yet claimed;
            // claimed tasks get no row, so ReceiveResult never has to remove them.
            if (Convert.ToInt32(dailyTaskPrize[i]["min_level"]) <= level&&dailyList[i].status!=3)
            {
                dfControl dStauts = dailyPanel.AddPrefab("UIPanel/MeiriUI/MEIRI_RowPanel");
                dfSprite icon = dStauts.Find("MEIRI_RowImage") as dfSprite;
                icon.SpriteName = taskIconMap[i];
                icon.Size = new Vector2(130, 120);
                dfLabel title = dStauts.Find("MEIRI_RowTitle") as dfLabel;
                title.Text = StrDict.GetStr("DAILY_TASK_NAME_" + (i + 1).ToString());
                dfLabel desc = dStauts.Find("MEIRI_RowDesc") as dfLabel;
                // Fills the %d in the description with the task's all_steps count from the config.
                desc.Text = StrDict.GetStr("DAILY_TASK_DESC_" + (i + 1).ToString()).Replace("%d", dailyTaskPrize[i]["all_steps"].ToString());
                dfLabel reward1 = dStauts.Find("MEIRI_RowReward1") as dfLabel;
                dfLabel reward2 = dStauts.Find("MEIRI_RowReward2") as dfLabel;
                dfSprite rewardIcon1 = dStauts.Find("MEIRI_RowRewardIcon1") as dfSprite;
                dfSprite rewardIcon2 = dStauts.Find("MEIRI_RowRewardIcon2") as dfSprite;
                dfLabel rewardActive = dStauts.Find("MEIRI_RowRewardActive") as dfLabel;
                rewardActive.Text =StrDict.GetStr("active_count").Replace("%d",dailyTaskPrize[i]["activeness"].ToString());
                GetPrizeContent(reward1, rewardIcon1, i, 0);
                // Second reward slot is shown only when prize_list has more than one entry;
                // otherwise both its label and icon are hidden.
                if (dailyTaskPrize[i]["prize_list"].Count() > 1)
                {
                    GetPrizeContent(reward2, rewardIcon2, i, 1);
                }
                else
                {
                    reward2.IsVisible = false;
                    rewardIcon2.IsVisible = false;
                }
                dfLabel progress = dStauts.Find("MEIRI_RowProgress") as dfLabel;
                dfButton QianWang = dStauts.Find("MEIRI_RowQianwang") as dfButton;
                // Claimable rows swap the go-to button for a claim button wired to Lingqu, add a
                // highlight effect and recolor; other rows show curStep/all_steps, such as 3/5,
                // and the button opens the task's screen through Qianwang.
                if (dailyList[i].status == 2)
                {
                    progress.IsVisible = false;
                    dfControl title2 = dStauts.Find("MEIRI_RowProgressTitle");
                    title2.IsVisible = false;
                    QianWang.Click += Lingqu;
                    QianWang.Tag = i;
                    QianWang.BackgroundSprite = "button1_3char";
                    QianWang.PressedSprite = "button1_3char_pressed";
                    QianWang.Text = "receive_quest_reward";                   
                    dfControl effect = dStauts.AddPrefabWithPosition("_UIEffectAnim/UIEffectLingqu",new Vector3(789, 18));
                    effect.Size = new Vector2(160, 82);
                    effect.RelativePosition = new Vector2(583, 46);
                    effect.BringToFront();
                   
                    (dStauts.Find("MEIRI_RowBackground") as dfLabel).BackgroundColor = new Color32(90, 255, 205, 255);
                    (dStauts.Find("MEIRI_RowPrizeBack") as dfLabel).BackgroundColor = new Color32(235, 255, 119, 255);
                }
                else
                {
                    progress.Text = dailyList[i].curStep.ToString() + "/" + dailyTaskPrize[i]["all_steps"];
                    QianWang.Click += Qianwang;
                    QianWang.Tag = i ;
                }
                // The row Tag matches the button Tag, which lets ReceiveResult and OnDestroy find
                // rows by task position.
                dStauts.Tag = i;
                dailyArray.Add(dStauts);
            }
        }
        // Rows are ordered and tiers drawn before the claim handlers are registered and the panel
        // is shown.
        Rearrange();
        Refresh();

        MsgHandler.RegistRequestFun(eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE, ReceiveResult);
        MsgHandler.RegistRequestFun(eMsgRequestType.REQ_GET_WEEKLY_PRIZE, ReceiveResult);
        
        meiriUI.IsVisible = true;
        WaitUIHandle.Stop();
    }

    
    
    /// <summary>
    /// Coroutine that shows the panel and stops the wait indicator after half a second.
    /// </summary>
    IEnumerator delayShow()
    {
        yield return new WaitForSeconds(0.5f);
        meiriUI.IsVisible = true;
        WaitUIHandle.Stop(); 
    }

    /// <summary>
    /// One-shot handler: it unregisters itself first, so only the first status reply creates a
    /// panel. It needs root set by CreateMeiri, and it assigns meiriUI before calling Init because
    /// Init reads it.
    /// </summary>
    public static void ReceiveStartMessage(Dictionary<string, object> msg)
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS, ReceiveStartMessage);
        Print.P(msg);
        dfControl meiriUI = root.AddPrefab("UIPanel/MeiriUI/MEIRI_RootPanel");
        MeiriUIHandle mgr = meiriUI.gameObject.AddComponent<MeiriUIHandle>();
        mgr.meiriUI = meiriUI;
        mgr.Init(msg);
    }

    /// <summary>
    /// Sends a claim for a daily task only when its status is 2. The server type is 1-based, so the
    /// row at position 4 sends type 5; the index is stored for ReceiveResult.
    /// </summary>
    public void Lingqu(dfControl control, dfMouseEventArgs mouseEvent)
    {
        int index = (int)control.Tag;
        if (dailyList[index].status != 2)
        {
            return;
        }
        var dic = new Dictionary<string, object> ();
        dic["type"]=index+1;
        Network.SendCommonMsg(eMsgEventID.MSG_EVENT_DAILY_TASK_PRIZE, dic);
        WaitUIHandle.Start();
        requestDaily = index;
    }

    /// <summary>
    /// Closes the panel first, then opens the target screen through the static QianwangEntrance,
    /// which does not depend on this destroyed instance.
    /// </summary>
    public void Qianwang(dfControl control, dfMouseEventArgs mouseEvent)
    {
        close();
       QianwangEntrance((int)control.Tag);        
    }

    public void Close(dfControl control, dfMouseEventArgs mouseEvent)
    {
        close();
    }

    /// <summary>
    /// Unhooks every click handler and both message handlers so that no callback reaches this
    /// destroyed component, then asks the main UI to refresh its own tip.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < (int)eWeeklyType.MAXCOUNT; i++)
        {
            rewardImage[i].Click -= RewardButton;
        }
        for (int i = 0; i < dailyArray.Count; i++)
        {
            dfControl obj = dailyArray[i] as dfControl;
            // Each row button was wired to only one of these handlers; removing a handler that was
            // never added has no effect on a C# event.
            obj.Find("MEIRI_RowQianwang").Click -= Qianwang;
            obj.Find("MEIRI_RowQianwang").Click -= Lingqu;
        }
        closeButton.Click -= Close;
        MsgHandler.UnRegistRequestFun(eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE, ReceiveResult);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.REQ_GET_WEEKLY_PRIZE, ReceiveResult);
        MainUIHandle.MeriHotDot();
    }
    /// <summary>
    /// Destroys the panel at once, which runs OnDestroy on this component, then advances the
    /// tutorial.
    /// </summary>
    void close()
    {
        DestroyImmediate(meiriUI.gameObject);
        Tutorial.GetInstance().ProcessTutorial(82);
    }

    /// <summary>
    /// Weekly tier click: status 1 previews the prizes, status 2 sends a claim with a 1-based type
    /// and remembers the tier, status 3 shows a hint.
    /// </summary>
    public void RewardButton(dfControl control, dfMouseEventArgs mouseEvent)
    {
        int index = (int)control.Tag;
        switch (weeklyStatus[index])
        {
            case 1:
                CommonUtil.DisplayPrize(meiriUI.gameObject, weeklyPrizeList[index], "check_reward");
                break;
            case 2:
                var dic = new Dictionary<string, object>();
                dic["type"] = index + 1;
                Network.SendCommonMsg(eMsgEventID.MSG_EVENT_DAILY_WEEKLY_PRIZE, dic);
                WaitUIHandle.Start();
                requestWeekly = index;
                break;
            case 3:
                CommonUtil.DisplayHint("gift_received");
                break;
        }
    }

    /// <summary>
    /// Entry point. Below level 21 it only shows a hint; otherwise it stores the parent, requests
    /// the daily and weekly status with flag 0, and waits for ReceiveStartMessage to build the
    /// panel.
    /// </summary>
    public static void CreateMeiri(dfControl r)
    {
        if (GameData.PlayerLevel < 21)
        {
            string str = string.Format(StrDict.GetStr("activity_less_level"), 21);
            CommonUtil.DisplayHint(str);
            return;
        }
        root = r;
        var dic = new Dictionary<string, object>();
        dic["flag"] = 0;
        Network.SendCommonMsg(eMsgEventID.MSG_EVENT_DAILY_WEEKLY_MESSAGE, dic);
        MsgHandler.RegistRequestFun(eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS, ReceiveStartMessage);
        WaitUIHandle.Start();
    }

    /// <summary>
    /// Maps a task position to its screen; index+1 runs 1 to 12 in the same order as taskIconMap.
    /// Task 12 opens the family screen only when ClanID is non-zero.
    /// </summary>
    static void QianwangEntrance(int index)
    {
        switch (index+1)
        {
            case 1:
                EatFoodUIHandle.Create();               
                break;
            case 2:
                HeroRank.Create();
                break;
            case 3:
                TollgateUIHandle.Create();
                break;
            case 4:
                DuobaoSelectUIHandle.Create(root);
                break;
            case 5:
                ZhuLuViewHandler.Create(false); 
                break;
            case 6:
                MingjiangUIHandle.CreateMingjiang(null);
                break;
            case 7:
                Shachangdianbing.CreateShachangdianbing(false);
                break;
            case 8:
                ManyiUI.Create();
                break;
            case 9:
                EquipListUIHandle.Create();
                break;
            case 10:
                BuySilverUIHandle.Create(false);
                break;
            case 11:
                GGZJMainHandle.Create(false);
                break;
            case 12:
                if (GameData.roleProperty.ClanID == 0)
                {
                    CommonUtil.DisplayHint("not_in_family");
                }
                else
                {
                    FamilySwitch.Open(root.GetComponent<dfControl>());
                }
                break;

        }       
    }
}
