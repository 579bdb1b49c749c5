// Stand-in of the game server, written for this project (not a rebuilt server): the answers of the
// elite cities (ZhuLu): buying fights, beginning and ending a city fight, putting a guard. Role
// properties that change go out first as a PlayerDataUpdate push. The fight data is built from
// the player's lineup (a hero's special skills from its sp_list, if it has one) and the city's
// defenders of its config (npc_list_str).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    private const string EliteCanFightCount = "60";
    private const string BuyEliteFightCount = "61";
    private static int _lastFightId;

    private static JObject RoleData(JObject player)
    {
        return (JObject)player["role"]["role_data"];
    }

    /// <summary>A PlayerDataUpdate push of the role properties with the given ids, as they are now.</summary>
    private static JObject RoleDataPush(JObject player, params string[] ids)
    {
        JObject data = new JObject();
        foreach (string id in ids) data[id] = RoleData(player)[id];
        return new JObject { ["event_id"] = (int)eMsgEventID.PlayerDataUpdate, ["role_data"] = data };
    }

    /// <summary>One more fight for gold (gold_buy_fight_count by the number bought before it, the last price repeating), up to the VIP level's purchases (column 12 of ServiceData table 1).</summary>
    private static IEnumerable<JObject> BuyFightCount(JObject request, JObject player)
    {
        JObject role = RoleData(player);
        int bought = (int?)role[BuyEliteFightCount] ?? 0;
        JArray prices = (JArray)GameConfig("gold_buy_fight_count");
        int price = (int)prices[Math.Min(bought, prices.Count - 1)];
        int cap = (int)player["service_data"]["1"][role["10"].ToString()]["12"];
        if (bought >= cap || (int)role["8"] < price)
        {
            yield return Reply(eMsgRequestType.eResEliteBuyFightCount, 1);
            yield break;
        }
        role["8"] = (int)role["8"] - price;
        role[BuyEliteFightCount] = bought + 1;
        role[EliteCanFightCount] = ((int?)role[EliteCanFightCount] ?? 0) + 1;
        yield return RoleDataPush(player, "8", EliteCanFightCount, BuyEliteFightCount);
        yield return Reply(eMsgRequestType.eResEliteBuyFightCount, 0);
    }

    /// <summary>A city fight: uses a fight left, if any; the player's lineup attacks, the role's hero being the main hero.</summary>
    private static IEnumerable<JObject> EliteFightBegin(JObject request, JObject player)
    {
        JObject role = RoleData(player);
        if (((int?)role[EliteCanFightCount] ?? 0) > 0)
        {
            role[EliteCanFightCount] = (int)role[EliteCanFightCount] - 1;
            yield return RoleDataPush(player, EliteCanFightCount);
        }
        JObject attackers = new JObject();
        foreach (JProperty slot in ((JObject)player["equip_cortege_list"]).Properties())
        {
            JObject cortege = (JObject)player["cortege_list"][slot.Value.ToString()];
            int level = (int)cortege["level"];
            JObject hero = FightHero((int)cortege["type_id"], -attackers.Count, 100 + 10 * level, 20 + level);
            if (cortege["sp_list"] != null) hero["sp_list"] = cortege["sp_list"].DeepClone();
            if ((long)slot.Value == (long)player["role_cortege"])
            {
                hero["main"] = true;
                hero["max_power"] = 300;
            }
            attackers[slot.Name] = hero;
        }
        JObject defenders = new JObject();
        string npcs = (string)GameConfig("elite_tollgate_city_config")[request["city_id"].ToString()]["npc_list_str"];
        foreach (string typeId in npcs.Split('|')) defenders[(defenders.Count + 1).ToString()] = FightHero(int.Parse(typeId), 6 + defenders.Count, 150, 15);
        JObject reply = Reply(eMsgRequestType.eResEliteFightBegin, 0);
        reply["fight_id"] = ++_lastFightId;
        reply["attackers"] = attackers;
        reply["defenders"] = defenders;
        yield return reply;
    }

    private static JObject FightHero(int typeId, int pos, int hp, int damage)
    {
        return new JObject
        {
            ["type_id"] = typeId, ["hp"] = hp, ["pos"] = pos, ["range"] = 1.5, ["speed"] = 1,
            ["attack_speed"] = 5, ["front_swing"] = 2, ["total_swing"] = 4, ["max_power"] = 100,
            ["attack"] = new JObject { ["id"] = 1, ["damage"] = damage },
            ["sp_list"] = new JObject { ["1"] = new JObject { ["id"] = 21, ["damage"] = damage * 3 } },
        };
    }

    /// <summary>A won fight takes a city nobody holds for the player (held, no guard yet); the reply carries the city.</summary>
    private static IEnumerable<JObject> EliteFightEnd(JObject request, JObject player)
    {
        JObject city = (JObject)player["city_list"][request["city_id"].ToString()];
        if ((bool)request["is_win"] && (int)city["status"] == 0) city["status"] = 1;
        JObject reply = Reply(eMsgRequestType.eResEliteFightEnd, 0);
        reply["city_id"] = request["city_id"];
        reply["city"] = city.DeepClone();
        yield return reply;
    }

    /// <summary>Puts one of the player's heroes to guard a city the player holds.</summary>
    private static IEnumerable<JObject> PutGuard(JObject request, JObject player)
    {
        JObject city = (JObject)player["city_list"][request["city_id"].ToString()];
        if ((int)city["status"] == 0 || player["cortege_list"][request["cortege_id"].ToString()] == null)
        {
            yield return Reply(eMsgRequestType.eResPutGuard, 1);
            yield break;
        }
        city["status"] = 2;
        city["guard_id"] = request["cortege_id"];
        JObject reply = Reply(eMsgRequestType.eResPutGuard, 0);
        reply["cortege_id"] = request["cortege_id"];
        yield return reply;
    }
}
