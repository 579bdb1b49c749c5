namespace NordeRen.Scripts.FightHandler
{
    /// <summary>Fight constants: the power the main hero's special skills cost, by SP slot; the power a hit earns; the length of a logic tick.</summary>
    public static class FightConfig
    {
        public static readonly int[] SpPowerConfig = { 100, 200, 300 };
        public const int PowerPerHit = 25;
        public const float TickSecs = 0.1f;
    }
}
