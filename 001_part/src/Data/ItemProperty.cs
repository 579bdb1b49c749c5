using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// One of the player's items as the server sent it: id, type, how many (stackable items), level and
/// experience, refine level, the lineup slot it is worn in (0 none), and its current property
/// values by property id. The config row is read from the item config.
/// </summary>
public class ItemProperty
{
    public const string ConfigName = "item_config";

    public long ID;
    public int typeID;
    public int Count = 1;
    public int Level = 1;
    public int CurExp;
    public int TopLevel;
    public int IntensifyLevel;
    public int EquipOrder;
    public Dictionary<int, object> itemData = new Dictionary<int, object>();

    private ItemConfig _config;

    public ItemConfig Config
    {
        get
        {
            if (_config == null)
            {
                _config = GetItemConfig(typeID);
            }
            return _config;
        }
    }

    /// <summary>The config row of an item type, or null (logged) when the item config has none.</summary>
    public static ItemConfig GetItemConfig(int typeId)
    {
        JObject row = JSONConfigManager.GetConfigRow(ConfigName, typeId);
        if (row == null)
        {
            Debug.LogError("ItemProperty.GetItemConfig: no item " + typeId);
            return null;
        }
        return ItemConfig.FromConfig(typeId, row);
    }

    /// <summary>The base value of property <paramref name="propertyId"/> in the config; 0 when it has none.</summary>
    public static float getConfigValueByIndex(ItemConfig config, int propertyId)
    {
        float value;
        return config != null && config.propertyList.TryGetValue(propertyId, out value) ? value : 0f;
    }

    /// <summary>The item the server sent; into <paramref name="item"/> when given (an update of an item held).</summary>
    public static ItemProperty FromMsg(long id, Dictionary<string, object> msg, ItemProperty item = null)
    {
        if (item == null) item = new ItemProperty();
        item.itemData.Clear();
        item.ID = id;
        item.typeID = msg["type_id"].ToInt();
        if (msg.ContainsKey("count")) item.Count = msg["count"].ToInt();
        if (msg.ContainsKey("level")) item.Level = msg["level"].ToInt();
        if (msg.ContainsKey("cur_exp")) item.CurExp = msg["cur_exp"].ToInt();
        item.TopLevel = msg.ContainsKey("top_level") ? msg["top_level"].ToInt() : (item.Config != null ? item.Config.topLevel : 0);
        if (msg.ContainsKey("intensify_level")) item.IntensifyLevel = msg["intensify_level"].ToInt();
        if (msg.ContainsKey("equip_order")) item.EquipOrder = msg["equip_order"].ToInt();
        if (msg.ContainsKey("item_data"))
            foreach (var kv in msg["item_data"].ToMsg()) item.itemData[int.Parse(kv.Key)] = kv.Value;
        return item;
    }
}
