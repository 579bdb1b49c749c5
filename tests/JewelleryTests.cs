/*
 * Checks both jewellery info screens, JewelleryInfoUIHandle and JewelleryInfoUIHandleNew, on the
 * guest's item 20009 at level 2. Item 20001's count is the hammer stock and role data holds the
 * silver. UpgradeStops drives three refusals on either screen; each test then upgrades once, reads
 * the new level from the server's player record, and replaces the piece with item 20010 from the
 * pick list. The close callback given to Create is counted to show it runs once.
 */
using Xunit;

[Collection("engine")]
public class JewelleryTests
{
    /// <summary>
    /// Each refusal changes one input: 1 hammer when 2 are needed gives the hammer hint, 100 silver
    /// against a cost of 1500 gives the screen's silver prompt, and level 10 of 10 gives the
    /// top-level hint.
    /// </summary>
    static void UpgradeStops(GameRun run, string button, string silverShown)
    {
        ItemProperty ip = GameData.itemList[20009];
        GameData.itemList[20001].Count = 1;
        run.Host.Click(button);
        Assert.Contains("HintLabel [dfLabel] \"Not enough hammers.\"", run.Host.Show());
        GameData.itemList[20001].Count = 25;
        GameData.roleProperty.roleData[RoleProperty.PropSilver] = 100;
        run.Host.Click(button);
        Assert.Contains(silverShown, run.Host.Show());
        GameData.roleProperty.roleData[RoleProperty.PropSilver] = 20000;
        ip.Level = 10;
        run.Host.Click(button);
        Assert.Contains("HintLabel [dfLabel] \"The top level is reached.\"", run.Host.Show());
        // Leaves the item at level 2 with 25 hammers and 20000 silver, the state both callers need
        // for the real upgrade that follows.
        ip.Level = 2;
    }

    [Fact]
    public void JewelleryInfoUpgradesReplacesAndRunsTheCallback()
    {
        using (GameRun run = new GameRun())
        {
            int closed = 0;
            // Builds the screen under the main view for item 20009; closed counts the callback's
            // runs.
            JewelleryInfoUIHandle.Create(run.Host.MainView, 3, 20009, 1110001, true, () => closed++);
            run.Host.Frames(1);
            string shown = run.Host.Show();
            Assert.Contains("EBQHlevelLabel [dfLabel] \"2/10\"", shown);
            Assert.Contains("silver_num [dfLabel] \"1500\"", shown);
            Assert.Contains("copper_num [dfLabel] \"2\"", shown);
            Assert.Contains("EquipOn [dfLabel] \"Worn by Guest\"", shown);
            // Tab 4 shows its opening level and hides qianghua_consume; tab 2 is then selected for
            // the upgrade checks.
            run.Host.Click("EquipmentBasicBtn4");
            Assert.Contains("openLevel [dfLabel] \"(Opens at level 3)\"", run.Host.Show());
            Assert.DoesNotContain("qianghua_consume", run.Host.Show());
            run.Host.Click("EquipmentBasicBtn2");

            UpgradeStops(run, "Equipment_qianghua_Btn", "TextLabel [dfLabel] \"Not enough silver. Buy silver?\"");
            // Cancel dismisses the buy-silver prompt so the next click reaches the upgrade.
            run.Host.Click("CancelButton");
            run.Host.Click("Equipment_qianghua_Btn");
            // The server record now holds level 3, and the screen shows 3/10 and 18500 silver,
            // that is 20000 minus the 1500 cost.
            Assert.Equal(3, (int)run.Server.Player["item_list"]["20009"]["level"]);
            Assert.Contains("EBQHlevelLabel [dfLabel] \"3/10\"", run.Host.Show());
            Assert.Contains("silver_num_total [dfLabel] \"18500\"", run.Host.Show());

            // Tab 5 swaps the basic panel for the pick list, which lists the Amber Ring.
            run.Host.Click("EquipmentBasicBtn5");
            Assert.DoesNotContain("JewlleryBasicPanel", run.Host.Show());
            Assert.Contains("Name [dfLabel] \"Amber Ring\"", run.Host.Show());
            // Choosing equips item 20010 at order 1 on the server, sets 20009's local order to 0,
            // closes both panels and runs the callback once.
            run.Host.Click("ChooseBtn");
            Assert.Equal(1, (int)run.Server.Player["item_list"]["20010"]["equip_order"]);
            Assert.Equal(0, GameData.itemList[20009].EquipOrder);
            Assert.DoesNotContain("PickListPanel", run.Host.Show());
            Assert.DoesNotContain("JewlleryBasicPanel", run.Host.Show());
            Assert.Equal(1, closed);
        }
    }

    [Fact]
    public void NewJewelleryInfoUpgradesReplacesAndRunsTheCallback()
    {
        using (GameRun run = new GameRun())
        {
            int closed = 0;
            // The new screen takes no parent and the ItemProperty itself; CurSilver and CurCopper
            // show cost over stock, such as 1500/20000.
            JewelleryInfoUIHandleNew.Create(null, 3, 20009, 1110001, GameData.itemList[20009], () => closed++);
            run.Host.Frames(1);
            string shown = run.Host.Show();
            Assert.Contains("CurSilver [dfLabel] \"1500/20000\"", shown);
            Assert.Contains("CurCopper [dfLabel] \"2/25\"", shown);
            Assert.Contains("OwnerDesc [dfLabel] \"(Worn by Guest)\"", shown);
            run.Host.Click("TabList/DetailBtn");
            Assert.Contains("name [dfLabel] \"Keen\"", run.Host.Show());
            Assert.DoesNotContain("EquipUpgradePanel", run.Host.Show());
            run.Host.Click("TabList/UpgradeBtn");

            UpgradeStops(run, "EquipUpgradePanel/UpgradeBtn", "BuySilverPanel [dfPanel]");
            run.Host.Click("BuySilverPanel/CloseBtn");
            run.Host.Click("EquipUpgradePanel/UpgradeBtn");
            Assert.Equal(3, (int)run.Server.Player["item_list"]["20009"]["level"]);
            // After the upgrade, the next level's cost reads 2000 against the 18500 left.
            Assert.Contains("CurSilver [dfLabel] \"2000/18500\"", run.Host.Show());
            run.Host.Click("JewlleryBasicPanelNew/CloseBtn");
            Assert.Equal(1, closed);

            // Created again without a callback; ReplaceBtn and ChooseBtn must still equip 20010
            // and close the screen.
            JewelleryInfoUIHandleNew.Create(null, 3, 20009, 1110001, GameData.itemList[20009]);
            run.Host.Frames(1);
            run.Host.Click("ReplaceBtn");
            run.Host.Click("ChooseBtn");
            Assert.Equal(1, (int)run.Server.Player["item_list"]["20010"]["equip_order"]);
            Assert.DoesNotContain("JewlleryBasicPanelNew", run.Host.Show());
        }
    }
}
