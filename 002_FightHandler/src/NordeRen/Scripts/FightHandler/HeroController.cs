using System;
using System.Collections.Generic;
using System.Linq;

namespace NordeRen.Scripts.FightHandler
{
    /// <summary>
    /// A hero in a fight: its stats, where it stands (GamePos, one-dimensional), its target, skills,
    /// power and the tick counters of its casts, and the state actions its fight machine runs.
    /// Counters are in logic ticks: it waits AttackSpeed ticks with a target locked, swings
    /// FrontSwing ticks before the hit and TotalSwing ticks in all, and channels ChannelDuration ticks.
    /// </summary>
    public class HeroController
    {
        public int Hp;
        public int MaxHp;
        public bool Dead;
        public float GamePos;
        public float AttackRange;
        public float MoveSpeed;
        public int AttackSpeed;
        public int FrontSwing;
        public int TotalSwing;
        public int CDTick;
        public int SwingTick;
        public int ChannelTick;
        public int ChannelDuration;
        public bool Casting;
        /// <summary>False when the cast failed; the cast then finishes at once.</summary>
        public bool CastResult;
        public SkillData NormalAttack;
        public SkillData CurrentSkill;
        public List<SkillData> SpList = new List<SkillData>();
        public int SpIndex;
        public SkillData NextSpForUse;
        public int CurrentPower;
        public int MaxPower;
        public bool IsMainHero;
        /// <summary>The special skill the main hero casts by itself in PvP; -1: none.</summary>
        public int MainHeroAutoUseSpIndex = -1;
        public int DamageDealt;
        public HeroController LockedTarget;
        public FightController CurrentFightController;
        public Behavior Behavior;
        public HeroStateMachine Machine;

        /// <summary>
        /// A hero from the server's fight data: hp, pos, range, speed, attack_speed,
        /// front_swing, total_swing, max_power, attack (skill), (sp_list {"1".. : skill}),
        /// (main), (auto_sp). A skill is {id, damage, (style), (channel), (ai_type)}.
        /// </summary>
        public static HeroController FromMsg(Dictionary<string, object> msg)
        {
            HeroController hero = new HeroController();
            hero.Hp = hero.MaxHp = msg["hp"].ToInt();
            hero.GamePos = msg["pos"].ToFloat();
            hero.AttackRange = msg["range"].ToFloat();
            hero.MoveSpeed = msg["speed"].ToFloat();
            hero.AttackSpeed = msg["attack_speed"].ToInt();
            hero.FrontSwing = msg["front_swing"].ToInt();
            hero.TotalSwing = msg["total_swing"].ToInt();
            hero.MaxPower = msg["max_power"].ToInt();
            hero.IsMainHero = msg.ContainsKey("main") && msg["main"].ToBool();
            if (msg.ContainsKey("auto_sp")) hero.MainHeroAutoUseSpIndex = msg["auto_sp"].ToInt();
            hero.NormalAttack = SkillFromMsg(msg["attack"].ToMsg(), false);
            if (msg.ContainsKey("sp_list"))
                foreach (KeyValuePair<string, object> kv in msg["sp_list"].ToMsg().OrderBy(kv => kv.Key.ToInt()))
                    hero.SpList.Add(SkillFromMsg(kv.Value.ToMsg(), true));
            hero.Behavior = new Behavior(hero);
            hero.Machine = new HeroStateMachine(hero);
            return hero;
        }

        private static SkillData SkillFromMsg(Dictionary<string, object> msg, bool isSp)
        {
            SkillDef def = new SkillDef();
            def.id = msg["id"].ToInt();
            def.damage = msg["damage"].ToInt();
            def.style = msg.ContainsKey("style") ? (CastStyle)msg["style"].ToInt() : CastStyle.Instant;
            def.channelTicks = msg.ContainsKey("channel") ? msg["channel"].ToInt() : 0;
            SkillData skill = new SkillData();
            skill.Def = def;
            skill.IsSp = isSp;
            skill.AIType = msg.ContainsKey("ai_type") ? msg["ai_type"].ToInt() : 0;
            return skill;
        }

        /// <summary>One logic tick: a step of movement, then the fight machine.</summary>
        public void Tick()
        {
            Behavior.Tick();
            Machine.Update();
        }

        /// <summary>The locked target is alive and within the attack range.</summary>
        public bool IsLockedTarget()
        {
            return LockedTarget != null && !LockedTarget.Dead && Math.Abs(GamePos - LockedTarget.GamePos) <= AttackRange;
        }

        public bool CanHeroUseSkill()
        {
            return !Dead && IsLockedTarget();
        }

        /// <summary>AI type 0 casts whenever the power allows; 1 waits until the locked target is at half health or less.</summary>
        public bool CheckForCastCondition(int aiType)
        {
            return aiType == 0 || LockedTarget.Hp * 2 <= LockedTarget.MaxHp;
        }

        /// <summary>Locks the nearest living enemy and walks towards it while it is out of range.</summary>
        public void FindTarget()
        {
            LockedTarget = CurrentFightController.NearestEnemy(this);
            if (LockedTarget != null && !IsLockedTarget()) Behavior.MoveTo(LockedTarget);
        }

        public void CountCooldown()
        {
            CDTick++;
        }

        public void StartCast()
        {
            CDTick = 0;
            Begin(NormalAttack);
        }

        /// <summary>Takes up the queued special skill and pays its power: the main hero the cost of its slot, another hero all of it.</summary>
        public void StartSp()
        {
            SkillData sp = NextSpForUse;
            NextSpForUse = null;
            CurrentPower -= IsMainHero ? FightConfig.SpPowerConfig[SpIndex] : MaxPower;
            Begin(sp);
            CurrentFightController.RecordSp(this, sp);
        }

        private void Begin(SkillData skill)
        {
            CurrentSkill = skill;
            CurrentSkill.Target = LockedTarget;
            SwingTick = 0;
            Casting = true;
            CastResult = true;
        }

        public void Swing()
        {
            SwingTick++;
        }

        public void UseSkill()
        {
            if (CurrentSkill.Def.style == CastStyle.Instant) Hit();
        }

        public void StartChannel()
        {
            ChannelTick = 0;
            ChannelDuration = CurrentSkill.Def.channelTicks;
        }

        public void Channel()
        {
            ChannelTick++;
            Hit();
        }

        /// <summary>Deals the current skill's damage to its target; a normal hit earns power.</summary>
        private void Hit()
        {
            HeroController target = CurrentSkill.Target;
            if (target == null || target.Dead) return;
            int damage = Math.Min(CurrentSkill.Def.damage, target.Hp);
            target.Hp -= damage;
            target.Dead = target.Hp == 0;
            DamageDealt += damage;
            if (!CurrentSkill.IsSp) CurrentPower = Math.Min(CurrentPower + FightConfig.PowerPerHit, MaxPower);
        }

        public void FinishCast()
        {
            Casting = false;
            CurrentSkill = null;
        }

        public void Die()
        {
            Casting = false;
            CurrentSkill = null;
            LockedTarget = null;
            Behavior.StopMove();
        }
    }
}
