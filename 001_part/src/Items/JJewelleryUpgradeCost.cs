using Newtonsoft.Json.Linq;

namespace DataInterface
{
    /// <summary>
    /// What one jewellery upgrade costs (config jewellery_upgrade_cost, by rarity): silver and
    /// hammers for the upgrade from each level (the first row is level 1).
    /// </summary>
    public static class JJewelleryUpgradeCost
    {
        public static int GetSilver(int rarity, int level)
        {
            return JSONConfigManager.GetConfigData("jewellery_upgrade_cost")[rarity.ToString()]["silver"][level - 1].ToInt();
        }

        public static int GetItem(int rarity, int level)
        {
            return JSONConfigManager.GetConfigData("jewellery_upgrade_cost")[rarity.ToString()]["item"][level - 1].ToInt();
        }
    }
}
