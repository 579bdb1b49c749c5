using System.Collections.Generic;

/// <summary>
/// What the server sent about the player: the role, its string properties, the ServiceData tables
/// (keyed by table number), its items and heroes, the lineup and the role's own hero. Filled from
/// the login answer.
/// </summary>
public static class GameData
{
    public static RoleProperty roleProperty = new RoleProperty();
    public static Dictionary<int, object> ServiceData = new Dictionary<int, object>();
    private static Dictionary<string, string> _stringProperties = new Dictionary<string, string>();

    /// <summary>The player's items by item id.</summary>
    public static Dictionary<long, ItemProperty> itemList = new Dictionary<long, ItemProperty>();
    /// <summary>The player's heroes by hero id.</summary>
    public static Dictionary<long, CortegeProperty> cortegeList = new Dictionary<long, CortegeProperty>();
    /// <summary>The heroes in the lineup by lineup slot (1 up).</summary>
    public static Dictionary<int, CortegeProperty> EquipCortegeList = new Dictionary<int, CortegeProperty>();
    /// <summary>The role's own hero.</summary>
    public static CortegeProperty roleCortege = new CortegeProperty();
    /// <summary>The elite (ZhuLu) cities as they stand for the player, by city id.</summary>
    public static Dictionary<int, CityData> cityList = new Dictionary<int, CityData>();
    /// <summary>When and for whom each event is open, from the login answer's huodong_config.</summary>
    public static Dictionary<HuoDongType, HuoDongLimitData> HuoDongConfig = new Dictionary<HuoDongType, HuoDongLimitData>();

    public static int PlayerLevel { get { return roleProperty.Level; } }

    public static void Load(Dictionary<string, object> login)
    {
        roleProperty = RoleProperty.FromMsg(login["role"].ToMsg());
        _stringProperties.Clear();
        if (login.ContainsKey("string_property"))
            foreach (var kv in login["string_property"].ToMsg()) _stringProperties[kv.Key] = kv.Value.ToString();
        ServiceData.Clear();
        if (login.ContainsKey("service_data"))
            foreach (var kv in login["service_data"].ToMsg()) ServiceData[int.Parse(kv.Key)] = kv.Value;
        itemList.Clear();
        if (login.ContainsKey("item_list"))
            foreach (var kv in login["item_list"].ToMsg()) itemList[long.Parse(kv.Key)] = ItemProperty.FromMsg(long.Parse(kv.Key), kv.Value.ToMsg());
        cortegeList.Clear();
        if (login.ContainsKey("cortege_list"))
            foreach (var kv in login["cortege_list"].ToMsg()) cortegeList[long.Parse(kv.Key)] = CortegeProperty.FromMsg(long.Parse(kv.Key), kv.Value.ToMsg());
        EquipCortegeList.Clear();
        if (login.ContainsKey("equip_cortege_list"))
            foreach (var kv in login["equip_cortege_list"].ToMsg()) EquipCortegeList[int.Parse(kv.Key)] = cortegeList[kv.Value.ToLong()];
        roleCortege = login.ContainsKey("role_cortege") ? cortegeList[login["role_cortege"].ToLong()] : new CortegeProperty();
        cityList.Clear();
        if (login.ContainsKey("city_list"))
            foreach (var kv in login["city_list"].ToMsg()) cityList[int.Parse(kv.Key)] = CityData.FromMsg(int.Parse(kv.Key), kv.Value.ToMsg());
        HuoDongConfig.Clear();
        if (login.ContainsKey("huodong_config"))
            foreach (var kv in login["huodong_config"].ToMsg()) HuoDongConfig[(HuoDongType)int.Parse(kv.Key)] = HuoDongLimitData.FromMsg(kv.Value.ToMsg());
        MsgHandler.UnRegistEventFun(eMsgEventID.PlayerDataUpdate, Update);
        MsgHandler.RegistEventFun(eMsgEventID.PlayerDataUpdate, Update);
    }

    /// <summary>
    /// Applies a push of what changed (eMsgEventID.PlayerDataUpdate, registered at login): role
    /// properties, the portrait, items and heroes sent whole (one already held is updated in place,
    /// so a screen holding it sees the change), and the ids of the items and heroes that are gone.
    /// </summary>
    public static void Update(Dictionary<string, object> msg)
    {
        if (msg.ContainsKey("role_data"))
            foreach (var kv in msg["role_data"].ToMsg()) roleProperty.roleData[int.Parse(kv.Key)] = kv.Value.ToInt();
        if (msg.ContainsKey("show_type")) roleProperty.ShowType = msg["show_type"].ToInt();
        if (msg.ContainsKey("item_list")) Merge(itemList, msg["item_list"], ItemProperty.FromMsg);
        if (msg.ContainsKey("cortege_list")) Merge(cortegeList, msg["cortege_list"], CortegeProperty.FromMsg);
        if (msg.ContainsKey("removed_items"))
            foreach (object id in (List<object>)msg["removed_items"]) itemList.Remove(id.ToLong());
        if (msg.ContainsKey("removed_corteges"))
            foreach (object id in (List<object>)msg["removed_corteges"]) cortegeList.Remove(id.ToLong());
    }

    private static void Merge<T>(Dictionary<long, T> held, object sent, System.Func<long, Dictionary<string, object>, T, T> read) where T : class
    {
        foreach (var kv in sent.ToMsg())
        {
            long id = long.Parse(kv.Key);
            T old;
            held.TryGetValue(id, out old);
            held[id] = read(id, kv.Value.ToMsg(), old);
        }
    }

    /// <summary>How many items of the type the player has (the counts of stacks added up).</summary>
    public static int GetItemCountByType(int typeId)
    {
        int count = 0;
        foreach (ItemProperty item in itemList.Values)
            if (item.typeID == typeId) count += item.Count;
        return count;
    }

    /// <summary>
    /// How many items of the type the player has in their initial state, so that they can be given
    /// away: not worn, not levelled, not refined.
    /// </summary>
    public static int GetInitialItemCountByType(int typeId)
    {
        int count = 0;
        foreach (ItemProperty item in itemList.Values)
            if (item.typeID == typeId && item.EquipOrder == 0 && item.Level <= 1 && item.CurExp == 0 && item.IntensifyLevel == 0)
                count += item.Count;
        return count;
    }

    public static int GetRoleProperty(int propertyId)
    {
        return roleProperty.Get(propertyId);
    }

    public static string GetStringProperty(string key)
    {
        string value;
        return _stringProperties.TryGetValue(key, out value) ? value : "";
    }

    public static void SetStringProperty(string key, string value)
    {
        _stringProperties[key] = value;
    }
}
