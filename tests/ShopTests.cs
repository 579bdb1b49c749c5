/*
 * Tests the shop hub and the two shops reached from it, the mysterious shop and the spirit shop.
 * Each test opens a shop, clicks goods and refresh icons, and checks labels, held items and the
 * local and server balances. OpenMysteriousShop goes through the hub's panel. OpenSpiritShop
 * builds its view directly on the main view with an optional close callback and settles the host
 * before reading the tree. In these runs gold starts at 500 and silver at 20000, as the balance
 * assertions show.
 */
using System.Collections.Generic;
using Xunit;

[Collection("engine")]
public class ShopTests
{
    /// <summary>
    /// Writes only the local level. The hub and the spirit shop read it when they open, so it must
    /// be set before opening.
    /// </summary>
    static void Level(int level) { GameData.roleProperty.roleData[RoleProperty.PropLevel] = level; }

    static string OpenMysteriousShop(GameRun run)
    {
        run.Host.Open("ShopUnionUIHandle");
        run.Host.Click("MysticalShopPanel");
        return run.Host.Show();
    }

    static string OpenSpiritShop(GameRun run, System.Action callback = null)
    {
        SpiritShopUIHandle.Create(run.Host.MainView, callback);
        // Settle lets the view built by Create finish before Show reads the tree.
        run.Host.Settle();
        return run.Host.Show();
    }

    [Fact]
    public void HubLocksShopsBelowTheirLevelsAndOpensTheTokenShop()
    {
        using (GameRun run = new GameRun())
        {
            // Level 15 is under both the hero shop's 16 and the mysterious shop's 20. The token
            // shop has no level tip and opens.
            Level(15);
            run.Host.Open("ShopUnionUIHandle");
            string shown = run.Host.Show();
            Assert.DoesNotContain("TokenShopTip", shown);
            Assert.Contains("HeroLevelTip [dfLabel] \"Opens at level 16\"", shown);
            Assert.Contains("MysticalLevelTip [dfLabel] \"Opens at level 20\"", shown);

            run.Host.Click("HeroShopPanel");
            // A locked panel only raises a hint, and neither shop's view appears.
            Assert.Contains("HintLabel [dfLabel] \"Reach level 16 to open it.\"", run.Host.Show());
            run.Host.Click("MysticalShopPanel");
            shown = run.Host.Show();
            Assert.Contains("HintLabel [dfLabel] \"Reach level 20 to open it.\"", shown);
            Assert.DoesNotContain("JianghunShop", shown);
            Assert.DoesNotContain("MysteriousShop", shown);

            run.Host.Click("TokenShopPanel");
            shown = run.Host.Show();
            Assert.Contains("TokenShop [dfPanel]", shown);
            Assert.Contains("Icon [dfSprite] sprite=item_1100003", shown);
            Assert.Contains("Name [dfLabel] \"Archer Shard\"", shown);
            Assert.Contains("Price [dfLabel] \"50 tokens\"", shown);
            // The absent WaitPanel shows that the token shop finished loading its goods.
            Assert.DoesNotContain("WaitPanel", shown);

            run.Host.Click("ShopUnionPanel/CloseBtn");
            Assert.DoesNotContain("ShopUnionPanel", run.Host.Show());
        }
    }

