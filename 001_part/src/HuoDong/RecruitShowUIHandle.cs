using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reveal of recruited heroes: icon and name of each. Closing it lets a batch reveal that
/// waits for it (ZhenYingZhaoJiangRushShow) show its next hero.
/// </summary>
public static class RecruitShowUIHandle
{
    public const string ViewPath = "UIPanel/HuoDong/RecruitShowPanel";
    public const string HeroRowPath = "UIPanel/HuoDong/ZhenYingZhaoJiang/CortegeScrollItem";

    public static void CreateFromOther(List<int> cortegeList)
    {
        GameObject view = CommonUtil.GetDfControl(ViewPath).gameObject;
        dfScrollPanel list = view.FindCtl("List") as dfScrollPanel;
        foreach (int typeId in cortegeList)
        {
            AddHero(list, typeId);
        }
        view.FindCtl("CloseBtn").Click += (ctl, args) => Close(view);
    }

    /// <summary>A row of <paramref name="list"/> with the hero's icon and its name in its quality's colour.</summary>
    public static void AddHero(dfScrollPanel list, int typeId)
    {
        dfSprite icon = list.AddPrefab(HeroRowPath) as dfSprite;
        dfLabel name = icon.gameObject.FindCtl("Name/Value") as dfLabel;
        CommonUtil.SetIcon(icon, (int)eFeatureTableType.Cortege, typeId);
        name.SetText(CommonUtil.GetObjectName((int)eFeatureTableType.Cortege, typeId));
        CommonUtil.SetRewardNameColor(name, (int)eFeatureTableType.Cortege, typeId);
    }

    private static void Close(GameObject view)
    {
        view.Destroy();
        ZhenYingZhaoJiangRushShow rushShow = ZhenYingZhaoJiangRushShow.Instance;
        if (rushShow != null)
        {
            rushShow.ShowCortege();
        }
    }
}
