// Stand-in of the game server, written for this project (not a rebuilt server): the LouLan ranking
// and the prizes of its rank tiers (player.json "loulan"): the other players' rows and the
// player's own row (its role's portrait, name and level, its guild and score), ranked by score.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    private static IEnumerable<JObject> LouLanTopList(JObject request, JObject player)
    {
        JObject louLan = (JObject)player["loulan"];
        JObject role = (JObject)player["role"];
        List<JToken> rows = louLan["others"].Select(row => row.DeepClone()).ToList();
        rows.Add(new JObject { ["show_type"] = role["show_type"], ["name"] = role["name"], ["union_name"] = louLan["union_name"], ["level"] = RoleData(player)["1"], ["score"] = louLan["score"] });
        JObject topList = new JObject();
        foreach (JToken row in rows.OrderByDescending(row => (int)row["score"]))
        {
            row["rank"] = topList.Count + 1;
            topList[row["rank"].ToString()] = row;
        }
        JObject reply = Reply(eMsgRequestType.eResLouLanTopList, 0);
        reply["top_list"] = topList;
        reply["prize_list"] = louLan["prize_list"].DeepClone();
        yield return reply;
    }
}
