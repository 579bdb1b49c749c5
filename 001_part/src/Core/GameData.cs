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
