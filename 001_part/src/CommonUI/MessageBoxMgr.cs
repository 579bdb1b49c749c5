/// <summary>Older names of the message box's button and cost kinds (the numbers of MessageBoxUIHandle.eBtnType and eCostType).</summary>
public static class MessageBoxMgr
{
    public enum MessageButtons
    {
        ButtonYESNO = (int)MessageBoxUIHandle.eBtnType.BuyCancel,
    }

    public enum MessageTips
    {
        NoTips = (int)MessageBoxUIHandle.eCostType.Common,
    }
}
