namespace NordeRen.Scripts.FightHandler
{
    /// <summary>
    /// A skill's definition: id, whom it hits, how it is cast, the damage of a hit and, for a
    /// channel, how many ticks it channels (one hit per tick).
    /// </summary>
    public class SkillDef
    {
        public int id;
        public SkillType skillType;
        public CastStyle style;
        public int damage;
        public int channelTicks;
    }
}
