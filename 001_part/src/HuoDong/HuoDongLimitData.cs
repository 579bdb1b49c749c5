using System.Collections.Generic;

/// <summary>
/// When and for whom an event is open, as the login answer's huodong_config sends it: open flag,
/// begin and close (Unix seconds, both 0: no time limit), the platforms allowed (none listed: all),
/// and the player level and VIP level bounds (inclusive).
/// </summary>
public class HuoDongLimitData
{
    public long Begin;
    public long Close;
    public bool IsOpen;
    public Dictionary<PlatformType, bool> PlatformTypeDict = new Dictionary<PlatformType, bool>();
    public int MinLevel;
    public int MaxLevel;
    public int MinVip;
    public int MaxVip;

    public static HuoDongLimitData FromMsg(Dictionary<string, object> msg)
    {
        HuoDongLimitData data = new HuoDongLimitData();
        data.Begin = msg["begin"].ToLong();
        data.Close = msg["close"].ToLong();
        data.IsOpen = msg["is_open"].ToBool();
        foreach (object platform in (List<object>)msg["platform"]) data.PlatformTypeDict[(PlatformType)platform.ToInt()] = true;
        data.MinLevel = msg["min_level"].ToInt();
        data.MaxLevel = msg["max_level"].ToInt();
        data.MinVip = msg["min_vip"].ToInt();
        data.MaxVip = msg["max_vip"].ToInt();
        return data;
    }
}
