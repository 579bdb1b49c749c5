using System.Collections.Generic;
using System.Linq;

/// <summary>The prizes of a LouLan rank tier: ranks BeginRank to EndRank get PrizeList.</summary>
public class LouLanPrize
{
    public int BeginRank;
    public int EndRank;
    public List<PrizeTable> PrizeList = new List<PrizeTable>();

    /// <summary>A tier from the server's {begin_rank, end_rank, prize_list {"1".. : {object_type, attach_type, attach_count}}}.</summary>
    public static LouLanPrize FromMsg(Dictionary<string, object> msg)
    {
        LouLanPrize prize = new LouLanPrize();
        prize.BeginRank = msg["begin_rank"].ToInt();
        prize.EndRank = msg["end_rank"].ToInt();
        foreach (KeyValuePair<string, object> kv in msg["prize_list"].ToMsg().OrderBy(kv => kv.Key.ToInt()))
        {
            Dictionary<string, object> p = kv.Value.ToMsg();
            prize.PrizeList.Add(new PrizeTable(p["object_type"].ToInt(), p["attach_type"].ToInt(), p["attach_count"].ToInt(), 0));
        }
        return prize;
    }
}
