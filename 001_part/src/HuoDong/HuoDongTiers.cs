using Newtonsoft.Json.Linq;

/// <summary>
/// The tiers of an event's rewards: a config array, one row a tier in order, each with the amount
/// (level, gold) that reaches it; bit i of the player's record is set once tier i is claimed.
/// </summary>
public static class HuoDongTiers
{
    /// <summary>Whether a tier of <paramref name="configName"/> is reached by <paramref name="reached"/> and not claimed in <paramref name="record"/>.</summary>
    public static bool AnyClaimable(string configName, string key, int reached, int record)
    {
        JArray tiers = JSONConfigManager.GetArrayConfigData(configName);
        for (int i = 0; i < tiers.Count; i++)
        {
            if (tiers[i][key].ToInt() <= reached && (record & (1 << i)) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
