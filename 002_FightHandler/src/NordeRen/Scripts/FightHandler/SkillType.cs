namespace NordeRen.Scripts.FightHandler
{
    /// <summary>Whom a skill hits: Targeted skills hit the one target they were cast at.</summary>
    public enum SkillType
    {
        Targeted
    }
}
