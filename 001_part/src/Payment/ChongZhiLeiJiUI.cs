using UnityEngine;

/// <summary>
/// The cumulative-charge page of the activities screen: a blank view (its content is not part of
/// this code), its red-dot state and the refresh that the charge flow calls.
/// </summary>
public class ChongZhiLeiJiUI : MonoBehaviour
{
    public const string ViewPath = "UIPanel/HuoDong/ChongZhiLeiJiPanel";

    /// <summary>Shows the page in <paramref name="content"/>; <paramref name="root"/> is the screen's parent, for popups.</summary>
    public static void Create(dfControl content, dfControl root)
    {
        content.AddPrefab(ViewPath);
    }

    /// <summary>Whether a tier reached by the gold charged is not claimed yet (the page's red dot).</summary>
    public static bool GetChongZLJState()
    {
        return HuoDongTiers.AnyClaimable("leiji_chongzhi", "gold", GameData.roleProperty.ChongZLJGold, GameData.roleProperty.ChongZLJRecord);
    }

    /// <summary>After a charge: the charge totals came with the server's data push; the red dots that rest on them are refreshed.</summary>
    public static void RequestChongZLJMsg()
    {
        MainUIHandle.MainHotDot();
    }
}
