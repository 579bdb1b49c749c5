/*
 * Tests the talisman info window with its info, upgrade and refine tabs, comparing the shown
 * labels with local GameData and the server's item_list. Upgrades change only the window's level
 * and experience until the window closes. At that point the materials from every round are sent,
 * and the server and local item are updated together. Item reads an entry straight from the
 * server's player data, and ClickRow clicks a child of a list row and draws one frame so the list
 * updates.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

[Collection("engine")]
public class TalismanTests
{
    /// <summary>
    /// A missing id gives null through the JObject indexer, which the checks for deleted materials
    /// rely on.
    /// </summary>
    static JToken Item(GameRun run, string id) { return run.Server.Player["item_list"][id]; }

    static void ClickRow(GameRun run, dfScrollPanel list, int index, string name)
    {
        list.Controls[index].Find(name).DoClick();
        run.Host.Frames(1);
    }

    [Fact]
    public void InfoShowsTheTalismanAndItsTabsWithRefineLockedBelowLevel38()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20004", "1100001", "1");
            string shown = run.Host.Show();
            Assert.Contains("EquipIcon [dfSprite] sprite=item_1100001", shown);
            Assert.Contains("name [dfLabel] \"Swift Steed\"", shown);
            Assert.Contains("level [dfLabel] \"4/10\"", shown);
            Assert.Contains("OwnerDesc [dfLabel] \"Worn by Guest\"", shown);
            Assert.Contains("base [dfLabel] \"300\"", shown);
            Assert.Contains("base [dfLabel] \"8%\"", shown);
            // Removing carriage returns lets the nested lines match whichever line ending the dump
            // uses.
            Assert.Contains("Sprite [dfSprite] sprite=dianliang\n          name [dfLabel] \"Sturdy\"", shown.Replace("\r", ""));
            Assert.Contains("Sprite [dfSprite] sprite=dianhei\n          name [dfLabel] \"Fierce\"", shown.Replace("\r", ""));
            Assert.Contains("cortege_name [dfLabel] \"Archer\"", shown);
            Assert.DoesNotContain("Young Lord", shown);
            Assert.DoesNotContain("EquipUpgradePanel", shown);

            run.Host.Click("TabList/UpgradeBtn");
            Assert.Contains("EquipUpgradePanel [dfPanel]", run.Host.Show());
            run.Host.Click("TabList/RefineBtn");
            shown = run.Host.Show();
            // Refining needs level 38, so the refusal is a hint and the upgrade panel stays shown.
            Assert.Contains("HintLabel [dfLabel] \"Opens at level 38\"", shown);
            Assert.Contains("EquipUpgradePanel [dfPanel]", shown);
            Assert.DoesNotContain("EquipRefinePanel", shown);

            run.Host.Click("CloseBtn");
            // Opened through ItemBaseUIHandle, the talisman shows its source and level 1, and it
            // has no upgrade or refine tabs.
            run.Host.Open("ItemBaseUIHandle", "5", "1100002");
            run.Host.Click("TabList/SourceBtn");
            shown = run.Host.Show();
            Assert.Contains("SourceLabel [dfLabel] \"Hero visits.\"", shown);
            Assert.Contains("level [dfLabel] \"1\"", shown);
            Assert.DoesNotContain("UpgradeBtn [dfSprite]", shown);
            Assert.DoesNotContain("RefineBtn [dfSprite]", shown);
        }
    }

    [Fact]
    public void UpgradesInTheWindowByHandAndAutomaticallyAndCloseSendsAllMaterials()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("EquipListUIHandle");
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20004", "1100001", "2");
            run.Host.Click("slot1");
            dfScrollPanel list = run.Host.Find<dfScrollPanel>("TFBasicMiddlePanel");
            // The list adds rows as it scrolls: six at first and eight after scrolling by 200.
            Assert.Equal(6, list.Controls.Count);
            run.Host.Scroll("TFBasicMiddlePanel", 200);
            Assert.Equal(8, list.Controls.Count);
            // Seven clicks go against six slots, so the seventh is refused with a hint and its
            // checkbox stays clear.
            for (int i = 0; i < 7; i++) ClickRow(run, list, i, "ClickPanel");
            string shown = run.Host.Show();
            Assert.Contains("TFNumberLabel [dfLabel] \"6/6\"", shown);
            Assert.Contains("HintLabel [dfLabel] \"The selection is full.\"", shown);
            Assert.False(((dfCheckbox)list.Controls[6].Find("TFCheckbox")).IsChecked);
            run.Host.Click("TFQueDingBtn");
            shown = run.Host.Show();
            // 120 experience at 6 silver each costs 720 of the 20000 held.
            Assert.Contains("ExpAdd [dfLabel] \"120\"", shown);
            Assert.Contains("CurSilver [dfLabel] \"720/20000\"", shown);

            run.Host.Click("EquipUpgradePanel/UpgradeBtn");
            run.Host.Wait(4);
            shown = run.Host.Show();
            // The 120 experience lifts the window to 5/10 with nothing left over, and silver shows
            // 20000 - 720 = 19280.
            Assert.Contains("level [dfLabel] \"5/10\"", shown);
            Assert.Contains("Progress [dfLabel] \"0/180(0.00%)\"", shown);
            Assert.Contains("CurSilver [dfLabel] \"0/19280\"", shown);

            // The second round's cost starts from the window's level 5 (rate 7), not the stored level 4.
            run.Host.Click("AutoUpgradeBtn");
            Assert.Contains("CurSilver [dfLabel] \"140/19280\"", run.Host.Show());
            run.Host.Click("EquipUpgradePanel/UpgradeBtn");
            run.Host.Wait(4);
            // 20 experience at 7 silver each makes the 140 shown, and 20/180 is 11.11%.
            Assert.Contains("Progress [dfLabel] \"20/180(11.11%)\"", run.Host.Show());
            // The server still holds level 4 because nothing is sent before the window closes.
            Assert.Equal(4, (int)Item(run, "20004")["level"]);

            // The equipment list row has not yet been redrawn at level 5.
            Assert.DoesNotContain("Level [dfLabel] \"5\"", run.Host.Show());
            run.Host.Click("TalismanBasicPanel_fixed_backup/CloseBtn");
            // Closing sends the whole session: level 5 with 20 experience, silver of 19280 - 140 =
            // 19140, and the seven material ids 20011 to 20017 removed.
            Assert.Equal(5, (int)Item(run, "20004")["level"]);
            Assert.Equal(20, (int)Item(run, "20004")["cur_exp"]);
            Assert.Equal(19140, (int)run.Server.Player["role"]["role_data"]["9"]);
            for (int id = 20011; id <= 20017; id++) Assert.Null(Item(run, id.ToString()));
            Assert.Equal(5, GameData.itemList[20004].Level);
            Assert.DoesNotContain("TalismanBasicPanel", run.Host.Show());
            Assert.Contains("Name [dfLabel] \"Swift Steed\"\n        Level [dfLabel] \"5\"", run.Host.Show().Replace("\r", ""));
        }
    }

    [Fact]
    public void UpgradeStopsWithoutMaterialsOrSilverAndConfirmsAGoodMaterial()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20006", "1100002", "2");
            run.Host.Click("AutoUpgradeBtn");
            // Talisman 20006 has nothing to add as material, so the automatic selection stops with
            // a hint.
            Assert.Contains("HintLabel [dfLabel] \"No material to add.\"", run.Host.Show());
            run.Host.Click("CloseBtn");

            // With only 100 silver the upgrade is refused and BuySilverPanel is offered. Silver is
            // restored before the next open.
            GameData.roleProperty.roleData[RoleProperty.PropSilver] = 100;
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20004", "1100001", "2");
            run.Host.Click("AutoUpgradeBtn");
            run.Host.Click("EquipUpgradePanel/UpgradeBtn");
            Assert.Contains("TextLabel [dfLabel] \"Not enough silver. Buy silver?\"", run.Host.Show());
            run.Host.Click("OKButton");
            Assert.Contains("BuySilverPanel [dfPanel]", run.Host.Show());
            run.Host.Click("BuySilverPanel/CloseBtn");
            GameData.roleProperty.roleData[RoleProperty.PropSilver] = 20000;
            run.Host.Click("TalismanBasicPanel_fixed_backup/CloseBtn");

            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20004", "1100001", "2");
            run.Host.Click("slot1");
            run.Host.Scroll("TFBasicMiddlePanel", 200);
            dfScrollPanel list = run.Host.Find<dfScrollPanel>("TFBasicMiddlePanel");
            // Row 7 can only be reached after the scroll. It holds a best-quality talisman, so the
            // upgrade asks for confirmation first, and afterwards progress is 140 of 160, which is
            // 87.50%.
            ClickRow(run, list, 7, "ClickPanel");
            run.Host.Click("TFQueDingBtn");
            run.Host.Click("EquipUpgradePanel/UpgradeBtn");
            Assert.Contains("\"[Swift Steed] are Talismans of the best quality. Use them as materials?\"", run.Host.Show());
            run.Host.Click("confirm_Button");
            Assert.Contains("Progress [dfLabel] \"140/160(87.50%)\"", run.Host.Show());
            Assert.DoesNotContain("confirm_panel", run.Host.Show());
        }
    }

    [Fact]
    public void RefineShowsNowAndNextTheAnswerUpdatesThePanelAndTheOnlyCopyIsRefused()
    {
        using (GameRun run = new GameRun())
        {
            // Cortege level 40 clears the level-38 refine lock.
            GameData.roleCortege.Level = 40;
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20004", "1100001", "3");
            string shown = run.Host.Show();
            Assert.Contains("value [dfLabel] \"Refine level 1\nSpeed: 20\nStamina: 1\"", shown);
            Assert.Contains("value [dfLabel] \"Refine level 2\nSpeed: 40\nStamina: 2\"", shown);
            Assert.Contains("change [dfLabel] \"\n(+20)\n(+1)\"", shown);
            Assert.Contains("costItem [dfLabel] \"Swift Ironx1/4\"", shown);
            Assert.Contains("ItemCount [dfLabel] \"2000\"", shown);

            // One refine raises intensify_level from 1 to 2 and spends one of the four 20003
            // items, leaving 3, and the next level costs two.
            run.Host.Click("EquipRefinePanel/RefineBtn");
            Assert.Equal(2, (int)Item(run, "20004")["intensify_level"]);
            Assert.Equal(3, (int)Item(run, "20003")["count"]);
            shown = run.Host.Show();
            Assert.Contains("value [dfLabel] \"Refine level 2\nSpeed: 40\nStamina: 2\"", shown);
            Assert.Contains("costItem [dfLabel] \"Swift Ironx2/3\"", shown);
            Assert.Contains("name [dfLabel] \"Speed:\"\n          base [dfLabel] \"40\"", shown.Replace("\r", ""));

            // The only copy of a talisman is not its own refine material.
            run.Host.Click("TalismanBasicPanel_fixed_backup/CloseBtn");
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20006", "1100002", "3");
            Assert.Contains("costItem [dfLabel] \"Book of the Wayx1/0\"", run.Host.Show());
            run.Host.Click("EquipRefinePanel/RefineBtn");
            Assert.Contains("HintLabel [dfLabel] \"Not enough Book of the Way.\"", run.Host.Show());
            // The refusal leaves intensify_level unset on the server.
            Assert.Null(Item(run, "20006")["intensify_level"]);
        }
    }
}
