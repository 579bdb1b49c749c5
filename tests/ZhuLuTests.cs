/*
 * Tests the city conquest map: opening a city, attacking it, buying extra fights and changing its
 * guard. OpenCity starts a GameRun, opens the map and clicks a city, then hands the run to the
 * caller's using block, which disposes it. NoFightsLeft sets the fight count to zero both locally
 * and on the server.
 */
using System;
using NordeRen.Scripts.FightHandler;
using Xunit;

[Collection("engine")]
public class ZhuLuTests
{
    static GameRun OpenCity(string city)
    {
        GameRun run = new GameRun();
        run.Host.Open("ZhuLuViewHandler", "false");
        run.Host.Click(city);
        return run;
    }

    static void NoFightsLeft(GameRun run)
    {
        GameData.roleProperty.roleData[RoleProperty.PropEliteCanFightCount] = 0;
        lock (run.Server.Player) run.Server.Player["role"]["role_data"]["60"] = 0;
    }

    [Fact]
    public void AttackShowsTheCityAndItsFightEndSendsTheResult()
    {
        using (GameRun run = OpenCity("city_2"))
        {
            string shown = run.Host.Show();
            Assert.Contains("city_name [dfLabel] \"Elite battle: Xuchang\"", shown);
            Assert.Contains("enemy_4 [dfSprite] sprite=hero_110012001", shown);
            Assert.Contains("item_name [dfLabel] \"Spear Captain Shard\"", shown);
            Assert.DoesNotContain("item4", shown);
            Assert.Contains("today_left_times [dfPanel]\n        Label [dfLabel] \"1\"", shown);

            run.Host.Click("attack_button");
            // Attacking spends the single fight shown in today_left_times.
            Assert.Equal(0, GameData.roleProperty.EliteCanFightCount);
            FightController fight = null;
            Action<int, int, int, string, FightController> end = FightHandle.endCallback;
            // The wrapper captures the FightController and then calls the saved original callback,
            // so the result still goes through the usual path while the test can inspect the
            // fight.
            FightHandle.endCallback = (result, id, damage, series, f) => { fight = f; end(result, id, damage, series, f); };
            // Fifteen seconds let the fight end and its callback run before the checks.
            run.Host.Wait(15);
            Assert.Equal(3, fight.Attackers[1].ChannelDuration);
            Assert.Contains("Status [dfLabel] \"Held, no guard\"", run.Host.Show());
            Assert.Equal(CityStatus.NoGuard, GameData.cityList[2].status);
            // The local NoGuard status matches status 1 on the server.
            lock (run.Server.Player) Assert.Equal(1, (int)run.Server.Player["city_list"]["2"]["status"]);
        }
    }

    [Fact]
    public void AttackWithNoFightLeftOffersToBuyUntilTheVipCapThenAsksToRaiseVip()
    {
        using (GameRun run = OpenCity("city_3"))
        {
            NoFightsLeft(run);
            run.Host.Click("attack_button");
            // One fight is bought for 40 gold, taking gold from 500 to 460, and the count reads 1
            // again. Once that fight is spent, the next buy hits the VIP cap and no fight starts.
            Assert.Contains("CostLabel [dfLabel] \"Cost: 40 gold\"", run.Host.Show());
            run.Host.Click("OKButton");
            Assert.Contains("Label [dfLabel] \"1\"", run.Host.Show());
            Assert.Equal(460, GameData.roleProperty.GoldCoin);

            NoFightsLeft(run);
            run.Host.Click("attack_button");
            Assert.Contains("\"No more fights can be bought today. Raise your VIP level to buy more.\"", run.Host.Show());
            Assert.DoesNotContain("Fight", run.Host.Show());
        }
    }

    [Fact]
    public void CityInfoShowsTheCityChangesItsGuardThroughThePickerAndCloseRunsTheCallback()
    {
        using (GameRun run = OpenCity("city_1"))
        {
            string shown = run.Host.Show();
            Assert.Contains("guard_name [dfLabel] \"Spear Captain+\"", shown);
            Assert.Contains("value [dfLabel] \"3200/10000\"", shown);
            Assert.Contains("value [dfLabel] \"300\"", shown);
            Assert.Contains("desc [dfRichTextLabel] \"A veteran spear captain who has held many walls.\"", shown);

            run.Host.Click("ChangeGuard");
            run.Host.Click("ChooseBtn");
            Assert.DoesNotContain("city_info", run.Host.Show());
            // Choosing in the picker closes the city info and sets guard 30003, and reopening the
            // city shows the new guard's name.
            Assert.Equal(30003, GameData.cityList[1].GuardID);
            run.Host.Click("city_1");
            Assert.Contains("guard_name [dfLabel] \"Archer\"", run.Host.Show());

            // The status is changed only locally. Closing the info runs the callback, which
            // redraws the city as Held, no guard.
            GameData.cityList[1].status = CityStatus.NoGuard;
            run.Host.Click("close");
            shown = run.Host.Show();
            Assert.DoesNotContain("city_info", shown);
            Assert.Contains("Status [dfLabel] \"Held, no guard\"", shown);
        }
    }
}
