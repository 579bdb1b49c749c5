// Stand-in of the game server, written for this project (not a rebuilt server): the answers to the
// payment messages. It never confirms a payment: a pre-order gets an order id and nothing more, the
// balance is always 0, and store receipts and channel payment results are refused. The callback
// hosts and the channels' app data of a pre-order are the server's settings (settings.json beside
// the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    /// <summary>response_type of an order reply that confirms nothing.</summary>
    private const int OrderNotConfirmed = 1;
    private static int _lastOrderId;
    private static readonly JObject PaySettings = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")))["payment"];

    /// <summary>The one order message: order_event 1 places an order, 2 reports a store receipt, 3 asks the balance.</summary>
    private static IEnumerable<JObject> Order(JObject request, JObject player)
    {
        switch ((int)request["order_event"])
        {
            case 1:
                yield return PreOrder(request, player);
                break;
            case 3:
                JObject balance = Reply(eMsgRequestType.ResponseYYBQuery, (int)Global_Define.GSOrderEventType.query_yer_response);
                balance["balance"] = 0;
                yield return balance;
                break;
            default:
                yield return Reply(eMsgRequestType.ResponseOrderCallBack, OrderNotConfirmed);
                break;
        }
    }

    /// <summary>The pre-order of the pack in order_data ("{item_id=N,...}"): an order id and what the payment on the order's platform needs.</summary>
    private static JObject PreOrder(JObject request, JObject player)
    {
        Match id = Regex.Match((string)request["order_data"], @"item_id=(-?\d+)");
        JObject pack = id.Success ? player["service_data"]["2"][id.Groups[1].Value] as JObject : null;
        if (pack == null) return Reply(eMsgRequestType.ResponsePreOrder, OrderNotConfirmed);
        JObject reply = Reply(eMsgRequestType.ResponsePreOrder, 0);
        reply["order_id"] = "order-" + (++_lastOrderId);
        reply["pf_item_name"] = pack["item_name"];
        reply["pf_item_desc"] = pack["gold_count"] + " gold";
        reply["total_price"] = pack["item_price"];
        reply["order_cb_host"] = PaySettings["order_cb_host"];
        reply["product_id"] = pack["product_id"];
        JObject account = (JObject)player["string_property"];
        int platform = (int?)request["platform"] ?? 0;
        switch (platform >= (int)PlatformType.PLATFORM_CPS && platform < (int)PlatformType.PLATFORM_CPS + 100 ? PlatformType.PLATFORM_CPS : (PlatformType)platform)
        {
            case PlatformType.PLATFORM_DRASALIA_ANDROID:
            case PlatformType.PLATFORM_DRASALIA_360:
            case PlatformType.PLATFORM_DRASALIA_ANZHI:
            case PlatformType.PLATFORM_DRASALIA_BAIDU:
            case PlatformType.PLATFORM_CPS:
                reply["garsatec_cb_host"] = PaySettings["garsatec_cb_host"];
                break;
            case PlatformType.PLATFORM_360:
                reply["app_name"] = PaySettings["app_name"];
                reply["account_id"] = account["pf_username"];
                reply["account_name"] = account["game_account"];
                reply["exchange_rate"] = PaySettings["exchange_rate"];
                break;
            case PlatformType.PLATFORM_VIVO:
                reply["vivoOrder"] = reply["order_id"];
                reply["accessKey"] = PaySettings["vivo_access_key"];
                break;
            case PlatformType.PLATFORM_DRASALIA_ANZHI_AD:
                foreach (string key in new[] { "app_id", "product_unit", "pay_type", "sign", "sign_type" }) reply[key] = PaySettings[key];
                reply["cp_order_id"] = reply["order_id"];
                reply["uid"] = account["pf_username"];
                reply["product_subject"] = reply["pf_item_name"];
                reply["product_body"] = reply["pf_item_desc"];
                reply["buy_amount"] = 1;
                reply["product_per_price"] = pack["item_price"];
                reply["create_time"] = reply["server_time"];
                reply["user_info"] = player["role"]["name"];
                break;
            case PlatformType.PLATFORM_PP:
                reply["account_id"] = account["pf_username"];
                reply["app_secret"] = PaySettings["app_secret"];
                break;
            case PlatformType.PLATFORM_DRASALIA_YYB:
                reply["submit_time"] = DateTime.Now.ToString("yyyyMMddHHmmss");
                break;
            case PlatformType.PLATFORM_WDJ_AD:
                reply["gold_count"] = pack["gold_count"];
                break;
            case PlatformType.PLATFORM_ANZHI:
            case PlatformType.PLATFORM_ANZHI_AD:
                reply["item_name"] = pack["item_name"];
                reply["item_desc"] = reply["pf_item_desc"];
                break;
            case PlatformType.PLATFORM_IOS_QQ:
                reply["item_name"] = pack["item_name"];
                reply["rate"] = PaySettings["qq_rate"];
                reply["order_mode"] = pack["order_mode"];
                break;
        }
        return reply;
    }

    /// <summary>The regional channel's payment result: refused.</summary>
    private static IEnumerable<JObject> YuenanChargeCallback(JObject request, JObject player)
    {
        yield return Reply(eMsgRequestType.ResponseOrderCallBack, OrderNotConfirmed);
    }

    /// <summary>The regional channel's Facebook invite: counted, with the player's invites so far.</summary>
    private static IEnumerable<JObject> YuenanInviteFacebook(JObject request, JObject player)
    {
        player["facebook_invites"] = ((int?)player["facebook_invites"] ?? 0) + 1;
        JObject reply = Reply(eMsgRequestType.eMRT_yuenanInviteFacebook, (int)EErrorCode.EEC_OK);
        reply["count"] = player["facebook_invites"];
        yield return reply;
    }
}
