namespace DataInterface
{
    /// <summary>The hero-spirit shop's goods table (config shop_hero): rows by goods type id, a column per eShopGoodsProperties.</summary>
    public static class JShopHero
    {
        public static int GetData(int typeId, eShopGoodsProperties property)
        {
            return JSONConfigManager.GetConfigRow("shop_hero", typeId)[property.ToString()].ToInt();
        }
    }
}
