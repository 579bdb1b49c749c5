using Newtonsoft.Json.Linq;

namespace DataInterface
{
    /// <summary>
    /// The talismans' level table (config talisman_upgrade_cost, by sub type and rarity): the exp
    /// that passes each level, and the silver each exp point of that level costs.
    /// </summary>
    public static class JTalismanUpgradeCost
    {
        public static int GetExp(int subType, int rarity, int level)
        {
            return Get(subType, rarity, level, "exp");
        }

        public static int GetMonyeRate(int subType, int rarity, int level)
        {
            return Get(subType, rarity, level, "money_rate");
        }

        /// <summary>Column <paramref name="column"/> of the row of <paramref name="level"/> (the first row is level 1).</summary>
        private static int Get(int subType, int rarity, int level, string column)
        {
            JObject table = JSONConfigManager.GetConfigData("talisman_upgrade_cost");
            return table[subType.ToString()][rarity.ToString()][column][level - 1].ToInt();
        }
    }
}
