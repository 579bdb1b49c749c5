using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Config tables, read once from Resources/Config/&lt;name&gt;.json: an object table or an array
/// table. A missing table is null.
/// </summary>
public static class JSONConfigManager
{
    private static Dictionary<string, JToken> _tables = new Dictionary<string, JToken>();

    private static JToken Load(string name)
    {
        JToken table;
        if (_tables.TryGetValue(name, out table)) return table;
        string path = Path.Combine(EngineHost.ResourcesPath, "Config", name + ".json");
        table = File.Exists(path) ? JToken.Parse(File.ReadAllText(path)) : null;
        _tables[name] = table;
        return table;
    }

    public static JObject GetConfigData(string name)
    {
        return Load(name) as JObject;
    }

    /// <summary>The row of an object table under a number key, or null.</summary>
    public static JObject GetConfigRow(string name, int key)
    {
        var table = GetConfigData(name);
        return table == null ? null : table[key.ToString()] as JObject;
    }

    public static JArray GetArrayConfigData(string name)
    {
        return Load(name) as JArray;
    }

    public static void Clear()
    {
        _tables.Clear();
    }
}
