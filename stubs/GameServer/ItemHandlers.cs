// Stand-in of the game server, written for this project (not a rebuilt server): the answers of the
// treasure screens (talisman upgrade and refine, jewellery upgrade), the equipment picker, the
// resolve altar and buying silver. What they change goes out first as a PlayerDataUpdate push
// (gold, silver, the items and heroes changed or gone). Levels, costs and property gains are read
// from the game's own configs, which the build copies beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    private const int HammerType = 1090016;
    /// <summary>What a quality-1 talisman's refine takes, by sub type (the other qualities take copies of the talisman).</summary>
    private static readonly Dictionary<int, int> RefineMaterials = new Dictionary<int, int> { { 5, 1090021 }, { 6, 1090020 } };
    /// <summary>The silver a resolved hero or item, or a revert, gives.</summary>
    private const int ResolveSilver = 1000;

    /// <summary>A config table of the client's Resources/Config, read as the client reads it.</summary>
    private static JToken GameConfig(string name)
    {
        return JToken.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Config", name + ".json")));
    }

    private static JObject Items(JObject player) { return (JObject)player["item_list"]; }

    private static JObject ItemRow(JObject item) { return (JObject)GameConfig("item_config")[item["type_id"].ToString()]; }

    private static int Field(JToken item, string key, int none) { return item[key] == null ? none : (int)item[key]; }

    private static int Silver(JObject player) { return (int)player["role"]["role_data"]["9"]; }

    private static void AddSilver(JObject player, int silver) { player["role"]["role_data"]["9"] = Silver(player) + silver; }

    /// <summary>A PlayerDataUpdate push of gold, silver, the items and heroes given whole, and those gone.</summary>
    private static JObject ItemPush(JObject player, IEnumerable<string> items, IEnumerable<string> removedItems,
        IEnumerable<string> heroes = null, IEnumerable<string> removedHeroes = null)
    {
        JObject push = RoleDataPush(player, "8", "9");
        push["item_list"] = new JObject(items.Select(id => new JProperty(id, Items(player)[id].DeepClone())));
        push["removed_items"] = new JArray(removedItems.Select(long.Parse));
        push["cortege_list"] = new JObject((heroes ?? new string[0]).Select(id => new JProperty(id, player["cortege_list"][id].DeepClone())));
        push["removed_corteges"] = new JArray((removedHeroes ?? new string[0]).Select(long.Parse));
        return push;
    }

    /// <summary>
    /// Takes <paramref name="count"/> unworn items of the type (stacks or single ones) but
    /// <paramref name="except"/>; false, taking nothing, when there are fewer.
    /// </summary>
    private static bool TakeItems(JObject player, int typeId, int count, string except, List<string> changed, List<string> removed)
    {
        List<JProperty> stacks = Items(player).Properties()
            .Where(p => Field(p.Value, "type_id", 0) == typeId && p.Name != except && Field(p.Value, "equip_order", 0) == 0).ToList();
        if (stacks.Sum(p => Field(p.Value, "count", 1)) < count) return false;
        foreach (JProperty p in stacks)
        {
            if (count == 0) break;
            int take = Math.Min(count, Field(p.Value, "count", 1));
            count -= take;
            if (take == Field(p.Value, "count", 1)) { removed.Add(p.Name); p.Remove(); }
            else { p.Value["count"] = Field(p.Value, "count", 1) - take; changed.Add(p.Name); }
        }
        return true;
    }

    /// <summary>Adds <paramref name="levels"/> levels' gains (the delta properties of the item config) to the item's property values.</summary>
    private static void AddLevelGains(JObject item, int levels)
    {
        if (levels == 0) return;
        JObject deltas = (JObject)GameConfig("talisman_final_delta_property");
        JObject property = (JObject)ItemRow(item)["property"];
        foreach (JProperty p in ((JObject)item["item_data"]).Properties())
            if (deltas[p.Name] != null && property[deltas[p.Name].ToString()] != null)
                p.Value = (double)p.Value + (double)property[deltas[p.Name].ToString()] * levels;
    }

    private static IEnumerable<JObject> JewellerUpGrade(JObject request, JObject player)
    {
        return UpgradeJewellery(request, player, eMsgRequestType.eRequFusion);
    }

    private static IEnumerable<JObject> EquipItemUpgrade(JObject request, JObject player)
    {
        return UpgradeJewellery(request, player, eMsgRequestType.eMsgRequestTypeEquipItemUpgrade);
    }

    /// <summary>One level for silver and hammers (config jewellery_upgrade_cost); refused (1) at the top level or when either is short.</summary>
    private static IEnumerable<JObject> UpgradeJewellery(JObject request, JObject player, eMsgRequestType replyType)
    {
        string id = request["id"].ToString();
        JObject item = (JObject)Items(player)[id];
        JObject row = ItemRow(item);
        int level = Field(item, "level", 1);
        List<string> changed = new List<string> { id }, removed = new List<string>();
        if (level >= Field(item, "top_level", (int)row["top_level"]))
        {
            return new[] { Reply(replyType, 1) };
        }
        JToken cost = GameConfig("jewellery_upgrade_cost")[row["rarity"].ToString()];
        int silver = (int)cost["silver"][level - 1];
        if (Silver(player) < silver || !TakeItems(player, HammerType, (int)cost["item"][level - 1], null, changed, removed))
        {
            return new[] { Reply(replyType, 1) };
        }
        AddSilver(player, -silver);
        item["level"] = level + 1;
        AddLevelGains(item, 1);
        return new[] { ItemPush(player, changed, removed), Reply(replyType, 0) };
    }

    /// <summary>Row <paramref name="column"/> of a talisman level (config talisman_upgrade_cost).</summary>
    private static int TalismanLevel(JObject row, int level, string column)
    {
        return (int)GameConfig("talisman_upgrade_cost")[row["sub_type"].ToString()][row["rarity"].ToString()][column][level - 1];
    }

    /// <summary>
    /// Feeds the materials of item_list to the talisman: their exp (own exp, exp held and the exp of
    /// their levels) levels it up to its top level, each exp point costing its level's silver rate;
    /// the materials are gone.
    /// </summary>
    private static IEnumerable<JObject> TalismanStrenghten(JObject request, JObject player)
    {
        string id = request["talisman_id"].ToString();
        JObject item = (JObject)Items(player)[id];
        JObject row = ItemRow(item);
        List<string> removed = new List<string>();
        int exp = 0;
        foreach (JProperty m in ((JObject)request["item_list"]).Properties())
        {
            string materialId = m.Value["id"].ToString();
            JObject material = (JObject)Items(player)[materialId];
            JObject materialRow = ItemRow(material);
            exp += Field(materialRow, "item_exp", 0) + Field(material, "cur_exp", 0);
            for (int l = 1; l < Field(material, "level", 1); l++) exp += TalismanLevel(materialRow, l, "exp");
            Items(player).Remove(materialId);
            removed.Add(materialId);
        }
        int level = Field(item, "level", 1), oldLevel = level, curExp = Field(item, "cur_exp", 0), silver = 0;
        int topLevel = Field(item, "top_level", (int)row["top_level"]);
        while (exp > 0 && level < topLevel)
        {
            int take = Math.Min(exp, TalismanLevel(row, level, "exp") - curExp);
            silver += take * TalismanLevel(row, level, "money_rate");
            exp -= take;
            curExp += take;
            if (curExp == TalismanLevel(row, level, "exp")) { level++; curExp = 0; }
        }
        item["level"] = level;
        item["cur_exp"] = curExp;
        AddLevelGains(item, level - oldLevel);
        AddSilver(player, -silver);
        return new[] { ItemPush(player, new[] { id }, removed), Reply(eMsgRequestType.eRequest_Talisman_Upgrade, 0) };
    }

    /// <summary>One refine level (config talisman_intensify_cost) for silver and materials; the answer's response_type is a string.</summary>
    private static IEnumerable<JObject> TalismanRefine(JObject request, JObject player)
    {
        string id = request["id"].ToString();
        JObject item = (JObject)Items(player)[id];
        JObject row = ItemRow(item);
        int quality = (int)row["quality"], subType = (int)row["sub_type"], level = Field(item, "intensify_level", 0);
        JToken cost = GameConfig("talisman_intensify_cost")[subType.ToString()][quality - 1][level.ToString()];
        int material = quality == 1 ? RefineMaterials[subType] : (int)item["type_id"];
        List<string> changed = new List<string> { id }, removed = new List<string>();
        JObject reply = Reply((eMsgRequestType)167, 0);
        if (Silver(player) < (int)cost["need_money"] || !TakeItems(player, material, (int)cost["need_item"], id, changed, removed))
        {
            reply["response_type"] = "1";
            return new[] { reply };
        }
        AddSilver(player, -(int)cost["need_money"]);
        item["intensify_level"] = level + 1;
        reply["response_type"] = "0";
        return new[] { ItemPush(player, changed, removed), reply };
    }

    /// <summary>Wears the item in the lineup slot "order"; the item of its kind worn there is taken off.</summary>
    private static IEnumerable<JObject> EquipChange(JObject request, JObject player)
    {
        string id = request["id"].ToString();
        int order = (int)request["order"];
        int kind = (int)ItemRow((JObject)Items(player)[id])["equip_index"];
        List<string> changed = new List<string> { id };
        foreach (JProperty p in Items(player).Properties())
        {
            if (Field(p.Value, "equip_order", 0) == order && Field(ItemRow((JObject)p.Value), "equip_index", 0) == kind)
            {
                p.Value["equip_order"] = 0;
                changed.Add(p.Name);
            }
        }
        Items(player)[id]["equip_order"] = order;
        return new[] { ItemPush(player, changed, new string[0]), Reply(eMsgRequestType.eMsgRequestTypeEquipCortegeAttributesReset, 0) };
    }

    /// <summary>The answer of the altar with its prize, silver.</summary>
    private static JObject AltarReply(eMsgRequestType requestType, int silver)
    {
        JObject reply = Reply(requestType, 0);
        reply["prize_list"] = new JObject { ["1"] = new JObject { ["object_type"] = 12, ["attach_type"] = 0, ["attach_count"] = silver } };
        return reply;
    }

    /// <summary>The heroes (type 1) or items (type 2) of id_list are gone, each for ResolveSilver.</summary>
    private static IEnumerable<JObject> Resolve(JObject request, JObject player)
    {
        bool heroes = (int)request["type"] == 1;
        List<string> ids = ((JObject)request["id_list"]).Properties().Select(p => p.Value.ToString()).ToList();
        foreach (string id in ids) ((JObject)player[heroes ? "cortege_list" : "item_list"]).Remove(id);
        AddSilver(player, ResolveSilver * ids.Count);
        JObject push = heroes ? ItemPush(player, new string[0], new string[0], null, ids) : ItemPush(player, new string[0], ids);
        return new[] { push, AltarReply(eMsgRequestType.eMsgRequestTypeResolve, ResolveSilver * ids.Count) };
    }

    /// <summary>
    /// The hero (object_type 4) or item "id" goes back to level 1; an item also to no exp, no refine
    /// and its config's base values. It gives ResolveSilver.
    /// </summary>
    private static IEnumerable<JObject> Revert(JObject request, JObject player)
    {
        string id = request["id"].ToString();
        AddSilver(player, ResolveSilver);
        JObject push;
        if ((int)request["object_type"] == 4)
        {
            player["cortege_list"][id]["level"] = 1;
            push = ItemPush(player, new string[0], new string[0], new[] { id });
        }
        else
        {
            JObject item = (JObject)Items(player)[id];
            JObject bases = (JObject)GameConfig("talisman_final_base_property");
            JObject property = (JObject)ItemRow(item)["property"];
            item["level"] = 1;
            item["cur_exp"] = 0;
            item["intensify_level"] = 0;
            foreach (JProperty p in ((JObject)item["item_data"]).Properties())
                p.Value = property[bases[p.Name] == null ? p.Name : bases[p.Name].ToString()] ?? 0;
            push = ItemPush(player, new[] { id }, new string[0]);
        }
        return new[] { push, AltarReply(eMsgRequestType.eMsgRequestTypeRevert, ResolveSilver) };
    }

    /// <summary>Silver for gold at the price of the config buy_silver; refused (1) when the gold is short.</summary>
    private static IEnumerable<JObject> BuySilver(JObject request, JObject player)
    {
        JObject price = (JObject)GameConfig("buy_silver");
        JObject roleData = (JObject)player["role"]["role_data"];
        if ((int)roleData["8"] < (int)price["gold"])
        {
            return new[] { Reply(eMsgRequestType.eMsgRequestTypeBuySilver, 1) };
        }
        roleData["8"] = (int)roleData["8"] - (int)price["gold"];
        AddSilver(player, (int)price["silver"]);
        return new[] { ItemPush(player, new string[0], new string[0]), Reply(eMsgRequestType.eMsgRequestTypeBuySilver, 0) };
    }
}
