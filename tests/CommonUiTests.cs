/*
 * Checks the prize popups and the item info screens by driving a game booted through GameRun and
 * matching the text dump that Host.Show returns. CommonUtil.DisplayPrize puts up the small panel
 * for a three-prize list and the large panel for a five-prize list. Each test then presses the
 * popup's own close button and checks that the panel is gone. The item info test opens
 * ItemBaseUIHandle twice: once for an item, which gets icon, name and description, and once for an
 * id whose popup shows an equipment layout with a property line.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

[Collection("engine")]
public class CommonUiTests
{
    /// <summary>
    /// Counts literal, non-overlapping occurrences of part. Regex.Escape keeps brackets, quotes and
    /// spaces in texts such as "PriceMoreThanFourPanel [dfPanel]" from being read as pattern
    /// syntax.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    [Fact]
    public void UpToThreePrizesOpenTheSmallPopupAndCloseRemovesIt()
    {
        using (GameRun run = new GameRun())
        {
            // The first constructor argument picks how each prize is drawn, as the asserts below
            // require: 5 gives an item_ sprite and the item's name, 12 gives the silver2 sprite,
            // and 10 gives a hero_ sprite with a hero_fragment overlay.
            CommonUtil.DisplayPrize(run.Host.MainView, new List<PrizeTable>
            {
                new PrizeTable(5, 1090016, 25, 0),
                new PrizeTable(12, 0, 150000, 0),
                new PrizeTable(10, 110020001, 5, 0),
            }, "getprice");
            // Advances one frame before taking the dump, so the popup built by DisplayPrize is in
            // place when it is read.
            run.Host.Frames(1);
            string shown = run.Host.Show();
            Assert.Contains("PriceLessThanFourPanel [dfPanel]", shown);
            Assert.Contains("Title [dfLabel] \"Rewards\"", shown);
            Assert.Contains("Sprite1 [dfSprite] sprite=item_1090016", shown);
            Assert.Contains("Name1 [dfLabel] \"Copper Hammerx25\"", shown);
            Assert.Contains("Sprite2 [dfSprite] sprite=silver2", shown);
            // Worked example: the silver amount 150000 must appear as "15W", that is 150000 /
            // 10000 = 15 followed by W.
            Assert.Contains("Name2 [dfLabel] \"Silverx15W\"", shown);
            Assert.Contains("Debris3 [dfSprite] sprite=hero_fragment", shown);
            Assert.Contains("Sprite3 [dfSprite] sprite=hero_110020001", shown);
            Assert.Contains("Name3 [dfLabel] \"Spear Captain Shardx5\"", shown);
            // Only the third, fragment prize may carry a Debris overlay; a second match would mean
            // it spread to another row.
            Assert.Equal(1, Count(shown, "Debris"));

            // SureButton is the small popup's close button; after the click its panel must no
            // longer be in the dump.
            run.Host.Click("SureButton");
            Assert.DoesNotContain("PriceLessThanFourPanel", run.Host.Show());
        }
    }

    [Fact]
    public void FourOrMorePrizesOpenOneLargePopupAndCloseRemovesIt()
    {
        using (GameRun run = new GameRun())
        {
            List<PrizeTable> prizes = new List<PrizeTable>
            {
                new PrizeTable(5, 1090016, 25, 0),
                new PrizeTable(5, 1100001, 1, 0),
                new PrizeTable(4, 110030001, 1, 0),
                new PrizeTable(11, 0, 300, 0),
                new PrizeTable(17, 1010001, 3, 0),
            };
            // DisplayPrize runs twice with the same five prizes; the count below requires that
            // this still leaves exactly one large panel.
            CommonUtil.DisplayPrize(run.Host.MainView, prizes, "getprice");
            run.Host.Frames(1);
            CommonUtil.DisplayPrize(run.Host.MainView, prizes, "getprice");
            run.Host.Frames(1);
            string shown = run.Host.Show();
            Assert.Equal(1, Count(shown, "PriceMoreThanFourPanel [dfPanel]"));
            Assert.Contains("Sprite1 [dfSprite] sprite=item_1090016", shown);
            // In the large popup the name and the count are separate labels, unlike the small
            // popup's single "namexcount" text.
            Assert.Contains("Name1 [dfLabel] \"Copper Hammer\"", shown);
            Assert.Contains("Count1 [dfLabel] \"25\"", shown);
            Assert.Contains("Name2 [dfLabel] \"Swift Steed\"", shown);
            Assert.Contains("Sprite3 [dfSprite] sprite=hero_110030001", shown);
            Assert.Contains("Name3 [dfLabel] \"Archer\"", shown);
            // Prize type 11 with amount 300 shows the gold2 sprite and the count as a plain "300".
            Assert.Contains("Sprite4 [dfSprite] sprite=gold2", shown);
            Assert.Contains("Count4 [dfLabel] \"300\"", shown);
            Assert.Contains("Debris5 [dfSprite] sprite=hero_fragment", shown);
            Assert.Contains("Name5 [dfLabel] \"Iron Sword Shard\"", shown);
            // Five prizes fill slots 1 to 5; no sixth item slot may appear.
            Assert.DoesNotContain("ItemPanel6", shown);

            // BackButton closes the large popup.
            run.Host.Click("BackButton");
            Assert.DoesNotContain("PriceMoreThanFourPanel", run.Host.Show());
        }
    }

    [Fact]
    public void ItemInfoShowsAnItemsIconQualityColouredNameAndDescriptionAndADrawingsEquipment()
    {
        using (GameRun run = new GameRun())
        {
            // Opens the item popup with type "5" and id "1090016", the same pair as the first
            // prize above, so the same item's icon, name and description are expected.
            run.Host.Open("ItemBaseUIHandle", "5", "1090016");
            string shown = run.Host.Show();
            Assert.Contains("ItemBasicPaopaoPic [dfSprite] sprite=item_1090016", shown);
            Assert.Contains("ItemBasicPaopaoDesOneLabel [dfLabel] \"Copper Hammer\"", shown);
            Assert.Contains("ItemBasicPaopaoDesTwoLabel [dfLabel] \"Used to upgrade jewellery.\"", shown);
            // The name label's colour follows the item's quality; for this item it must be
            // #3C96FF.
            Assert.Equal("#3C96FF", run.Host.Find<dfLabel>("ItemBasicPaopaoDesOneLabel").Color.ToString());

            run.Host.Click("ItemBasicPaoPaoCloseBtn");
            shown = run.Host.Show();
            // Closing must remove the info panel and the grey backdrop behind it.
            Assert.DoesNotContain("ItemInfoItemBasicPaopaoPanel", shown);
            Assert.DoesNotContain("GreyBackGound", shown);

            // Id 1080001 opens the equipment layout instead, showing its name and an attack value.
            run.Host.Open("ItemBaseUIHandle", "5", "1080001");
            shown = run.Host.Show();
            Assert.Contains("Name [dfLabel] \"Iron Sword\"", shown);
            Assert.Contains("Property [dfLabel] \"Attack 120\"", shown);
        }
    }
}
