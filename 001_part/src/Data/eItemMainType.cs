/// <summary>Main types of items (ItemConfig.mainType).</summary>
public enum eItemMainType
{
    /// <summary>A plain item: materials, tokens, drawings.</summary>
    ITEM = 1,
    /// <summary>Equipment.</summary>
    GENERAL = 2,
    /// <summary>Treasures: the talismans (horses and books) and jewellery.</summary>
    TREASURE = 3,
    /// <summary>Attack and defence cards.</summary>
    AttackDEF = 4,
}
