// Stand-in of the game server, written for this project (not a rebuilt server): the LouLan ranking
// and the prizes of its rank tiers, a fixed sample.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

internal static partial class Handlers
{
    private static IEnumerable<JObject> LouLanTopList(JObject request, JObject player)
    {
        JObject reply = Reply(eMsgRequestType.eResLouLanTopList, 0);
        reply["top_list"] = JObject.Parse(@"{
            ""1"": { ""rank"": 1, ""show_type"": 110020001, ""name"": ""Zhao"", ""union_name"": ""Red Cliff"", ""level"": 52, ""score"": 9800 },
            ""2"": { ""rank"": 2, ""show_type"": 110030001, ""name"": ""Qian"", ""union_name"": ""Red Cliff"", ""level"": 49, ""score"": 8700 },
            ""3"": { ""rank"": 3, ""show_type"": 110012001, ""name"": ""Sun"", ""union_name"": ""Iron Gate"", ""level"": 47, ""score"": 7600 },
            ""4"": { ""rank"": 4, ""show_type"": 110012000, ""name"": ""Guest"", ""union_name"": ""Iron Gate"", ""level"": 30, ""score"": 5100 } }");
        reply["prize_list"] = JObject.Parse(@"{
            ""1"": { ""begin_rank"": 1, ""end_rank"": 1, ""prize_list"": { ""1"": { ""object_type"": 11, ""attach_type"": 0, ""attach_count"": 500 }, ""2"": { ""object_type"": 5, ""attach_type"": 1090016, ""attach_count"": 10 } } },
            ""2"": { ""begin_rank"": 2, ""end_rank"": 10, ""prize_list"": { ""1"": { ""object_type"": 12, ""attach_type"": 0, ""attach_count"": 50000 }, ""2"": { ""object_type"": 5, ""attach_type"": 1090007, ""attach_count"": 2 } } } }");
        yield return reply;
    }
}
