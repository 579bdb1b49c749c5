/// <summary>Message box kinds by purpose, as numbers of MessageBoxUIHandle's button and cost kinds.</summary>
public enum MsgBoxType
{
    /// <summary>No cost line.</summary>
    eMsgBox_NULL = 0,
    /// <summary>Going to buy silver: OK and Cancel.</summary>
    eMsgBox_BUY_SILVER = (int)MessageBoxUIHandle.eBtnType.BuyCancel,
}
