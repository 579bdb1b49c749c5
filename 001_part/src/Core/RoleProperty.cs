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
    public const int PropTeamFightCapacity = 5;
    public const int PropNextChargeGold = 40;
    public const int PropFirstCharge = 41;
    public const int PropMonthCardTime = 42;
    public const int PropEliteCanFightCount = 60;
    public const int PropBuyEliteFightCount = 61;
    public const int PropStrength = 3;
    public const int PropEnergy = 4;
    public const int PropCurTitleID = 50;
    public const int PropGrowupFoundationRecord = 70;
    public const int PropZyzjChance = 71;
    public const int PropZyzjFreePickTime = 72;
    public const int PropExchangeRequestCount = 73;
    public const int PropXylpHotDot = 74;
    public const int PropClanID = 75;
    public const int PropQianDaoTime = 76;
    public const int PropDengJiLiBaoRecord = 77;
    public const int PropChongZLJGold = 78;
    public const int PropChongZLJRecord = 79;
    public const int PropXiaoFeiLJGold = 80;
    public const int PropXiaoFeiLJRecord = 81;

    public long ID;
    public string Name = "";
    public long CreateTime;
    public int ShowType;
    public Dictionary<int, int> roleData = new Dictionary<int, int>();

    public int Level { get { return Get(PropLevel); } }
    public int GoldCoin { get { return Get(PropGold); } }
    public int SilverCoin { get { return Get(PropSilver); } }
    public int VipLevel { get { return Get(PropVipLevel); } }
    public int TeamFightCapacity { get { return Get(PropTeamFightCapacity); } }
    /// <summary>Gold still to charge for the next VIP level.</summary>
    public int NextChargeGold { get { return Get(PropNextChargeGold); } }
    /// <summary>Charged packs: bit (pack id - 1) is set once that pack has been charged.</summary>
    public int FirstCharge { get { return Get(PropFirstCharge); } }
    /// <summary>When the month card runs out, in Unix seconds.</summary>
    public int MonthCardTime { get { return Get(PropMonthCardTime); } }
    /// <summary>Elite city fights left today, and fights bought today.</summary>
    public int EliteCanFightCount { get { return Get(PropEliteCanFightCount); } }
    public int BuyEliteFightCount { get { return Get(PropBuyEliteFightCount); } }
    /// <summary>Stamina and energy points now, and the title worn (0: none).</summary>
    public int Strength { get { return Get(PropStrength); } }
    public int Energy { get { return Get(PropEnergy); } }
    public int curTitleID { get { return Get(PropCurTitleID); } }
    /// <summary>The growth fund: bit 0 set once bought, bit i+1 once tier i is claimed.</summary>
    public int GrowupFoundationRecord { get { return Get(PropGrowupFoundationRecord); } }
    /// <summary>Faction recruit: picks left today, and when the last free pick was (Unix seconds).</summary>
    public int ZyzjChance { get { return Get(PropZyzjChance); } }
    public int ZyzjFreePickTime { get { return Get(PropZyzjFreePickTime); } }
    /// <summary>How often the exchange page was asked for today.</summary>
    public int ExchangeRequestCount { get { return Get(PropExchangeRequestCount); } }
    /// <summary>The lucky wheel's red dot: 2 when it has a free turn.</summary>
    public int XylpHotDot { get { return Get(PropXylpHotDot); } }
    /// <summary>The player's family (0: none).</summary>
    public int ClanID { get { return Get(PropClanID); } }
    /// <summary>When the player last signed in for the day (Unix seconds, 0: never).</summary>
    public int QianDaoTime { get { return Get(PropQianDaoTime); } }
    /// <summary>Level gifts, charge and spend totals: bit i set once tier i is claimed; gold charged and spent in the events.</summary>
    public int DengJiLiBaoRecord { get { return Get(PropDengJiLiBaoRecord); } }
    public int ChongZLJGold { get { return Get(PropChongZLJGold); } }
    public int ChongZLJRecord { get { return Get(PropChongZLJRecord); } }
    public int XiaoFeiLJGold { get { return Get(PropXiaoFeiLJGold); } }
    public int XiaoFeiLJRecord { get { return Get(PropXiaoFeiLJRecord); } }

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
