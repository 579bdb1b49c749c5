/// <summary>Object types of the config tables an icon or name is read from: heroes and items.</summary>
public enum ItemType
{
    eTypeCortege = 4,
    eTypeEquip = 5,
}
