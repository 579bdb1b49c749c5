/*
 * Drives the game's activity screens end to end through a GameRun: each test opens a screen with
 * the host, clicks controls, and checks three things: the shown control tree as text, GameData on
 * the client, and the server's player JSON. Static helpers find a tab by the text of its "Name"
 * label, click a control and then settle the host, and fetch prize-tier rows by 1-based order.
 * Several tests first change GameData and the server's JSON so the two sides agree, and they edit
 * the JSON under a lock on run.Server.Player. Every test disposes its run with a using block. The
 * "engine" collection keeps xUnit from running these tests in parallel with other tests in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ActivityTests
{
    /// <summary>
    /// Regex.Escape makes characters such as '[' or '.' match literally, so this counts the
    /// non-overlapping places where the plain text part occurs; for example, three exchange rows
    /// give Count(shown, "ExchangeRowPanel") == 3.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    static string[] Tabs(GameRun run)
    {
        // The order is that of Controls, which sorts the strip's children by ZOrder. A tab without
        // a "Name" dfLabel makes the cast or the Text read throw, which fails the test.
        return run.Host.Find("ItemButtonScroll").Controls.Select(b => ((dfLabel)b.Find("Name")).Text).ToArray();
    }

    /// <summary>
    /// A missing HotDot counts as no dot. A present one counts only if IsVisible holds, which needs
    /// its own flag, the flag of every control above it, and an active GameObject.
    /// </summary>
    static bool Dot(dfControl ctl) { dfControl dot = ctl.Find("HotDot"); return dot != null && dot.IsVisible; }

    static void Tab(GameRun run, string name)
    {
        // First throws if no tab carries that name, so a misspelt or closed event fails here
        // rather than clicking nothing.
        Click(run, run.Host.Find("ItemButtonScroll").Controls.First(b => ((dfLabel)b.Find("Name")).Text == name));
    }

    /// <summary>
    /// The cast throws if the player's entry under key is some other kind of JSON token.
    /// </summary>
    static JObject Server(GameRun run, string key) { return (JObject)run.Server.Player[key]; }

    /// <summary>
    /// DoClick delivers nothing and returns false when the control is hidden or disabled; that
    /// result is ignored here, so later assertions must catch a click that was not delivered.
    /// IsGray does not stop a click.
    /// </summary>
    static void Click(GameRun run, dfControl ctl) { ctl.DoClick(); run.Host.Settle(); }

    /// <summary>
    /// order is 1-based: order 3 reads Controls[2] of PrizeList, whose children are sorted by
    /// ZOrder, and part names a child such as "Take", "Stamp" or "Icon".
    /// </summary>
    static dfControl Tier(GameRun run, int order, string part) { return run.Host.Find("PrizeList").Controls[order - 1].Find(part); }

    [Fact]
    public void EventsListHasATabPerOpenEventInOrderWithDotsAndEachTabOpensItsPage()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("HuoDongListUI");
            // Assert.Equal on sequences also checks order, so this pins both which events get a
            // tab and where each one sits.
            Assert.Equal(new[] { "Level Gifts", "Sign In", "Growth Fund", "Faction Recruit", "VIP Offers", "Charge Rewards",
                "Spend Rewards", "Exchange", "Lucky Roulette", "Fortune Wheel" }, Tabs(run));
            IList<dfControl> tabs = run.Host.Find("ItemButtonScroll").Controls;
            // One flag per tab, in the order above: only the first four tabs, Exchange and Lucky
            // Roulette have a visible dot.
            Assert.Equal(new[] { true, true, true, true, false, false, false, true, true, false }, tabs.Select(Dot));
            Assert.Equal("page_btn_2", ((dfButton)tabs[0]).BackgroundSprite);
            Assert.Contains("UpLevelGiftPanel", run.Host.Show());

            // The trailing " [" makes the match stop at the end of the node name in the shown
            // text, so only a node named exactly ZhenYingZhaoJiang counts, and not a longer name
            // that starts with it.
            string[] pages = { "UpLevelGiftPanel", "CheckPanel", "ChengZhangJiJinPanel", "ZhenYingZhaoJiang [", "VIPTeHuiPanel",
                "ChongZhiLeiJiPanel", "XiaoFeiLJPanel", "ExchangeRootPanel", "RouletteRootPanel", "FortuneWheelPanel" };
            // Tabs are clicked from last to first, so tab 0 ends selected. Each step requires that
            // exactly one of the ten pages appears in the shown text.
            for (int i = pages.Length - 1; i >= 0; i--)
            {
                Click(run, tabs[i]);
                string shown = run.Host.Show();
                Assert.Equal(new[] { pages[i] }, pages.Where(p => shown.Contains(p)));
                Assert.Equal("page_btn_2", ((dfButton)tabs[i]).BackgroundSprite);
            }
            // Tab 1 was selected before tab 0, and it goes back to the unselected sprite once
            // another tab takes the selection.
            Assert.Equal("page_btn", ((dfButton)tabs[1]).BackgroundSprite);
            // Visiting the Exchange tab (index 7) cleared its dot.
            Assert.False(Dot(tabs[7]));

            run.Host.Click("Bkg/Close");
            Assert.DoesNotContain("HuoDong [", run.Host.Show());
            Assert.Null(HuoDongListUI._HotDot);
        }
    }

    [Fact]
    public void EventsClosedOffPlatformLevelVipOrTimeGetNoTabAndTheRouletteEndsAfterSevenDays()
    {
        using (GameRun run = new GameRun())
        {
            // Each change below closes exactly one event, each by a different rule (open flag,
            // platform, level, VIP, close time, start time, removed config), so any single rule
            // that fails to hide its event leaves a tab behind.
            long now = TimeUtil.GetServerStandardTimeStamp();
            GameData.HuoDongConfig[HuoDongType.Dengji].IsOpen = false;
            GameData.HuoDongConfig[HuoDongType.Qiandao].PlatformTypeDict[PlatformType.PLATFORM_UC] = true;
            GameData.HuoDongConfig[HuoDongType.VIP].MinLevel = 31;
            GameData.HuoDongConfig[HuoDongType.LeiJiChongZhi].MaxVip = 1;
            GameData.HuoDongConfig[HuoDongType.LeiJiXiaoFei].Close = now - 1;
            GameData.HuoDongConfig[HuoDongType.ZhenYingZhaoJiang].Begin = now + 60;
            GameData.HuoDongConfig[HuoDongType.DuiHuan].Begin = now - 60;
            GameData.roleProperty.roleData[RoleProperty.PropGrowupFoundationRecord] = 31;
            // 8 × 86400 = 691200 seconds since the player was created, one day past the seven days
            // the test name gives the roulette.
            GameData.roleProperty.CreateTime = now - 8 * 86400;
            GameData.HuoDongConfig.Remove(HuoDongType.XingYunLunPanFirst);
            run.Host.Open("HuoDongListUI");
            Assert.Empty(Tabs(run));
            Assert.False(HuoDongListUI.HasHuoDongOpen());
            // Carriage returns are removed first so the match holds with either line ending. A
            // newline right after the panel's own line means the shown text lists no child under
            // it.
            Assert.Contains("ContentPanel [dfPanel]\n", run.Host.Show().Replace("\r", ""));

            // The open checks are called again without reopening the screen: a close time 60
            // seconds ahead reopens the exchange, and a creation time of 6 × 86400 seconds ago
            // brings the roulette back inside its days.
            GameData.HuoDongConfig[HuoDongType.DuiHuan].Close = now + 60;
            GameData.roleProperty.CreateTime = now - 6 * 86400;
            Assert.True(HuoDongListUI.IsHuoDongOpen(HuoDongType.DuiHuan));
            Assert.True(HuoDongListUI.IsHuoDongOpen(HuoDongType.Roulette));
        }
    }

    [Fact]
    public void RouletteShowsNineRewardsSpinsToTheDrawnOneAndThenRefusesForTheDay()
    {
        using (GameRun run = new GameRun())
        {
            long now = TimeUtil.GetServerStandardTimeStamp();
            GameData.roleProperty.CreateTime = now - 2 * 86400;
            GameData.roleProperty.roleData[47] = 30;
            // The same values go into the client's role data here and into the server's "47" and
            // "48" entries below, so client and server start from one state.
            GameData.roleProperty.roleData[48] = (int)(now - 86400);
            // Holding the lock on the player object keeps any other code that locks the same
            // object out until all three entries are written.
            lock (run.Server.Player)
            {
                run.Server.Player["role"]["create_time"] = now - 2 * 86400;
                run.Server.Player["role"]["role_data"]["47"] = 30;
                run.Server.Player["role"]["role_data"]["48"] = now - 86400;
            }
            run.Host.Open("HuoDongListUI");
            Tab(run, "Lucky Roulette");
            string shown = run.Host.Show();
            Assert.Contains("reward3 [dfSprite] sprite=item_1090016", shown);
            Assert.Contains("rewardCount [dfLabel] \"10000\"", shown);
            Assert.True(run.Host.Find("reward3").IsGray);
            Assert.Equal("2", run.Host.Find<dfSprite>("reward3/banner").SpriteName);
            // Together with reward3 being grey, exactly eight of the nine rewards not grey means
            // reward3 is the only grey one before the spin.
            Assert.Equal(8, Enumerable.Range(1, 9).Count(i => !run.Host.Find("reward" + i).IsGray));
            // The regex escapes the brackets and parentheses. A player created two days ago is
            // expected to read 4 days plus an hh:mm:ss part.
            Assert.Matches("LeftTime \\[dfLabel\\] \"4 day\\(s\\) \\d\\d:\\d\\d:\\d\\d\"", shown);

            run.Host.Click("spinnerBtn");
            run.Host.Frames(400);
            // The drawn reward is the server's "47" entry divided by 100 with integer division;
            // for example, 530 gives index 5. It must lie in 1..9 and differ from 3, which was
            // greyed before the spin.
            int index = (int)run.Server.Player["role"]["role_data"]["47"] / 100;
            Assert.InRange(index, 1, 9);
            Assert.NotEqual(3, index);
            float angle = -run.Host.Find("spinner").transform.localRotation.eulerAngles.z % 360;
            // Nine rewards of 40 degrees each fill the circle, and the test accepts the middle 20
            // degrees of the drawn one's slice: index 5 gives 170 to 190.
            Assert.InRange(angle, (index - 1) * 40 + 10, (index - 1) * 40 + 30);
            shown = run.Host.Show();
            Assert.Contains("PriceLessThanFourPanel", shown);
            Assert.True(run.Host.Find("reward" + index).IsGray);
            Assert.Equal("3", run.Host.Find<dfSprite>("reward" + index + "/banner").SpriteName);
            Assert.True(run.Host.Find("spinnerBtn").IsGray);
            // ItemButton#9 is the roulette's tab. After the day's spin it loses its dot, and the
            // spin button turns grey.
            Assert.False(Dot(run.Host.Find("ItemButton#9")));

            // The spin button is grey, but grey does not block a click, so this second spin
            // reaches the game and is refused with a message.
            run.Host.Click("spinnerBtn");
            Assert.Contains("You have spun today. Come back tomorrow!", run.Host.Show());
        }
    }

    [Fact]
    public void ANewPlayerCanSpinTheRouletteOnTheWeekdayOfTheEpoch()
    {
        using (GameRun run = new GameRun())
        {
            // Thursday 17 December 2026, noon in the game's time zone.
            TimeUtil.ServerOffsetSecs = 1797480000 - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            GameData.roleProperty.CreateTime = 1797480000 - 3600;
            // GetWeekDays is expected to give 4 for this day. The player was created only an hour
            // earlier, so the spin must still be allowed.
            Assert.Equal(4, TimeUtil.GetWeekDays(TimeUtil.GetServerTime()));
            run.Host.Open("HuoDongListUI");
            Tab(run, "Lucky Roulette");
            Assert.False(run.Host.Find("spinnerBtn").IsGray);
            Assert.True(Roulette.RouletteAvailable());
            Assert.True(Dot(run.Host.Find("ItemButton#9")));
        }
    }

    static dfControl Row(GameRun run, int task)
    {
        // Rows are 1-based in the tests and 0-based in Tag, so task 2 is the row tagged 1. The
        // unboxing cast throws on a row whose Tag is null or not an int, and First throws when no
        // row matches.
        return run.Host.Find("MEIRI_CoverflowPanel").Controls.First(r => (int)r.Tag == task - 1);
    }

    [Fact]
    public void DailyTasksListClaimAndChestsThenCloseRefreshesTheMainDot()
    {
        using (GameRun run = new GameRun())
        {
            GameData.roleProperty.roleData[RoleProperty.PropLevel] = 20;
            run.Host.Open("MeiriUIHandle.CreateMeiri");
            // At level 20 the daily tasks are closed with a level message. After the level is
            // raised to 30, the host waits before the button's dot is checked.
            Assert.Contains("\"Reach level 21 to open it.\"", run.Host.Show());
            GameData.roleProperty.roleData[RoleProperty.PropLevel] = 30;
            run.Host.Wait(3);
            Assert.True(Dot(run.Host.Find("MeiriButton")));

            run.Host.Click("MeiriButton");
            Assert.Equal(11, run.Host.Find("MEIRI_CoverflowPanel").Controls.Count);
            // Controls sorts by ZOrder, so the claimable task 2 (ZOrder 1) lists before task 1
            // (ZOrder 2).
            Assert.Equal(1, Row(run, 2).ZOrder);
            Assert.Equal(2, Row(run, 1).ZOrder);
            Assert.Equal("1/3", ((dfLabel)Row(run, 1).Find("MEIRI_RowProgress")).Text);
            Assert.Equal("Claim", ((dfButton)Row(run, 2).Find("MEIRI_RowQianwang")).Text);
            Assert.Equal("Eat 3 feasts.", ((dfLabel)Row(run, 1).Find("MEIRI_RowDesc")).Text);
            // The third argument compares to 3 decimal places, so a fill near 0.05 still passes.
            Assert.Equal(0.05f, run.Host.Find<dfSprite>("MEIRI_progress").FillAmount, 3);
            Assert.Equal("60", run.Host.Find<dfLabel>("MEIRI_rewardLabel2").Text);

            // Claiming task 2 shows its reward and removes its row (11 rows become 10). It also
            // lifts the bar from 0.05 to 0.06 and writes status 3 to the server's daily "2" entry.
            Click(run, Row(run, 2).Find("MEIRI_RowQianwang"));
            string shown = run.Host.Show();
            Assert.Contains("Name1 [dfLabel] \"Silverx5000\"", shown);
            Assert.Equal(10, run.Host.Find("MEIRI_CoverflowPanel").Controls.Count);
            Assert.Equal(0.06f, run.Host.Find<dfSprite>("MEIRI_progress").FillAmount, 3);
            Assert.Contains("MEIRI_livenessLabel [dfLabel] \"60\"", shown);
            Assert.Contains("MEIRI_rewardLabel2 [dfLabel] \"Claim\"", shown);
            Assert.Equal(3, (int)Server(run, "daily_task")["daily"]["2"]["status"]);
            run.Host.Click("SureButton");

            // Chest 1 was already received and only gives a message. Chest 3 only previews its
            // rewards. Chest 2 is the one claimed, and its received mark and the server's weekly
            // "2" entry change with it.
            run.Host.Click("MEIRI_rewardImage1");
            Assert.Contains("\"You have received this gift.\"", run.Host.Show());
            run.Host.Click("MEIRI_rewardImage3");
            Assert.Contains("Title [dfLabel] \"Chest Rewards\"", run.Host.Show());
            run.Host.Click("SureButton");
            run.Host.Click("MEIRI_rewardImage2");
            Assert.Contains("Name2 [dfLabel] \"Copper Hammerx5\"", run.Host.Show());
            Assert.True(run.Host.Find("MEIRI_rewardReceived2").IsVisible);
            Assert.Equal(3, (int)Server(run, "daily_task")["weekly"]["2"]);

            run.Host.Click("MEIRI_closeButton");
            Assert.DoesNotContain("MEIRI_RootPanel", run.Host.Show());
            Assert.False(Dot(run.Host.Find("MeiriButton")));
        }
    }

    [Fact]
    public void EachDailyTaskGoClosesTheTasksAndOpensItsScreenAndTheFamilyNeedsAFamily()
    {
        using (GameRun run = new GameRun())
        {
            // Every daily task gets status 1 on the server, so each row's button opens a screen
            // instead of claiming.
            lock (run.Server.Player)
                foreach (JProperty task in ((JObject)Server(run, "daily_task")["daily"]).Properties()) task.Value["status"] = 1;
            string[] screens = { "EatFoodPanel", "HeroRankPanel", "TollgatePanel", "DuobaoSelectPanel", "ZhuLuView", "MingjiangPanel",
                "ShachangdianbingPanel", "ManyiPanel", "EquipListPanel", "BuySilverPanel", "GGZJMain", "FamilySwitchPanel" };
            for (int task = 1; task <= 12; task++)
            {
                run.Host.Click("MeiriButton");
                Click(run, Row(run, task).Find("MEIRI_RowQianwang"));
                string shown = run.Host.Show();
                Assert.DoesNotContain("MEIRI_RootPanel", shown);
                Assert.Contains(screens[task - 1], shown);
                // Only the screen of task 5 is closed before the next round.
                if (task == 5) run.Host.Click("CloseButton");
            }
            GameData.roleProperty.roleData[RoleProperty.PropClanID] = 0;
            run.Host.Click("MeiriButton");
            Click(run, Row(run, 12).Find("MEIRI_RowQianwang"));
            Assert.Contains("\"Join a family first.\"", run.Host.Show());
            // The earlier round of task 12 left one family screen open; a count of 1 shows the
            // refused attempt opened none.
            Assert.Equal(1, Count(run.Host.Show(), "FamilySwitchPanel"));
        }
    }

    [Fact]
    public void FactionRecruitShowsItsStateRecruitsOnceAndTenTimesAndTakesTierPrizes()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("HuoDongListUI");
            Tab(run, "Faction Recruit");
            string shown = run.Host.Show();
            Assert.Contains("Dynasty [dfSprite] sprite=dynasty_sanguo", shown);
            Assert.Matches("LeftTimeDesc \\[dfLabel\\] \"Ends in\"\\s+Value \\[dfLabel\\] \"\\d+d \\d+h \\d+m \\d+s\"", shown);
            Assert.Contains("Free [dfButton] \"Free Recruit\"", shown);
            Assert.DoesNotContain("Pay [dfButton]", shown);
            Assert.Equal("20", run.Host.Find<dfLabel>("LeftChanceDesc/Value").Text);
            Assert.Equal("/20", run.Host.Find<dfLabel>("LeftChanceDesc/Max").Text);
            Assert.Contains("Score [dfLabel] \"250\"", shown);
            Assert.Contains("DiffScore [dfLabel] \"50\"", shown);
            Assert.Contains("Value [dfLabel] \"20000\"", shown);
            Assert.False(run.Host.Find("Prize/Take").IsGray);

            run.Host.Click("Free");
            Assert.Contains("CortegeScrollItem [dfSprite] sprite=hero_", run.Host.Show());
            run.Host.Click("RecruitShowPanel/CloseBtn");
            shown = run.Host.Show();
            Assert.Contains("Cost [dfLabel] \"40\"", shown);
            // A single recruit costs 40, the free pick now waits on its timer, and the score rose
            // from 250 to 260.
            Assert.Contains("FreeTime [dfLabel] \"Free pick in 2", shown);
            Assert.Contains("Score [dfLabel] \"260\"", shown);

            run.Host.Click("Rush");
            // Ten recruits at 40 gold each ask for 10 × 40 = 400 gold.
            Assert.Contains("CostLabel [dfLabel] \"Cost: 400 gold\"", run.Host.Show());
            run.Host.Click("OKButton");
            // The loop waits at most 40 times, closing each recruit result that pops up, until the
            // ten-recruit summary with "Tap to close" appears.
            for (int i = 0; i < 40 && !run.Host.Show().Contains("Tap to close"); i++)
            {
                run.Host.Wait(1);
                if (run.Host.Show().Contains("RecruitShowPanel")) run.Host.Click("RecruitShowPanel/CloseBtn");
            }
            Assert.Equal(10, run.Host.Find("CortegeList").Controls.Count);
            Assert.Contains("BottonLabel [dfLabel] \"Tap to close\"", run.Host.Show());
            run.Host.Click("Mask");
            Assert.DoesNotContain("RushShowPanel", run.Host.Show());
            Assert.Equal(100, GameData.roleProperty.GoldCoin);
            // 400 gold spent leaves 100, and ten recruits take the chances from 20 to 10; the free
            // recruit earlier took none.
            Assert.Equal(10, GameData.roleProperty.ZyzjChance);

            run.Host.Click("Prize/Take");
            Assert.Contains("Name1 [dfLabel] \"Silverx20000\"", run.Host.Show());
            run.Host.Click("SureButton");
            run.Host.Click("Detail");
            Assert.Equal(15, run.Host.Find("PrizeList").Controls.Count);
            // Taking tier 3 sets the server's take_prize "3" to true and shows its stamp, while
            // tier 4's Take stays grey.
            Click(run, Tier(run, 3, "Take"));
            Assert.True((bool)Server(run, "zyzj")["take_prize"]["3"]);
            Assert.True(Tier(run, 3, "Stamp").IsVisible);
            Assert.True(Tier(run, 4, "Take").IsGray);
            run.Host.Click("UI/Close");

            run.Host.Click("Preview");
            Assert.Contains("RecruitPreviewEpoch [dfLabel] \"Three Kingdoms\"", run.Host.Show());
            run.Host.Click("RecruitPreviewPanel/CloseBtn");
            run.Host.Click("Tip");
            Assert.Contains("Title [dfLabel] \"Faction Recruit Rules\"", run.Host.Show());
            run.Host.Click("ActivityRulePanel/CloseBtn");
            run.Host.Click("Bkg/Close");
            Assert.DoesNotContain("ZhenYingZhaoJiang", run.Host.Show());

            JToken role = Server(run, "role")["role_data"];
            // The server's JSON and the client's role data get the same values, leaving 9 chances
            // and 360 gold.
            lock (run.Server.Player) { role["71"] = 9; role["72"] = 0; role["8"] = 360; }
            GameData.roleProperty.roleData[RoleProperty.PropZyzjChance] = 9;
            GameData.roleProperty.roleData[RoleProperty.PropGold] = 360;
            run.Host.Open("HuoDongListUI");
            Tab(run, "Faction Recruit");
            run.Host.Click("Rush");
            // With 9 chances left, the ten-recruit asks for 9 × 40 = 360 gold, exactly the gold
            // held, and it uses every chance.
            Assert.Contains("CostLabel [dfLabel] \"Cost: 360 gold\"", run.Host.Show());
            run.Host.Click("OKButton");
            Assert.Equal(0, GameData.roleProperty.ZyzjChance);

            // Tapping the open tab again shows the page anew, and a free pick needs no chance.
            lock (run.Server.Player) role["72"] = 0;
            GameData.roleProperty.roleData[RoleProperty.PropZyzjFreePickTime] = 0;
            Tab(run, "Faction Recruit");
            run.Host.Click("Free");
            Assert.NotEqual(0, GameData.roleProperty.ZyzjFreePickTime);
        }
    }

    [Fact]
    public void TheLastOfFifteenTiersIsTakenFromThePrizeList()
    {
        using (GameRun run = new GameRun())
        {
            lock (run.Server.Player)
            {
                Server(run, "zyzj")["score"] = 1500;
                // Tiers 1 to 14 are marked taken and tier 15 is not, with a score of 1500.
                Server(run, "zyzj")["take_prize"] = new JObject(Enumerable.Range(1, 15).Select(o => new JProperty(o.ToString(), o < 15)));
            }
            run.Host.Open("HuoDongListUI");
            Tab(run, "Faction Recruit");
            run.Host.Click("Detail");
            // Clicking the tier's icon must not take the prize; only its Take button does.
            Click(run, Tier(run, 15, "Icon"));
            Assert.False((bool)Server(run, "zyzj")["take_prize"]["15"]);
            Click(run, Tier(run, 15, "Take"));
            Assert.True((bool)Server(run, "zyzj")["take_prize"]["15"]);
            Assert.Contains("Name1 [dfLabel] \"Copper Hammerx15\"", run.Host.Show());
        }
    }

    [Fact]
    public void BuffShopRefreshesWhileCoinLastsAndBuysABuffForChosenHeroes()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("GGZJMainHandle", "false");
            string shown = run.Host.Show();
            // The shop starts with 500 coin and a refresh price of 200. Goods 5 is grey and goods
            // 6 is sold out.
            Assert.Contains("value [dfLabel] \"500\"", shown);
            Assert.Contains("FefreshCost [dfLabel] \"200\"", shown);
            Assert.Contains("desc [dfLabel] \"Raises the HP of 1 hero(es) by 10%\"", shown);
            Assert.True(run.Host.Find("goods5/buy").IsGray);
            Assert.True(run.Host.Find("goods6/soldout").IsVisible);

            run.Host.Click("goods1/buy");
            // Buying opens the target chooser with no hero chosen, and the confirm button stays
            // grey until a hero is picked.
            Assert.False(run.Host.Find<dfControl>("cortege1").Find("choose").IsVisible);
            Assert.True(run.Host.Find("BufBtn").IsGray);
            Assert.Contains("max_hp [dfLabel] \"+5%\"", run.Host.Show());
            run.Host.Click("cortege1");
            run.Host.Click("cortege2");
            Assert.True(run.Host.Find("cortege1/choose").IsVisible);
            // After cortege1 and then cortege2 are clicked, only cortege1 is marked chosen. The
            // shown bonus then reads +15%, the value the server stores as max_hp 15.
            Assert.False(run.Host.Find<dfControl>("cortege2").Find("choose").IsVisible);
            Assert.Contains("max_hp [dfLabel] \"+15%\"", run.Host.Show());
            run.Host.Click("BufBtn");
            Assert.Equal(15, (int)Server(run, "ggzj")["my_buff_plus"]["1"]["max_hp"]);
            shown = run.Host.Show();
            Assert.DoesNotContain("ChooseTargetPanel", shown);
            // The buy took the coin from 500 to 400 and marked goods 1 sold out.
            Assert.Contains("value [dfLabel] \"400\"", shown);
            Assert.True(run.Host.Find("goods1/soldout").IsVisible);

            run.Host.Click("goods3/buy");
            Assert.True(run.Host.Find("cortege2/choose").IsVisible);
            Assert.Equal(0.8f, run.Host.Find<dfSprite>("cortege2/attr/cur_hp").FillAmount, 3);
            run.Host.Click("ChooseTargetPanel/close");

            // A line-up with a gap: the buff covers slots 1 and 3, and no empty slot is picked.
            lock (run.Server.Player)
            {
                // Slot 2 moves to slot 3 on the server and in EquipCortegeList alike, leaving slot
                // 2 empty on both sides before the screen reopens.
                JObject lineup = (JObject)Server(run, "ggzj")["my_lineup_status"];
                lineup["3"] = lineup["2"];
                lineup.Remove("2");
            }
            GameData.EquipCortegeList[3] = GameData.EquipCortegeList[2];
            GameData.EquipCortegeList.Remove(2);
            run.Host.Click("close");
            run.Host.Open("GGZJMainHandle", "false");
            run.Host.Click("goods3/buy");
            Assert.Equal(0.8f, run.Host.Find<dfSprite>("cortege3/attr/cur_hp").FillAmount, 3);
            Assert.False(run.Host.Find("BufBtn").IsGray);
            run.Host.Click("ChooseTargetPanel/close");

            run.Host.Click("RefreshBtn");
            // The refresh takes the coin from 400 to 200 and brings new goods, none sold out.
            Assert.Contains("value [dfLabel] \"200\"", run.Host.Show());
            Assert.Equal("Raises the attack of 2 hero(es) by 8%", run.Host.Find<dfLabel>("goods1/desc").Text);
            Assert.Equal("150", run.Host.Find<dfLabel>("goods1/price").Text);
            Assert.DoesNotContain("soldout", run.Host.Show());
            run.Host.Click("RefreshBtn");
            run.Host.Click("RefreshBtn");
            // Two more refreshes bring the coin to 0 on screen and on the server, and no WaitPanel
            // stays shown.
            Assert.Contains("value [dfLabel] \"0\"", run.Host.Show());
            Assert.Equal(0, (int)Server(run, "ggzj")["activity_coin"]);
            Assert.DoesNotContain("WaitPanel", run.Host.Show());
        }
    }

    [Fact]
    public void ExchangeRowsExchangeWhenEnoughAndRefreshEitherSideFreeOrForGold()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("HuoDongListUI");
            Tab(run, "Exchange");
            string shown = run.Host.Show();
            Assert.Equal(3, Count(shown, "ExchangeRowPanel"));
            // "7/2" pairs the count held with the count needed. The exchange button's text puts
            // the cost before the word ("50Exchange").
            Assert.Contains("SourceNum [dfLabel] \"7/2\"", shown);
            Assert.Contains("Dest [dfSprite] sprite=item_1100002", shown);
            Assert.Contains("DestNum [dfLabel] \"In stock: 1\"", shown);
            Assert.Contains("Exchange [dfButton] \"50Exchange\"", shown);
            Assert.True(run.Host.Find("Exchange#3").IsGray);
            run.Host.Click("Source#1");
            Assert.Contains("name [dfLabel] \"Pack Horse\"", run.Host.Show());
            run.Host.Click("TalismanBasicPanel_fixed_backup/CloseBtn");

            // Row 3 is grey because it has no exchanges left, row 2 lacks items, and only row 1
            // goes through.
            run.Host.Click("Exchange#3");
            Assert.Contains("\"No exchanges left for this offer.\"", run.Host.Show());
            run.Host.Click("Exchange#2");
            Assert.Contains("\"You do not have enough to exchange.\"", run.Host.Show());
            run.Host.Click("Exchange#1");
            shown = run.Host.Show();
            Assert.Contains("\"Exchanged!\"", shown);
            // The exchange uses 2 items (7 becomes 5) and adds 1 to stock, and gold then reads
            // 450.
            Assert.Contains("SourceNum [dfLabel] \"5/2\"", shown);
            Assert.Contains("DestNum [dfLabel] \"In stock: 2\"", shown);
            Assert.Equal(450, GameData.roleProperty.GoldCoin);

            run.Host.Click("SourceRefresh#1");
            // The first source refresh is free: no message box asks to confirm it, and the button
            // then shows a price of 20.
            Assert.DoesNotContain("MessageBoxPanel", run.Host.Show());
            Assert.Equal("item_1090020", ((dfSprite)run.Host.Find("ExchangeRowPanel#1").Find("Source")).SpriteName);
            Assert.Equal("  20Refresh", run.Host.Find<dfButton>("SourceRefresh#1").Text);
            run.Host.Click("DestRefresh#1");
            Assert.Contains("CostLabel [dfLabel] \"Cost: 20 gold\"", run.Host.Show());
            run.Host.Click("OKButton");
            Assert.Equal("item_1110001", ((dfSprite)run.Host.Find("ExchangeRowPanel#1").Find("Dest")).SpriteName);
            // The destination refresh asks 20 gold and is confirmed, taking gold from 450 to 430.
            Assert.Equal(430, GameData.roleProperty.GoldCoin);
        }
    }
}
