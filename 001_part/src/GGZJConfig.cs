/*
 * Holds fixed tuning values for the activity, set once in the static constructor, plus an enemy
 * prize table that init fills from JSON config. The shop reads the refresh cost, goods count, slot
 * count, energy maxima and attribute list. The constructor leaves EnemyPrizeConfig empty, so init
 * must run before it is read.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public static class GGZJConfig
{
    public static readonly int MaxRound;
    public static int RefreshShopCost;
    public static readonly int BuffShopCount;
    public static readonly int MaxCortegeCount;
    public static readonly float CoinConvertRate;
    public static readonly int MainHeroMaxEnergy;
    public static readonly int OtherHeroMaxEnergy;

    /// <summary>
    /// Rounds 3, 6, 9, 12, 15 and 18, every third round up to MaxRound; only true values are
    /// stored.
    /// </summary>
    public static readonly Dictionary<int, bool> SpecialPrize;
    public static Dictionary<int, int> LevelLimit;
    /// <summary>
    /// The order sets drawing order in ShowLineupStatus: cur_hp and cur_energy are drawn as bars
    /// and the rest as percent labels.
    /// </summary>
    public static List<string> AttrList;

    public static float CameraMaxXValue;
    public static float CameraMinXValue;
    //敌方奖励配置
    public static List<Dictionary<int, string>> EnemyPrizeConfig;
    static GGZJConfig()
    {
        MaxRound = 18;
        RefreshShopCost = 200;
        BuffShopCount = 6;
        MaxCortegeCount = 6;
        CoinConvertRate = 0.01f;
        MainHeroMaxEnergy = 1500;
        OtherHeroMaxEnergy = 1000;
        SpecialPrize = new Dictionary<int, bool>() 
        {
            {3,true},
            {6,true},
            {9,true},
            {12,true},
            {15,true},
            {18,true},
        };
        LevelLimit = new Dictionary<int, int>()
        {
            {13,35},
            {16,40},
        };

        CameraMaxXValue = 90.0f;
        CameraMinXValue = -680.0f;
        AttrList = new List<string>()
        {
            "cur_hp",
            "cur_energy",
            "max_hp",
            "physical_defence",
            "physical_attack",
            "magic_defence",
        };
        EnemyPrizeConfig = new List<Dictionary<int, string>>();
    }

    public static void init()
    {
        // Repeat calls return here once the table is loaded. An empty config array leaves the list
        // empty, so a later call reads the config again.
        if (EnemyPrizeConfig.Count > 0)
        {
            return;
        }
        JArray Config = JSONConfigManager.GetArrayConfigData("ggzj_enemy_prize_config");
        for (int i = 0; i < Config.Count; i++)
        {
            // Each entry's activity_coin object supplies keys "0", "1" and "2", which are copied
            // to int keys 0, 1 and 2 as strings; any other keys are ignored.
            var config = (Config[i] as JObject)["activity_coin"] as JObject;
            Dictionary<int, string> dict = new Dictionary<int, string>()
            {
                {0,(string)config["0"]},
                {1,(string)config["1"]},
                {2,(string)config["2"]},
            };

            EnemyPrizeConfig.Add(dict);
        }
    }
}
