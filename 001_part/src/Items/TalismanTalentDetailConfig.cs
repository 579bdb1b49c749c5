using System.Collections.Generic;

/// <summary>The treasures' talents by effect id, from the config talisman_talent_detail.</summary>
public static class TalismanTalentDetailConfig
{
    private static Dictionary<int, TalismanTalentData> _dic;

    public static Dictionary<int, TalismanTalentData> talismanDic
    {
        get { return _dic ?? (_dic = JSONConfigManager.GetConfigData("talisman_talent_detail").ToObject<Dictionary<int, TalismanTalentData>>()); }
    }
}
