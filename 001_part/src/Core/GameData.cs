using System.Collections.Generic;

/// <summary>
/// What the server sent about the player: the role, its string properties and the ServiceData
/// tables (keyed by table number). Filled from the login answer.
/// </summary>
public static class GameData
{
    public static RoleProperty roleProperty = new RoleProperty();
    public static Dictionary<int, object> ServiceData = new Dictionary<int, object>();
    private static Dictionary<string, string> _stringProperties = new Dictionary<string, string>();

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
