// Stand-in of the game server, written for this project (not a rebuilt server): the answers of the
// shops. The sample player keeps each shop's state (mysterious_shop, spirit_shop, token_shop); a
// refresh deals the next rows of the game's goods tables (the configs the build copies beside the
// program), a buy takes the price (CoinType 1 silver, 2 gold, 3 spirit), gives what the goods hold
// and marks them sold. What changes goes out first as a PlayerDataUpdate push.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    /// <summary>The role property each CoinType of a goods table is paid in.</summary>
    private static readonly string[] Coins = { null, "9", "8", "27" };
    private const int RefreshToken = 1090007;
    /// <summary>The gold of a refresh token bought for a spirit shop refresh (the client's box says 20).</summary>
    private const int RefreshTokenGold = 20;

    private static JObject Shop(JObject player, string shop) { return (JObject)player[shop]; }

    /// <summary>A shop's state as the push <paramref name="eventId"/> that the client redraws from.</summary>
    private static JObject ShopPush(eMsgEventID eventId, JObject shop)
    {
        JObject push = (JObject)shop.DeepClone();
        push["event_id"] = (int)eventId;
        return push;
    }

    /// <summary>A PlayerDataUpdate push of gold, silver, spirit and the items changed or gone.</summary>
    private static JObject ShopDataPush(JObject player, List<string> changed, List<string> removed)
    {
        JObject push = ItemPush(player, changed, removed);
        push["role_data"]["27"] = RoleData(player)["27"];
        return push;
    }

    /// <summary>Deal number <paramref name="deal"/> into the goods list: <paramref name="count"/> rows of the goods table from row deal × count on (round), as orders from <paramref name="first"/>.</summary>
    private static void Deal(JObject goodsList, string table, int deal, int first, int count)
    {
        List<string> types = ((JObject)GameConfig(table)).Properties().Select(p => p.Name).ToList();
        for (int i = 0; i < count; i++)
        {
            goodsList[(first + i).ToString()] = new JObject { ["order"] = first + i, ["type_id"] = int.Parse(types[(deal * count + i) % types.Count]), ["sold_out"] = false };
        }
    }

    /// <summary>Adds what a goods holds: gold, silver or items (the shops sell stacking ones: onto the stack of their type, else a new one). Debris are not given.</summary>
    private static void Give(JObject player, JObject row, List<string> changed)
    {
        int objectType = (int)row["ObjectType"], typeId = (int)row["AttachType"], count = (int)row["AttachCount"];
        if (objectType == 11 || objectType == 12)
        {
            string coin = objectType == 11 ? "8" : "9";
            RoleData(player)[coin] = (int)RoleData(player)[coin] + count;
        }
        if (objectType != 5) return;
        JProperty stack = Items(player).Properties().FirstOrDefault(p => Field(p.Value, "type_id", 0) == typeId);
        if (stack == null)
        {
            stack = new JProperty((Items(player).Properties().Max(p => long.Parse(p.Name)) + 1).ToString(), new JObject { ["type_id"] = typeId, ["count"] = 0 });
            Items(player).Add(stack);
        }
        stack.Value["count"] = Field(stack.Value, "count", 1) + count;
        changed.Add(stack.Name);
    }

    /// <summary>
    /// Sells the goods at the request's order when it is the request's goods_id, not sold out, and
    /// the player has its price in its table row; refused (<paramref name="replyType"/> 1) else.
    /// </summary>
    private static IEnumerable<JObject> Trade(JObject request, JObject player, string shopName, string table, eMsgEventID pushId, eMsgRequestType replyType)
    {
        JObject shop = Shop(player, shopName);
        JToken goods = ((JObject)shop["goods_list"]).PropertyValues().FirstOrDefault(g => (int)g["order"] == (int)request["order"]);
        JObject row = goods == null ? null : (JObject)GameConfig(table)[goods["type_id"].ToString()];
        string coin = row == null ? null : Coins[(int)row["CoinType"]];
        if (row == null || (int)goods["type_id"] != (int)request["goods_id"] || (bool)goods["sold_out"] || (int)RoleData(player)[coin] < (int)row["Price"])
        {
            yield return Reply(replyType, 1);
            yield break;
        }
        List<string> changed = new List<string>();
        RoleData(player)[coin] = (int)RoleData(player)[coin] - (int)row["Price"];
        Give(player, row, changed);
        goods["sold_out"] = true;
        yield return ShopDataPush(player, changed, new List<string>());
        yield return ShopPush(pushId, shop);
        yield return Reply(replyType, 0);
    }

    private static IEnumerable<JObject> MysteriousOpen(JObject request, JObject player)
    {
        yield return ShopPush(eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP, Shop(player, "mysterious_shop"));
    }

    /// <summary>
    /// A paid refresh, up to the VIP level's refreshes (column 6 of ServiceData table 1), for the
    /// gold of shop_mystical_refresh_cost: a time-limited goods and six others. Refused, the goods
    /// stay and are pushed again.
    /// </summary>
    private static IEnumerable<JObject> MysteriousRefresh(JObject request, JObject player)
    {
        JObject shop = Shop(player, "mysterious_shop"), role = RoleData(player);
        int bought = (int)shop["buy_token"];
        int cap = (int)player["service_data"]["1"][role["10"].ToString()]["6"];
        JArray costs = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Config", "shop_mystical_refresh_cost.json")));
        int cost = (int)costs[Math.Min(bought, costs.Count - 1)];
        if (bought < cap && (int)role["8"] >= cost)
        {
            role["8"] = (int)role["8"] - cost;
            shop["buy_token"] = bought + 1;
            JObject goodsList = new JObject();
            Deal(goodsList, "shop_mystical_limit", bought + 1, 1, 1);
            Deal(goodsList, "shop_mystical_common", bought + 1, 2, 6);
            shop["goods_list"] = goodsList;
            yield return RoleDataPush(player, "8");
        }
        yield return ShopPush(eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP, shop);
    }

    private static IEnumerable<JObject> MysteriousExchange(JObject request, JObject player)
    {
        string table = (int)request["order"] == 1 ? "shop_mystical_limit" : "shop_mystical_common";
        return Trade(request, player, "mysterious_shop", table, eMsgEventID.eMsg_SC_MYSTERIOUS_SHOP, eMsgRequestType.eMsg_BUY_MYSTERIOUS_SHOP_GOODS);
    }

    private static IEnumerable<JObject> SpiritOpen(JObject request, JObject player)
    {
        yield return Reply(eMsgRequestType.eMsgShopOpen, 0);
        yield return ShopPush(eMsgEventID.eMsgSpiritShopMsgBack, Shop(player, "spirit_shop"));
    }

    /// <summary>
    /// A refresh of the spirit shop's slots: a free one (refresh_type 1), with a refresh token (2),
    /// or with a token bought for gold (3); refused (1) when the player has none of it.
    /// </summary>
    private static IEnumerable<JObject> SpiritRefresh(JObject request, JObject player)
    {
        JObject shop = Shop(player, "spirit_shop"), role = RoleData(player);
        List<string> changed = new List<string>(), removed = new List<string>();
        int type = (int)request["refresh_type"];
        bool paid = type == 1 ? (int)shop["free_refresh"] > 0
            : type == 2 ? TakeItems(player, RefreshToken, 1, null, changed, removed)
            : (int)role["8"] >= RefreshTokenGold;
        if (!paid)
        {
            yield return Reply(eMsgRequestType.eMsgShopRefresh, 1);
            yield break;
        }
        if (type == 1) shop["free_refresh"] = (int)shop["free_refresh"] - 1;
        if (type == 3)
        {
            role["8"] = (int)role["8"] - RefreshTokenGold;
            shop["buy_token"] = (int)shop["buy_token"] + 1;
        }
        shop["deal"] = (int)shop["deal"] + 1;
        shop["goods_list"] = new JObject();
        Deal((JObject)shop["goods_list"], "shop_hero", (int)shop["deal"], 1, (int)shop["slots"]);
        yield return ShopDataPush(player, changed, removed);
        yield return ShopPush(eMsgEventID.eMsgSpiritShopMsgBack, shop);
        yield return Reply(eMsgRequestType.eMsgShopRefresh, 0);
    }

    private static IEnumerable<JObject> SpiritTrade(JObject request, JObject player)
    {
        return Trade(request, player, "spirit_shop", "shop_hero", eMsgEventID.eMsgSpiritShopMsgBack, eMsgRequestType.eMsgShopBuy);
    }

    /// <summary>The token shop's goods.</summary>
    private static IEnumerable<JObject> TokenShopData(JObject request, JObject player)
    {
        JObject reply = Reply(eMsgRequestType.eMsg_REQUEST_TOKEN_SHOP_DATA, 0);
        reply["goods_list"] = Shop(player, "token_shop")["goods_list"].DeepClone();
        yield return reply;
    }
}
