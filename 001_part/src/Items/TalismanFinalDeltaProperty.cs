using System.Collections.Generic;

/// <summary>
/// For each property a treasure shows, the property of the item config that holds what one level
/// adds to it (config talisman_final_delta_property).
/// </summary>
public static class TalismanFinalDeltaProperty
{
    private static Dictionary<int, int> _dict;

    public static Dictionary<int, int> FinalDeltaPropertyDict
    {
        get { return _dict ?? (_dict = JSONConfigManager.GetConfigData("talisman_final_delta_property").ToObject<Dictionary<int, int>>()); }
    }
}
