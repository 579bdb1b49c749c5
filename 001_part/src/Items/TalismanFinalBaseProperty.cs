using System.Collections.Generic;

/// <summary>
/// For each property a treasure shows, the property of the item config that holds its base value
/// (config talisman_final_base_property).
/// </summary>
public static class TalismanFinalBaseProperty
{
    private static Dictionary<int, int> _dict;

    public static Dictionary<int, int> FinalBasePropertyDict
    {
        get { return _dict ?? (_dict = JSONConfigManager.GetConfigData("talisman_final_base_property").ToObject<Dictionary<int, int>>()); }
    }
}
