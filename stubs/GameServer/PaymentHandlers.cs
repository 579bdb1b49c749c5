// Stand-in of the game server, written for this project (not a rebuilt server): the answers to the
// payment messages. It never confirms a payment: a pre-order gets an order id and nothing more, the
// balance is always 0, and store receipts and channel payment results are refused.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    /// <summary>response_type of an order reply that confirms nothing.</summary>
    private const int OrderNotConfirmed = 1;
    private static int _lastOrderId;

    /// <summary>The one order message: order_event 1 places an order, 2 reports a store receipt, 3 asks the balance.</summary>
    private static IEnumerable<JObject> Order(JObject request, JObject player)
    {
        switch ((int)request["order_event"])
        {
            case 1:
                yield return PreOrder((string)request["order_data"], player);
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

    /// <summary>The pre-order of the pack in order_data ("{item_id=N,...}"): an order id and what the platform's payment needs.</summary>
    private static JObject PreOrder(string orderData, JObject player)
    {
        Match id = Regex.Match(orderData, @"item_id=(-?\d+)");
        JObject pack = id.Success ? player["service_data"]["2"][id.Groups[1].Value] as JObject : null;
        if (pack == null) return Reply(eMsgRequestType.ResponsePreOrder, OrderNotConfirmed);
        JObject reply = Reply(eMsgRequestType.ResponsePreOrder, 0);
        reply["order_id"] = "order-" + (++_lastOrderId);
        reply["pf_item_name"] = pack["item_name"];
        reply["pf_item_desc"] = pack["gold_count"] + " gold";
        reply["total_price"] = pack["item_price"];
        reply["order_cb_host"] = "http://localhost/event/order";
        reply["product_id"] = pack["product_id"];
        return reply;
    }

    /// <summary>The regional channel's payment result: refused.</summary>
    private static IEnumerable<JObject> YuenanChargeCallback(JObject request, JObject player)
    {
        yield return Reply(eMsgRequestType.ResponseOrderCallBack, OrderNotConfirmed);
    }
}
