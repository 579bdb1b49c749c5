/// <summary>Ids of the numbered role properties (RoleProperty.roleData).</summary>
public enum RolePropertyDef
{
    PROP_YUANBAO = RoleProperty.PropGold,
    PROP_VIPLEVEL = RoleProperty.PropVipLevel,
}
