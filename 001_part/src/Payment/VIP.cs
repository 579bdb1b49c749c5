/// <summary>Columns of the VIP table (ServiceData[1], one row per VIP level), keyed by their number as text.</summary>
public enum VIP
{
    // The diamonds (charged gold) a level needs.
    Diamond = 1,
}
