using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's text table: key to text, read from Resources/Config/str_dict.json. A key with no text
/// shows as itself.
/// </summary>
public static class StrDict
{
    private static Dictionary<string, string> _texts = new Dictionary<string, string>();

    public static void Load()
    {
        _texts.Clear();
        var table = JSONConfigManager.GetConfigData("str_dict");
        if (table == null) return;
        foreach (var kv in table) _texts[kv.Key] = kv.Value.ToString();
    }

    public static string GetStr(string key)
    {
        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>The text of a key if the table holds it, else null (the GUI's localisation hook).</summary>
    public static string Lookup(string key)
    {
        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : null;
    }

    /// <summary>Name of property <paramref name="propertyId"/> of objects of the given type.</summary>
    public static string GetPropertyName(int objectType, int propertyId)
    {
        return GetStr("property_name_" + objectType + "_" + propertyId);
    }

    public static string GetObjectDesc(int objectType, int typeId)
    {
        return GetStr("object_desc_" + objectType + "_" + typeId);
    }

    public static string GetObjectDesc(ItemType objectType, int typeId)
    {
        return GetObjectDesc((int)objectType, typeId);
    }

    public static string GetCityName(int cityId)
    {
        return GetStr("city_name_" + cityId);
    }

    /// <summary>Fills <paramref name="dict"/> with the entries of the config table <paramref name="name"/>.</summary>
    public static void InitDic(Dictionary<string, string> dict, string name)
    {
        var table = JSONConfigManager.GetConfigData(name);
        if (table == null) return;
        foreach (var kv in table) dict[kv.Key] = kv.Value.ToString();
    }
}
