namespace NordeRen.Scripts.FightHandler
{
    /// <summary>How a skill deals its damage: once when used, or on each tick of its channel.</summary>
    public enum CastStyle
    {
        Instant,
        Channel
    }
}
