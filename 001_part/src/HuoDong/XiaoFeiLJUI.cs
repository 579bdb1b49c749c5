/// <summary>The spend-total page of the events screen: a blank view (its content is not part of this code), and its red dot.</summary>
public static class XiaoFeiLJUI
{
    public const string ViewPath = "UIPanel/HuoDong/XiaoFeiLJPanel";

    /// <summary>Shows the page in <paramref name="content"/>; <paramref name="root"/> is the screen's parent, for popups.</summary>
    public static void Create(dfControl content, dfControl root)
    {
        content.AddPrefab(ViewPath);
    }

    /// <summary>Whether a tier reached by the gold spent is not claimed yet (the page's red dot).</summary>
    public static bool GetXiaoFeiLJState()
    {
        return HuoDongTiers.AnyClaimable("leiji_xiaofei", "gold", GameData.roleProperty.XiaoFeiLJGold, GameData.roleProperty.XiaoFeiLJRecord);
    }
}
