using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// One row of the item config (Resources/Config/item_config.json, keyed by type id): name, icon,
/// kinds, quality (1 best), rarity, levels, talents and base property values.
/// </summary>
public class ItemConfig
{
    /// <summary>A talent of a treasure: the effect that opens at an item level.</summary>
    public class Talent
    {
        public int level;
        public int effectId;
    }

    public int typeID;
    public string name = "";
    public string icon = "";
    public int mainType;
    public int subType;
    public int quality;
    public int rarity;
    public int canUse;
    public int topLevel;
    public int itemExp;
    public int equipIndex;
    /// <summary>For a drawing: the type id of the equipment it makes.</summary>
    public int drawTypeID;
    public List<Talent> talent_list = new List<Talent>();
    /// <summary>Base property values by property id.</summary>
    public Dictionary<int, float> propertyList = new Dictionary<int, float>();

    public static ItemConfig FromConfig(int typeId, JObject row)
    {
        ItemConfig config = new ItemConfig();
        config.typeID = typeId;
        config.name = (string)row["name"] ?? "";
        config.icon = (string)row["icon"] ?? "";
        config.mainType = row["main_type"].ToInt();
        config.subType = row["sub_type"].ToInt();
        config.quality = row["quality"].ToInt();
        config.rarity = row["rarity"].ToInt();
        config.canUse = row["can_use"].ToInt();
        config.topLevel = row["top_level"].ToInt();
        config.itemExp = row["item_exp"].ToInt();
        config.equipIndex = row["equip_index"].ToInt();
        config.drawTypeID = row["draw_type_id"].ToInt();
        JArray talents = row["talent_list"] as JArray;
        if (talents != null)
        {
            foreach (JToken t in talents)
            {
                Talent talent = new Talent();
                talent.level = t["level"].ToInt();
                talent.effectId = t["effect_id"].ToInt();
                config.talent_list.Add(talent);
            }
        }
        JObject properties = row["property"] as JObject;
        if (properties != null)
        {
            foreach (KeyValuePair<string, JToken> kv in properties)
            {
                config.propertyList[int.Parse(kv.Key)] = kv.Value.ToFloat();
            }
        }
        return config;
    }
}
