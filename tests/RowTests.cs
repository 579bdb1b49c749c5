/*
 * Drives the rank and social views through a shared GameRun, which owns a host that opens, clicks
 * and dumps the UI tree and a server whose player data the tests edit. Show returns the tree as
 * indented text, so each assertion matches a whole run of nested lines rather than one label.
 */
using UnityEngine;
using Xunit;

[Collection("engine")]
public class RowTests
{
    [Fact]
    public void LouLanRankRowsShowBadgesOrTheRankAndAPrizeIconOpensItsInfo()
    {
        using (GameRun run = new GameRun())
        {
            // The lock is held while writing the server's player data, and the rank 4 row then
            // shows this value as its hero_110030001 icon.
            lock (run.Server.Player) run.Server.Player["role"]["show_type"] = 110030001;
            run.Host.Open("LouLanUIHandle");
            string shown = run.Host.Show();
            Assert.Contains("backBoard [dfSprite] sprite=first_place_panel\n        RankSprite [dfSprite] sprite=z-1\n        Icon", shown);
            Assert.Contains("RankSprite [dfSprite] sprite=z-3", shown);
            Assert.Contains("Rank [dfLabel] \"Rank 4\"\n        Icon [dfSprite] sprite=hero_110030001\n        Name [dfLabel] \"Guest\"\n        Union [dfLabel] \"Iron Gate\"\n        Level [dfLabel] \"Lv30\"\n        Point [dfLabel] \"5100\"", shown);
            Assert.Contains("Title [dfLabel] \"Ranks 2 to 10\"\n        Icon1 [dfSprite] sprite=silver2\n        Des1 [dfLabel] \"Silver\"\n        Count1 [dfLabel] \"50000\"", shown);

            run.Host.Click("Icon2");
            Assert.Contains("ItemBasicPaopaoDesOneLabel [dfLabel] \"Refresh Token\"", run.Host.Show());
        }
    }

    [Fact]
    public void SocialRowSelectsOnClickAndUnhooksItsClickWhenDestroyed()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("ShejiaoUIHandle");
            run.Host.Click("shejiao_guild");
            Assert.Contains("shejiao_guild [dfPanel]\n        Name [dfLabel] \"Guild\"\n        Selected", run.Host.Show());

            dfControl mail = run.Host.Find("shejiao_mail");
            // With the row's component destroyed, the click that follows must leave the guild row
            // selected, which holds only if the component unhooked its click handler when it was
            // destroyed.
            Object.DestroyImmediate(mail.GetComponent<ShejiaoRowItem>());
            mail.DoClick();
            Assert.Contains("shejiao_guild [dfPanel]\n        Name [dfLabel] \"Guild\"\n        Selected", run.Host.Show());

            run.Host.Click("CloseButton");
            Assert.DoesNotContain("ShejiaoPanel", run.Host.Show());
        }
    }
}
