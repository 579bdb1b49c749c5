/// <summary>
/// Where a treasure's info screen is opened from: the catalogue (a type, no item), the bag, the
/// lineup (the item worn by a hero, which can be replaced), or another player's lineup (an item
/// passed in, read-only).
/// </summary>
public enum eEquipInfoEnterType
{
    TuJian = 1,
    BaoGuo = 2,
    ZhenRong = 3,
    ZhenRong2 = 4,
}
