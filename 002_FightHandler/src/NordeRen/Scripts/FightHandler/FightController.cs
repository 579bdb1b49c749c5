using System;
using System.Collections.Generic;
using System.Linq;

namespace NordeRen.Scripts.FightHandler
{
    /// <summary>
    /// A fight between the attackers (the player's side) and the defenders: ticks every hero once
    /// per logic tick and keeps the attackers' special skills in the order they were cast.
    /// </summary>
    public class FightController
    {
        public readonly List<HeroController> Attackers = new List<HeroController>();
        public readonly List<HeroController> Defenders = new List<HeroController>();
        public readonly List<string> SkillSeries = new List<string>();
        public bool IsPvP;
        public int LogicTick;

        /// <summary>A side has no living hero left.</summary>
        public bool IsWaitForEnd
        {
            get { return Attackers.All(h => h.Dead) || Defenders.All(h => h.Dead); }
        }

        /// <summary>The fight is waiting to end and every hero has stopped (dead or at the fight's end).</summary>
        public bool IsOver
        {
            get { return IsWaitForEnd && Attackers.Concat(Defenders).All(h => h.Machine.Current.Def == StateDef.Dead || h.Machine.Current.Def == StateDef.FightEnd); }
        }

        /// <summary>1 when the attackers won, else 0.</summary>
        public int Result
        {
            get { return Defenders.All(h => h.Dead) && Attackers.Any(h => !h.Dead) ? 1 : 0; }
        }

        public int TotalDamage
        {
            get { return Attackers.Sum(h => h.DamageDealt); }
        }

        public void AddHero(HeroController hero, bool attacker)
        {
            hero.CurrentFightController = this;
            (attacker ? Attackers : Defenders).Add(hero);
        }

        /// <summary>The main hero may use a special skill only while the fight goes on.</summary>
        public bool CheckMainHeroCanUseSkill(HeroController hero, int spIndex)
        {
            return !IsWaitForEnd;
        }

        public HeroController NearestEnemy(HeroController hero)
        {
            List<HeroController> enemies = Attackers.Contains(hero) ? Defenders : Attackers;
            return enemies.Where(h => !h.Dead).OrderBy(h => Math.Abs(h.GamePos - hero.GamePos)).FirstOrDefault();
        }

        /// <summary>Notes an attacker's special skill as "tick:skill id".</summary>
        public void RecordSp(HeroController hero, SkillData sp)
        {
            if (Attackers.Contains(hero)) SkillSeries.Add(LogicTick + ":" + sp.Def.id);
        }

        public void Tick()
        {
            LogicTick++;
            foreach (HeroController hero in Attackers.Concat(Defenders).ToList()) hero.Tick();
        }
    }
}
