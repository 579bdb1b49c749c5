using System.Collections.Generic;

/// <summary>Hands the fight side's data reads on to GameData.</summary>
public class GameDataProxy : IGameDataProxy
{
    public Dictionary<int, object> ServiceData()
    {
        return GameData.ServiceData;
    }

    public int GetRoleProperty(int propertyId)
    {
        return GameData.GetRoleProperty(propertyId);
    }
}
