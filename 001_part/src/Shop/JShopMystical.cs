using System;
using Newtonsoft.Json.Linq;

namespace DataInterface
{
    /// <summary>
    /// The mysterious shop's tables: its time-limited goods (config shop_mystical_limit) and its
    /// other goods (shop_mystical_common), rows by goods type id with a column per
    /// eShopGoodsProperties; and the gold each paid refresh of a day costs
    /// (shop_mystical_refresh_cost, from the first; later ones cost the last).
    /// </summary>
    public static class JShopMystical
    {
        public static int GetRefreshCost(int nth)
        {
            JArray costs = JSONConfigManager.GetArrayConfigData("shop_mystical_refresh_cost");
            return costs[Math.Min(nth, costs.Count) - 1].ToInt();
        }

        public static int GetLimitData(int typeId, eShopGoodsProperties property)
        {
            return JSONConfigManager.GetConfigRow("shop_mystical_limit", typeId)[property.ToString()].ToInt();
        }

        public static int GetCommonData(int typeId, eShopGoodsProperties property)
        {
            return JSONConfigManager.GetConfigRow("shop_mystical_common", typeId)[property.ToString()].ToInt();
        }

        /// <summary>Fills what the time-limited goods of the goods' type id gives and costs.</summary>
        public static ShopGoods FillLimitData(ShopGoods goods)
        {
            return Fill(goods, GetLimitData);
        }

        /// <summary>Fills what the other goods of the goods' type id gives and costs.</summary>
        public static ShopGoods FillCommonData(ShopGoods goods)
        {
            return Fill(goods, GetCommonData);
        }

        private static ShopGoods Fill(ShopGoods goods, Func<int, eShopGoodsProperties, int> data)
        {
            goods.attachCount = data(goods.typeID, eShopGoodsProperties.AttachCount);
            goods.price = data(goods.typeID, eShopGoodsProperties.Price);
            goods.priceType = data(goods.typeID, eShopGoodsProperties.CoinType);
            goods.objectType = data(goods.typeID, eShopGoodsProperties.ObjectType);
            goods.attachType = data(goods.typeID, eShopGoodsProperties.AttachType);
            return goods;
        }
    }
}
