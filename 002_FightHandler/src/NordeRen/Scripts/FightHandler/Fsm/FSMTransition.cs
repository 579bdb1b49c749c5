namespace NordeRen.Scripts.FightHandler
{
    /// <summary>
    /// A transition of a hero's fight machine from one state (null: from any state) to another,
    /// taken when IsValid holds; OnTransition runs before the state changes.
    /// </summary>
    public abstract class FSMTransition
    {
        public FSMState From { get; private set; }
        public FSMState To { get; private set; }
        public HeroController Character { get; private set; }

        protected FSMTransition(FSMState from, FSMState to, HeroController character)
        {
            From = from;
            To = to;
            Character = character;
        }

        public abstract bool IsValid();

        public virtual void OnTransition()
        {
        }
    }
}
