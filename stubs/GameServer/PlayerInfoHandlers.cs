// Stand-in of the game server, written for this project (not a rebuilt server): the answers of the
// player card's screens: binding, registering and changing the password of the account,
// real-name registration, gift codes, the portrait (show type) list and change, and the support
// tickets. The account is kept in the player's string properties and its password (MD5) in
// "password"; gift codes, portraits and tickets in "coupons", "show_types" and "problem_list".
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    /// <summary>response_type of a refused request; the screens only act on their success codes.</summary>
    private const int Refused = 4;

    private static JObject Strings(JObject player) { return (JObject)player["string_property"]; }

    private static void SetAccount(JObject player, string account, string password)
    {
        Strings(player)["pf_username"] = account;
        Strings(player)["game_account"] = account;
        player["password"] = password;
    }

    /// <summary>A log-on that carries a password is the quick register form; else the log-in.</summary>
    private static IEnumerable<JObject> LogOnOrRegister(JObject request, JObject player)
    {
        return request["password"] == null ? LogOn(request, player) : Register(request, player);
    }

    /// <summary>Registers the account for the player: 0, or 3 when it is the player's account already.</summary>
    private static IEnumerable<JObject> Register(JObject request, JObject player)
    {
        string account = (string)request["account"];
        yield return Reply(eMsgRequestType.eRequest_LogOn, 0);
        JObject reply = Reply(eMsgRequestType.eRequest_Register, account == (string)Strings(player)["game_account"] ? 3 : 0);
        SetAccount(player, account, (string)request["password"]);
        reply["account"] = account;
        yield return reply;
    }

    private static IEnumerable<JObject> BindAccount(JObject request, JObject player)
    {
        SetAccount(player, (string)request["account"], (string)request["password"]);
        JObject reply = Reply(eMsgRequestType.CS_BindAccount, 0);
        reply["account"] = request["account"];
        yield return reply;
    }

    /// <summary>Takes the new password when the old one is right.</summary>
    private static IEnumerable<JObject> ChangePassword(JObject request, JObject player)
    {
        bool right = (string)request["old_pw"] == (string)player["password"];
        if (right) player["password"] = request["new_pw"];
        yield return Reply(eMsgRequestType.CS_ChangePassword, right ? 0 : Refused);
    }

    private static IEnumerable<JObject> RegisterReal(JObject request, JObject player)
    {
        JObject account = new JObject
        {
            ["id_card_num"] = request["identity_card"],
            ["real_name"] = request["name"],
            ["real_register_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
        };
        Strings(player)["id_card_num"] = account["id_card_num"];
        Strings(player)["real_name"] = account["real_name"];
        Strings(player)["register_real_time"] = account["real_register_time"];
        JObject reply = Reply(eMsgRequestType.eRequestRegisterReal, 0);
        reply["account"] = account;
        yield return reply;
    }

    /// <summary>A gift code gives its prizes once (gold and silver are credited); an unknown or used code is refused.</summary>
    private static IEnumerable<JObject> PickupCoupon(JObject request, JObject player)
    {
        JObject coupons = (JObject)player["coupons"];
        string code = (string)request["code"] ?? "";
        JObject prizes = coupons[code] as JObject;
        if (prizes == null)
        {
            yield return Reply(eMsgRequestType.REQUEST_TYPE_PICKUP_COUPON_ServiceList_19, Refused);
            yield break;
        }
        coupons.Remove(code);
        foreach (JToken prize in prizes.PropertyValues())
        {
            string property = (int)prize["object_type"] == 11 ? "8" : (int)prize["object_type"] == 12 ? "9" : null;
            if (property != null) RoleData(player)[property] = (int)RoleData(player)[property] + (int)prize["attach_count"];
        }
        yield return RoleDataPush(player, "8", "9");
        JObject reply = Reply(eMsgRequestType.REQUEST_TYPE_PICKUP_COUPON_ServiceList_19, 0);
        reply["attach_list"] = prizes;
        yield return reply;
    }

    /// <summary>The portraits the player has, "1".."n" in order, pushed as (eMsgEventID)eMsgResponseType.ShowType.</summary>
    private static IEnumerable<JObject> ShowTypeGet(JObject request, JObject player)
    {
        yield return Reply(eMsgRequestType.ShowType, 0);
        int inUse = (int)player["role"]["show_type"];
        JObject list = new JObject();
        int order = 0;
        foreach (int showType in player["show_types"].Values<int>())
        {
            order++;
            list[order.ToString()] = new JObject { ["order"] = order, ["show_type"] = showType, ["in_use"] = showType == inUse };
        }
        yield return new JObject { ["event_id"] = (int)eMsgResponseType.ShowType, ["show_type_list"] = list };
    }

    private static IEnumerable<JObject> ShowTypeChange(JObject request, JObject player)
    {
        int showType = (int)request["show_type"];
        bool owned = player["show_types"].Values<int>().Contains(showType);
        if (owned)
        {
            player["role"]["show_type"] = showType;
            yield return new JObject { ["event_id"] = (int)eMsgEventID.PlayerDataUpdate, ["show_type"] = showType };
        }
        JObject reply = Reply(eMsgRequestType.REQUEST_TYPE_CHANGE_SHOW_TYPE_119, owned ? 0 : Refused);
        reply["show_type"] = player["role"]["show_type"];
        yield return reply;
    }

    private static JObject Problems(JObject player) { return (JObject)player["problem_list"]; }

    /// <summary>A reply to a ticket message; these carry response_type as a string.</summary>
    private static JObject TicketReply(int requestType, int responseType)
    {
        JObject reply = Reply((eMsgRequestType)requestType, 0);
        reply["response_type"] = responseType.ToString();
        return reply;
    }

    /// <summary>(eMsgEventID)1891: the player's tickets.</summary>
    private static IEnumerable<JObject> QueryQuestion(JObject request, JObject player)
    {
        JObject reply = TicketReply(134, 0);
        reply["problem_list"] = Problems(player).DeepClone();
        yield return reply;
    }

    /// <summary>(eMsgEventID)1892: a new ticket with the question asked; 270 when it is taken.</summary>
    private static IEnumerable<JObject> SubmitQuestion(JObject request, JObject player)
    {
        JObject problems = Problems(player);
        long id = problems.PropertyValues().Select(p => (long)p["problem"]["id"]).DefaultIfEmpty(500).Max() + 1;
        problems[(problems.Count + 1).ToString()] = new JObject
        {
            ["problem"] = new JObject { ["id"] = id, ["create_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
            ["detail"] = new JObject { ["1"] = new JObject { ["ask"] = request["content"], ["replies"] = new JObject() } },
        };
        yield return TicketReply(135, 270);
    }

    /// <summary>(eMsgEventID)1893: one more question on the ticket p_id; 273 when it is taken.</summary>
    private static IEnumerable<JObject> SubmitReply(JObject request, JObject player)
    {
        JToken problem = Problems(player).PropertyValues().FirstOrDefault(p => (long)p["problem"]["id"] == (long)request["p_id"]);
        if (problem == null)
        {
            yield return TicketReply(136, Refused);
            yield break;
        }
        JObject detail = (JObject)problem["detail"];
        detail[(detail.Count + 1).ToString()] = new JObject { ["ask"] = request["content"], ["replies"] = new JObject() };
        yield return TicketReply(136, 273);
    }
}
