/// <summary>How an item is used (ItemConfig.canUse).</summary>
public enum eCanUserType
{
    /// <summary>A drawing: it is made into the equipment ItemConfig.drawTypeID.</summary>
    CHANGEQUIP = 2,
}