    [Fact]
    public void MysteriousShopShowsItsGoodsRefusesWhatSilverOrGoldCannotPayAndSellsOne()
    {
        using (GameRun run = new GameRun())
        {
            string shown = OpenMysteriousShop(run);
            Assert.Contains("TLRHour [dfLabel] \"Refreshes today at 21:00\"", shown);
            Assert.Contains("TLName [dfLabel] \"Spear Captain+ Shard\"", shown);
            Assert.Contains("TLGhostCount [dfLabel] \"200\"", shown);
            Assert.Contains("TLPriceIcon [dfSprite] sprite=gold", shown);
            Assert.Contains("Icon1 [dfSprite] sprite=item_1090016", shown);
            Assert.Contains("Count1 [dfLabel] \"x5\"", shown);
            Assert.Contains("PriceIcon1 [dfSprite] sprite=silver", shown);
            Assert.Contains("Debris3 [dfSprite] sprite=hero_fragment", shown);
            Assert.Contains("Name3 [dfLabel] \"Archer Shard\"", shown);
            // No good starts out sold.
            Assert.DoesNotContain("SoldAll", shown);

            run.Host.Click("Icon1");
            Assert.Contains("ItemBasicPaopaoDesOneLabel [dfLabel] \"Copper Hammer\"", run.Host.Show());
            run.Host.Click("ItemBasicPaoPaoCloseBtn");

            // ExchangeBtn5 cannot be paid in gold and only a hint shows. ExchangeBtn4 is short of
            // silver and offers to buy some, and its OK replaces the tips panel with
            // BuySilverPanel.
            run.Host.Click("ExchangeBtn5");
            Assert.Contains("HintLabel [dfLabel] \"Not enough gold\"", run.Host.Show());
            run.Host.Click("ExchangeBtn4");
            Assert.Contains("TextLabel [dfLabel] \"Not enough silver. Buy silver?\"", run.Host.Show());
            run.Host.Click("OKButton");
            shown = run.Host.Show();
            Assert.Contains("BuySilverPanel", shown);
            Assert.DoesNotContain("ExchangeTipsPanel", shown);
            run.Host.Click("BuySilverPanel/CloseBtn");

            // 5000 silver takes the balance from 20000 to 15000 and adds the five Copper Hammers.
            // The row then reads Sold out and its button is disabled.
            run.Host.Click("ExchangeBtn1");
            Assert.Contains("Price [dfLabel] \"Price: 5000 silver\"", run.Host.Show());
            run.Host.Click("SureBtn");
            shown = run.Host.Show();
            Assert.Contains("Name1 [dfLabel] \"Copper Hammerx5\"", shown);
            Assert.Contains("SoldAll1 [dfLabel] \"Sold out\"", shown);
            Assert.False(run.Host.Find("ExchangeBtn1").IsEnabled);
            Assert.Equal(15000, GameData.roleProperty.SilverCoin);
            Assert.Equal(30, GameData.GetItemCountByType(1090016));
            // On the server, the first row's goods sit under key "2" of goods_list.
            Assert.True((bool)run.Server.Player["mysterious_shop"]["goods_list"]["2"]["sold_out"]);

            run.Host.Click("MysteriousShop/CloseBtn");
            Assert.DoesNotContain("MysteriousShop", run.Host.Show());
        }
    }

