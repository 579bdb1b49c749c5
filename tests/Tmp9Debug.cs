using Xunit;
[Collection("engine")]
public class Tmp9Debug
{
    [Fact]
    public void Dbg()
    {
        var w = new System.IO.StreamWriter("/tmp/dbg9log.txt"); w.AutoFlush = true; System.Console.SetOut(w);
        using (GameRun run = new GameRun())
        {
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20006", "1100002", "2");
            run.Host.Click("AutoUpgradeBtn");
            run.Host.Click("CloseBtn");
            run.Host.Open("HorseAndBookInfoUIHandle", "2", "20004", "1100001", "2");
            run.Host.Click("AutoUpgradeBtn");
            GameData.roleProperty.roleData[RoleProperty.PropSilver] = 100;
            run.Host.Click("EquipUpgradePanel/UpgradeBtn");
            System.IO.File.WriteAllText("/tmp/dbg9.txt", run.Host.Show());
        }
    }
}
