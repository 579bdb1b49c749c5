/// <summary>Object type of a player's portrait (show type): it is a hero's type id, so the hero config holds its icon.</summary>
public enum eShowObjeceType
{
    ShowType = 4,
}
