/// <summary>The weekly activeness chests: MAXCOUNT is how many there are.</summary>
public enum eWeeklyType
{
    MAXCOUNT = 4,
}