    [Fact]
    public void PaidRefreshesRedrawTheGoodsUntilTheVipTipOpensCharging()
    {
        using (GameRun run = new GameRun())
        {
            OpenMysteriousShop(run);
            // Refreshes cost 20 gold and then 50, taking gold from 500 to 480 and then to 430, and
            // each confirmation redraws the goods.
            run.Host.Click("RTIcon");
            Assert.Contains("TextLabel [dfLabel] \"Refresh the goods for 20 gold? Refreshes bought today: 0\"", run.Host.Show());
            run.Host.Click("SureBtn");
            string shown = run.Host.Show();
            Assert.Contains("TLName [dfLabel] \"Iron Sword Drawing\"", shown);
            Assert.Contains("Name1 [dfLabel] \"Silver\"", shown);
            Assert.Equal(480, GameData.roleProperty.GoldCoin);

            run.Host.Click("RTIcon");
            Assert.Contains("Refreshes bought today: 1\"", run.Host.Show());
            run.Host.Click("SureBtn");
            Assert.Equal(430, GameData.roleProperty.GoldCoin);

            // The third click comes after the two refreshes that VIP level allows, so it shows the
            // VIP tip in place of the buy tip, and that tip's SureBtn opens charging.
            run.Host.Click("RTIcon");
            shown = run.Host.Show();
            Assert.DoesNotContain("BuyTipsPanel", shown);
            Assert.Contains("VIP1 [dfSprite] sprite=2", shown);
            Assert.Contains("Name1 [dfLabel] \"Your VIP level allows 2 refreshes a day. Raise it for more:\"", shown);
            Assert.Contains("VIP4 [dfSprite] sprite=3", shown);
            Assert.Contains("Count [dfLabel] \"4\"", shown);
            run.Host.Click("SureBtn");
            shown = run.Host.Show();
            Assert.Contains("ScrollChargePanel", shown);
            Assert.DoesNotContain("VipUpTipsPanel", shown);

            // The exploit shop's tip reads its own limit: 3 at VIP 2, where the mysterious shop's is 2.
            GameData.roleProperty.roleData[RoleProperty.PropVipLevel] = 2;
            VipUpTipsPanel.Create(eShopType.ExploitShop, run.Host.MainView, null, null);
            // One frame lets the panel built by Create draw before Show reads it.
            run.Host.Frames(1);
            Assert.Contains("Name1 [dfLabel] \"Your VIP level allows 3 refreshes a day. Raise it for more:\"", run.Host.Show());
            run.Host.Click("CancelBtn");

            // At VIP 4, with this table entry set to 2, the refresh tip takes its top-level
            // branch: it has no SureBtn and only Btn to close it.
            GameData.roleProperty.roleData[RoleProperty.PropVipLevel] = 4;
            ((Dictionary<string, object>)((Dictionary<string, object>)GameData.ServiceData[1])["4"])["6"] = 2;
            run.Host.Click("RTIcon");
            shown = run.Host.Show();
            Assert.Contains("Name1 [dfLabel] \"You are at the top VIP level, with the most refreshes a day.\"", shown);
            Assert.DoesNotContain("SureBtn", shown);
            run.Host.Click("Btn");
            Assert.DoesNotContain("VipUpTipsPanel", run.Host.Show());
        }
    }

    [Fact]
    public void SpiritShopOnlyHintsBelowLevel16ElseSellsWhatTheSpiritPaysForOpensTheAltarAndRunsTheCallbackOnClose()
    {
        using (GameRun run = new GameRun())
        {
            // At level 15 the shop gives only a hint and does not open, so the level is raised to
            // 30 before the second open.
            Level(15);
            string shown = OpenSpiritShop(run);
            Assert.Contains("HintLabel [dfLabel] \"Your level is too low.\"", shown);
            Assert.DoesNotContain("JianghunShop", shown);
            Level(30);

            bool closed = false;
            shown = OpenSpiritShop(run, () => closed = true);
            Assert.Contains("TipContent [dfRichTextLabel] \"Trade soul", shown);
            Assert.Contains("CTCount [dfLabel] \"250\"", shown);
            Assert.Contains("Name1 [dfLabel] \"Spear Captain Shard\"", shown);
            Assert.Contains("Debris1 [dfSprite] sprite=hero_fragment", shown);
            Assert.Contains("Ghost1 [dfLabel] \"100\"", shown);
            Assert.Contains("PriceIcon1 [dfSprite] sprite=soul", shown);
            Assert.Equal(2, run.Host.Find<dfScrollPanel>("JianghunShop/ScrollPanel").Controls.Count);

            // Item 1 is refused for lack of soul. Item 2 costs 60 soul, taking the count from 250
            // to 190 and the held count of 1090007 to 5.
            run.Host.Click("ExchangeBtn1");
            Assert.Contains("HintLabel [dfLabel] \"Not enough soul.\"", run.Host.Show());
            run.Host.Click("ExchangeBtn2");
            Assert.Contains("Price [dfLabel] \"Price: 60 soul\"", run.Host.Show());
            run.Host.Click("SureBtn");
            shown = run.Host.Show();
            Assert.Contains("Title [dfLabel] \"Purchase complete\"", shown);
            Assert.Contains("Name1 [dfLabel] \"Refresh Tokenx2\"", shown);
            Assert.Contains("CTCount [dfLabel] \"190\"", shown);
            Assert.Equal(5, GameData.GetItemCountByType(1090007));

            // The altar's ShopBtn returns to the spirit shop, and closing the shop runs the
            // callback passed to Create, which sets closed.
            run.Host.Click("LianHunBtn");
            Assert.Contains("LIANHUN_MainPanel [dfPanel]", run.Host.Show());
            run.Host.Click("ShopBtn");
            Assert.DoesNotContain("LIANHUN_MainPanel", run.Host.Show());
            run.Host.Click("JianghunShop/CloseBtn");
            Assert.True(closed);
            Assert.DoesNotContain("JianghunShop", run.Host.Show());
        }
    }

