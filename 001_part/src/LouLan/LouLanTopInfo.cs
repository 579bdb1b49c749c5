using System.Collections.Generic;

/// <summary>A player's row of the LouLan ranking: rank, portrait (a hero type), name, guild, level and score.</summary>
public class LouLanTopInfo
{
    public int Rank;
    public int ShowType;
    public string Name = "";
    public string Union = "";
    public int Level;
    public int Score;

    /// <summary>A row from the server's {rank, show_type, name, union_name, level, score}.</summary>
    public static LouLanTopInfo FromMsg(Dictionary<string, object> msg)
    {
        LouLanTopInfo info = new LouLanTopInfo();
        info.Rank = msg["rank"].ToInt();
        info.ShowType = msg["show_type"].ToInt();
        info.Name = msg["name"].ToString();
        info.Union = msg["union_name"].ToString();
        info.Level = msg["level"].ToInt();
        info.Score = msg["score"].ToInt();
        return info;
    }
}
