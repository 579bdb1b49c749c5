/// <summary>The growth fund's tiers (MainUIHandle.jijinConfig) as the player has claimed them.</summary>
public static class ChengZhangJiJinDetailUI
{
    /// <summary>Whether every tier is claimed: bit i+1 of GrowupFoundationRecord for each tier i.</summary>
    public static bool IsAllGot()
    {
        int record = GameData.roleProperty.GrowupFoundationRecord;
        for (int i = 0; i < MainUIHandle.jijinConfig.Count; i++)
        {
            if ((record & (1 << (i + 1))) == 0)
            {
                return false;
            }
        }
        return true;
    }
}
