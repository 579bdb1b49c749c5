/*
 * Runs whole fights frame by frame through FightHandle.StartFight and checks each hero's state
 * machine and the end callback. Hero builds one hero's JSON with fixed timing and power values
 * plus any extra fields, and Start wraps one attacker and one defender into a fight message. The
 * first test records the attacker's state sequence, and the second runs a PvP and a PvE fight side
 * by side to see when the main hero's special skills fire.
 */
using System.Collections.Generic;
using System.Linq;
using NordeRen.Scripts.FightHandler;
using Newtonsoft.Json.Linq;
using Xunit;
using static NordeRen.Scripts.FightHandler.StateDef;

[Collection("engine")]
public class FightTests
{
    static string Hero(int pos, int hp, int damage, string more = "")
    {
        // The "more" text is inserted inside the object, so it must begin with a comma, as every
        // caller's string does.
        return "{type_id:110020001, hp:" + hp + ", pos:" + pos + ", range:1, speed:1, attack_speed:2, front_swing:1, total_swing:2, max_power:50, attack:{id:1, damage:" + damage + "}" + more + "}";
    }

    static FightController Start(int id, bool pvp, string attacker, string defender)
    {
        return FightHandle.StartFight(JObject.Parse("{fight_id:" + id + ", is_pvp:" + (pvp ? "true" : "false") + ", attackers:{'1':" + attacker + "}, defenders:{'1':" + defender + "}}").ToMsg());
    }

    [Fact]
    public void HeroesLockAttackChannelASpecialSkillAndTheFightEndsWithItsResult()
    {
        using (GameRun run = new GameRun())
        {
            object[] end = null;
            // The callback stores result, fight id, damage and series; the loop below stops as
            // soon as end is set, or after 300 frames.
            FightHandle.endCallback = (result, id, damage, series, fight) => end = new object[] { result, id, damage, series };
            FightController f = Start(7, false, Hero(0, 100, 10, ", sp_list:{'1':{id:70, damage:5, style:1, channel:3}}"), Hero(3, 60, 1));
            HeroController a = f.Attackers[0];
            List<StateDef> states = new List<StateDef>();
            for (int i = 0; i < 300 && end == null; i++)
            {
                run.Host.Frames(1);
                // Only changes of state are recorded, so a state held over several frames appears
                // once.
                if (states.Count == 0 || states.Last() != a.Machine.Current.Def) states.Add(a.Machine.Current.Def);
            }

            // The first normal attack runs from FindTarget to CastFinished; the count below then
            // requires exactly two UseSkill steps before UsingSp.
            Assert.Equal(new[] { FindTarget, LockTarget, StartCast, FrontSwing, UseSkill, BackSwing, CastFinished, LockTarget }, states.Take(8));
            int sp = states.IndexOf(UsingSp);
            Assert.Equal(2, states.Take(sp).Count(s => s == UseSkill));
            // Skill 70 has channel:3, so its cast adds StartChannel, Channeling and ChannelEnd
            // between UseSkill and BackSwing.
            Assert.Equal(new[] { UsingSp, FrontSwing, UseSkill, StartChannel, Channeling, ChannelEnd, BackSwing, CastFinished }, states.Skip(sp).Take(8));
            Assert.Equal(FightEnd, states.Last());
            Assert.Equal(Dead, f.Defenders[0].Machine.Current.Def);
            // This fight reports result 1, fight id 7 and damage 60, which equals the defender's
            // full hp.
            Assert.Equal(new object[] { 1, 7, 60 }, end.Take(3));
            // The skill series string ends with the special skill id 70.
            Assert.EndsWith(":70", (string)end[3]);
        }
    }

    [Fact]
    public void MainHeroCastsItsAutoSpecialSkillOnlyInPvPAndALostFightEndsWithZero()
    {
        using (GameRun run = new GameRun())
        {
            int result = -1;
            FightHandle.endCallback = (r, id, damage, series, fight) => result = r;
            string main = Hero(0, 100, 10, ", main:true, auto_sp:1, max_power:300, sp_list:{'1':{id:81, damage:1}, '2':{id:82, damage:1}}");
            // Both fights use the same main hero; the PvP defender deals 0 damage and the PvE
            // defender 10, so within 30 seconds the attacker dies only in PvE.
            FightController pvp = Start(1, true, main, Hero(1, 1000, 0));
            FightController pve = Start(2, false, main, Hero(1, 1000, 10));
            run.Host.Wait(30);

            // result holds the last reported outcome; the lost PvE fight reports 0.
            Assert.Equal(0, result);
            Assert.Equal(Dead, pve.Attackers[0].Machine.Current.Def);
            // No special skill is cast in PvE, while in PvP every recorded cast ends with :82.
            Assert.Empty(pve.SkillSeries);
            Assert.NotEmpty(pvp.SkillSeries);
            Assert.All(pvp.SkillSeries, s => Assert.EndsWith(":82", s));
        }
    }
}
