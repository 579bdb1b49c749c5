/// <summary>
/// The player's session with the platform SDK, filled by its callbacks to ThirdPartyAPI: sign-in
/// state, account and token, the YYB pay keys and balance rate, and the last App Store receipt.
/// </summary>
public class SDKUserInfo
{
    public bool online;
    public string token;
    public string userId;
    public string userName;

    public string yyb_pay_token;
    public string yyb_pf;
    public string yyb_pf_key;
    public string yyb_refresh_token;
    /// <summary>Platform coins per unit of an order's price.</summary>
    public float yyb_rate = 10;

    public string IOSreceipt = "";
    public string IOSreceiptMd5;
    public string IOSproductid = "";
}
