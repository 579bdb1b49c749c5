/*
 * Defines the condition checks for a hero's fight state machine; each transition is built with a
 * from state, a to state and a HeroController, and overrides IsValid to test that hero. The
 * per-cast chain compares counters it never advances: CDTick against AttackSpeed, SwingTick
 * against FrontSwing and TotalSwing, ChannelTick against ChannelDuration. The skill's CastStyle
 * picks between channeling and back swing. The any-state checks cover death, fight end, forced
 * cast finish and SP use. AnyState2UsingSp is the only IsValid here that writes hero state
 * (SpIndex, NextSpForUse), so calling it has effects even when it returns false.
 */
using System;
using System.Linq;


namespace NordeRen.Scripts.FightHandler
{
    //任意状态到施法结束
    public class AnyState2CastFinished : FSMTransition
    {
        public AnyState2CastFinished(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        /// <summary>
        /// True only while the hero is casting, and then only if the cast failed, or if a non-SP
        /// targeted skill lost its target to null or death, or if the locked target moved out of
        /// AttackRange.
        /// </summary>
        public override bool IsValid()
        {
            if(Character.Casting)
            {
                if (!Character.CastResult)
                {
                    //释放技能失败(被眩晕等无法释放或者无效等处理)
                    return true;
                }

                //如果当前技能对应一个目标,且这个目标已经死亡或者无效了,
                //需要强制当前Character的施法为完成
                if (Character.CurrentSkill != null && !Character.CurrentSkill.IsSp && Character.CurrentSkill.Def.skillType == SkillType.Targeted)
                {
                    if(Character.CurrentSkill.Target == null)
                    {
                        return true;
                    }
                    else
                    {
                        if (Character.CurrentSkill.Target.Dead)
                        {
                            //目标死了
                            return true;
                        }
                        // The range test reads LockedTarget, not the skill's own Target; if
                        // LockedTarget is null or dead, no range check happens and the cast
                        // carries on.
                        HeroController target = Character.LockedTarget;
                        if (target!=null && !target.Dead)
                        {
                            //目标和自己的距离超过了攻击范围 目标调位了
                            float dis = Math.Abs(Character.GamePos - target.GamePos);
                            if (dis > Character.AttackRange)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    //任意状态到死亡
    public class AnyState2Dead : FSMTransition
    {
        public AnyState2Dead(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            return Character.Dead;
        }
    }

    //任意状态到战斗结束
    public class AnyState2FightEnd : FSMTransition
    {
        public AnyState2FightEnd(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }
        public override bool IsValid()
        {
            FightController controller = Character.CurrentFightController;
            // CurrentFightController is dereferenced without a null check, so every hero must have
            // one before this runs.
            if(controller.IsWaitForEnd)
            {
                return true;
            }
            return false;
        }
    }

    //任意状态到施法Sp
    public class AnyState2UsingSp : FSMTransition
    {
        public AnyState2UsingSp(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            if (Character.LockedTarget == null)
                return false;
            if (!Character.CanHeroUseSkill())
                return false;
            if (Character.CurrentSkill != null && Character.CurrentSkill.IsSp && Character.Casting)
                return false;
            // An SpIndex at or past the end means no SP is available; it also returns false for an
            // empty SpList (SpIndex 0, Count 0) before SpList[0] is read below.
            if (Character.SpIndex >= Character.SpList.Count)
                return false;

            FightController controller = Character.CurrentFightController;
            if(!Character.IsMainHero)
            {
                if (controller.IsWaitForEnd)
                {
                    //战斗已经结束了,不再能释放SP
                    return false;
                }
                // Non-main heroes only ever try the first SP, and they reset SpIndex to 0 as soon
                // as its cast condition holds, even when power is still short.
                SkillData skillData = Character.SpList[0];
                bool r = Character.CheckForCastCondition(skillData.AIType);
                if (r)
                {
                    Character.SpIndex = 0;
                    // Needs full power: with CurrentPower 80 and MaxPower 100 this returns false,
                    // though SpIndex has already been set to 0.
                    if (Character.CurrentPower >= Character.MaxPower)
                    {
                        Character.NextSpForUse = skillData;
                        return true;
                    }
                }
            }
            else
            {
                //主角的战力超过了配置的值, 并且有SP可释放，就可以释放主角的init sp
                bool pvp = controller.IsPvP;
                if(pvp)
                {
                    //自动释放现在只支持PVP
                    if (Character.MainHeroAutoUseSpIndex >= 0)
                    {
                        int spIndex = Character.MainHeroAutoUseSpIndex;
                        // The bounds check runs before SpPowerConfig and SpList are indexed, and
                        // the threshold is per slot: index 1 needs CurrentPower of at least
                        // SpPowerConfig[1], so that table needs an entry for every usable index.
                        if (spIndex < Character.SpList.Count && Character.CurrentPower >= FightConfig.SpPowerConfig[spIndex])
                        {
                            // The fight controller can veto the cast before the skill's own AI
                            // cast condition is checked.
                            bool result = controller.CheckMainHeroCanUseSkill(Character, spIndex);

                            if (!result)
                                return false;

                            SkillData skillData = Character.SpList[spIndex];
                            bool cond = Character.CheckForCastCondition(skillData.AIType);
                            if (cond)
                            {
                                Character.SpIndex = spIndex;
                                Character.NextSpForUse = skillData;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // Outside PvP the main hero's SP comes only from a NextSpForUse set elsewhere,
                    // and neither power nor the cast condition is checked here.
                    if (Character.NextSpForUse != null)
                        return true;
                }
            }
            return false;
        }
    }

    public class BackSwing2CastFinished : FSMTransition
    {
        public BackSwing2CastFinished(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            // Uses >= so a tick count that overshoots TotalSwing still ends the back swing.
            if (Character.SwingTick >= Character.TotalSwing)
                return true;
            return false;
        }
    }

    public class Channeling2ChannelEnd : FSMTransition
    {
        public Channeling2ChannelEnd(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            // Uses >=, so a ChannelDuration of 0 ends channeling on the first check.
            if (Character.ChannelTick >= Character.ChannelDuration)
                return true;
            return false;
        }
    }

    public class DefaultTransition : FSMTransition
    {
        public DefaultTransition(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            // Unconditional, so it is valid on every check and whatever evaluates transitions
            // moves on as soon as it reaches this one.
            return true;
        }
    }

    public class FindTarget2LockTarget : FSMTransition
    {
        public FindTarget2LockTarget(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            if (Character.IsLockedTarget())
                return true;
            return false;
        }

        /// <summary>
        /// Halts any movement toward the target once a target is locked; heroes without a Behavior
        /// skip this.
        /// </summary>
        public override void OnTransition()
        {
            if(Character.Behavior!=null)
            {
                Character.Behavior.StopMove();
            }
        }
    }

    public class FrontSwing2UsingSkill : FSMTransition
    {
        public FrontSwing2UsingSkill(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            if (Character.SwingTick >= Character.FrontSwing)
                return true;
            return false;
        }
    }

    //原始状态为: 锁定了目标
    public class LockTarget2FindTarget : FSMTransition
    {
        public LockTarget2FindTarget(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            // The exact complement of FindTarget2LockTarget, so at any moment at most one of the
            // two is valid.
            if (!Character.IsLockedTarget())
                return true;

            return false;
        }
    }

    //原始状态为: 锁定了目标
    public class LockTarget2StartCast : FSMTransition
    {
        public LockTarget2StartCast(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            // AttackSpeed works as a tick threshold here: with AttackSpeed 30 the cast starts once
            // CDTick reaches 30.
            if (Character.CDTick >= Character.AttackSpeed)
                return true;
            return false;
        }
    }

    public class UsingSkill2BackSwing : FSMTransition
    {
        public UsingSkill2BackSwing(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            // CurrentSkill is dereferenced without a null check, unlike in AnyState2CastFinished;
            // styles other than Instant and Channel match neither this nor UsingSkill2Channeling.
            if (Character.CurrentSkill.Def.style == CastStyle.Instant)
                return true;
            return false;
        }
    }

    public class UsingSkill2Channeling : FSMTransition
    {
        public UsingSkill2Channeling(FSMState from, FSMState to, HeroController character) : base(from, to, character)
        {
        }

        public override bool IsValid()
        {
            if (Character.CurrentSkill.Def.style == CastStyle.Channel)
                return true;
            return false;
        }
    }
}
