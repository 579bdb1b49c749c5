using System;
using System.Collections.Generic;

namespace NordeRen.Scripts.FightHandler
{
    /// <summary>
    /// One state of a hero's fight machine: its StateDef, its own transitions in the order they are
    /// checked, the action run when it is entered and the one run on each logic tick while it is
    /// the current state.
    /// </summary>
    public class FSMState
    {
        public readonly StateDef Def;
        public readonly List<FSMTransition> Transitions = new List<FSMTransition>();
        private readonly Action _enter;
        private readonly Action _tick;

        public FSMState(StateDef def, Action enter, Action tick)
        {
            Def = def;
            _enter = enter;
            _tick = tick;
        }

        public void Enter()
        {
            if (_enter != null) _enter();
        }

        public void Tick()
        {
            if (_tick != null) _tick();
        }
    }
}
