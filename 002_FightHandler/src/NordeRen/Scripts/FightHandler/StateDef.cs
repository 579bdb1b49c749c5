/*
 * Lists combat and casting states as integer enum values.
 */
namespace NordeRen.Scripts.FightHandler
{
    public enum StateDef
    {
        None,
        FindTarget,
        LockTarget,
        StartCast,
        FrontSwing,
        /// <summary>
        /// Value 5 is skipped; following members continue from 6, so InitState is 18.
        /// </summary>
        UseSkill = 6,
        BackSwing,
        CastFinished,
        UsingSp,
        NoTarget,
        FightEnd,
        GotoNext,
        Interrupt,
        StartChannel,
        Channeling,
        Dead,
        ChannelEnd,
        InitState
    }
}
