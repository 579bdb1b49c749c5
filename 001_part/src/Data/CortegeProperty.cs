using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// One of the player's heroes as the server sent it: id, type, level and advance level. The config
/// row is read from the hero config.
/// </summary>
public class CortegeProperty
{
    public const string ConfigName = "cortege_config";

    public long ID;
    public int typeID;
    public int Level = 1;
    public int AdvanceLevel;

    private CortegeConfig _config;

    public CortegeConfig Config
    {
        get
        {
            if (_config == null)
            {
                _config = GetCortegeConfig(typeID);
            }
            return _config;
        }
    }

    /// <summary>The config row of a hero type, or null (logged) when the hero config has none.</summary>
    public static CortegeConfig GetCortegeConfig(int typeId)
    {
        JObject row = JSONConfigManager.GetConfigRow(ConfigName, typeId);
        if (row == null)
        {
            Debug.LogError("CortegeProperty.GetCortegeConfig: no hero " + typeId);
            return null;
        }
        return CortegeConfig.FromConfig(typeId, row);
    }

    /// <summary>The hero the server sent; into <paramref name="cortege"/> when given (an update of a hero held).</summary>
    public static CortegeProperty FromMsg(long id, Dictionary<string, object> msg, CortegeProperty cortege = null)
    {
        if (cortege == null) cortege = new CortegeProperty();
        cortege.ID = id;
        cortege.typeID = msg["type_id"].ToInt();
        if (msg.ContainsKey("level")) cortege.Level = msg["level"].ToInt();
        if (msg.ContainsKey("advance_level")) cortege.AdvanceLevel = msg["advance_level"].ToInt();
        return cortege;
    }
}
