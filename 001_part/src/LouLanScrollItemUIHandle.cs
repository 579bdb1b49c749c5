/*
 * Builds one row of a scroll list, either a ranking entry or a reward tier, from a prefab added to
 * a scroll panel. `Create` adds the prefab, attaches this component and calls `Init` once. `Init`
 * fills the row's labels and sprites from the passed data. For reward rows it also wires click
 * handlers on the icons into `_clickCtls`. `CtlClickHandler` maps a clicked icon back to its
 * prize, and `OnDestroy` detaches every handler recorded in `_clickCtls`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataInterface;
using CommonExtensions;


public class LouLanScrollItemUIHandle:MonoBehaviour{
    private LouLanTopInfo _louLanTopInfo = null;
    private LouLanPrize _louLanPrize = null;
    /// <summary>
    /// Keyed by rank 1 to 3; the top three ranks take their background and badge sprites from these
    /// two tables.
    /// </summary>
    private Dictionary<int, string> _topListBkgSpriteNames = new Dictionary<int, string> { { 1, "first_place_panel" }, { 2, "second_place_panel" }, { 3, "third_place_panel" }};
    private Dictionary<int, string> _topListBkgSpriteNames1 = new Dictionary<int, string> { { 1, "z-1" }, { 2, "z-2" }, { 3, "z-3" } };
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags,dfControl>();
    /// <summary>
    /// Enum values double as control tags, and for the icon entries as zero-based prize indexes:
    /// Icon1 is 0, Icon2 is 1.
    /// </summary>
    enum eCtlTags {
        Icon1,
        Icon2,
        Icon3,
        Icon4,
        EndPrize,
        EndTopList,
    }
    void Awake()
    {
       
    }
    void Init(object info, bool isTopList)
    {
        var go = gameObject;
        Dictionary<eCtlTags, string> ctlDesNames;
        // Ranking rows register no clickable controls, so `ctlDesNames` stays empty on this
        // branch.
        if (isTopList)
        {//排行榜
            ctlDesNames = new Dictionary<eCtlTags, string>();
            _louLanTopInfo = info as LouLanTopInfo;
            //控件的初始化
            var rankSprite = go.FindCtl("RankSprite") as dfSprite;
            var rankBackBoard = go.FindCtl("backBoard") as dfSprite;
            var rank = _louLanTopInfo.Rank;
            var rankLabel = go.FindCtl("Rank") as dfLabel;
            // A rank here must be at least 1, because the sprite tables hold only keys 1 to 3.
            // Ranks above 3 hide the badge sprite and show the number as text instead.
            if (rank <= 3)
            {
                rankSprite.SetSpriteName(_topListBkgSpriteNames1[rank]);
                rankBackBoard.SetSpriteName(_topListBkgSpriteNames[rank]);
                rankLabel.SetVisible(false);
            }
            else
            {
                rankLabel.SetText(string.Format(StrDict.GetStr("loulan_rank"), rank));//显示排名
                rankSprite.SetVisible(false);
            }
            var iconSprite = go.FindCtl("Icon") as dfSprite;
            iconSprite.SetIcon(4, _louLanTopInfo.ShowType);
            var player = go.FindCtl("Name") as dfLabel;
            player.SetText(_louLanTopInfo.Name);
            var union = go.FindCtl("Union") as dfLabel;
            union.SetText(_louLanTopInfo.Union);//工会
            var level = go.FindCtl("Level") as dfLabel;
            level.SetText("Lv" + _louLanTopInfo.Level);
            var point = go.FindCtl("Point") as dfLabel;
            point.SetText(_louLanTopInfo.Score);
            
        }
        else
        {//奖励
            ctlDesNames = new Dictionary<eCtlTags, string>
            {
                {eCtlTags.Icon1,"Icon1"},
                {eCtlTags.Icon2,"Icon2"},
                {eCtlTags.Icon3,"Icon3"}
            };
            _louLanPrize = info as LouLanPrize;
            var ctl = this.gameObject;
            var title = ctl.FindCtl("Title") as dfLabel;//初始化奖励称呼
            // A tier covering one rank shows a single number. A range such as 4 to 10 uses the
            // two-argument string with 4 and 10.
            if (_louLanPrize.BeginRank == _louLanPrize.EndRank)
            {
                title.SetText(string.Format(StrDict.GetStr("loulan_rank"), _louLanPrize.BeginRank));
            }
            else
            {
                title.SetText(string.Format(StrDict.GetStr("loulan_rank2"), _louLanPrize.BeginRank, _louLanPrize.EndRank));
            }
            var prizeList = _louLanPrize.PrizeList;
            for (int i = 0; i < prizeList.Count; i++)
            {//初始化奖励
                var objType = prizeList[i].objectType;
                var attachType = prizeList[i].attachType;
                // Prize controls are named from 1, so prize 0 fills `Icon1`, `Des1` and `Count1`.
                var index = i + 1;
                var itemIcon = (ctl.FindCtl("Icon" + index) as dfSprite);//奖励图标
                itemIcon.SetIcon(objType, attachType);
                var itemDes = (ctl.FindCtl("Des" + index) as dfLabel);
                itemDes.SetText(CommonUtil.GetObjectName(objType, attachType));//奖励描述
                var itemCount = (ctl.FindCtl("Count" + index) as dfLabel);
                itemCount.SetText(prizeList[i].attachCount);//奖励数量
            }
        }
        // Each registered control gets its enum as a tag and is recorded in `_clickCtls`, so the
        // handler can identify it and `OnDestroy` can detach it. Adding the same key twice would
        // throw, which is why `Init` runs once per item.
        foreach (var descName in ctlDesNames)
        {
            var ctl = go.FindCtl(descName.Value);
            ctl.Tag = descName.Key;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(descName.Key, ctl);
        }
    }
    void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)(int)ctl.Tag;
        Print.P("CtlClickHandler", tag);
        switch (tag)
        {
            case eCtlTags.Icon1:
            case eCtlTags.Icon2:
            case eCtlTags.Icon3:
            case eCtlTags.Icon4:
                var index = (int)tag;
                // Skips tags past the list's end. For example, with two prizes, Icon3 has index 2
                // and shows nothing.
                if (index < _louLanPrize.PrizeList.Count)
                {
                    var prize = _louLanPrize.PrizeList[index];
                    CommonUtil.ShowInfo(prize.objectType,prize.attachType);
                }
                break;
            default:
                
                break;
        }
    }
    void OnDestroy()
    {
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }
    /// <summary>
    /// Picks the ranking or reward prefab by `isTopList`, and `info` must be a `LouLanTopInfo` or a
    /// `LouLanPrize` to match.
    /// </summary>
    public static void Create(dfScrollPanel fatherScp, object info, bool isTopList)
    {
        dfControl ctl;
        if(isTopList)
        {
            ctl = fatherScp.AddPrefab("UIPanel/LouLan/TopItem");
        }else{
            ctl = fatherScp.AddPrefab("UIPanel/LouLan/PrizeItem");
        }
        var item = ctl.AddComponent<LouLanScrollItemUIHandle>();
        item.Init(info, isTopList);
    }
}
