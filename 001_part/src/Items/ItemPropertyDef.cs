/// <summary>
/// Item property ids by the names the configs use (a config's "max_hp" is maxHp): the values that
/// ItemProperty.itemData holds by id.
/// </summary>
public enum ItemPropertyDef
{
    maxHp = 1,
    attack = 3,
    defence = 5,
}
