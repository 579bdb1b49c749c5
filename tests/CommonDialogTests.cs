using Xunit;

[Collection("engine")]
public class CommonDialogTests
{
    [Fact]
    public void WaitViewShowsAndClosesOnStop()
    {
        using (GameRun run = new GameRun())
        {
            WaitUIHandle.Start(20, "wait_server_tip_default");
            run.Host.Frames(1);
            Assert.Contains("WaitPanel [dfPanel]", run.Host.Show());
            Assert.Contains("\"Waiting for the server...\"", run.Host.Show());

            WaitUIHandle.Stop();
            Assert.DoesNotContain("WaitPanel", run.Host.Show());
        }
    }

    [Fact]
    public void WaitViewClosesWhenItsTimeRunsOut()
    {
        using (GameRun run = new GameRun())
        {
            WaitUIHandle.Start(5);
            run.Host.Wait(4);
            Assert.Contains("WaitPanel [dfPanel]", run.Host.Show());

            run.Host.Wait(2);
            Assert.DoesNotContain("WaitPanel", run.Host.Show());
        }
    }

    [Fact]
    public void MessageBoxOkRunsTheCallersAction()
    {
        using (GameRun run = new GameRun())
        {
            int bought = 0;
            MessageBoxUIHandle.ShowMessageBox("goto_charge_tip", string.Empty, "sure", "cancel",
                MessageBoxUIHandle.eBtnType.BuyCancel, MessageBoxUIHandle.eCostType.Gold, 300, string.Empty, 0);
            MessageBoxUIHandle.ClickOK += () => bought++;
            run.Host.Frames(1);
            string shown = run.Host.Show();
            Assert.Contains("TextLabel [dfLabel] \"Not enough gold. Go and charge?\"", shown);
            Assert.Contains("CostLabel [dfLabel] \"Cost: 300 gold\"", shown);
            Assert.Contains("OKButton [dfButton] \"OK\"", shown);
            Assert.Contains("CancelButton [dfButton] \"Cancel\"", shown);

            run.Host.Click("OKButton");
            Assert.Equal(1, bought);
            Assert.DoesNotContain("MessageBoxPanel", run.Host.Show());
        }
    }

    [Fact]
    public void MessageBoxCancelDropsTheAction()
    {
        using (GameRun run = new GameRun())
        {
            int first = 0;
            MessageBoxUIHandle.ClickOK = () => first++;
            MessageBoxUIHandle.ShowMessageBox("goto_charge_tip", "tip_title");
            run.Host.Click("CancelButton");
            Assert.Equal(0, first);
            Assert.DoesNotContain("MessageBoxPanel", run.Host.Show());

            int second = 0;
            MessageBoxUIHandle.ShowMessageBox("goto_charge_tip", "tip_title", "sure", "cancel", 2, 2, 20);
            MessageBoxUIHandle.ClickOK += () => second++;
            run.Host.Click("OKButton");
            Assert.Equal(0, first);
            Assert.Equal(1, second);
        }
    }
}
