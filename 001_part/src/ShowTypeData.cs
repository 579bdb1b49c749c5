/*
 * Turns one entry of the server's show-type list into an order, a show type and an in-use flag,
 * reading each by key.
 */
using System.Collections.Generic;
using CommonExtensions;

public class ShowTypeData
{
    public int Order;
    public int ShowType;
    public bool InUse;

    public ShowTypeData(Dictionary<string, object> data)
    {
        Order = data["order"].ToInt();
        ShowType = data["show_type"].ToInt();
        InUse = data["in_use"].ToBool();
    }
}
