/*
 * Names which side a target may belong to; None is zero.
 */
namespace NordeRen.Scripts.FightHandler
{
    public enum TargetType
    {
        None,
        Ally,
        Enemy,
        EveryOne
    }
}
