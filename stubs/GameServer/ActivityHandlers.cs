// Stand-in of the game server, written for this project (not a rebuilt server): the answers of the
// events and daily tasks: the new player's roulette, the daily tasks and weekly chests
// (player.json "daily_task"), the faction recruit event ("zyzj"), the exchange page ("exchange")
// and the GGZJ buff shop ("ggzj"). What changes in the role, items and heroes goes out first as a
// PlayerDataUpdate push. Prizes come from the game's configs and ServiceData; the recruit event's
// tiers and heroes are this server's own, below. Days are the game's (UTC+8).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    private const long DaySecs = 86400;
    private const long ZoneSecs = 8 * 3600;
    private static readonly Random Rng = new Random();

    /// <summary>The recruit event: its dynasty (epochStatus), picks a day, gold a pick, score a pick and tiers.</summary>
    private const int ZyzjDynasty = 3, ZyzjChancePerDay = 20, ZyzjCost = 40, ZyzjScorePerPick = 10, ZyzjTiers = 15;
    /// <summary>The heroes a recruit draws from.</summary>
    private static readonly int[] ZyzjHeroes = { 110012000, 110012001, 110020001, 110020002, 110030001 };
    /// <summary>The exchange page's refreshes: the items a source or a target turns to, in turn.</summary>
    private static readonly int[] ExchangeSources = { 1100003, 1090020, 1080001 };
    private static readonly int[] ExchangeTargets = { 1100002, 1110001, 1110002, 1010001 };
    private const int GGZJRefreshCost = 200;

    private static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    private static long GameDay(long time) { return (time + ZoneSecs) / DaySecs; }

    /// <summary>Gives a prize {object_type, attach_type, attach_count}: gold (11), silver (12), an item (5), a hero (4) or a hero's debris (10, kept in debris_list by hero type).</summary>
    private static void Grant(JObject player, JToken prize, List<string> items, List<string> heroes)
    {
        JObject role = RoleData(player);
        int count = (int)prize["attach_count"];
        switch ((int)prize["object_type"])
        {
            case 11: role["8"] = (int)role["8"] + count; break;
            case 12: AddSilver(player, count); break;
            case 5: items.Add(NewEntry(Items(player), new JObject { ["type_id"] = prize["attach_type"], ["count"] = count })); break;
            case 4: heroes.Add(NewEntry((JObject)player["cortege_list"], new JObject { ["type_id"] = prize["attach_type"], ["level"] = 1 })); break;
            case 10:
                JObject debris = (JObject)player["debris_list"];
                string hero = prize["attach_type"].ToString();
                debris[hero] = ((int?)debris[hero] ?? 0) + count;
                break;
        }
    }

    private static string NewEntry(JObject list, JObject entry)
    {
        string id = (list.Properties().Select(p => long.Parse(p.Name)).DefaultIfEmpty(0).Max() + 1).ToString();
        list[id] = entry;
        return id;
    }

    /// <summary>The push of the prizes granted, with the role properties <paramref name="ids"/> too.</summary>
    private static JObject GrantPush(JObject player, List<string> items, List<string> heroes, params string[] ids)
    {
        JObject push = ItemPush(player, items, new string[0], heroes);
        foreach (string id in ids) push["role_data"][id] = RoleData(player)[id];
        return push;
    }

    // ---- roulette: one spin a game day for the first seven days from the role's creation day ----

    /// <summary>
    /// Draws a reward not taken yet (ServiceData 11) and gives it: role property 47 keeps the index
    /// drawn on day n as its n-th decimal digit (from 0), 48 the time of the spin. Refused (1) when
    /// spun today, after day 7 or with every day used.
    /// </summary>
    private static IEnumerable<JObject> Roulette(JObject request, JObject player)
    {
        JObject role = RoleData(player);
        long now = Now();
        int record = (int)role["47"];
        long day = GameDay(now) - GameDay((long)player["role"]["create_time"]);
        if ((int)role["48"] != 0 && GameDay((int)role["48"]) == GameDay(now) || day > 6 || record / 1000000 != 0)
        {
            yield return Reply(eMsgRequestType.eMsgRoulette, 1);
            yield break;
        }
        List<int> left = Enumerable.Range(1, 9).Where(i => !record.ToString().Contains((char)('0' + i))).ToList();
        int index = left[Rng.Next(left.Count)];
        role["47"] = record + index * (int)Math.Pow(10, day);
        role["48"] = now;
        JToken prize = player["service_data"]["11"][index.ToString()]["prize_info"];
        List<string> items = new List<string>(), heroes = new List<string>();
        Grant(player, prize, items, heroes);
        yield return GrantPush(player, items, heroes, "47", "48");
        JObject reply = Reply(eMsgRequestType.eMsgRoulette, 0);
        reply["random_index"] = index;
        reply["prize_list"] = new JObject { ["1"] = prize.DeepClone() };
        yield return reply;
    }

    // ---- daily tasks and weekly chests (configs daily_task_prize and weekly_prize) ----

    private static IEnumerable<JObject> DailyWeeklyState(JObject request, JObject player)
    {
        JObject state = (JObject)player["daily_task"];
        JObject reply = Reply(eMsgRequestType.REQ_GET_DAILY_WEEKLY_STATUS, 0);
        foreach (string key in new[] { "activeness", "daily", "weekly" }) reply[key] = state[key].DeepClone();
        yield return reply;
    }

    /// <summary>Claims a claimable task (type from 1): its activeness, which may make chests claimable, and its prizes.</summary>
    private static IEnumerable<JObject> DailyTaskPrize(JObject request, JObject player)
    {
        JObject state = (JObject)player["daily_task"];
        JToken task = state["daily"][request["type"].ToString()];
        if (task == null || (int)task["status"] != 2)
        {
            yield return Reply(eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE, 1);
            yield break;
        }
        task["status"] = 3;
        JToken config = GameConfig("daily_task_prize")[(int)request["type"] - 1];
        state["activeness"] = (int)state["activeness"] + (int)config["activeness"];
        JArray chests = (JArray)GameConfig("weekly_prize");
        for (int i = 0; i < chests.Count; i++)
        {
            JToken chest = state["weekly"][(i + 1).ToString()];
            if ((int)chest == 1 && (int)state["activeness"] >= (int)chests[i]["activeness"]) state["weekly"][(i + 1).ToString()] = 2;
        }
        foreach (JObject line in DailyPrizes(player, config, eMsgRequestType.REQ_GET_DAILY_TASK_PRIZE, request["type"])) yield return line;
    }

    /// <summary>Opens a claimable weekly chest (type from 1).</summary>
    private static IEnumerable<JObject> DailyWeeklyPrize(JObject request, JObject player)
    {
        JObject weekly = (JObject)player["daily_task"]["weekly"];
        string type = request["type"].ToString();
        if (weekly[type] == null || (int)weekly[type] != 2)
        {
            yield return Reply(eMsgRequestType.REQ_GET_WEEKLY_PRIZE, 1);
            yield break;
        }
        weekly[type] = 3;
        foreach (JObject line in DailyPrizes(player, GameConfig("weekly_prize")[int.Parse(type) - 1], eMsgRequestType.REQ_GET_WEEKLY_PRIZE, request["type"])) yield return line;
    }

    /// <summary>Gives the prize_list of the config row: the push, then the reply.</summary>
    private static IEnumerable<JObject> DailyPrizes(JObject player, JToken config, eMsgRequestType replyType, JToken type)
    {
        List<string> items = new List<string>(), heroes = new List<string>();
        foreach (JToken prize in config["prize_list"]) Grant(player, prize, items, heroes);
        yield return GrantPush(player, items, heroes);
        JObject reply = Reply(replyType, 0);
        reply["t_type"] = type;
        yield return reply;
    }

    // ---- the faction recruit event ----

    private static JObject ZyzjPrize(int order)
    {
        JObject prize = order % 3 == 1 ? new JObject { ["object_type"] = 11, ["attach_type"] = 0, ["attach_count"] = 50 * order }
            : order % 3 == 2 ? new JObject { ["object_type"] = 12, ["attach_type"] = 0, ["attach_count"] = 10000 * order }
            : new JObject { ["object_type"] = 5, ["attach_type"] = 1090016, ["attach_count"] = order };
        prize["attach_level"] = 0;
        return prize;
    }

    /// <summary>A reply of the recruit event: its config, tiers and heroes, and the player's state.</summary>
    private static JObject ZyzjReply(JObject player, eMsgRequestType replyType)
    {
        JObject zyzj = (JObject)player["zyzj"];
        JObject tiers = new JObject(Enumerable.Range(1, ZyzjTiers).Select(order => new JProperty(order.ToString(), new JObject
        {
            ["order"] = order, ["score"] = 100 * order, ["prize_list"] = new JObject { ["1"] = ZyzjPrize(order) },
        })));
        JObject plus = new JObject
        {
            ["config"] = new JObject
            {
                ["dynasty"] = ZyzjDynasty, ["chance_per_day"] = ZyzjChancePerDay, ["cost_per_pick"] = ZyzjCost,
                ["free_wait_time"] = player["service_data"]["10"]["free_wait_time"], ["chance_limit_flag"] = true,
            },
            ["prize"] = tiers,
            ["cortege"] = new JObject(ZyzjHeroes.Select((id, i) => new JProperty((i + 1).ToString(), id))),
            ["data"] = new JObject
            {
                ["score"] = zyzj["score"], ["cortege"] = zyzj["cortege"], ["pay_count"] = zyzj["pay_count"],
                ["pick_time"] = RoleData(player)["72"], ["take_prize"] = zyzj["take_prize"].DeepClone(),
            },
        };
        JObject reply = Reply(replyType, 0);
        reply["plus_data"] = plus;
        return reply;
    }

    private static IEnumerable<JObject> ZyzjInfo(JObject request, JObject player)
    {
        yield return ZyzjReply(player, eMsgRequestType.msg_request_zyzj_get_info);
    }

    /// <summary>
    /// flag 1 recruits one hero, flag 2 ten: the free pick when its wait is over (property 72 is its
    /// time), the others for gold and a pick of the day (71) each; each hero scores, reaching tiers.
    /// Refused (1) without the picks or the gold.
    /// </summary>
    private static IEnumerable<JObject> ZyzjRush(JObject request, JObject player)
    {
        JObject role = RoleData(player);
        JObject zyzj = (JObject)player["zyzj"];
        long now = Now();
        int picks = (int)request["flag"] == 2 ? 10 : 1;
        bool free = now - (int)role["72"] >= (int)player["service_data"]["10"]["free_wait_time"];
        int paid = free ? picks - 1 : picks;
        int gold = ZyzjCost * paid;
        if ((int)role["71"] < paid || (int)role["8"] < gold)
        {
            yield return Reply(eMsgRequestType.msg_request_zyzj_get_data, 1);
            yield break;
        }
        role["71"] = (int)role["71"] - paid;
        role["8"] = (int)role["8"] - gold;
        if (free) role["72"] = now;
        if (gold > 0) zyzj["pay_count"] = (int)zyzj["pay_count"] + 1;
        List<string> items = new List<string>(), heroes = new List<string>();
        JObject drawn = new JObject();
        for (int i = 1; i <= picks; i++)
        {
            int hero = ZyzjHeroes[Rng.Next(ZyzjHeroes.Length)];
            Grant(player, new JObject { ["object_type"] = 4, ["attach_type"] = hero, ["attach_count"] = 1 }, items, heroes);
            drawn[i.ToString()] = hero;
            zyzj["cortege"] = hero;
        }
        zyzj["score"] = (int)zyzj["score"] + ZyzjScorePerPick * picks;
        for (int order = 1; order <= Math.Min(ZyzjTiers, (int)zyzj["score"] / 100); order++)
        {
            if (zyzj["take_prize"][order.ToString()] == null) zyzj["take_prize"][order.ToString()] = false;
        }
        yield return GrantPush(player, items, heroes, "71", "72");
        JObject reply = ZyzjReply(player, eMsgRequestType.msg_request_zyzj_get_data);
        reply["plus_data"]["flag"] = request["flag"];
        reply["plus_data"]["cortege_list"] = drawn;
        yield return reply;
    }

    /// <summary>Gives a reached tier's prize (order); refused (1) for a tier not reached or taken.</summary>
    private static IEnumerable<JObject> ZyzjGetAward(JObject request, JObject player)
    {
        JObject taken = (JObject)player["zyzj"]["take_prize"];
        string order = request["order"].ToString();
        if (taken[order] == null || (bool)taken[order])
        {
            yield return Reply(eMsgRequestType.msg_request_zyzj_get_award, 1);
            yield break;
        }
        taken[order] = true;
        List<string> items = new List<string>(), heroes = new List<string>();
        Grant(player, ZyzjPrize(int.Parse(order)), items, heroes);
        yield return GrantPush(player, items, heroes);
        JObject reply = ZyzjReply(player, eMsgRequestType.msg_request_zyzj_get_award);
        reply["order"] = request["order"];
        yield return reply;
    }

    // ---- the exchange page: its answers' response_type is a string ----

    private static JObject ExchangeReply(JObject player, eMsgRequestType replyType, string responseType)
    {
        JObject exchange = (JObject)player["exchange"];
        JObject data = (JObject)exchange["slots"].DeepClone();
        data["refresh_cost"] = exchange["refresh_cost"];
        JObject reply = Reply(replyType, 0);
        reply["response_type"] = responseType;
        reply["plus_data"] = new JObject { ["data"] = data };
        return reply;
    }

    /// <summary>The offers; asking counts for the day (property 73).</summary>
    private static IEnumerable<JObject> ExchangeInit(JObject request, JObject player)
    {
        RoleData(player)["73"] = (int)RoleData(player)["73"] + 1;
        yield return RoleDataPush(player, "73");
        yield return ExchangeReply(player, eMsgRequestType.E_MsgReqest_ExchangeInfo, "0");
    }

    /// <summary>Gives the slot's target for its source, two costs and gold, using a chance; refused ("1") when any is short.</summary>
    private static IEnumerable<JObject> Exchange(JObject request, JObject player)
    {
        JObject slot = (JObject)player["exchange"]["slots"][request["slot"].ToString()];
        JObject role = RoleData(player);
        List<JToken> costs = new[] { "1", "2", "3" }.Select(k => slot["cur_source"][k]).ToList();
        int gold = (int)slot["cur_source"]["4"]["attach_count"];
        bool enough = costs.All(c => Items(player).Properties().Where(p => Field(p.Value, "type_id", 0) == (int)c["attach_type"] && Field(p.Value, "equip_order", 0) == 0)
            .Sum(p => Field(p.Value, "count", 1)) >= (int)c["attach_count"]);
        if ((int)slot["exchange_chance"] == 0 || !enough || (int)role["8"] < gold)
        {
            yield return ExchangeReply(player, eMsgRequestType.E_MsgReqest_ExchangeResult, "1");
            yield break;
        }
        List<string> changed = new List<string>(), removed = new List<string>(), heroes = new List<string>();
        foreach (JToken c in costs) TakeItems(player, (int)c["attach_type"], (int)c["attach_count"], null, changed, removed);
        role["8"] = (int)role["8"] - gold;
        slot["exchange_chance"] = (int)slot["exchange_chance"] - 1;
        JObject target = (JObject)slot["cur_target"]["1"];
        Grant(player, new JObject { ["object_type"] = target["object_type"], ["attach_type"] = target["attach_type"], ["attach_count"] = 1 }, changed, heroes);
        yield return ItemPush(player, changed.Where(id => Items(player)[id] != null), removed, heroes);
        yield return ExchangeReply(player, eMsgRequestType.E_MsgReqest_ExchangeResult, "0");
    }

    /// <summary>Turns the slot's source (is_source) or target to the next item: free once (its chance 1), then for refresh_cost gold.</summary>
    private static IEnumerable<JObject> ExchangeRefresh(JObject request, JObject player)
    {
        JObject slot = (JObject)player["exchange"]["slots"][request["slot"].ToString()];
        bool source = (bool)request["is_source"];
        string chance = source ? "source_chance" : "target_chance";
        int cost = (int)slot[chance] == 1 ? 0 : (int)player["exchange"]["refresh_cost"];
        if ((int)RoleData(player)["8"] < cost)
        {
            yield return ExchangeReply(player, eMsgRequestType.E_MsgReqest_ExchangeStorageUpdate, "1");
            yield break;
        }
        RoleData(player)["8"] = (int)RoleData(player)["8"] - cost;
        slot[chance] = 0;
        JToken item = source ? slot["cur_source"]["1"] : slot["cur_target"]["1"];
        int[] pool = source ? ExchangeSources : ExchangeTargets;
        item["attach_type"] = pool[(Array.IndexOf(pool, (int)item["attach_type"]) + 1) % pool.Length];
        yield return RoleDataPush(player, "8");
        yield return ExchangeReply(player, eMsgRequestType.E_MsgReqest_ExchangeStorageUpdate, "0");
    }

    // ---- the GGZJ buff shop: coin, goods, the line-up's state and buffs by line-up slot ----

    private static JObject GGZJReply(JObject player, eMsgRequestType replyType, int responseType)
    {
        JObject reply = Reply(replyType, responseType);
        foreach (JProperty p in ((JObject)player["ggzj"]).Properties()) reply[p.Name] = p.Value.DeepClone();
        return reply;
    }

    private static IEnumerable<JObject> GGZJBuffShop(JObject request, JObject player)
    {
        yield return GGZJReply(player, eMsgRequestType.eMsgGGZJBuffShopRet, 0);
    }

    /// <summary>New goods for GGZJRefreshCost coin: each takes the next one's buff, all on sale; refused (1) when the coin is short.</summary>
    private static IEnumerable<JObject> GGZJRefreshShop(JObject request, JObject player)
    {
        JObject ggzj = (JObject)player["ggzj"];
        if ((int)ggzj["activity_coin"] < GGZJRefreshCost)
        {
            yield return GGZJReply(player, eMsgRequestType.eMsgGGZJRefreshShopRet, 1);
            yield break;
        }
        ggzj["activity_coin"] = (int)ggzj["activity_coin"] - GGZJRefreshCost;
        List<JObject> goods = ((JObject)ggzj["buff_shop_data"]).Properties().Select(p => (JObject)p.Value).ToList();
        List<JObject> next = goods.Skip(1).Concat(goods.Take(1)).Select(g => (JObject)g.DeepClone()).ToList();
        for (int i = 0; i < goods.Count; i++)
        {
            foreach (string key in new[] { "price", "type", "count", "value" }) goods[i][key] = next[i][key];
            goods[i]["is_sell"] = true;
        }
        yield return GGZJReply(player, eMsgRequestType.eMsgGGZJRefreshShopRet, 0);
    }

    /// <summary>
    /// Buys goods goods_no for its price in coin and gives its buff to the line-up slots of target
    /// ("1|3|"): HP (%, up to 100) and energy add to the slot's state, the others to its buffs (%).
    /// Refused (1) when sold or the coin is short.
    /// </summary>
    private static IEnumerable<JObject> GGZJBuyBuff(JObject request, JObject player)
    {
        JObject ggzj = (JObject)player["ggzj"];
        JObject goods = (JObject)ggzj["buff_shop_data"][request["goods_no"].ToString()];
        if (!(bool)goods["is_sell"] || (int)ggzj["activity_coin"] < (int)goods["price"])
        {
            yield return GGZJReply(player, eMsgRequestType.eMsgGGZJBuyBuffRet, 1);
            yield break;
        }
        ggzj["activity_coin"] = (int)ggzj["activity_coin"] - (int)goods["price"];
        goods["is_sell"] = false;
        string type = (string)goods["type"];
        foreach (string slot in request["target"].ToString().Split('|').Where(s => s.Length > 0))
        {
            JObject status = (JObject)ggzj["my_lineup_status"][slot];
            if (type == "cur_hp" || type == "cur_energy")
            {
                status[type] = type == "cur_hp" ? Math.Min(100, (int)status[type] + (int)goods["value"]) : (int)status[type] + (int)goods["value"];
                continue;
            }
            if (ggzj["my_buff_plus"][slot] == null) ggzj["my_buff_plus"][slot] = new JObject();
            ggzj["my_buff_plus"][slot][type] = Field(ggzj["my_buff_plus"][slot], type, 0) + (int)goods["value"];
        }
        yield return GGZJReply(player, eMsgRequestType.eMsgGGZJBuyBuffRet, 0);
    }
}
