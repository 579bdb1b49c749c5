// Stand-in of the game server, written for this project (not a rebuilt server): the answers of the
// hero visit (player.json "sangumaolu"): its state, starting a visit for soul, claiming its reward,
// buying another visit for gold. The stand-in keeps no clock for the visit: the client counts the
// 300 seconds down, and a started visit can be claimed; its claim gives the reward of
// "sangumaolu" (the visited hero's debris, an item and silver).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    private const string Soul = "27";
    /// <summary>Gold of the first, second and third purchase of a day.</summary>
    private static readonly int[] VisitPrices = { 100, 200, 300 };

    private static JObject VisitData(JObject player, eMsgRequestType requestType, int type)
    {
        JObject visit = (JObject)player["sangumaolu"];
        JObject reply = Reply(requestType, 0);
        if (type != 0) reply["type"] = type;
        foreach (string key in new[] { "can_count", "last_visit_time", "last_visit_type_id", "today_already_buy_count" }) reply[key] = visit[key];
        reply["cur_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return reply;
    }

    private static IEnumerable<JObject> SangumaoluData(JObject request, JObject player)
    {
        yield return VisitData(player, eMsgRequestType.sangumaoluData, 0);
    }

    /// <summary>
    /// type 1 starts a visit of the hero type_id for soul (the client's rule for the sample heroes:
    /// the archer, rarity 120, 100; the others, rarity 135, 200); type 2 claims the started visit.
    /// </summary>
    private static IEnumerable<JObject> SangumaoluVisit(JObject request, JObject player)
    {
        JObject visit = (JObject)player["sangumaolu"];
        JObject role = RoleData(player);
        int type = (int)request["type"];
        if (type == 1)
        {
            int cost = (int)request["type_id"] == 110030001 ? 100 : 200;
            if ((int)visit["can_count"] == 0 || (int)role[Soul] < cost)
            {
                yield return Reply(eMsgRequestType.sangumaoluVisit, 1);
                yield break;
            }
            role[Soul] = (int)role[Soul] - cost;
            visit["can_count"] = (int)visit["can_count"] - 1;
            visit["last_visit_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            visit["last_visit_type_id"] = request["type_id"];
            yield return RoleDataPush(player, Soul);
            yield return VisitData(player, eMsgRequestType.sangumaoluVisit, 1);
            yield break;
        }
        if ((int)visit["last_visit_type_id"] == 0)
        {
            yield return Reply(eMsgRequestType.sangumaoluVisit, 1);
            yield break;
        }
        JObject reward = (JObject)visit["reward"];
        List<string> items = new List<string>(), heroes = new List<string>();
        Grant(player, new JObject { ["object_type"] = 10, ["attach_type"] = visit["last_visit_type_id"], ["attach_count"] = reward["debris_count"] }, items, heroes);
        Grant(player, new JObject { ["object_type"] = 5, ["attach_type"] = reward["item_type_id"], ["attach_count"] = reward["item_count"] }, items, heroes);
        Grant(player, new JObject { ["object_type"] = 12, ["attach_type"] = 0, ["attach_count"] = reward["silver_count"] }, items, heroes);
        visit["last_visit_type_id"] = 0;
        yield return GrantPush(player, items, heroes);
        JObject reply = Reply(eMsgRequestType.sangumaoluVisit, 0);
        reply["type"] = 2;
        reply.Merge(reward);
        yield return reply;
    }

    /// <summary>One more visit for gold, when none is left: at most three a day, each unlocked by a VIP level (column 32 of ServiceData table 1).</summary>
    private static IEnumerable<JObject> SangumaoluBuy(JObject request, JObject player)
    {
        JObject visit = (JObject)player["sangumaolu"];
        JObject role = RoleData(player);
        int bought = (int)visit["today_already_buy_count"];
        int unlocked = (int)player["service_data"]["1"][role["10"].ToString()]["32"];
        if ((int)visit["can_count"] != 0 || bought >= Math.Min(unlocked, VisitPrices.Length) || (int)role["8"] < VisitPrices[bought])
        {
            yield return Reply(eMsgRequestType.sangumaoluBuy, 1);
            yield break;
        }
        role["8"] = (int)role["8"] - VisitPrices[bought];
        visit["today_already_buy_count"] = bought + 1;
        visit["can_count"] = 1;
        yield return RoleDataPush(player, "8");
        yield return VisitData(player, eMsgRequestType.sangumaoluBuy, 0);
    }
}
