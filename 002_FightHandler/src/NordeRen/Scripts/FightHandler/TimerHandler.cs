/*
 * Delegate type for callbacks that take one untyped object and return nothing.
 */
namespace NordeRen.Scripts.FightHandler
{
    public delegate void TimerHandler(object Arg);
}
