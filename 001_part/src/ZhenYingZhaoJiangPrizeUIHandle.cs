/*
 * Shows the score-tier rewards of the camp recruiting event as a scrolling list and lets the
 * player view or claim each reward. Each UpdateUI call copies the score, the score difference, the
 * take-all flag, the prize table, the score thresholds and the claim status from
 * ZhenYingZhaoJiangUIHandle.Instance. It then removes the previous rows and adds one row per prize
 * order, in ascending order. Row icon and take controls are registered in _clickCtls under
 * per-order tags, and one click handler routes every click by tag. Create builds the panel, keeps
 * the component in a weak reference and fills it at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//阵营招将 阵营积分奖励展示界面
public class ZhenYingZhaoJiangPrizeUIHandle : MonoBehaviour
{
    /// <summary>
    /// Icon1..Icon15 and Take1..Take15 must stay contiguous and in this order. Row tags are
    /// computed as Icon1 + order - 1 and Take1 + order - 1, and the range checks compare against
    /// the first and last members.
    /// </summary>
    enum eCtlTags
    {
        Close,              //关闭
        Left,
        Right,
        Icon1,
        Icon2,
        Icon3,
        Icon4,
        Icon5,
        Icon6,
        Icon7,
        Icon8,
        Icon9,
        Icon10,
        Icon11,
        Icon12,
        Icon13,
        Icon14,
        Icon15,
        Take1,
        Take2,
        Take3,
        Take4,
        Take5,
        Take6,
        Take7,
        Take8,
        Take9,
        Take10,
        Take11,
        Take12,
        Take13,
        Take14,
        Take15,
    }

    dfScrollPanel _scpPrizeList;
    dfLabel _lblScore;
    dfLabel _lblDiffScore;
    dfLabel _lblDiffScoreDesc;

    /// <summary>
    /// Every control hooked to CtlClickHandler is kept here so ClearPrize and OnDestroy can unhook
    /// it; row entries are replaced on each refresh.
    /// </summary>
    Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();
    /// <summary>
    /// Guards against a second setup: hooking twice would fire the handler twice per click, and
    /// _clickCtls.Add would throw on the duplicate key.
    /// </summary>
    bool ctlInited;

    #region LuaField
    Dictionary<int, PrizeTable> _prizeList;
    Dictionary<int, int> _scoreGrade;
    List<int> _cortegePreviewList = new List<int>();
    /// <summary>
    /// An order that is absent from this dictionary is treated as neither claimable nor claimed, so
    /// its take control is greyed and no stamp is shown.
    /// </summary>
    public Dictionary<int, bool> _prizeStatusList = new Dictionary<int, bool>();    //True-已领取 False-可领取
    public int _score;
    public int _diffScore;
    bool _canTakeAll;
    #endregion

    #region InitCtrl
    void InitCtls()
    {
        if (ctlInited)
        {
            return;
        }
        ctlInited = true;
        var dictTag2Path = new Dictionary<eCtlTags, string>
        {
            { eCtlTags.Close,         "UI/Close" },
            { eCtlTags.Left,          "UI/Arrow/Left" },
            { eCtlTags.Right,         "UI/Arrow/Right" }
        };

        var go = gameObject;
        foreach (var kvp in dictTag2Path)
        {
            var tag = kvp.Key;
            var ctl = go.FindCtl(kvp.Value);
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(tag, ctl);
        }

        _scpPrizeList = go.FindCtl("UI/PrizeList") as dfScrollPanel;
        _lblScore = go.FindCtl("UI/Score/ScoreDesc/Value") as dfLabel;
        _lblDiffScore = go.FindCtl("UI/Score/DiffScoreDesc/Value") as dfLabel;
        _lblDiffScoreDesc = go.FindCtl("UI/Score/DiffScoreDesc") as dfLabel;
    }
    #endregion

    #region UpdateUI
    public void UpdateUI()
    {
        InitCtls();
        var instance = ZhenYingZhaoJiangUIHandle.Instance;
        _score = instance._score;
        _diffScore = instance._diffScore;
        _canTakeAll = instance._canTakeAll;
        _prizeList = instance._prizeList;
        _scoreGrade = instance._scoreGrade;
        _prizeStatusList = instance._prizeStatusList;

        _lblScore.SetText(_score);
        _lblDiffScore.SetText(_diffScore);
        // The label showing how many points are still missing is hidden once _canTakeAll is true.
        _lblDiffScoreDesc.SetVisible(!_canTakeAll);

        var orderList = new List<int>();
        foreach (var kvp in _prizeList)
        {
            orderList.Add(kvp.Key);
        }
        // Sorting the keys fixes the row order whatever the dictionary enumeration order is; only
        // the first row, the lowest order, hides its separator.
        orderList.Sort();

        // Clearing first keeps repeated UpdateUI calls from stacking rows or subscribing the
        // handler more than once.
        ClearPrize();
        var isFirst = true;
        foreach (var order in orderList)
        {
            InitPrize(order, isFirst);
            isFirst = false;
        }
    }

    void InitPrize(int order, bool isFirst)
    {
        var pch = _scpPrizeList.AddPrefab("UIPanel/HuoDong/ZhenYingZhaoJiang/PrizeScrollItem").gameObject;

        var lblNum = pch.FindCtl("Count/Value") as dfLabel;
        var lblName = pch.FindCtl("Name") as dfLabel;
        var lblScore = pch.FindCtl("Score") as dfLabel;
        var sprIcon = pch.FindCtl("Icon") as dfSprite;
        var sprStamp = pch.FindCtl("Stamp") as dfSprite;
        var ctlTake = pch.FindCtl("Take");
        var ctlSeparator = pch.FindCtl("Separator");

        ctlSeparator.SetVisible(!isFirst);

        var prizeInfo = _prizeList[order];
        var canBeTaken = false;
        var isTaken = false;
        // Example: a status of false leaves the take control active with no stamp, while true
        // shows the stamp and greys the take control.
        if (_prizeStatusList.ContainsKey(order))
        {
            canBeTaken = !_prizeStatusList[order];
            isTaken = !canBeTaken;
        }

        // _scoreGrade must hold every order in _prizeList, or the indexer throws
        // KeyNotFoundException.
        lblScore.SetText(_scoreGrade[order]);
        lblNum.SetText(prizeInfo.attachCount);
        lblName.SetText(CommonUtil.GetObjectName(prizeInfo.objectType, prizeInfo.attachType));
        CommonUtil.SetIcon(sprIcon, prizeInfo.objectType, prizeInfo.attachType);
        sprStamp.SetVisible(isTaken);
        ctlTake.SetGray(!canBeTaken);

        // Orders run from 1 to 15. Example: order 2 gives Icon2 and Take2.
        var tagIcon = (eCtlTags)((int)eCtlTags.Icon1 + order - 1);
        var tagAttach = (eCtlTags)((int)eCtlTags.Take1 + order - 1);
        sprIcon.Tag = tagIcon;
        // LuaTag carries the order so the click handler can look up the prize, or send the order
        // with the claim message.
        sprIcon.LuaTag = order;
        sprIcon.Click += CtlClickHandler;
        // The indexer is used instead of Add, so a tag left over from earlier is overwritten
        // rather than throwing.
        _clickCtls[tagIcon] = sprIcon;

        ctlTake.Tag = tagAttach;
        ctlTake.LuaTag = order;
        ctlTake.Click += CtlClickHandler;
        _clickCtls[tagAttach] = ctlTake;
    }
    #endregion

    #region ClearPrize
    void ClearPrize()
    {
        var tags = new List<eCtlTags>();
        foreach (var kvp in _clickCtls)
        {
            var tag = kvp.Key;
            // Only row tags in the Icon and Take ranges match, so Close, Left and Right stay
            // registered across refreshes.
            if ((int)eCtlTags.Icon1 <= (int)tag && (int)eCtlTags.Icon15 >= (int)tag ||
                (int)eCtlTags.Take1 <= (int)tag && (int)eCtlTags.Take15 >= (int)tag)
            {
                tags.Add(tag);
            }
        }

        // The removal runs in a second loop because a Dictionary cannot be changed while it is
        // being enumerated.
        foreach (var tag in tags)
        {
            var ctl = _clickCtls[tag];
            _clickCtls.Remove(tag);
            ctl.Click -= CtlClickHandler;
        }

        _scpPrizeList.RemoveAllControl();
    }
    #endregion

    #region CtlClickHandler
    void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)(int)ctl.Tag;
        CommonExtensions.Print.P(new object[] { "CtlClickHandler", tag });
        switch (tag)
        {
            case eCtlTags.Close:
                Clear();
                break;

            case eCtlTags.Left:
            case eCtlTags.Right:
                {
                    CommonUtil.DisplayHint("zyzj_scroll_desc");
                }
                break;

            default:
                if ((int)eCtlTags.Icon1 <= (int)tag && (int)eCtlTags.Icon15 >= (int)tag)
                {
                    var prizeInfo = _prizeList[ctl.LuaTag];
                    CommonUtil.ShowInfo(prizeInfo.objectType, prizeInfo.attachType);
                }
                else if ((int)eCtlTags.Take1 <= (int)tag && (int)eCtlTags.Take15 >= (int)tag)
                {
                    // A greyed take control marks a prize that cannot be claimed, so a click on it
                    // sends nothing.
                    if (!ctl.GetGray())
                    {
                        ZhenYingZhaoJiangUIHandle.SendMsg(eMsgEventID.eZyzjPrize, ctl.LuaTag, false);
                    }
                }
                break;
        }
    }
    #endregion
    #region ExteriorMethod

    void OnDestroy()
    {
        // Drops the static reference so Instance no longer leads to this destroyed panel.
        _wrInstance = null;

        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }

    void Clear()
    {
        // Close only removes the panel; its click handlers are unhooked in OnDestroy.
        gameObject.Destroy(false);
    }

    static WeakReference _wrInstance = null;
    public static ZhenYingZhaoJiangPrizeUIHandle Instance
    {
        get { return _wrInstance.ToOrigin<ZhenYingZhaoJiangPrizeUIHandle>(); }
    }

    public static void Create(GameObject rootGo)
    {
        var parent = rootGo.GetdfControl();
        var pnl = parent.AddPrefabConcentric("UIPanel/HuoDong/ZhenYingZhaoJiang/PrizeDetailPanel");
        // A newer panel replaces the weak reference, so Instance refers to the most recent one.
        _wrInstance = new WeakReference(pnl.AddComponent<ZhenYingZhaoJiangPrizeUIHandle>());
        // UpdateUI reads the parent handler's fields, so ZhenYingZhaoJiangUIHandle.Instance must
        // exist before Create is called.
        Instance.UpdateUI();
    }
    #endregion
}
