/// <summary>The columns of a goods table row (JShopMystical, JShopHero).</summary>
public enum eShopGoodsProperties
{
    AttachCount,
    Price,
    CoinType,
    ObjectType,
    AttachType,
}
