using System.Collections.Generic;

/// <summary>An elite city as the server sent it: its status, the hero guarding it (0: none) and the silver stored in it.</summary>
public class CityData
{
    public int CityID;
    public long GuardID;
    public int CurSilver;
    public CityStatus status;

    /// <summary>A city from the server's {status, guard_id, cur_silver}.</summary>
    public static CityData FromMsg(int cityId, Dictionary<string, object> msg)
    {
        CityData city = new CityData();
        city.CityID = cityId;
        city.status = (CityStatus)msg["status"].ToInt();
        city.GuardID = msg["guard_id"].ToLong();
        city.CurSilver = msg["cur_silver"].ToInt();
        return city;
    }
}
