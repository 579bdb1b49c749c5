using UnityEngine;

/// <summary>
/// The cumulative-charge page of the activities screen. Only the refresh that the charge flow
/// calls is here.
/// </summary>
public class ChongZhiLeiJiUI : MonoBehaviour
{
    /// <summary>Refreshes the page's charge totals after a charge.</summary>
    public static void RequestChongZLJMsg()
    {
        Debug.Log("ChongZhiLeiJiUI.RequestChongZLJMsg");
    }
}
