/*
 * Tests the hero-visit view: choosing a hero, paying soul to start a timed visit, claiming its
 * rewards, and the refusals for starting and buying visits. Choose selects a hero the same way in
 * each test, Visitor reads the visiting model's animator, and Hint snapshots the tree before
 * letting three seconds pass. The refusal test reopens the view after each edit to the server's
 * counts, so the view reads them again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SangumaoluTests
{
    /// <summary>
    /// Index used with roleData and GetRoleProperty for the player's soul.
    /// </summary>
    const int Soul = 27;

    static void Choose(GameRun run)
    {
        run.Host.Click("Shadow");
        run.Host.Click("MAIN_ShowTypeScrollItem");
    }

    /// <summary>The visiting hero's animator (the model is rebuilt on each refresh).</summary>
    static Animator Visitor()
    {
        // First throws when no root matches, so a closed view fails the test here instead of
        // yielding null.
        return EngineHost.Roots().First(g => g.name == "SangumaoluView(Clone)").GetComponentsInChildren<HeroModel>().Last().CurrentAnimator;
    }

    static string Hint(GameRun run)
    {
        // The snapshot is taken before the wait, so the hint is read while it is still on screen.
        string shown = run.Host.Show();
        run.Host.Wait(3);
        return shown;
    }

    [Fact]
    public void VisitStartsCountsDownWithBubblesAndItsRewardIsClaimed()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("Sangumaolu");
            Assert.Contains("timeLeft [dfLabel] \"1/1\"", run.Host.Show());
            Choose(run);
            string shown = run.Host.Show();
            Assert.Contains("Name [dfLabel] \"Spear Captain+\"", shown);
            Assert.Contains("soulNeed [dfLabel] \"200\"", shown);
            Assert.Contains("Button [dfButton] \"Visit\"", shown);

            run.Host.Click("Button");
            run.Host.Click("OKButton");
            // Soul falls by the 200 shown in soulNeed, from 250 to 50.
            Assert.Equal(50, GameData.GetRoleProperty(Soul));
            Assert.Equal(HashIDs.Instance.attackTrigger, Visitor().triggers[0]);
            run.Host.Wait(3);
            shown = run.Host.Show();
            // After 3 s the label must read 4:5x. The waits of 3, 60 and 280 s add up to 343 s,
            // which is past that count, so the Claim button is due by the next check.
            Assert.Matches("countdown \\[dfLabel\\] \"4:5\\d\"", shown);
            Assert.Contains("heroBubbleText [dfLabel] \"", shown);
            Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
            for (int i = 0; i < 60; i++)
            {
                run.Host.Wait(1);
                Assert.Matches("^\\d:\\d\\d$", run.Host.Find<dfLabel>("countdown").Text);
            }
            Assert.True(Visitor().triggers.Count >= 2);

            run.Host.Wait(280);
            Assert.Contains("Button [dfButton] \"Claim\"", run.Host.Show());
            run.Host.Click("Button");
            shown = run.Host.Show();
            Assert.Contains("Name1 [dfLabel] \"Spear Captain+ Shardx10\"", shown);
            Assert.Contains("Name3 [dfLabel] \"Silverx5000\"", shown);
            Assert.Equal(27, GameData.GetItemCountByType(1090016));
            // 20000 silver before plus the 5000 in Name3 gives 25000, while the x10 shards are
            // stored in the server's debris_list.
            Assert.Equal(25000, GameData.roleProperty.SilverCoin);
            lock (run.Server.Player) Assert.Equal(10, (int)run.Server.Player["debris_list"]["110020002"]);
            Assert.DoesNotContain("btnPanel", shown);

            run.Host.Click("Close");
            Assert.DoesNotContain("SangumaoluView", run.Host.Show());
            // Closing the view restores exponential fog, which the visit had switched to linear.
            Assert.Equal(FogMode.Exponential, RenderSettings.fogMode);
        }
    }

    [Fact]
    public void StartAndBuyAreRefusedByCountSoulVipAndGoldAsCoded()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("Sangumaolu");
            Choose(run);
            run.Host.Click("buyTime");
            Assert.Contains("\"You still have a visit left.\"", Hint(run));
            // 100 soul is below the 200 needed, so the start is refused with a hint and no message
            // box opens.
            GameData.roleProperty.roleData[Soul] = 100;
            run.Host.Click("Button");
            Assert.Contains("\"Not enough soul.\"", Hint(run));
            Assert.DoesNotContain("MessageBoxPanel", run.Host.Show());

            lock (run.Server.Player) run.Server.Player["sangumaolu"]["can_count"] = 0;
            run.Host.Click("Close");
            run.Host.Open("Sangumaolu");
            Choose(run);
            run.Host.Click("Button");
            Assert.Contains("\"No visits left today.\"", Hint(run));

            // 50 gold is below the 100 a visit costs, so buyTime asks to charge. With 500 gold the
            // purchase goes through and leaves 400.
            GameData.roleProperty.roleData[RoleProperty.PropGold] = 50;
            run.Host.Click("buyTime");
            Assert.Contains("\"Not enough gold. Go and charge?\"", run.Host.Show());
            run.Host.Click("CancelButton");
            GameData.roleProperty.roleData[RoleProperty.PropGold] = 500;
            run.Host.Click("buyTime");
            Assert.Contains("CostLabel [dfLabel] \"Cost: 100 gold\"", run.Host.Show());
            run.Host.Click("OKButton");
            Assert.Contains("timeLeft [dfLabel] \"1/1\"", Hint(run));
            Assert.Equal(400, GameData.roleProperty.GoldCoin);

            lock (run.Server.Player) run.Server.Player["sangumaolu"]["can_count"] = 0;
            run.Host.Click("Close");
            run.Host.Open("Sangumaolu");
            run.Host.Click("buyTime");
            // After one bought visit, buying again is refused for VIP level. Once
            // today_already_buy_count is set to 3, the refusal becomes the daily cap instead.
            Assert.Contains("\"VIP 3 is needed to buy another visit.\"", Hint(run));
            lock (run.Server.Player) run.Server.Player["sangumaolu"]["today_already_buy_count"] = 3;
            run.Host.Click("Close");
            run.Host.Open("Sangumaolu");
            run.Host.Click("buyTime");
            Assert.Contains("\"No more visits can be bought today.\"", Hint(run));
        }
    }
}
