/// <summary>What the resolve altar works on: nothing chosen yet, heroes, items, or one thing to revert.</summary>
public enum eAltarType
{
    None,
    hero,
    equip,
    revert,
}
