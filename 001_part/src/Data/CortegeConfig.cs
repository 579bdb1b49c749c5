using Newtonsoft.Json.Linq;

/// <summary>
/// One row of the hero config (Resources/Config/cortege_config.json, keyed by type id): name, icon,
/// quality (1 best), rarity, and the type id of the hero it is a form of (whose icon it shows).
/// </summary>
public class CortegeConfig
{
    public string name = "";
    public string icon = "";
    public int quality;
    public int rarity;
    public int baseTypeID;

    public static CortegeConfig FromConfig(int typeId, JObject row)
    {
        CortegeConfig config = new CortegeConfig();
        config.name = (string)row["name"] ?? "";
        config.icon = (string)row["icon"] ?? "";
        config.quality = row["quality"].ToInt();
        config.rarity = row["rarity"].ToInt();
        config.baseTypeID = row["base_type_id"] == null ? typeId : row["base_type_id"].ToInt();
        return config;
    }
}
