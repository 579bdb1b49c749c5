/*
 * Names the rules for choosing a target, numbered from 0 in declared order, so FirstTarget is 10.
 */
namespace NordeRen.Scripts.FightHandler
{
    public enum TargetedSelectFunc
    {
        NearestTarget,
        FarthestTarget,
        MainHeroTarget,
        RandomTarget,
        LowestHpTarget,
        HighestPowerTarget,
        MidPosTarget,
        ManyiTarget,
        Me,
        MostDebuffTarget,
        FirstTarget
    }
}
