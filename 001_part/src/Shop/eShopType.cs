/// <summary>The shops whose goods rows and VIP tips are shared.</summary>
public enum eShopType
{
    SpiritShop,
    ExploitShop,
    MysteriousShop,
}
