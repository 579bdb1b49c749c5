using UnityEngine;

/// <summary>
/// The cumulative-charge page of the activities screen: tiers of gold charged (config
/// leiji_chongzhi). The page, its red-dot state and the refresh that the charge flow calls.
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

    /// <summary>Refreshes the page's charge totals after a charge.</summary>
    public static void RequestChongZLJMsg()
    {
        Debug.Log("ChongZhiLeiJiUI.RequestChongZLJMsg");
    }
}
