namespace NordeRen.Scripts.FightHandler
{
    /// <summary>
    /// A hero's skill in a fight: its definition, whether it is a special skill (SP), the AI type
    /// that says when the AI casts it, and the target of the cast in progress.
    /// </summary>
    public class SkillData
    {
        public SkillDef Def;
        public bool IsSp;
        public int AIType;
        public HeroController Target;
    }
}
