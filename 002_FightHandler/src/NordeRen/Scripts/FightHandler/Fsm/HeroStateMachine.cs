/*
 * Builds a hero's fight machine and steps it once per logic tick. The constructor binds each
 * StateDef to the hero's own methods, either as an enter action that runs once when the state is
 * taken or as a tick action that runs on each update while the state is current. It then puts the
 * any-state transitions into their own list and the others onto their From state. Update takes at
 * most one transition per call, so a hero moves at most one state per logic tick.
 */
using System;
using System.Collections.Generic;

namespace NordeRen.Scripts.FightHandler
{
    /// <summary>
    /// A hero's fight machine: one state per StateDef. Each logic tick it checks the any-state
    /// transitions first (dead, fight end, cast finished, special skill), then the current state's
    /// own in order; the first valid one is taken (OnTransition, then the new state is entered).
    /// Then the current state ticks. A dead hero stays dead.
    /// </summary>
    public class HeroStateMachine
    {
        /// <summary>
        /// Transitions hold these state objects rather than StateDefs, so a state must be added
        /// before any transition names it.
        /// </summary>
        private readonly Dictionary<StateDef, FSMState> _states = new Dictionary<StateDef, FSMState>();
        private readonly List<FSMTransition> _anyTransitions = new List<FSMTransition>();

        public FSMState Current { get; private set; }

        public HeroStateMachine(HeroController hero)
        {
            // States with neither action do nothing themselves; they only pass control on through
            // their transitions.
            Add(StateDef.InitState, null, null);
            Add(StateDef.FindTarget, null, hero.FindTarget);
            Add(StateDef.LockTarget, null, hero.CountCooldown);
            Add(StateDef.StartCast, hero.StartCast, null);
            Add(StateDef.FrontSwing, null, hero.Swing);
            Add(StateDef.UseSkill, hero.UseSkill, null);
            Add(StateDef.StartChannel, hero.StartChannel, null);
            Add(StateDef.Channeling, null, hero.Channel);
            Add(StateDef.ChannelEnd, null, null);
            Add(StateDef.BackSwing, null, hero.Swing);
            Add(StateDef.CastFinished, hero.FinishCast, null);
            Add(StateDef.UsingSp, hero.StartSp, null);
            Add(StateDef.Dead, hero.Die, null);
            Add(StateDef.FightEnd, null, null);
            Add(StateDef.NoTarget, null, null);
            Add(StateDef.GotoNext, null, null);
            Add(StateDef.Interrupt, null, null);

            // Order here is priority: if a hero dies on the tick the fight ends, Dead is checked
            // first and wins.
            _anyTransitions.Add(new AnyState2Dead(null, _states[StateDef.Dead], hero));
            _anyTransitions.Add(new AnyState2FightEnd(null, _states[StateDef.FightEnd], hero));
            _anyTransitions.Add(new AnyState2CastFinished(null, _states[StateDef.CastFinished], hero));
            _anyTransitions.Add(new AnyState2UsingSp(null, _states[StateDef.UsingSp], hero));

            // A state's own transitions are checked in the order added. In LockTarget, the way
            // back to FindTarget is tried before StartCast; after UseSkill, BackSwing is tried
            // before the channel.
            On(new DefaultTransition(_states[StateDef.InitState], _states[StateDef.FindTarget], hero));
            On(new FindTarget2LockTarget(_states[StateDef.FindTarget], _states[StateDef.LockTarget], hero));
            On(new LockTarget2FindTarget(_states[StateDef.LockTarget], _states[StateDef.FindTarget], hero));
            On(new LockTarget2StartCast(_states[StateDef.LockTarget], _states[StateDef.StartCast], hero));
            On(new DefaultTransition(_states[StateDef.StartCast], _states[StateDef.FrontSwing], hero));
            On(new FrontSwing2UsingSkill(_states[StateDef.FrontSwing], _states[StateDef.UseSkill], hero));
            On(new UsingSkill2BackSwing(_states[StateDef.UseSkill], _states[StateDef.BackSwing], hero));
            On(new UsingSkill2Channeling(_states[StateDef.UseSkill], _states[StateDef.StartChannel], hero));
            On(new DefaultTransition(_states[StateDef.StartChannel], _states[StateDef.Channeling], hero));
            On(new Channeling2ChannelEnd(_states[StateDef.Channeling], _states[StateDef.ChannelEnd], hero));
            On(new DefaultTransition(_states[StateDef.ChannelEnd], _states[StateDef.BackSwing], hero));
            On(new BackSwing2CastFinished(_states[StateDef.BackSwing], _states[StateDef.CastFinished], hero));
            On(new DefaultTransition(_states[StateDef.CastFinished], _states[StateDef.LockTarget], hero));
            // A special skill is swung and used like any other once it has been taken up.
            On(new DefaultTransition(_states[StateDef.UsingSp], _states[StateDef.FrontSwing], hero));

            // InitState becomes current without its Enter being called; its actions are null, so
            // nothing is skipped.
            Current = _states[StateDef.InitState];
        }

        private void Add(StateDef def, Action enter, Action tick)
        {
            _states[def] = new FSMState(def, enter, tick);
        }

        private void On(FSMTransition transition)
        {
            // Only transitions with a From go here. The any-state ones have a null From and go
            // straight into _anyTransitions.
            transition.From.Transitions.Add(transition);
        }

        public void Update()
        {
            FSMTransition taken = null;
            // Skipping the any-state list keeps a dead hero dead, since Dead has no own
            // transitions either.
            if (Current.Def != StateDef.Dead)
            {
                foreach (FSMTransition t in _anyTransitions)
                {
                    // Without the To != Current check, an any-state transition that stays valid,
                    // such as fight end, would be taken again on every tick and rerun the state's
                    // enter action.
                    if (t.To != Current && t.IsValid())
                    {
                        taken = t;
                        break;
                    }
                }
            }
            if (taken == null)
            {
                foreach (FSMTransition t in Current.Transitions)
                {
                    if (t.IsValid())
                    {
                        taken = t;
                        break;
                    }
                }
            }
            if (taken != null)
            {
                // OnTransition runs while the old state is still current, before the new state's
                // enter.
                taken.OnTransition();
                Current = taken.To;
                Current.Enter();
            }
            // This runs even on a tick that changed state, so the new state's tick follows its
            // enter in the same call. For example, leaving InitState for FindTarget also runs
            // hero.FindTarget on that tick.
            Current.Tick();
        }
    }
}
