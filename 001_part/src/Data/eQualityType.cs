/// <summary>Qualities of items and heroes (ItemConfig.quality, CortegeConfig.quality); 1 is the best.</summary>
public enum eQualityType
{
    WEAPON_GREEN = 4,
}
