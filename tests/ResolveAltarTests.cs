/*
 * Drives the resolve altar screen through a GameRun and checks the dump, the client's GameData and
 * the server's item record. One test fills the four resolve slots from a scrolled list, confirms a
 * best-quality warning and sees the items removed and silver granted; another opens and closes the
 * spirit shop inside the altar; the last reverts a book and a hero picked from a three-tab
 * single-select panel.
 */
using Xunit;

[Collection("engine")]
public class ResolveAltarTests
{
    [Fact]
    public void ChosenItemsAreCountedLimitedWarnedAboutAndResolved()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("ResolveAltarUIHandle");
            run.Host.Click("EquipTab");
            run.Host.Click("slot1");
            // Two scrolls load further rows until the list holds 11.
            run.Host.Scroll("LIANHUN_SelectScrollPanel", 200);
            run.Host.Scroll("LIANHUN_SelectScrollPanel", 400);
            dfScrollPanel list = run.Host.Find<dfScrollPanel>("LIANHUN_SelectScrollPanel");
            Assert.Equal(11, list.Controls.Count);
            // Rows are checked one per frame so each is handled before the next; the fifth, row 0,
            // is refused because 4 of 4 are already chosen.
            foreach (int row in new[] { 10, 9, 8, 7, 0 })
            {
                dfCheckbox box = list.Controls[row].Find<dfCheckbox>("CheckBox");
                box.IsChecked = true;
                run.Host.Frames(1);
            }
            Assert.False(list.Controls[0].Find<dfCheckbox>("CheckBox").IsChecked);
            string shown = run.Host.Show();
            Assert.Contains("LIANHUN_SelectCount [dfLabel] \"4/4\"", shown);
            Assert.Contains("HintLabel [dfLabel] \"The selection is full.\"", shown);
            // Confirming fills the slots and keeps the count at 4/4.
            run.Host.Click("LIANHUN_SelectConfirmButton");
            shown = run.Host.Show();
            Assert.Contains("CountLabel [dfLabel] \"4/4\"", shown);
            Assert.Contains("slot1 [dfSprite] sprite=item_1100001", shown);

            // Resolving best-quality items asks first; after confirming, the four items leave both
            // the client list and the server record, 4000 silver is granted and the count drops to
            // 0/4.
            run.Host.Click("ResolveBtn");
            Assert.Contains("\"[Swift Steed] are Equipment/Talismans/Drawings of the best quality. Resolve them?\"", run.Host.Show());
            run.Host.Click("confirm_Button");
            foreach (long id in new long[] { 20005, 20006, 20008, 20010 }) Assert.False(GameData.itemList.ContainsKey(id));
            Assert.Null(run.Server.Player["item_list"]["20005"]);
            shown = run.Host.Show();
            Assert.Contains("Name1 [dfLabel] \"Silverx4000\"", shown);
            Assert.Contains("CountLabel [dfLabel] \"0/4\"", shown);
        }
    }

    [Fact]
    public void ShopButtonOpensTheSpiritShopOnTheAltarAndItsAltarButtonClosesItWithItsPanel()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("ResolveAltarUIHandle");
            run.Host.Click("ShopBtn");
            // The shop is looked up by its full path under the altar's main panel.
            run.Host.Find("LIANHUN_MainPanel/LIANHUN_ShopPanel/JianghunShop");
            // LianHunBtn removes the shop and its panel while the main panel stays.
            run.Host.Click("LianHunBtn");
            string shown = run.Host.Show();
            Assert.Contains("LIANHUN_MainPanel [dfPanel]", shown);
            Assert.DoesNotContain("LIANHUN_ShopPanel", shown);
            Assert.DoesNotContain("JianghunShop", shown);
        }
    }

    [Fact]
    public void RevertPicksOneTargetFromThreeTabs()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("ResolveAltarUIHandle");
            run.Host.Click("RevertTab");
            run.Host.Click("slot1");
            Assert.Contains("Name [dfLabel] \"Archer\"", run.Host.Show());
            // Tab 1 holds no equipment and shows its empty tip; tab 2 lists books in place of
            // heroes.
            run.Host.Tab("Tabstrip", 1);
            Assert.Contains("Equip [dfLabel] \"No equipment to revert.\"", run.Host.Show());
            run.Host.Tab("Tabstrip", 2);
            string shown = run.Host.Show();
            Assert.Contains("Name [dfLabel] \"Book of the Way\"", shown);
            Assert.DoesNotContain("Archer", shown);
            run.Host.Click("SelectButton");
            shown = run.Host.Show();
            Assert.DoesNotContain("LIANHUN_SingleSelectPanel", shown);
            Assert.Contains("name [dfLabel] \"Book of the Way\"", shown);

            run.Host.Click("ResolveBtn");
            // Reverting book 20006 sets its level to 1 and its server cur_exp to 0, and grants
            // 1000 silver.
            Assert.Equal(1, GameData.itemList[20006].Level);
            Assert.Equal(0, (int)run.Server.Player["item_list"]["20006"]["cur_exp"]);
            Assert.Contains("Name1 [dfLabel] \"Silverx1000\"", run.Host.Show());

            // The first tab is set up without a tab change: its rows, then its empty tip.
            run.Host.Click("slot1");
            run.Host.Click("SelectButton");
            run.Host.Click("ResolveBtn");
            // Hero 30003 is back at level 1, and the hero tab then has none left to offer.
            Assert.Equal(1, GameData.cortegeList[30003].Level);
            run.Host.Click("slot1");
            Assert.Contains("Hero [dfLabel] \"No hero to revert.\"", run.Host.Show());
        }
    }
}
