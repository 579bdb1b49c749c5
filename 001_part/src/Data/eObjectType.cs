/// <summary>
/// Object types of prizes and goods: what the attach type of a prize is the type id of.
/// 5 an item (item config), 10 a hero's debris (hero config), 17 an item's debris (item config).
/// </summary>
public enum eObjectType
{
    Item = 5,
    Debri = 10,
    StarDebri = 17,
}
