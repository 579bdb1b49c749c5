/// <summary>Codes shared with the game server.</summary>
public class Global_Define
{
    /// <summary>
    /// The response_type of the order replies. 134, 135 and 136 end a charge (ThirdPartyAPI counts
    /// all three as charged and shows the gold only for 135, the plain success).
    /// </summary>
    public enum GSOrderEventType
    {
        amount_err = 134,
        order_success = 135,
        order_repeated = 136,
        // Reply to the YYB balance query.
        query_yer_response = 137,
    }
}
