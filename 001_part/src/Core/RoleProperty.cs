using System.Collections.Generic;

/// <summary>
/// The player's role as the server sent it: id, name, creation time, portrait, and the numbered
/// role properties (RolePropertyDef ids) in roleData.
/// </summary>
public class RoleProperty
{
    public const int PropLevel = 1;
    public const int PropGold = 8;
    public const int PropSilver = 9;
    public const int PropVipLevel = 10;

    public long ID;
    public string Name = "";
    public long CreateTime;
    public int ShowType;
    public Dictionary<int, int> roleData = new Dictionary<int, int>();

    public int Level { get { return Get(PropLevel); } }
    public int GoldCoin { get { return Get(PropGold); } }
    public int SilverCoin { get { return Get(PropSilver); } }
    public int VipLevel { get { return Get(PropVipLevel); } }

    public int Get(int propertyId)
    {
        int value;
        return roleData.TryGetValue(propertyId, out value) ? value : 0;
    }

    public static RoleProperty FromMsg(Dictionary<string, object> role)
    {
        var property = new RoleProperty();
        property.ID = role["id"].ToLong();
        property.Name = role["name"].ToString();
        if (role.ContainsKey("create_time")) property.CreateTime = role["create_time"].ToLong();
        if (role.ContainsKey("show_type")) property.ShowType = role["show_type"].ToInt();
        if (role.ContainsKey("role_data"))
            foreach (var kv in role["role_data"].ToMsg()) property.roleData[int.Parse(kv.Key)] = kv.Value.ToInt();
        return property;
    }
}