    [Fact]
    public void SpiritShopRefreshesFreeThenWithATokenThenWithOneBoughtForGold()
    {
        using (GameRun run = new GameRun())
        {
            // A free refresh is offered first through RTIcon1. Once it is used, RTIcon2 takes its
            // place and spends a token, which drops the count of 1090007 to 2.
            string shown = OpenSpiritShop(run);
            Assert.Contains("RTCount [dfLabel] \"1\"", shown);
            Assert.DoesNotContain("RTIcon2", shown);
            run.Host.Click("RTIcon1");
            shown = run.Host.Show();
            Assert.Contains("Name1 [dfLabel] \"Sage Ink\"", shown);
            Assert.Contains("RTCount [dfLabel] \"3\"", shown);
            Assert.DoesNotContain("RTIcon1", shown);

            run.Host.Click("RTIcon2");
            Assert.Contains("Name1 [dfLabel] \"Copper Hammer\"", run.Host.Show());
            Assert.Equal(2, GameData.GetItemCountByType(1090007));
            // After entry 20002 is removed from the item list, the next RTIcon2 click finds no
            // token and offers to buy one for gold.
            GameData.itemList.Remove(20002);
            OpenMysteriousShop(run);
            // ExchangeBtn4 raises the silver prompt in the mysterious shop before both shops
            // close. The final checks then show that the token prompt's OK bought the token (500
            // to 480 gold) and did not open BuySilverPanel.
            run.Host.Click("ExchangeBtn4");
            run.Host.Click("MysteriousShop/CloseBtn");
            run.Host.Click("ShopUnionPanel/CloseBtn");
            run.Host.Click("RTIcon2");
            Assert.Contains("TextLabel [dfLabel] \"You have no refresh token. Buy one and refresh?\"", run.Host.Show());
            run.Host.Click("OKButton");
            Assert.Equal(480, GameData.roleProperty.GoldCoin);
            Assert.Contains("Name1 [dfLabel] \"Young Lady Shard\"", run.Host.Show());
            Assert.DoesNotContain("BuySilverPanel", run.Host.Show());
        }
    }

    [Fact]
    public void SpiritShopShowsAColumnAgainWhenARefreshFillsTheRow()
    {
        using (GameRun run = new GameRun())
        {
            OpenSpiritShop(run);
            // The same row control is kept across the refresh. With slots set to 6 on the server,
            // the refresh fills that row, so the row must show again the Item3 column it had
            // hidden.
            dfControl lastRow = run.Host.Find<dfScrollPanel>("JianghunShop/ScrollPanel").Controls[1];
            Assert.False(lastRow.Find("Item3").IsVisible);
            lock (run.Server.Player) run.Server.Player["spirit_shop"]["slots"] = 6;
            run.Host.Click("RTIcon1");
            Assert.True(lastRow.Find("Item3").IsVisible);
            Assert.Equal("Spear Captain+ Shard", lastRow.Find<dfLabel>("Name3").Text);
        }
    }
}
