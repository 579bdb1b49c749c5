/// <summary>
/// The team fight power's change popup: at a change of view it shows how much the power moved
/// since it was last shown. Screens with their own effects block it while they are open.
/// </summary>
public static class FightPower
{
    private static int _blockCount;
    private static int _shownPower;
    private static RoleProperty _shownFor;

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
        int power = GameData.roleProperty.TeamFightCapacity;
        // The first view of a login only takes the power as it is.
        if (_shownFor != GameData.roleProperty)
        {
            _shownFor = GameData.roleProperty;
            _shownPower = power;
            return;
        }
        if (_blockCount > 0 || power == _shownPower) return;
        CommonUtil.DisplayHint(CommonUtil.Strcat(StrDict.GetStr("fight_power_change"), power - _shownPower));
        _shownPower = power;
    }
}
