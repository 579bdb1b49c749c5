using System.Collections.Generic;
using System.Linq;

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

    /// <summary>The player's heroes in the order they were got (by id).</summary>
    public List<CortegeProperty> CortegeListOrder
    {
        get { return GameData.cortegeList.Values.OrderBy(c => c.ID).ToList(); }
    }

    public long RoleCortegeId
    {
        get { return GameData.roleCortege.ID; }
    }
}
