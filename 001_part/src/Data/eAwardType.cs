/// <summary>Object types of the daily and weekly task prizes: an item, gold or silver.</summary>
public enum eAwardType
{
    PROP = 5,
    GOLD = 11,
    SILVER = 12,
}
