/// <summary>
/// Object types of the debris that the shops sell (same numbers as eObjectType): a hero's debris
/// carries the hero's type id, an equipment's debris the item's type id.
/// </summary>
public enum ObjectType
{
    ROLE_DEBRIS = 10,
    EQUIPMENT_DEBRIS = 17,
}
