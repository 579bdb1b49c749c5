/// <summary>The kind of screen a source list was opened from.</summary>
public enum eClickType
{
    Talisman,
}
