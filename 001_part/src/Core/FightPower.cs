/// <summary>
/// The fight-power change popup's gate: screens with their own effects block it while open, and a
/// change of view counts as a new screen.
/// </summary>
public static class FightPower
{
    private static int _blockCount;

    public static bool IsBlocked { get { return _blockCount > 0; } }

    public static int ViewChanges { get; private set; }

    public static void popBlockOn()
    {
        _blockCount++;
    }

    public static void popBlockOff()
    {
        if (_blockCount > 0) _blockCount--;
    }

    public static void changeView()
    {
        ViewChanges++;
    }
}
